import random
import re

from conftest import body, post_form, sql
from test_item import add_item
from test_opportunity import new_contact
from test_quote_admin import SALES, get, status

P = "/Admin/PizzaMaster/"


def pizza_quote(admin, **fields):
    cid, last = new_contact()
    assert "Ann " + last in admin.get(P + "Create", params={"contactID": cid}).text
    item = add_item(admin, NFAARONASKINGPRICE="450.50")[0]
    get(admin, "AddItemToQuote", APMObjectIDs=item)
    items = admin.get(P + "GetQuoteItemList").text
    assert item in items and "<html" not in items
    answer = admin.post(P + "Create", data=dict({"Quote.ContactID": cid, "Quote.IsPizzaQuote": "true", "quotefrom": 3, "action": "save"}, **fields))
    qid = int(re.search(r"/Admin/PizzaMaster/Edit\?quotationID=(\d+)$", answer.url).group(1))
    return answer, qid, sql("SELECT QuoteID FROM Quotes WHERE QuotationID = %s", qid)[0][0], cid, item


def test_create_and_edit_a_dealer_quote(admin):
    answer, qid, quote, _, item = pizza_quote(admin)
    assert all(t in answer.text for t in ("Quote  added", 'value="send to dealer" hidden="hidden"', item, 'name="Quote.IsPizzaQuote" value="true"'))
    assert sql("SELECT IsPizzaQuote, QuoteFrom FROM Quotes WHERE QuotationID = %s", qid) == [["t", "3"]]


def test_list_counts_and_processed_filter(admin):
    _, qid, quote, cid, _ = pizza_quote(admin, **{"Quote.OpportunityFunnelStageID": 2})
    admin.post("/Admin/Quote/ReassignQuote", data={"quoteId": quote, "userId": SALES["userID"]}, headers={"Referer": "http://x/"})
    page = admin.get(P + "Index").text
    assert quote in page and "PizzaMaster/Edit?quotationID=%d" % qid in page and "Processed quotes" not in page
    assert "isPizzaQuote=True" in page and re.search(r"Qualified [1-9]", page) and re.search(r"<td>Sam Seller</td><td>[1-9]\d* pending</td>", page)
    assert "GetPendingQuotationsListByUser" not in page and "GetQuoteInterestDetailsByUser" not in page
    assert quote not in admin.get("/Admin/Quote/GetAll").text
    sql("UPDATE Quotes SET QuoteStatusID = 2 WHERE QuotationID = %s", qid)
    for status_id, shown in ((1, False), (2, True)):
        page = admin.post(P + "Index", data={"QuoteFromID": 3, "QuoteStatusID": status_id}).text
        assert (quote in page) == shown and ("Processed quotes" in page) == shown
    assert quote in get(admin, "GetProcessedQuotationListByUser", isPizzaQuote=True, **SALES).text


def test_dealer_contacts_and_send_to_dealer(admin, mailbox):
    _, qid, quote, cid, item = pizza_quote(admin)
    account = random.randint(10 ** 6, 10 ** 9)
    dealer = sql("INSERT INTO Contacts (AccountID, FirstName, LastName, Email) VALUES (%s, 'Dan', 'Dealer', 'dan@dealer.example') RETURNING ContactID", account)[0][0]
    assert "dealer(%s)" % dealer in admin.get(P + "GetContactsForAccount", params={"accountID": account}).text
    for empty in (account + 1, 0):
        assert "<tr>" not in admin.get(P + "GetContactsForAccount", params={"accountID": empty}).text
    save = {"dealerId": dealer, "quoteId": quote}
    admin.get(P + "SaveDealerInformation", params=save)
    assert sql("SELECT DealerId IS NULL FROM Quotes WHERE QuotationID = %s", qid) == [["t"]]
    assert post_form(admin, P + "SaveDealerInformation", save, page=P + "Edit?quotationID=%d" % qid).json() == {"type": True}
    assert admin.get(P + "GetDealerInformation", params={"dealerId": dealer}).json()["result"]["EmailAddress"] == "dan@dealer.example"
    page = admin.get(P + "Edit", params={"quotationID": qid}).text
    assert "Dealer: Dan Dealer" in page and 'value="send to dealer">' in page
    get(admin, "AddNotesForQuote", QuotationID=qid, Notes="Wants delivery")
    answer = admin.post(P + "Create", data={"Quote.QuotationID": qid, "Quote.QuoteID": quote, "Quote.DealerId": dealer, "action": "send to dealer"})
    assert "Quote sent and status updated successfully!!" in answer.text and status(qid) == "2"
    [mail] = mailbox()
    assert (mail["To"], mail["Subject"]) == ("dan@dealer.example", "Dealer Quote Re-Assignment: PizzaMaster Opportunity")
    assert all(t in body(mail) for t in ("Dear Dan Dealer", quote, "Ann ", "Site Admin", item, "450.50", "Wants delivery"))
