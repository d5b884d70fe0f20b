import os
import re
import uuid

import pytest

from conftest import SRC, post_form

CASES = [("HomePageManagement", "HomePageImageID", "ImageName", "HomePageBanner", "EditHomePageManagementDetails"),
         ("HomeBottomBanner", "HomeBottomBannerID", "BackGroundImageName", "HomeBottomBanner", "EditHomeBottomBanerManagementDetails")]


@pytest.mark.parametrize("ctl,key,image,folder,edit", CASES)
def test_banner_add_edit_list_delete(site, ctl, key, image, folder, edit):
    u, title, upload = "/Admin/%s/" % ctl, "Banner " + uuid.uuid4().hex, uuid.uuid4().hex + " b.png"
    stored, public = upload.replace(" ", ""), lambda: site.get("/HomePageBanner/GetHomePageBanner").text
    assert 'name="HomePageImage"' in site.get(u + "Index").text
    page = site.post(u + "Index", data={key: 0, "Title": title, "LinkURL": "/sale", "IsActive": "true"}, files={"HomePageImage": (upload, b"PNG")}).text
    assert "Added/Updated Successfully!" in page and "<td>%s</td><td>True</td>" % title in page
    assert 'src="/Content/img/%s/%s"' % (folder, stored) in page
    assert open(os.path.join(SRC, "Content", "img", folder, stored), "rb").read() == b"PNG"
    bid = re.findall(r'ImageID=(\d+)">Edit', page)[-1]
    assert 'value="%s"' % stored in site.get(u + edit, params={"ImageID": bid}).text
    if ctl == "HomePageManagement":
        assert "<h2>%s</h2>" % title in public() and 'src="/Content/img/HomePageBanner/%s"' % stored in public()
    page = site.post(u + "Index", data={key: bid, image: stored, "Title": title + " B", "IsActive": "false"}).text
    assert "<td>%s B</td><td>False</td>" % title in page and 'src="/Content/img/%s/%s"' % (folder, stored) in page
    assert title not in public()
    listing = u + {"HomePageManagement": "GetHomePageManagementList", "HomeBottomBanner": "GetHomeBottomBannerManagementList"}[ctl]
    assert site.get(u + "Delete", params={"ImageID": bid}).status_code == 404
    assert post_form(site, u + "Delete", {"ImageID": 0}, page=listing).status_code == 400
    page = post_form(site, u + "Delete", {"ImageID": bid}, page=listing).text
    assert "Record Deleted Successfully !" in page and title not in page


@pytest.mark.parametrize("ctl,key,image,folder,edit", CASES)
def test_non_image_banner_upload_is_not_stored(site, ctl, key, image, folder, edit):
    upload = uuid.uuid4().hex + ".txt"
    site.post("/Admin/%s/Index" % ctl, data={key: 0, "Title": "Banner " + upload}, files={"HomePageImage": (upload, b"text")})
    assert not os.path.exists(os.path.join(SRC, "Content", "img", folder, upload))
