import re
import uuid

from conftest import body, sql
from test_item import add_item

NO_IDS = {"CategoryIDs": 0, "SubCategoryIDs": 0}


def items(site, n=2):
    return [add_item(site, APMOBJECTDESCRIPTION="Oven " + str(i), NFAARONASKINGPRICE="100%d.50" % i)[0] for i in range(n)]


def request_quote(site):
    """Puts two items into the cart and sends the quote request; returns the items, the e-mail and the answer."""
    stock = items(site)
    site.post("/RequestQuote/AddItemToQuote", data=dict(NO_IDS, APMObjectIDs=",".join(stock)))
    email = uuid.uuid4().hex[:8] + "@example.com"
    answer = site.post("/request-a-quote", data={"Quote.ContactID": 0, "ContactDetails.FirstName": "Ann", "ContactDetails.LastName": "Lee",
                                                 "ContactDetails.Email": email, "ContactDetails.CountryID": 2, "ContactDetails.Comments": "Soon"})
    return stock, email, answer


def quote_page(email):
    quote_id, link = sql("SELECT QuoteID, CustomerLink FROM Quotes q JOIN Contacts c USING (ContactID) WHERE c.Email = %s", email)[0]
    return quote_id, link[link.index("/quotelookup/"):]


def test_cart_adds_available_items_names_the_others_and_removes(site):
    stock = items(site)
    sold = add_item(site, APMOBJSTAGE=3)[0]
    answer = site.post("/RequestQuote/AddItemToQuote", data=dict(NO_IDS, APMObjectIDs="%s,%s,NOSUCH,%s" % (stock[0], stock[1], sold))).json()
    assert answer == {"status": True, "AddedItems": ", ".join(stock), "NotAvailableItems": "NOSUCH, " + sold}
    cart = site.get("/RequestQuote/CartPopDown").text
    assert stock[0] in cart and stock[1] in cart and sold not in cart and "<html" not in cart
    remove = "/RequestQuote/RemoveItemFromQuoteSystem?APMOBJECTID="
    assert site.get(remove + "NOSUCH").json() == {"status": False, "AddedItems": ""}
    assert site.get(remove + stock[0]).json()["status"] is True
    assert stock[0] not in site.get("/RequestQuote/Index").text
    assert 'name="APMObjectIDs"' in site.get("/RequestQuote/AddItemToQuote").text


def test_quote_request_stores_quote_mails_and_empties_cart(site, mailbox):
    form = site.get("/request-a-quote").text
    assert "Canada" in form and "Ontario" in form
    stock, email, answer = request_quote(site)
    assert answer.url.endswith("/Thank-You-For-Your-Quote-Request") and "Thank you for your quote request" in answer.text
    quote_id, path = quote_page(email)
    page = site.get(path).text
    assert "Quote " + quote_id in page and "Ann Lee" in page and "Canada" in page and "Dear customer" in page
    assert stock[0] in page and "1000.50" in page and "2002.00" in page
    [mail] = [m for m in mailbox() if email in body(m)]
    assert mail["To"] == "quotes@zentevel.local" and mail["Cc"] == "quotes-cc@zentevel.local"
    assert mail["Subject"] == "Request a Quote: Website Request Alert" and stock[0] in body(mail) and stock[1] in body(mail)
    assert stock[0] not in site.get("/RequestQuote/CartPopDown").text


def test_quote_page_shows_sales_person_marks_viewed_and_exports_pdf(site):
    email = request_quote(site)[1]
    quote_id, path = quote_page(email)
    page = site.get(path).text
    assert "Your sales person: Sam Seller" in page
    assert sql("SELECT IsQuoteViewed FROM Quotes WHERE QuoteID = %s", quote_id) == [["t"]]
    assert "Your sales person: Sam Seller" in site.get(path).text
    link = re.search(r'href="([^"]*ExportPdf[^"]*)"', page).group(1).replace("&amp;", "&")
    pdf = site.get(link)
    assert pdf.headers["Content-Type"].startswith("application/pdf") and pdf.content.startswith(b"%PDF")


def test_quote_page_and_pdf_only_for_the_quotes_email(site):
    quote_id, path = quote_page(request_quote(site)[1])
    other = "/quotelookup/someone@example.com/" + quote_id
    assert site.get(other).status_code == 404
    for params in ({"QuoteID": quote_id}, {"QuoteID": quote_id, "Email": "someone@example.com"}):
        assert not site.get("/QuoteLookup/ExportPdf", params=params).content.startswith(b"%PDF")


def test_info_request_stores_contact_and_item_and_keeps_the_quote_cart(site):
    stock, cart = items(site)
    site.post("/RequestQuote/AddItemToQuote", data=dict(NO_IDS, APMObjectIDs=cart))
    ask = {"APMObjectIDs": stock, **NO_IDS}
    assert site.get("/RequestMoreInfo/RequestInfoItem", params=ask).json()["AddedItems"] == stock
    assert stock in site.get("/request-more-info").text
    assert site.get("/RequestMoreInfo/RemoveItemFromInfo", params={"APMOBJECTID": stock}).json()["status"] is True
    assert stock not in site.get("/request-more-info").text
    assert site.get("/RequestMoreInfo/RemoveItemFromInfo", params={"APMOBJECTID": cart}).json()["status"] is False
    assert cart in site.get("/RequestQuote/CartPopDown").text
    site.get("/RequestMoreInfo/RequestInfoItem", params=ask)
    email = uuid.uuid4().hex[:8] + "@example.com"
    answer = site.post("/request-more-info", data={"ContactDetails.FirstName": "Bo", "ContactDetails.Email": email, "ContactDetails.Comments": "Gas?"})
    assert answer.url.endswith("/Thanks-Request-More-Info") and "Thank you for your request" in answer.text
    assert sql("SELECT r.APMOBJECTID, r.Comments, c.FirstName, c.CreatedFrom FROM RequestInfo r JOIN Contacts c USING (ContactID) WHERE c.Email = %s",
               email) == [[stock, "Gas?", "Bo", "web"]]
    assert stock not in site.get("/request-more-info").text
    assert cart in site.get("/RequestQuote/CartPopDown").text
