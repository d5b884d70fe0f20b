import re
import uuid

from conftest import post_form, sql
from test_catsubcat import new_category, new_subcategory

O = "/Admin/Opportunity/"


def new_contact():
    last = "Lee" + uuid.uuid4().hex[:8]
    return sql("INSERT INTO Contacts (FirstName, LastName, CompanyName, Email) VALUES ('Ann', %s, 'Diner Co', 'ann@example.com') "
               "RETURNING ContactID", last)[0][0], last


def save(site, **fields):
    """Posts the opportunity form; returns the answer and the opportunity's id."""
    answer = site.post(O + "AddUpdate", data=fields)
    return answer, int(re.search(r"OpportunityID=(\d+)$", answer.url).group(1))


def stage_id(type_id, name):
    return sql("SELECT OpportunityFunnelStageID FROM OpportunityFunnelStages WHERE OpportunityTypeID = %s AND StageName = %s", type_id, name)[0][0]


def admin_id():
    return sql("SELECT Id FROM AspNetUsers WHERE UserName = 'admin'")[0][0]


def test_create_form_saves_and_updates_an_opportunity(admin):
    cid, last = new_contact()
    form = admin.get(O + "Create", params={"ContactID": cid}).text
    assert "Ann " + last in form and "Diner Co" in form and ">Sell Equipment</option>" in form
    assert [s["StageName"] for s in admin.get(O + "GetFunnelStageByType", params={"TypeID": 1}).json()][:2] == ["Prospect", "Qualified"]
    answer, oid = save(admin, OpportunityID=0, ContactID=cid, Topic="Two fryers", OpportunityTypeID=1,
                       OpportunityFunnelStageID=stage_id(1, "Prospect"), RatingID=1, UserID=admin_id(), EstimateRevenue="1500.50")
    assert "Opportunity created successfully." in answer.text and "Ann " + last in answer.text and "Two fryers" in answer.text
    answer, _ = save(admin, OpportunityID=oid, ContactID=cid, Topic="Three fryers", OpportunityTypeID=1,
                     OpportunityFunnelStageID=stage_id(1, "Proposal"), RatingID=2, UserID="", EstimateRevenue="")
    assert answer.url.endswith(O + "Create?OpportunityID=%d" % oid) and "Opportunity updated successfully." in answer.text
    assert sql("SELECT ContactID, Topic, RatingID, UserID, EstimateRevenue FROM Opportunities WHERE OpportunityID = %s", oid) == \
        [[cid, "Three fryers", "2", "", ""]]


def test_create_from_sell_lead_is_of_type_4(admin):
    cid, last = new_contact()
    form = admin.get(O + "CreateOptyFromSell", params={"ContactID": cid}).text
    assert "Ann " + last in form and '<option selected="selected" value="4">Sell Equipment</option>' in form
    _, oid = save(admin, OpportunityID=0, ContactID=cid, OpportunityTypeID=4, OpportunityFunnelStageID=stage_id(4, "Lead"))
    assert sql("SELECT OpportunityTypeID FROM Opportunities WHERE OpportunityID = %s", oid) == [["4"]]


def test_list_search_filters_sorts_and_interest_counts(admin):
    cid, last = new_contact()
    word = uuid.uuid4().hex[:10]
    for topic, rating in (("B " + word, 1), ("A " + word, 3)):
        save(admin, OpportunityID=0, ContactID=cid, Topic=topic, OpportunityTypeID=2, RatingID=rating, UserID=admin_id(),
             OpportunityFunnelStageID=stage_id(2, "Won"))
    assert "<h1>Opportunities</h1>" in admin.get(O + "List").text

    def rows(**params):
        query = dict(dict(sEcho=7, iDisplayStart=0, iDisplayLength=10, sSearch=word, iSortCol_0=1, sSortDir_0="asc"), **params)
        return admin.get(O + "GetOpportunities", params=query).json()
    answer = rows()
    assert (answer["sEcho"], answer["recordsTotal"], answer["recordsFiltered"], answer["iTotalDisplayRecords"]) == ("7", 2, 2, 2)
    first = answer["aaData"][0]
    assert (first["Topic"], first["Rating"], first["CustomerName"], first["Company"], first["OptyTypeName"]) == \
        ("A " + word, "Cold", "Ann " + last, "Diner Co", "Used Equipment")
    assert [r["Topic"] for r in rows(sSortDir_0="desc")["aaData"]] == ["B " + word, "A " + word]
    assert [r["Rating"] for r in rows(RatingID=1)["aaData"]] == ["Hot"]
    assert rows(UserID=str(uuid.uuid4()))["aaData"] == []
    assert rows(iDisplayStart=1)["aaData"][0]["Topic"] == "B " + word
    won = sql("SELECT count(*) FROM Opportunities o JOIN OpportunityFunnelStages f USING (OpportunityFunnelStageID) "
              "WHERE o.UserID = %s AND f.OpportunityTypeID = 2 AND f.StageName = 'Won'", admin_id())[0][0]
    assert "Used Equipment: Prospect 0 | Qualified 0 | Proposal 0 | Negotiation 0 | Won " + won in \
        admin.get(O + "GetIntrestDataByUserID", params={"UserID": admin_id()}).text

