from urllib.parse import quote

from conftest import sql
from test_item import PNG, category, gas_filter, new_item, spec, uid


def names(sid):
    return sql("SELECT CategoryName, SubCategoryName FROM SubCategories JOIN Categories USING (CategoryID) WHERE SubCategoryID = %s", sid)[0]


def item(sid, stage=1, active=True, filter=None):
    stock = uid("ST")
    sql("INSERT INTO Items (APMOBJECTID, APMOBJECTDESCRIPTION, SubCategoryID, APMOBJSTAGE, IsActive, Filter) VALUES (%s, 'Range', %s, %s, %s, %s)",
        stock, sid, stage, active, filter)
    return stock


def test_listing_with_in_stock_and_filter(site):
    _, sid = category(site)
    gas = gas_filter(sid)
    items = in_gas, sold, inactive, plain = item(sid, filter=gas), item(sid, 3), item(sid, active=False), item(sid)
    listed = lambda text: {s for s in items if s in text}
    part = lambda in_stock, f: site.get("/Product/GetProductListing", params=dict(subCategoryID=sid, inStock=in_stock, filter=f)).text
    cat, sub = names(sid)
    page = site.get("/food-equipment/%s/%s" % (cat.upper(), sub)).text
    assert "<h1>%s - %s</h1>" % (cat, sub) in page and '<option value="%s">Gas</option>' % gas in page
    assert listed(page) == {in_gas, sold, plain}
    assert listed(part("false", 0)) == {in_gas, sold, plain}
    assert listed(part("true", 0)) == {in_gas, plain}
    assert listed(part("true", gas)) == {in_gas}
    assert 'href="/food-equipment/%s/%s/%s"' % (quote(cat), quote(sub), in_gas) in part("false", gas)


def test_item_page(site):
    cid, sid = category(site)
    width = uid("Width ")
    _, stock = new_item(site, files=[("fileUpload", ("a.png", PNG)), ("attachmentUpload", ("m.pdf", b"%PDF"))], APMOBJECTDESCRIPTION="Fryer",
                        NFAARONASKINGPRICE="1250.5", CategoryID=cid, SubCategoryID=sid, **{
                            "lstSpecifications[0].ItemSpecificationID": spec(cid, width, 1), "lstSpecifications[0].Value": "30 in"})
    site.get("/Admin/Item/AddUpdateBulletPoint", params={"Detail": "Like new", "APMOBJECTID": stock})
    cat, sub = names(sid)
    page = site.get("/food-equipment/%s/%s/%s" % (cat, sub, stock)).text
    for text in ("<h1>Fryer</h1>", "Stock # %s $1,250.50" % stock, "<th>%s</th><td>30 in</td>" % width, "<li>Like new</li>",
                 'src="/Content/img/Items/%s_a.png"' % stock, 'href="/Content/img/Items/Attachments/%s_m.pdf"' % stock):
        assert text in page
    assert "Item not found." in site.get("/food-equipment/%s/%s/NOSUCH" % (cat, sub)).text
