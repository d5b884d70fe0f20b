import re
import uuid

from conftest import post_form, sql

U = "/Admin/SpecificationManager/"


def name(prefix):
    return prefix + " " + uuid.uuid4().hex[:8]


def create(site, spec_name, dropdown=True):
    token = re.search(r'name="__RequestVerificationToken" type="hidden" value="([^"]+)"', site.get(U + "Create").text).group(1)
    data = {"__RequestVerificationToken": token, "SpecificationName": spec_name, "IsDropDown": "true" if dropdown else "false"}
    return site.post(U + "Create", data=data)


def new_spec(site, dropdown=True):
    spec_name = name("Spec")
    return int(create(site, spec_name, dropdown).url.rsplit("/", 1)[1]), spec_name


def post(site, action, **data):
    return site.post(U + action, data=data).json()


def test_index_and_lists(site):
    cat = name("Cat")
    site.post("/Admin/CatSubcat/AddUpdateCategory", data={"CategoryName": cat})
    sid, spec_name = new_spec(site)
    page = site.get(U + "Index").text
    assert cat in page and spec_name in page and "Edit/%d" % sid in page
    assert spec_name in site.get(U + "GetSpecificationList").text


def test_create_and_refuse_taken_name(site):
    spec_name = name("Width")
    r = create(site, spec_name, dropdown=False)
    sid = int(sql("SELECT ItemSpecificationID FROM ItemSpecifications WHERE SpecificationName = %s", spec_name)[0][0])
    assert r.url.endswith(U + "Edit/%d" % sid) and "Item Specification added successfully!!" in r.text
    assert sql("SELECT Type FROM ItemSpecifications WHERE ItemSpecificationID = %s", sid) == [["1"]]
    assert "Specification with same name already exists!!" in create(site, spec_name.upper()).text
    assert sql("SELECT Type FROM ItemSpecifications WHERE ItemSpecificationID = %s", new_spec(site)[0]) == [["2"]]


def test_edit_and_delete(site):
    sid, spec_name = new_spec(site, dropdown=False)
    _, taken = new_spec(site)
    assert "Item Specification updated successfully!!" not in site.get(U + "Edit/%d" % sid).text
    unsent = site.post(U + "Edit/%d" % sid, data={"ItemSpecificationID": sid, "SpecificationName": spec_name + " C", "IsDropDown": "true"})
    assert unsent.status_code == 500 and sql("SELECT SpecificationName FROM ItemSpecifications WHERE ItemSpecificationID = %s", sid) == [[spec_name]]
    r = post_form(site, U + "Edit/%d" % sid, {"ItemSpecificationID": sid, "SpecificationName": spec_name + " B", "IsDropDown": "true"})
    assert r.url.endswith("Edit/%d" % sid) and "Item Specification updated successfully!!" in r.text and "Add option" in r.text
    assert sql("SELECT SpecificationName, Type FROM ItemSpecifications WHERE ItemSpecificationID = %s", sid) == [[spec_name + " B", "2"]]
    r = post_form(site, U + "Edit/%d" % sid, {"ItemSpecificationID": sid, "SpecificationName": taken, "IsDropDown": "false"})
    assert "Specification with same name already exists!!" in r.text
    assert post(site, "Delete", specificationID=sid) == {"status": True, "message": "Option has been deleted successfully."}
    assert sql("SELECT count(*) FROM ItemSpecifications WHERE ItemSpecificationID = %s", sid) == [["0"]]
    assert site.get(U + "Edit/999999").status_code == 200
    assert post(site, "Delete", specificationID=0) == \
        {"status": False, "message": "Could not found specification id. Please refresh page and try again!!"}


