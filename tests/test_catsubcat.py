import os
import uuid

from conftest import SRC, post_form, sql

U = "/Admin/CatSubcat/"
PNG = open(os.path.join(SRC, "Content", "img", "no-image.png"), "rb").read()


def name(prefix):
    return prefix + " " + uuid.uuid4().hex[:8]


def get(site, action, **params):
    return site.get(U + action, params=params).json()


def post(site, action, files=None, **data):
    return site.post(U + action, data=data, files=files).json()


def delete(site, action, page="CategoryManagement", **data):
    """Posts a delete with the anti-forgery token of its page, as the page's script does."""
    return post_form(site, U + action, data, page=U + page).json()


def new_category(site):
    return post(site, "AddUpdateCategory", CategoryName=name("Cat"))["modelCategoryID"]


def new_subcategory(site, category_id):
    return post(site, "AddUpdateSubCategory", CategoryID=category_id, SubCategoryName=name("Sub"))["modelSubCategoryID"]


def test_category_add_update_refuses_duplicate_and_lists(site):
    cat = name("Cooking")
    answer = post(site, "AddUpdateCategory", CategoryName=cat)
    assert answer["status"] and answer["msg"] == "Category created / updated successfully."
    cid = answer["modelCategoryID"]
    assert post(site, "AddUpdateCategory", CategoryName=cat.upper()) == {
        "status": False, "msg": "Category with same name already Exists. Please use different name.", "modelCategoryID": 0}
    post(site, "AddUpdateCategory", CategoryID=cid, CategoryName=cat + " B", IsActive="false")
    data = get(site, "GetCategoryData", CategoryID=cid)
    assert (data["CategoryName"], data["IsActive"], data["HasImage"], data["Image"]) == \
        (cat + " B", False, False, "/Content/img/no-image.png")
    assert cat + " B" in site.get(U + "CategoryManagement").text


def test_category_image_upload_and_delete(site):
    cid = new_category(site)
    answer = post(site, "UpdateCategoryImage", files={"UploadedFile": ("c.png", PNG)}, CategoryID=cid)
    assert answer["msg"] == "Category image uploaded successfully."
    data = get(site, "GetCategoryData", CategoryID=cid)
    assert data["HasImage"] and data["Image"] == "/Content/img/Categories/%d_c.png" % cid
    assert site.get(data["Image"]).content == PNG
    answer = delete(site, "DeleteCategoryImage", CategoryID=cid, FileName=data["Image"])
    assert answer["msg"] == "Category image deleted successfully."
    assert not get(site, "GetCategoryData", CategoryID=cid)["HasImage"]
    assert site.get(data["Image"]).status_code == 404


def test_category_order(site):
    a, b = new_category(site), new_category(site)
    answer = post(site, "UpdateCategoriesOrder", **{"orderedCategories[0].CategoryID": b, "orderedCategories[1].CategoryID": a})
    assert answer["msg"] == "Updated sort order successfully."
    ids = [c["CategoryID"] for c in get(site, "GetOrderedCategoryList")]
    assert ids.index(b) < ids.index(a)


def test_delete_category_refused_while_it_has_subcategories(site):
    cid = new_category(site)
    sid = new_subcategory(site, cid)
    assert delete(site, "DeleteCategory", CategoryID=cid) == \
        {"status": False, "msg": "Category can not be deleted. It has active sub-categories in it."}
    assert delete(site, "DeleteSubCategory", "SubCategoryManagement", SubCategoryID=sid)["msg"] == "Sub Category Deleted Successfully."
    assert site.get(U + "DeleteCategory", params={"CategoryID": cid}).status_code == 404
    assert site.post(U + "DeleteCategory", data={"CategoryID": cid}).status_code == 500
    assert sql("SELECT count(*) FROM Categories WHERE CategoryID = %s", cid) == [["1"]]
    assert delete(site, "DeleteCategory", CategoryID=cid) == {"status": True, "msg": "Category Deleted Successfully."}
    assert sql("SELECT count(*) FROM Categories WHERE CategoryID = %s", cid) == [["0"]]


