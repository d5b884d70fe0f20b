import json
import re
import subprocess

from conftest import body, post_form, sql
from test_item import PNG, add_item, category, spec, uid
from test_opportunity import new_contact

Q, W = "/Admin/Quote/", "/Admin/WebCatManager/"
SALES = {"userID": "00000000-0000-0000-0000-000000000001"}


def get(admin, action, **params):
    return admin.get(Q + action, params=params)


def status(qid):
    return sql("SELECT QuoteStatusID FROM Quotes WHERE QuotationID = %s", qid)[0][0]


def save(admin, cid, **fields):
    answer = admin.post(Q + "Create", data=dict({"Quote.ContactID": cid, "quotefrom": 3, "action": "save"}, **fields))
    qid = int(re.search(r"Edit\?quotationID=(\d+)$", answer.url).group(1))
    return answer, qid, sql("SELECT QuoteID FROM Quotes WHERE QuotationID = %s", qid)[0][0]


def clicked(page, label, **fields):
    """Runs the onclick of the page's button `label` in node, the named fields holding the values; returns the URL it asks for."""
    script = "let url; const go = u => url = u;" + "".join("const %s = {value: %s};" % (k, json.dumps(v)) for k, v in fields.items())
    script += re.search(r'onclick="([^"]*)">%s<' % label, page).group(1) + "; console.log(url)"
    return subprocess.run(["node", "-e", script], capture_output=True, text=True, check=True).stdout.strip()


def new_quote(admin, **fields):
    cid = new_contact()[0]
    get(admin, "Create", contactID=cid)
    get(admin, "AddItemToQuote", APMObjectIDs=add_item(admin, NFAARONASKINGPRICE="450.50")[0])
    _, qid, quote = save(admin, cid, **fields)
    return qid, quote, cid, lambda action, **f: save(admin, cid, action=action, **{"Quote.QuotationID": qid, "Quote.QuoteID": quote, **f})[0]


def test_create_items_save_convert_notes_and_delete(admin):
    cid, last = new_contact()
    form = get(admin, "Create", contactID=cid).text
    assert all(t in form for t in ("Ann " + last, ">Sell Equipment<", "New Equipment: Prospect", ">Won<", "Dear customer"))
    a, b = (add_item(admin)[0] for _ in range(2))
    assert get(admin, "AddItemToQuote", APMObjectIDs=a + ",NOPE").json() == \
        {"result": True, "ItemsMessage": "NOPE", "IsExists": ""}
    assert get(admin, "AddItemToQuote", APMObjectIDs=a + "," + b).json()["IsExists"] == a
    assert get(admin, "RemoveItemFromQuote", itemID=b).json()["result"] is True
    assert b not in get(admin, "GetQuoteItemList").text
    answer, qid, quote = save(admin, cid, **{"Quote.InterestTypeID": 2, "QuoteItems[0].ItemID": a, "QuoteItems[0].QuotePrice": "420"})
    assert "Quote  added" in answer.text and a in answer.text
    assert sql("SELECT ItemID, QuotePrice, QuoteFrom, InterestTypeID FROM QuoteItems JOIN Quotes USING (QuotationID) WHERE QuotationID = %s",
               qid) == [[a, "420.00", "3", "2"]]
    save(admin, cid, action="convert quote", **{"Quote.QuotationID": qid, "Quote.QuoteID": quote})
    assert status(qid) == "2"
    assert get(admin, "AddNotesForQuote", QuotationID=qid, Notes="Called").json() == {"result": True}
    assert admin.get(Q + clicked(answer.text, "Add note", note="Tue & Wed 10% off")).json() == {"result": True}
    assert clicked(answer.text, "Add items", stock="A&B").startswith("AddItemToQuote?APMObjectIDs=A%26B")
    assert "Site Admin: Tue &amp; Wed 10% off" in get(admin, "GetNoteList", quotationID=qid).text
    assert "Site Admin: Called" in get(admin, "GetNoteList", quotationID=qid).text
    assert "sales person: Site Admin" in get(admin, "GetQuoteDetailsPreview", QuotationID=qid).text
    assert {"QuoteFromID": 3, "QuoteFromName": "Call"} in get(admin, "GetQuoteFrom").json()
    assert SALES["userID"] in [s["UserID"] for s in get(admin, "GetSalesman").json()]
    get(admin, "DeleteQuote", QuotationID=qid)
    assert sql("SELECT 1 FROM Quotes WHERE QuotationID = %s", qid)
    assert post_form(admin, Q + "DeleteQuote", {"QuotationID": qid}, page=Q + "Edit?quotationID=%d" % qid).json() == {"result": True}
    assert not sql("SELECT 1 FROM Quotes WHERE QuotationID = %s", qid)


