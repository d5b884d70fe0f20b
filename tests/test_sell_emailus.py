import os
import uuid

from conftest import SRC, body, post_form, sql
from test_opportunity import admin_id, new_contact

S, R = "/Admin/SellYourEquipmentAdmin/", "/Admin/RequestForm/"


def new_lead():
    cid, last = new_contact()
    lid = sql("INSERT INTO SellYourEquipment (ContactID, Description) VALUES (%s, 'Closing') RETURNING SellYourEquipmentID", cid)[0][0]
    sql("INSERT INTO SellYourEquipmentItems (SellYourEquipmentID, Manufacturer, ModelNo, Quantity) VALUES (%s, 'Hobart', 'HL200', 2)", lid)
    return lid, cid, "Ann " + last


def new_request():
    cid, last = new_contact()
    return sql("INSERT INTO EmailUs (ContactID, Comments) VALUES (%s, 'Mixers?') RETURNING EmailUsID", cid)[0][0], cid, "Ann " + last


def status(lead=0, request=0):
    return sql("SELECT SellUsReqStatusID FROM SellYourEquipment WHERE SellYourEquipmentID = %s UNION ALL "
               "SELECT EmailUsStatusID FROM EmailUs WHERE EmailUsID = %s", lead, request)[0][0]


def test_lead_list_details_delete_trash(admin):
    (a, _, ann), (b, _, _) = new_lead(), new_lead()
    assert ann in admin.get(S + "AssignmentList").text and ann in admin.get(S + "GetAssignmentList?Status=1").text
    page = admin.get(S + "Details?SellYourEquipmentID=%s" % a).text
    assert ann in page and "Closing" in page and "HL200" in page
    assert S + "AssignmentList?" in admin.get(S + "Details?SellYourEquipmentID=0").url
    assert post_form(admin, S + "Delete", {"SellYourEquipmentID": 0, "Status": 1}, page=S + "AssignmentList").status_code == 400
    admin.get(S + "Delete", params={"SellYourEquipmentID": a, "Status": 1})
    admin.get(S + "MoveToTrash", params={"SellYourEquipmentID": b})
    assert status(lead=a) == status(lead=b) == "1"
    answer = post_form(admin, S + "Delete", {"SellYourEquipmentID": a, "Status": 1}, page=S + "AssignmentList").text
    assert "<table>" in answer and "<html" not in answer and "Email Response Cancelled !" in answer and status(lead=a) == "3"
    assert post_form(admin, S + "MoveToTrash", {"SellYourEquipmentID": b}, page=S + "Details?SellYourEquipmentID=%s" % b).json() == {"isSuccess": True}
    assert status(lead=b) == "3" and ann in admin.get(S + "GetAssignmentList?Status=3").text


def test_reply_templates(admin):
    name, page = uuid.uuid4().hex, S + "Details?SellYourEquipmentID=%s" % new_lead()[0]
    post = lambda action, data: post_form(admin, S + action, data, page=page).json()
    fields = {"Name": name, "Subject": "Hi", "Message": "Interested", "CC": "c@x.org", "BCC": "", "SellYourEquipmentMessageID": 0}
    saved = post("AddUpdateLeadMessage", fields)
    mid = saved["SellYourEquipmentMessageID"]
    assert saved["isSuccess"] and saved["isInserted"] and mid > 0 and name in admin.get(S + "GetDefaultMessageList").text
    assert post("AddUpdateLeadMessage", dict(fields, SellYourEquipmentMessageID=mid, Subject="Offer")) == \
        {"isSuccess": True, "isInserted": False, "SellYourEquipmentMessageID": mid}
    m = admin.get(S + "LoadDefaultMessageDetails", params={"SellYourEquipmentMessageID": mid}).json()
    assert (m["Subject"], m["Message"], m["CCEmail"], m["BCCEmail"]) == ("Offer", "Interested", "c@x.org", "")
    admin.get(S + "DeleteLeadMessage", params={"SellYourEquipmentMessageID": mid})
    assert name in admin.get(S + "GetDefaultMessageList").text
    assert post("DeleteLeadMessage", {"SellYourEquipmentMessageID": mid}) == {"isSuccess": True}
    assert name not in admin.get(S + "GetDefaultMessageList").text