def test_subcategory_add_details_list_and_sort_fields(site):
    cid = new_category(site)
    sub = name("Ovens")
    answer = post(site, "AddUpdateSubCategory", CategoryID=cid, SubCategoryName=sub, SortField1="Width", SortField3="Fuel")
    assert answer["status"] and answer["msg"] == "Sub Category created / updated successfully."
    sid = answer["modelSubCategoryID"]
    assert post(site, "AddUpdateSubCategory", CategoryID=cid, SubCategoryName=sub)["msg"] == \
        "Sub Category with same name already Exists. Please use different name."
    details = get(site, "GetSubCategoryDetails", SubCategoryID=sid)
    assert (details["SubCategoryName"], details["CategoryID"], details["HasImage"], details["SubCategoryLogoHasImage"]) == \
        (sub, cid, False, False)
    assert [s["SubCategoryID"] for s in get(site, "GetSubCategoryByCategoryID", CategoryID=cid)] == [sid]
    assert get(site, "GetSortFieldsBySubCategoryID", SubCategoryID=sid) == \
        [{"SortField1": "Width", "SortField2": None, "SortField3": "Fuel"}]
    assert sub in site.get(U + "SubCategoryManagement").text


def test_subcategory_image_and_logo(site):
    sid = new_subcategory(site, new_category(site))
    for logo in ("false", "true"):
        answer = post(site, "UpdateSubCategoryImage", files={"UploadedFile": ("s.png", PNG)}, SubCategoryID=sid, IsLogoUpdate=logo)
        assert answer["msg"] == "Image uploaded successfully."
    details = get(site, "GetSubCategoryDetails", SubCategoryID=sid)
    assert (details["Image"], details["SubCategoryLogo"], details["HasImage"], details["SubCategoryLogoHasImage"]) == \
        ("/Content/img/SubCategories/%d_s.png" % sid, "/Content/img/SubCategories/%d_logo_s.png" % sid, True, True)
    delete(site, "DeleteSubCategoryImage", "SubCategoryManagement", SubCategoryID=sid, FileName=details["SubCategoryLogo"], isLogoUpdate="true")
    details = get(site, "GetSubCategoryDetails", SubCategoryID=sid)
    assert details["HasImage"] and not details["SubCategoryLogoHasImage"]


def test_subcategory_order(site):
    cid = new_category(site)
    a, b = new_subcategory(site, cid), new_subcategory(site, cid)
    post(site, "UpdateSubCategoriesOrder", **{"orderedSubCategories[0].SubCategoryID": b, "orderedSubCategories[1].SubCategoryID": a})
    assert [s["SubCategoryID"] for s in get(site, "GetSubCategoryByCategoryID", CategoryID=cid)] == [b, a]


def test_delete_subcategory_refused_while_it_has_items(site):
    sid = new_subcategory(site, new_category(site))
    sql("INSERT INTO Items (SubCategoryID) VALUES (%s)", sid)
    assert delete(site, "DeleteSubCategory", "SubCategoryManagement", SubCategoryID=sid) == \
        {"status": False, "msg": "Sub Category can not be deleted, It has active item/s.", "modelSubCategoryID": sid}


def test_subcategory_filters(site):
    sid = new_subcategory(site, new_category(site))
    answer = post(site, "AddUpdateFilters", **{"filters[0].SubCategoryID": sid, "filters[0].FilterName": "Gas",
                                               "filters[1].SubCategoryID": sid, "filters[1].FilterName": "Electric"})
    assert answer == {"status": True, "msg": "Sub Category Filters Successfully Saved."}
    gas, electric = get(site, "GetSubCategoryFilters", subcategoryID=sid)["filters"]
    post(site, "AddUpdateFilters", **{"filters[0].FilterID": electric["FilterID"], "filters[0].FilterName": "Induction"})
    sql("INSERT INTO Items (SubCategoryID, Filter) VALUES (%s, %s)", sid, electric["FilterID"])
    assert post(site, "DeleteSubcategoryFilter", filterID=electric["FilterID"]) == \
        {"status": False, "msg": "Filter can not be deleted, it is assigned to item/s."}
    assert post(site, "DeleteSubcategoryFilter", filterID=gas["FilterID"]) == \
        {"status": True, "msg": "Selected Filter Successfully Deleted!"}
    assert [f["FilterName"] for f in get(site, "GetSubCategoryFilters", subcategoryID=sid)["filters"]] == ["Induction"]


def test_empty_names_are_refused_before_the_database(site):
    log = os.path.join(SRC, "App_Data", "Logs", "error.log")
    logged = lambda: os.path.getsize(log) if os.path.exists(log) else 0
    before, cid = logged(), new_category(site)
    assert post(site, "AddUpdateCategory", CategoryName="")["msg"] == "Some system error occured, please contact administrator."
    assert post(site, "AddUpdateSubCategory", CategoryID=cid, SubCategoryName="")["status"] is False
    assert logged() == before and get(site, "GetSubCategoryByCategoryID", CategoryID=cid) == []
