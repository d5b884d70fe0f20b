import os
import re
import uuid

from conftest import SRC, post_form, sql

U = "/Admin/StaticPage/"
PNG = b"\x89PNG fake"


def uid(prefix=""):
    return prefix + uuid.uuid4().hex[:8]


def save_page(site, name, action="Save", files=None, **data):
    return site.post(U + "Index", data={"action": action, "StaticPage.PageName": name, **data}, files=files, allow_redirects=False)


def new_page(site):
    return re.search(r"pageID=(\d+)", save_page(site, uid("Page")).headers["Location"]).group(1)


def checked(page, field, id):
    i = re.search(r'name="%s\[(\d+)\]\.\w+ID" type="hidden" value="%s"' % (field, id), page).group(1)
    return re.search(r'<input checked="checked"[^>]*name="%s\[%s\]\.Checked"' % (field, i), page) is not None


def stored(folder, name):
    return open(os.path.join(SRC, "Content", "img", folder, name), "rb").read() == PNG


def get(site, action, **params):
    return site.get(U + action, params=params)


def test_save_page_with_icon_text_menus_and_categories(site):
    cat, off, name, icon = uid("Cat"), uid("Off"), uid("About"), uid() + ".png"
    cid = site.post("/Admin/CatSubcat/AddUpdateCategory", data={"CategoryName": cat}).json()["modelCategoryID"]
    site.post("/Admin/CatSubcat/AddUpdateCategory", data={"CategoryName": off, "IsActive": "false"})
    r = save_page(site, name, files={"imageFile": (icon, PNG)}, **{
        "StaticPage.PageTitle": "About us", "StaticPage.PageDescription": "Ovens & fryers",
        "DestinationMenus[0].DestinationMenuID": 2, "DestinationMenus[0].Checked": "true",
        "Categories[0].CategoryID": cid, "Categories[0].CategoryName": cat, "Categories[0].Checked": "true"})
    pid, saved = sql("SELECT PageID, IconImageName FROM StaticPages WHERE PageName = %s", name)[0]
    assert r.headers["Location"].endswith("pageID=" + pid) and saved.endswith("_" + icon) and stored("StaticPageIcon", saved)
    page = get(site, "Index", pageID=pid).text
    assert "Static Page Details updated successfully!!!" in page and "Ovens &amp; fryers" in page and icon in page
    assert checked(page, "DestinationMenus", 2) and not checked(page, "DestinationMenus", 1) and checked(page, "Categories", cid)
    assert cat in page and off not in page
    save_page(site, name, **{"StaticPage.PageID": pid, "StaticPage.IconImageName": icon, "StaticPage.PageTitle": "New title"})
    assert sql("SELECT IconImageName, PageTitle, (SELECT count(*) FROM StaticPageMenus m WHERE m.PageID = p.PageID) "
               "FROM StaticPages p JOIN StaticPageText USING (PageID) WHERE PageID = %s", pid) == [[icon, "New title", "0"]]
    partial = get(site, "GetStaticPageDetails", pageID=pid).text
    assert "<html" not in partial and 'value="New title"' in partial


def test_duplicate_page_name_and_delete(site):
    name = uid("Service")
    pid = re.search(r"pageID=(\d+)", save_page(site, name).headers["Location"]).group(1)
    assert "Static page name already exists !!!" in site.send(save_page(site, name.upper()).next).text
    page = site.send(save_page(site, name, "Delete", **{"StaticPage.PageID": pid}).next).text
    assert "Static Page Deleted!!!!" in page and name not in page