def test_products_add_edit_delete(admin):
    cat = new_category(admin)
    sub = new_subcategory(admin, cat)
    assert [s["SubCategoryID"] for s in admin.get(O + "GetSubCategoryByCategoryID", params={"CategoryID": cat}).json()] == [sub]
    _, oid = save(admin, OpportunityID=0, ContactID=new_contact()[0])
    added = admin.post(O + "AddUpdateProductData", data={"OpportunityID": oid, "CategoryID": cat, "SubCategoryID": sub, "Quantity": 2, "Comments": "gas"})
    assert "Product Added Successfully!!" in added.text and "<html" not in added.text
    pid = sql("SELECT ProductsToOpportunityID FROM ProductsToOpportunity WHERE OpportunityID = %s", oid)[0][0]
    edit = admin.get(O + "EditProduct", params={"ProductsToOpportunityID": pid}).text
    assert 'value="gas"' in edit and '<option selected="selected" value="%s">' % sub in edit
    updated = admin.post(O + "AddUpdateProductData", data={"ProductsToOpportunityID": pid, "OpportunityID": oid, "CategoryID": cat,
                                                           "SubCategoryID": sub, "Quantity": 5, "Comments": "electric"})
    assert "Product Details updated Successfully!!" in updated.text
    products = admin.get(O + "GetProducts", params={"OpportunityID": oid}).text
    assert "electric" in products and "<td>5</td>" in products
    admin.get(O + "DeleteProduct", params={"ProductsToOpportunityID": pid, "OpportunityID": oid})
    assert "electric" in admin.get(O + "GetProducts", params={"OpportunityID": oid}).text
    deleted = post_form(admin, O + "DeleteProduct", {"ProductsToOpportunityID": pid, "OpportunityID": oid}, page=O + "GetProducts?OpportunityID=%d" % oid)
    assert "Product Deleted Successfully !" in deleted.text and "electric" not in deleted.text
    assert "electric" not in admin.get(O + "Create", params={"OpportunityID": oid}).text


def test_notes_add_and_empty_note_adds_nothing(admin):
    _, oid = save(admin, OpportunityID=0, ContactID=new_contact()[0])
    answer = admin.post(O + "AddNote", data={"Note": "Called the chef", "OpportunityID": oid})
    assert answer.url.endswith(O + "GetOpportunityNotes?OpportunityID=%d" % oid) and "Called the chef" in answer.text
    assert "Site Admin: Called the chef" in admin.get(O + "GetOpportunityNotes", params={"OpportunityID": oid}).text
    admin.post(O + "AddNote", data={"Note": "", "OpportunityID": oid})
    admin.post(O + "AddNote", data={"Note": "lost", "OpportunityID": 0})
    assert sql("SELECT Notes FROM OpportunityNotes WHERE OpportunityID IN (%s, 0)", oid) == [["Called the chef"]]


def test_refused_value_shows_the_form_again_with_contact_lists_and_posted_values(admin):
    cid, last = new_contact()
    _, oid = save(admin, OpportunityID=0, ContactID=cid, Topic="Fryers", OpportunityTypeID=1)
    admin.post(O + "AddNote", data={"Note": "Called the chef", "OpportunityID": oid})
    page = admin.post(O + "AddUpdate", data=dict(OpportunityID=oid, ContactID=cid, Topic="Ovens", OpportunityTypeID=2, RatingID=3,
                                                 UserID=admin_id(), EstimateRevenue="lots", OpportunityFunnelStageID=stage_id(2, "Won"))).text
    assert "The value &#39;lots&#39; is not valid" in page and "Contact: Ann %s, Diner Co" % last in page and "Called the chef" in page
    assert all(t in page for t in ('<option selected="selected" value="2">Used Equipment</option>', '<option selected="selected" value="3">Cold</option>',
                                   '<option selected="selected" value="%s">admin</option>' % admin_id(), 'value="Ovens"', 'value="lots"',
                                   'data-v="%s"' % stage_id(2, "Won")))


def test_failed_save_shows_the_form_again_with_contact_lists_and_posted_values(admin):
    cid, last = new_contact()
    page = admin.post(O + "AddUpdate", data=dict(OpportunityID=0, ContactID=cid, Topic="Ovens", OpportunityTypeID=2, RatingID=3,
                                                 UserID=admin_id(), EstimateRevenue="99999999999")).text
    assert "System Error Occurred." in page and "Contact: Ann %s, Diner Co" % last in page and 'value="Ovens"' in page
    assert '<option selected="selected" value="2">Used Equipment</option>' in page and '<option selected="selected" value="3">Cold</option>' in page