def test_options(site):
    sid, _ = new_spec(site)
    assert post(site, "AddSpecificationOption", itemSpecificationID=sid, optionName="Gas") == \
        {"status": True, "message": "Option has been added successfully."}
    post(site, "AddSpecificationOption", itemSpecificationID=sid, optionName="Electric")
    assert post(site, "AddSpecificationOption", itemSpecificationID=sid, optionName="gas")["message"] == \
        "Option name already exist. Please try with new option name."
    assert post(site, "AddSpecificationOption", itemSpecificationID=sid, optionName="")["message"] == "Option name should not be empty!!"
    assert post(site, "AddSpecificationOption", itemSpecificationID=0, optionName="X")["message"] == \
        "Could not found item specification id! Please refresh page and try again!!"
    page = site.get(U + "ItemSpecificationOptionList", params={"itemSpeficationID": sid}).text
    assert 'value="Electric"' in page and 'value="Gas"' in page
    oid = int(sql("SELECT ItemSpecificationOptionID FROM ItemSpecificationOptions WHERE ItemSpecificationID = %s AND OptionName = 'Gas'", sid)[0][0])
    assert site.get(U + "GetSpecificationOption", params={"itemSpecificationOptionID": oid}).json() == \
        {"status": True, "message": "", "Option": {"ItemSpecificationOptionID": oid, "ItemSpecificationID": sid, "OptionName": "Gas"}}
    assert site.get(U + "GetSpecificationOption", params={"itemSpecificationOptionID": 0}).json()["status"] is False
    assert post(site, "EditSpecificationOption", itemSpecificationOptionID=oid, itemSpecificationID=sid, optionName="Propane") == \
        {"status": True, "message": "Option has been updated successfully."}
    assert post(site, "EditSpecificationOption", itemSpecificationOptionID=oid, itemSpecificationID=sid, optionName="Electric")["message"] == \
        "Option name already exist. Please try with new option name."
    assert post(site, "EditSpecificationOption", itemSpecificationOptionID=0, itemSpecificationID=sid, optionName="A")["message"] == \
        "Could not found item specification id! Please refresh page and try again!!"
    assert 'value="Propane"' in site.get(U + "Edit/%d" % sid).text
    assert post(site, "DeleteSpecificationOption", specificationOptionID=oid) == {"status": True, "message": "Option has been deleted successfully."}
    assert post(site, "DeleteSpecificationOption", specificationOptionID=0)["message"] == \
        "Could not found specification id. Please refresh page and try again!!"
    assert sql("SELECT OptionName FROM ItemSpecificationOptions WHERE ItemSpecificationID = %s", sid) == [["Electric"]]


def test_assign_and_remove(site):
    cid = site.post("/Admin/CatSubcat/AddUpdateCategory", data={"CategoryName": name("Cat")}).json()["modelCategoryID"]
    (sid, spec_name), (_, other) = new_spec(site), new_spec(site)
    assert post(site, "AssignItemSpecificationToCategory", categoryID=cid, specificationID=sid, selected=1) == \
        {"status": True, "message": "Specification has been assigned to the Category!!"}
    page = site.get(U + "GetSpecificationList", params={"categoryID": cid}).text
    assert "<html" not in page and page.index("Assigned") < page.index(spec_name) < page.index("Not assigned") < page.index(other)
    assert post(site, "AssignItemSpecificationToCategory", categoryID=cid, specificationID=sid, selected=0) == \
        {"status": True, "message": "Specification has been removed from the Category!!"}
    assert sql("SELECT count(*) FROM CategoryItemSpecifications WHERE CategoryID = %s", cid) == [["0"]]
    assert post(site, "AssignItemSpecificationToCategory", categoryID=0, specificationID=sid, selected=1)["message"] == \
        "Category id or specification id should be greater than. Please try again!!"


def test_empty_name_shows_its_message(site):
    assert "The SpecificationName field is required." in create(site, "").text
    sid = new_spec(site)[0]
    assert "The SpecificationName field is required." in post_form(site, U + "Edit", {"ItemSpecificationID": sid, "SpecificationName": ""}, page=U + "Edit/%d" % sid).text