def test_banners(site):
    pid, title, file = new_page(site), uid("Banner"), uid() + ".png"
    assert 'name="StaticPageID" type="hidden" value="%s"' % pid in get(site, "GetStaticPageBanner", staticPageID=pid).text
    data = {"StaticPageID": pid, "Title": title}
    assert "Please select image to upload" in site.post(U + "SaveStaticPageBanner", data=data).text
    assert site.post(U + "SaveStaticPageBanner", data=data, files={"uploadBannerImage": (file, PNG)}).json()["Success"]
    bid, saved = sql("SELECT StaticPageBannerID, Image FROM StaticPageBanners WHERE Title = %s", title)[0]
    assert stored("StaticPageBanner", saved) and saved in get(site, "GetStaticPageBannerList", staticPageID=pid).text
    assert title in get(site, "Index", pageID=pid).text and 'value="%s"' % title in get(site, "GetStaticPageBanner", bannerID=bid).text
    get(site, "DeleteStaticPageBanner", bannerID=bid, staticPageID=pid)
    assert file in get(site, "GetStaticPageBannerList", staticPageID=pid).text
    assert post_form(site, U + "DeleteStaticPageBanner", {"bannerID": bid, "staticPageID": pid}, page=U + "Index?pageID=" + pid).json()["Success"]
    assert file not in get(site, "GetStaticPageBannerList", staticPageID=pid).text


SAVES = ["SaveFullWidthTextSection", "SaveTextImageRightSection", "SaveTextImageLeftSection", "SaveFullWidthimgection", "SaveGallerySection",
         "SaveTextVideoRightSection", "SaveTextVideoLeftSection", "SaveFullWidthTextSection", "SaveFullWidthVideoSection"]
FILES = {2: "textImageRigthImage", 3: "textImageLeftImage", 4: "fullwidthImage"}


def test_sections(site):
    pid, names = new_page(site), {}
    assert "Meet our team" in get(site, "GetStaticPageSection", staticPageID=pid, staticPageSectionID=0, staticPageSectionTypeID=0).text
    for t, action in enumerate(SAVES, 1):
        form = get(site, "GetStaticPageSectionDetails", staticPageID=pid, pageSectionID=0, pageSectionTypeID=t).text
        assert U + action in form and 'SectionTypeID" type="hidden" value="%d"' % t in form
        if t == 5:
            continue
        names[t] = uid("Sec")
        data = {"StaticPageID": pid, "SectionTypeID": t, "SectionName": names[t], "Title": "T%d" % t, "Description": "Text", "VideoURL": "https://v.example/1"}
        if t in FILES:
            assert "Please select image to upload." in site.post(U + action, data=data).text
        files = {FILES[t]: (uid() + ".png", PNG)} if t in FILES else None
        assert site.post(U + action, data=data, files=files).json() == {"Success": True, "Message": "Section data is added successfully!!"}
    data = {"StaticPageID": pid, "SectionTypeID": 9, "SectionName": names[1]}
    assert "Section with same name already exists" in site.post(U + "SaveFullWidthVideoSection", data=data).text
    listed = get(site, "GetStaticPageSectionList", staticPageID=pid).text
    assert all(n in listed for n in names.values()) and "Meet our team" in listed
    sid = sql("SELECT StaticPageSectionID FROM StaticPageSections WHERE SectionName = %s", names[2])[0][0]
    assert 'value="T2"' in get(site, "GetStaticPageSection", staticPageID=pid, staticPageSectionID=sid, staticPageSectionTypeID=2).text
    data = {"StaticPageSectionID": sid, "StaticPageID": pid, "SectionTypeID": 2, "SectionName": names[2], "Title": "T2b", "Image": "kept.png"}
    assert site.post(U + "SaveTextImageRightSection", data=data).json()["Message"] == "Section data is updated successfully!!"
    get(site, "DeleteStaticPageSection", pageSectionID=sid)
    assert names[2] in get(site, "GetStaticPageSectionList", staticPageID=pid).text
    assert post_form(site, U + "DeleteStaticPageSection", {"pageSectionID": sid}, page=U + "Index?pageID=" + pid).json()["Success"]
    assert names[2] not in get(site, "GetStaticPageSectionList", staticPageID=pid).text