def test_lead_process(admin, mailbox):
    m = "objSellYourEquipmentMessage."
    for button, sends, opty in ("Send and Create Opportunity", 1, 1), ("Create Opportunity NO Send", 0, 1), ("Send With NO Opportunity", 1, 0):
        lid, cid, ann = new_lead()
        answer = admin.post(S + "Details?SellYourEquipmentID=%s" % lid, data={"SellYourEquipmentID": lid, "submit": button, m + "Subject": ann,
                            m + "Message": "We buy it", m + "CCEmail": "c@x.org", m + "BCCEmail": "b@x.org"}).text
        mails = [(x["To"], x["Cc"], body(x).strip()) for x in mailbox() if x["Subject"] == ann]
        assert mails == [("ann@example.com", "c@x.org", "We buy it")] * sends and status(lead=lid) == "2" and "HL200" in answer
        optys = sql("SELECT OpportunityID, OpportunityTypeID FROM Opportunities WHERE ContactID = %s AND Description LIKE '%%2 x Hobart HL200%%'", cid)
        assert ("Opportunity created." in answer) == opty and [o[1] for o in optys] == ["4"] * opty
        assert all("OpportunityID=" + o[0] in answer for o in optys)


def test_email_us_list_and_cancel(admin):
    rid, _, ann = new_request()
    assert ann in admin.get(R + "EmailUsList").text and ann in admin.get(R + "GetEmailUsList?Status=1").text
    assert post_form(admin, R + "Delete", {"EmailUsID": 0, "Status": 1}, page=R + "EmailUsList").status_code == 400
    admin.get(R + "Delete", params={"EmailUsID": rid, "Status": 1})
    assert status(request=rid) == "1"
    answer = post_form(admin, R + "Delete", {"EmailUsID": rid, "Status": 1}, page=R + "EmailUsList").text
    assert ann not in answer and "Email Response Cancelled !" in answer and status(request=rid) == "3"


def test_email_us_details_and_reply(admin, mailbox):
    rid, cid, ann = new_request()
    name, folder = uuid.uuid4().hex, SRC + "/App_Data/EmailUsAttachments/"
    os.makedirs(folder, exist_ok=True)
    open(folder + name, "w").write("photo")
    sql("INSERT INTO EmailUsAttachments (EmailUsID, FileName) VALUES (%s, %s)", rid, name)
    page = admin.get(R + "EmailUsDetails?EmailUsID=%s" % rid).text
    assert ann in page and "Mixers?" in page and "Sam Seller (sales)" in page
    assert admin.get(page[page.index("/Admin/FileOperation/"):].split('"')[0]).text == "photo"
    form = {"EmailUsID": rid, "ContactID": cid, "Email": "ann@example.com", "CC": "", "BCC": "", "Status": 2}
    assert "Response text could not be empty." in admin.post(R + "SendReply", data=dict(form, ReplyComment="")).json()
    assert "Sent to Customer Successfully" in admin.post(R + "SendReply", data=dict(form, ReplyComment="Yes, " + ann)).json()
    [mail] = [m for m in mailbox() if "Yes, " + ann in body(m)]
    assert mail["To"] == "ann@example.com" and "Dear " + ann in body(mail) and "Mixers?" in body(mail) and status(request=rid) == "2"
    admin.get(R + "EmailUsList")
    assert '<textarea name="ReplyComment"></textarea>' in admin.get(R + "EmailUsDetails?EmailUsID=%s" % new_request()[0]).text


def test_email_us_assign_and_convert_to_quote(admin):
    rid, cid, _ = new_request()
    assert "Not Assigned" in admin.post(R + "AssignSalesPerson", data={"EmailUsID": rid, "UserID": ""}).json()
    assert "Successfully" in admin.post(R + "AssignSalesPerson", data={"EmailUsID": rid, "UserID": admin_id()}).json()
    unknown = int(sql("SELECT max(ContactID) FROM Contacts")[0][0]) + 1000
    quote = dict(EmailUsID=rid, ContactID=unknown, Email="a@x.org", salesmanSelected=admin_id())
    assert admin.post(R + "ConvertToQuote", data=quote).json()[0] == "false" and sql("SELECT IsQuoted FROM EmailUs WHERE EmailUsID = %s", rid) == [["f"]]
    assert admin.post(R + "ConvertToQuote", data=dict(quote, ContactID=cid)).json()[0] == "true"
    assert sql("SELECT q.CreatedBy, e.UserID, e.IsQuoted FROM Quotes q, EmailUs e WHERE q.ContactID = %s AND EmailUsID = %s", cid, rid) == \
        [[admin_id(), admin_id(), "t"]]

