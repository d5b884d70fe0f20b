import os
import re
import uuid

from conftest import SRC, post_form, sql

U = "/Admin/Item/"
PNG = open(os.path.join(SRC, "Content", "img", "no-image.png"), "rb").read()


def uid(prefix):
    return prefix + uuid.uuid4().hex[:8].upper()


def category(site):
    cid = site.post("/Admin/CatSubcat/AddUpdateCategory", data={"CategoryName": uid("Cat ")}).json()["modelCategoryID"]
    return cid, site.post("/Admin/CatSubcat/AddUpdateSubCategory", data={"CategoryID": cid, "SubCategoryName": uid("Sub ")}).json()["modelSubCategoryID"]


def spec(cid, name, kind, *options):
    sid = sql("INSERT INTO ItemSpecifications (SpecificationName, Type) VALUES (%s, %s) RETURNING ItemSpecificationID", name, kind)[0][0]
    for o in options:
        sql("INSERT INTO ItemSpecificationOptions (ItemSpecificationID, OptionName) VALUES (%s, %s)", sid, o)
    sql("INSERT INTO CategoryItemSpecifications VALUES (%s, %s)", cid, sid)
    return sid


def gas_filter(sid):
    return sql("INSERT INTO SubCategoryFilters (SubCategoryID, LanguageID, FilterName) VALUES (%s, 1, 'Gas') RETURNING FilterID", sid)[0][0]


def add_item(site, files=None, query="", **fields):
    data = dict(dict(ItemID=0, APMOBJECTID=uid("ST"), FilterDropdown=0), **fields)
    return data["APMOBJECTID"], site.post(U + "AddItem" + query, data=data, files=files, allow_redirects=False)


def new_item(site, files=None, **fields):
    stock, answer = add_item(site, files, **fields)
    return int(re.search(r"ItemID=(\d+)", answer.headers["Location"]).group(1)), stock


def test_add_item_with_specifications_images_and_attachments(site):
    cid, sid = category(site)
    width, fuel = spec(cid, uid("Width "), 1), spec(cid, uid("Fuel "), 2, "Gas", "Electric")
    fid = gas_filter(sid)
    ontario = sql("SELECT StateID FROM States WHERE StateName = 'Ontario'")[0][0]
    assert "Canada" in site.get(U + "AddItem").text
    stock, answer = add_item(site, query="?From=WebCat", files=[("fileUpload", ("a.png", PNG)), ("attachmentUpload", ("m.pdf", b"%PDF"))],
                             APMOBJECTDESCRIPTION="Oven", NFAARONASKINGPRICE="1250.50", APMOBJSTAGE=2, CategoryID=cid, SubCategoryID=sid,
                             FilterDropdown=fid, CountryID=2, StateID=ontario, **{
                                 "lstSpecifications[0].ItemSpecificationID": width, "lstSpecifications[0].Value": "30 in",
                                 "lstSpecifications[1].ItemSpecificationID": fuel, "lstSpecifications[1].Value": "Electric"})
    item = int(re.search(r"AddItem\?ItemID=(\d+)&From=WebCat$", answer.headers["Location"]).group(1))
    assert sql("SELECT APMOBJECTID, APMOBJECTDESCRIPTION, NFAARONASKINGPRICE, APMOBJSTAGE, Filter, CountryID, StateID FROM Items WHERE ItemID = %s", item) == \
        [[stock, "Oven", "1250.50", "2", fid, "2", ontario]]
    page = site.get(U + "AddItem", params={"ItemID": item}).text
    assert "Item Information Added/Updated Successfully !!" in page
    assert 'value="30 in"' in page and '<option selected="selected">Electric</option>' in page
    assert site.get("/Content/img/Items/%s_a.png" % stock).content == PNG
    [attachment] = site.get(U + "LoadAttachments", params={"APMOBJECTID": stock}).json()
    assert attachment["FileName"] == stock + "_m.pdf" and site.get(attachment["FilePath"]).content == b"%PDF"


def test_edit_item_and_duplicate_stock_refused(site):
    item, stock = new_item(site)
    _, answer = add_item(site, ItemID=item, APMOBJECTID=stock, APMOBJECTDESCRIPTION="Mixer")
    assert answer.status_code == 302 and sql("SELECT APMOBJECTDESCRIPTION FROM Items WHERE ItemID = %s", item) == [["Mixer"]]
    _, answer = add_item(site, APMOBJECTID=stock.lower(), APMOBJECTDESCRIPTION="Copy", CountryID=1)
    assert answer.status_code == 200 and "Item with same Stock # already exist, please select different Stock #." in answer.text
    assert "California" in answer.text and sql("SELECT count(*) FROM Items WHERE APMOBJECTDESCRIPTION = 'Copy'") == [["0"]]