def test_gallery(site):
    pid, name, title, file = new_page(site), uid("Gallery"), uid("Img"), uid() + ".png"
    data = {"GalleryDetail.StaticPageID": pid, "GalleryDetail.SectionTypeID": 5, "GalleryDetail.SectionName": name}
    assert site.post(U + "SaveGallerySection", data=data).json()["Success"]
    gid = sql("SELECT StaticPageSectionID FROM StaticPageSections WHERE SectionName = %s", name)[0][0]
    assert 'value="%s"' % gid in get(site, "GetGalleryImageDetails", galleryImageID=0, sectionGalleryID=gid).text
    data = {"GalleryImageDetails.SectionGalleryID": gid, "GalleryImageDetails.Title": title}
    assert site.post(U + "SaveGallerySection", data=data, files={"galleryImage": (file, PNG)}).json()["Success"]
    iid, saved = sql("SELECT ID, Image FROM SectionGalleryImages WHERE Title = %s", title)[0]
    assert stored("StaticPageSection", saved) and saved in get(site, "GetGalleryimg", sectionGalleryID=gid).text
    assert saved in get(site, "GetStaticPageSectionDetails", staticPageID=pid, pageSectionID=gid, pageSectionTypeID=5).text
    assert 'value="%s"' % title in get(site, "GetGalleryImageDetails", galleryImageID=iid, sectionGalleryID=gid).text
    get(site, "DeleteGalleryImage", galleryImageID=iid)
    assert file in get(site, "GetGalleryimg", sectionGalleryID=gid).text
    assert post_form(site, U + "DeleteGalleryImage", {"galleryImageID": iid}, page=U + "Index?pageID=" + pid).json()["Success"]
    assert file not in get(site, "GetGalleryimg", sectionGalleryID=gid).text


def test_non_image_uploads_are_not_stored(site):
    pid, name, gallery, txt = new_page(site), uid("Page"), uid("Gallery"), uid() + ".txt"
    page = site.send(save_page(site, name, files={"imageFile": (txt, b"text")}).next).text
    assert "Please select an image file for the icon." in page and not sql("SELECT 1 FROM StaticPages WHERE PageName = %s", name)
    data = {"StaticPageID": pid, "Title": uid("Banner")}
    assert "Please select image to upload" in site.post(U + "SaveStaticPageBanner", data=data, files={"uploadBannerImage": (txt, b"text")}).text
    for t, field in FILES.items():
        data = {"StaticPageID": pid, "SectionTypeID": t, "SectionName": uid("Sec")}
        assert "Please select image to upload." in site.post(U + SAVES[t - 1], data=data, files={field: (txt, b"text")}).text
    site.post(U + "SaveGallerySection", data={"GalleryDetail.StaticPageID": pid, "GalleryDetail.SectionTypeID": 5, "GalleryDetail.SectionName": gallery})
    gid = sql("SELECT StaticPageSectionID FROM StaticPageSections WHERE SectionName = %s", gallery)[0][0]
    data = {"GalleryImageDetails.SectionGalleryID": gid, "GalleryImageDetails.Title": uid("Img")}
    assert "Please select file to upload!!" in site.post(U + "SaveGallerySection", data=data, files={"galleryImage": (txt, b"text")}).text
    assert not [f for d in ("StaticPageIcon", "StaticPageBanner", "StaticPageSection") for f in os.listdir(os.path.join(SRC, "Content", "img", d)) if f.endswith(txt)]


def test_sections_with_same_image_name_keep_their_own_images(site):
    pid, file, names = new_page(site), uid() + ".png", [uid("Sec"), uid("Sec")]
    for n in names:
        data = {"StaticPageID": pid, "SectionTypeID": 2, "SectionName": n, "Title": n}
        assert site.post(U + "SaveTextImageRightSection", data=data, files={"textImageRigthImage": (file, n.encode())}).json()["Success"]
    for n in names:
        image = sql("SELECT Image FROM StaticPageSections WHERE SectionName = %s", n)[0][0]
        assert open(os.path.join(SRC, "Content", "img", "StaticPageSection", image), "rb").read() == n.encode()
