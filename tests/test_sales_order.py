import re

from conftest import body, post_form, sql
from test_item import add_item
from test_quote_admin import new_quote

S = "/Admin/SalesOrder/"


def get(admin, action, **params):
    return admin.get(S + action, params=params)


def ids(answer, *names):
    return [int(re.search(name + r"=(\d+)", answer.url).group(1)) for name in names]


def save(admin, **fields):
    answer = admin.post(S + "SaveSalesOrderDeatils", data=fields)
    return answer, ids(answer, "SalesOrderID")[0]


def test_quote_to_order_addresses_items_and_confirmation(admin, mailbox):
    qid, quote, cid, _ = new_quote(admin)
    item = sql("SELECT ItemID FROM QuoteItems WHERE QuotationID = %s", qid)[0][0]
    page = get(admin, "LoadSalesOrderDetails", QuotationID=qid).text
    assert "Quote %d: Ann Lee" % qid in page and item in page and "InsertBillingAddress" in page
    answer = get(admin, "InsertBillingAddress", QuotationID=qid)
    bill, = ids(answer, "SOBillingAddressID")
    assert 'value="ann@example.com"' in answer.text and "Ship to the billing address" in answer.text
    answer = get(admin, "InsertShippingAddress", SOBillingAddressID=bill, QuotationID=qid)
    ship, = ids(answer, "SOShippingAddressID")
    assert answer.text.count('value="Diner Co"') == 2
    keys = {"QuotationID": qid, "SalesOrderBillingAddress.SOBillingAddressID": bill, "SalesOrderShippingAddress.SOShippingAddressID": ship}
    answer = admin.post(S + "AddUpdateSalesOrderShippingAddress", data=dict(keys, **{"SalesOrderShippingAddress.City": "Toronto"}))
    assert "/LoadDetails?" in answer.url and 'value="Toronto"' in answer.text
    new = add_item(admin, NFAARONASKINGPRICE="99")[0]
    assert get(admin, "AddItemToSalesOrder", APMObjectIDs=new + ",NOPE").json() == \
        {"isSuccess": True, "APMObjectIDsAfterProcess": "NOPE", "availableAPMObjectIDs": new}
    assert get(admin, "RemoveItemFromSalesOrder", itemID=item).json()["isSuccess"] is True
    items = get(admin, "GetSalesOrderQuoteItemList").text
    assert new in items and item not in items and "<html" not in items
    answer, so = save(admin, ContactID=cid, **keys, **{"SalesOrderItems[0].ItemID": new, "SalesOrderItems[0].QuotePrice": "80"})
    assert "Sales Order Created / Updated !!" in answer.text and new in answer.text and 'value="Toronto"' in answer.text
    assert sql("SELECT ItemID, QuotePrice FROM SalesOrderItems WHERE SalesOrderID = %s", so) == [[new, "80.00"]]
    assert sql("SELECT count(*) FROM SalesOrderAddresses WHERE SalesOrderID = %s", so) == [["2"]]
    answer = admin.post(S + "AddUpdateSalesOrderBillingAddress", data=dict(keys, **{"SalesOrder.SalesOrderID": so, "SalesOrder.QuotationID": qid,
                                                                                 "SalesOrderBillingAddress.Email": "buyer@example.com"}))
    assert answer.url.endswith("ViewSalesOrder?SalesOrderID=%d" % so) and 'value="buyer@example.com"' in answer.text
    answer = get(admin, "SendOrderConfirmation", SalesOrderID=so, QuotationID=qid)
    assert "Email Confirmation sent !!" in answer.text and "(processed)" in answer.text
    [mail] = mailbox()
    assert (mail["To"], mail["Cc"]) == ("buyer@example.com", "bcc1@zentevel.local") and "Sales Order Confirmation" in mail["Subject"]
    assert all(t in body(mail) for t in (quote, new, "Total</td><td>80.00", "Toronto"))
    assert sql("SELECT CRMStatusID FROM Quotes WHERE QuotationID = %s", qid) == [["4"]]


def test_list_by_status_unsent_confirmation_and_delete(admin):
    qid, quote, cid, _ = new_quote(admin)
    get(admin, "LoadSalesOrderDetails", QuotationID=qid)
    so = save(admin, QuotationID=qid, ContactID=cid)[1]
    row = 'SalesOrderID=%d">%d</a></td><td>%s<' % (so, so, quote)
    assert row in get(admin, "GetSalesOrderList").text
    assert row not in admin.post(S + "GetSalesOrderList", data={"SalesOrderStatusID": 2}).text
    answer = get(admin, "SendOrderConfirmation", SalesOrderID=so, QuotationID=qid)
    assert "could not be sent" in answer.text and "(pending)" in answer.text
    sql("UPDATE SalesOrders SET Status = 2 WHERE SalesOrderID = %s", so)
    assert row in admin.post(S + "GetSalesOrderList", data={"SalesOrderStatusID": 2}).text
    get(admin, "DeleteSalesOrder", SalesOrderID=so)
    assert sql("SELECT IsDeleted FROM SalesOrders WHERE SalesOrderID = %s", so) == [["f"]]
    view = S + "ViewSalesOrder?SalesOrderID=%d" % so
    assert "Record Deleted Successfully" in post_form(admin, S + "DeleteSalesOrder", {"SalesOrderID": so}, page=view).text
    assert sql("SELECT IsDeleted, DeletedBy = (SELECT Id FROM AspNetUsers WHERE UserName = 'admin') FROM SalesOrders WHERE SalesOrderID = %s",
               so) == [["t", "t"]]
    assert "Something went wrong" in post_form(admin, S + "DeleteSalesOrder", {"SalesOrderID": 0}, page=view).text
    assert 'name="SalesOrderBillingAddress.SOBillingAddressID" type="hidden" value=""' in get(admin, "SaveSalesOrderDeatils").text