def test_send_quote_and_noquote_mail_the_customer(admin, mailbox):
    qid, quote, _, act = new_quote(admin)
    assert "Quote sent and status updated" in act("send quote", **{"Quote.CcList": "boss@example.com"}).text
    [mail] = mailbox()
    assert (mail["To"], mail["Cc"], mail["Subject"]) == ("ann@example.com", "boss@example.com", "Your quote " + quote)
    assert "/quotelookup/ann%40example.com/" + quote in body(mail) and "450.50" in body(mail) and status(qid) == "2"
    qid, quote, cid, _ = new_quote(admin)
    assert "Regards,\nSite Admin" in get(admin, "Noquote", quotationID=qid).text
    send = {"quotationID": qid, "contactID": cid, "action": "send"}
    assert admin.post(Q + "Noquote", data=dict(send, responseText="")).url.endswith(Q + "GetAll")
    assert len(mailbox()) == 1 and status(qid) == "1"
    admin.post(Q + "Noquote", data=dict(send, responseText="All sold"))
    assert "All sold" in body(mailbox()[1]) and status(qid) == "3"


def test_lists_filter_count_and_reassign(admin, mailbox):
    qid, quote, _, act = new_quote(admin, **{"Quote.OpportunityFunnelStageID": 2})
    page = get(admin, "GetAll").text
    assert 'selected="selected" value="1">PENDING<' in page and ">Call<" in page and quote in page and "Sam Seller</a>" in page
    assert quote not in admin.post(Q + "GetAll", data={"QuoteFromID": 2, "QuoteStatusID": 1}).text
    assert quote in get(admin, "GetQuotationList", QuoteFromID=3, QuoteStatusID=1).text
    url = "http://x/Edit?quotationID=%d" % qid
    assert admin.post(Q + "ReassignQuote", data={"quoteId": quote, "userId": SALES["userID"]}, headers={"Referer": url}).json() == {"result": True}
    [mail] = mailbox()
    assert mail["To"] == "sales@zentevel.local" and "Dear Sam Seller" in body(mail) and url in body(mail)
    assert quote in get(admin, "GetPendingQuotationsListByUser", **SALES).text
    assert re.search(r"Prospect \d+ \| Qualified [1-9]", get(admin, "GetQuoteInterestDetailsByUser", **SALES).text)
    act("convert quote")
    for pizza in (False, True):
        assert (quote in get(admin, "GetProcessedQuotationListByUser", isPizzaQuote=pizza, **SALES).text) != pizza


def test_webcat_searches_add_to_quote_and_order(admin):
    qid, _, cid, _ = new_quote(admin)
    cat, sub = category(admin)
    sql("UPDATE SubCategories SET SortField1 = 'Width' WHERE SubCategoryID = %s", sub)
    a = add_item(admin, CategoryID=cat, SubCategoryID=sub, NFAARONASKINGPRICE="700", files=[("fileUpload", ("a.png", PNG))],
                 **{"lstSpecifications[0].ItemSpecificationID": spec(cat, "Width", 1), "lstSpecifications[0].Value": "36 in"})[0]
    b = add_item(admin, CategoryID=cat, SubCategoryID=sub, APMOBJSTAGE=3)[0]

    def w(action, **params):
        return admin.get(W + action, params=params).text
    assert "Quote %d Ann" % qid in w("Index", quotationID=qid, contactID=cid)
    found = w("GetItemsByCategory", SubCategoryID=sub, CategoryName="C", SubCategoryName="S")
    assert "C - S - 2 Items" in found and "<th>Width</th>" in found and "<td>36 in</td>" in found
    assert "- 1 Item" in w("GetItemsByKeyWord", StockOrKeyword=a, APMOBJSTAGE=1) and b in w("GetItemsByRecentPurchase", Days=1, APMOBJSTAGE=3)
    assert "There is no result" in w("GetItemsByKeyWord", StockOrKeyword=uid("none"))
    assert a + "_a.png" in w("GetItemImageList", APMObjectID=a)
    items = {"QuotationID": qid, "ItemDetails[0].APMOBJECTID": a, "ItemDetails[1].APMOBJECTID": b, "ItemDetails[1].APMOBJSTAGE": 3}
    items.update({"ItemDetails[%d].IsAddedToCart" % i: "true" for i in (0, 1)})
    admin.get(W + "AddItemToWebQuote", params=items)
    assert [a, "700.00"] not in sql("SELECT ItemID, QuotePrice FROM QuoteItems WHERE QuotationID = %s", qid)
    page = W + "Index?quotationID=%s&contactID=%s" % (qid, cid)
    assert post_form(admin, W + "AddItemToWebQuote", items, page=page).json() == {"added": True, "result": "", "itemNames": a}
    assert [a, "700.00"] in sql("SELECT ItemID, QuotePrice FROM QuoteItems WHERE QuotationID = %s", qid)
    assert w("ClearWebCatQuoteItems") == '{"success":true}'
    order = w("UpdateItemsOrder", CategoryID=cat, SubCategoryID=sub, APMOBJSTAGE=0, languageID=1)
    assert order.index(a) < order.index(b)