def post_delete(site, item, action, **data):
    """Posts a delete with the anti-forgery token of the item's page, as its buttons do."""
    return post_form(site, U + action, data, page=U + "AddItem?ItemID=%d" % item).json()


def test_bullet_points_and_internal_comments(site):
    item, stock = new_item(site)
    assert 'name="Detail"' in site.post(U + "LoadBulletPointsView", data={"ItemID": 1}).text
    for add, delete, load, key, text in (("AddUpdateBulletPoint", "DeleteBulletPoint", "LoadAllBulletPoint", "BulletID", "Detail"),
                                         ("AddUpdateInternalComment", "DeleteInternalComment", "LoadInternalComments", "EquipmentInternalCommentID", "Comment")):
        for t in ("one", "two"):
            assert site.get(U + add, params={text: t, "APMOBJECTID": stock}).json() is True
        first, second = sorted(site.get(U + load, params={"APMOBJECTID": stock}).json(), key=lambda r: r[key])
        site.get(U + add, params={key: first[key], text: "first", "APMOBJECTID": stock})
        assert site.get(U + delete, params={key: second[key]}).status_code == 404
        assert post_delete(site, item, delete, **{key: second[key]}) is True
        assert [r[text] for r in site.get(U + load, params={"APMOBJECTID": stock}).json()] == ["first"]


def test_lookups(site):
    cid, sid = category(site)
    name = uid("Voltage ")
    spec(cid, name, 2, "120V", "240V")
    assert "Ontario" in str(site.get(U + "GetStateByCountryID", params={"CountryID": 2}).json())
    assert re.search(name + r".*<option>120V</option>\s*<option>240V</option>", site.get(U + "GetSpecificationByCategoryID", params={"CategoryID": cid}).text, re.S)
    gas_filter(sid)
    assert [f["FilterName"] for f in site.get(U + "GetFilters", params={"subcategoryID": sid}).json()] == ["Gas"]


def test_images_attachments_and_item_order(site):
    item, stock = new_item(site, files=[("fileUpload", ("a.png", PNG)), ("fileUpload", ("b.png", PNG)), ("attachmentUpload", ("m.pdf", b"x"))])
    images = lambda: re.findall(r'data-id="(\d+)"><img src="([^"]+)" width="120" /> (\(default\))?', site.get(U + "GetObjectimg", params={"APMOBJECTID": stock}).text)
    (a, a_src, a_default), (b, b_src, b_default) = images()
    assert a_default and not b_default
    site.get(U + "UpdateDefaultImage", params={"ObjectImageID": b, "APMOBJECTID": stock})
    site.get(U + "UpdateimgortOrder", params={"ImageArray": [b, a]})
    assert images() == [(b, b_src, "(default)"), (a, a_src, "")]
    assert post_delete(site, item, "DeleteObjectImage", ObjectImageID=a, FileName=stock + "_a.png") is True
    assert [i[0] for i in images()] == [b] and site.get(a_src).status_code == 404
    assert post_delete(site, item, "DeleteAttachment", APMOBJECTID=stock, FileName=stock + "_m.pdf") is True
    assert site.get(U + "LoadAttachments", params={"APMOBJECTID": stock}).json() == []
    other, _ = new_item(site)
    site.get(U + "UpdateItemsOrder", params={"ImageArray": [other, item]})
    assert sql("SELECT ItemID FROM Items WHERE ItemID IN (%s, %s) ORDER BY SortOrder", item, other) == [[str(other)], [str(item)]]


def test_bulk_image_upload(site):
    _, stock = new_item(site)
    bulk = lambda name: site.post("/Admin/ItemImageUpload/Index", files=[("Itemimg[0]", (name, PNG))]).text
    assert "Files Uploaded Successfully" in bulk(stock.lower() + "_1.png")
    assert site.get("/Content/img/Items/%s_%s_1.png" % (stock, stock.lower())).content == PNG
    assert "No item with Stock # NOSUCH for NOSUCH_1.png, the file was not uploaded." in bulk("NOSUCH_1.png")
    assert "Please select at least one file to be uploaded" in site.post("/Admin/ItemImageUpload/Index", data={"AttachmentToBeUploaded": ""}).text
