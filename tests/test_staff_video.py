import os
import re
import uuid

from conftest import SRC, post_form, sql

STAFF = "/Admin/StaffProfileManagement/"
VIDEO = "/Admin/VideoLibraryManagement/"


def token(site, url):
    return re.search(r'name="__RequestVerificationToken" type="hidden" value="([^"]+)"', site.get(url).text).group(1)


def add_staff(site, name, files=None, **fields):
    data = dict(__RequestVerificationToken=token(site, STAFF + "AddStaffProfile"), StaffProfileID="0", Name=name,
                Designation="Chef", IsActive="true", **fields)
    page = site.post(STAFF + "AddUpdateStaffProfile", data=data, files=files).text
    return page, sql("SELECT StaffProfileID, Image FROM StaffProfiles WHERE Name = %s", name)


def add_video(site, title, active="true"):
    data = dict(__RequestVerificationToken=token(site, VIDEO + "AddVideoLibrary"), VideoLibraryID="0", Title=title,
                VideoURL="https://videos.example/" + title, IsActive=active)
    page = site.post(VIDEO + "AddUpdateVideoLibrary", data=data).text
    return page, int(sql("SELECT VideoLibraryID FROM VideoLibrary WHERE Title = %s", title)[0][0])


def test_staff_page_text_is_saved_and_shown(site):
    text = "Our team " + uuid.uuid4().hex
    page = site.post(STAFF + "AddUpdateStaffProfilePageInformation", data={
        "__RequestVerificationToken": token(site, STAFF + "Index"), "PageTitle": "Team", "PageDescription": text}).text
    assert "Information Added Updated Successfully" in page and text in page
    assert text in site.get(STAFF + "StaffProfilePageInfo").text


def test_add_edit_delete_staff_profile_with_image(site):
    name, image = "Ann " + uuid.uuid4().hex, uuid.uuid4().hex + ".png"
    page, rows = add_staff(site, name, files={"StaffImage": (image, b"\x89PNG fake", "image/png")})
    assert "Added/Updated Successfully!" in page and name in page and "Content/img/Staff/" + image in page
    assert rows[0][1] == image and open(os.path.join(SRC, "Content", "img", "Staff", image), "rb").read() == b"\x89PNG fake"
    pid = rows[0][0]
    edit = site.get(STAFF + "EditStaffProfile", params={"StaffProfileID": pid}).text
    assert name in edit and image in edit
    site.post(STAFF + "AddUpdateStaffProfile", data={"__RequestVerificationToken": token(site, STAFF + "AddStaffProfile"),
              "StaffProfileID": pid, "Name": name, "Designation": "Head chef", "Image": image, "IsActive": "false"})
    assert sql("SELECT Designation, Image, IsActive FROM StaffProfiles WHERE StaffProfileID = %s", pid) == [["Head chef", image, "f"]]
    site.get(STAFF + "DeleteStaffProfile", params={"StaffProfileID": pid})
    assert sql("SELECT count(*) FROM StaffProfiles WHERE StaffProfileID = %s", pid) == [["1"]]
    assert post_form(site, STAFF + "DeleteStaffProfile", {"StaffProfileID": pid}, page=STAFF + "Index").json() == {"status": True}
    assert name not in site.get(STAFF + "GetStaffProfileList").text


def test_non_image_staff_image_saves_profile_without_file(site):
    name, file_name = "Bob " + uuid.uuid4().hex, uuid.uuid4().hex + ".txt"
    page, rows = add_staff(site, name, files={"StaffImage": (file_name, b"not an image", "image/png")})
    assert "Added/Updated Successfully!" in page and rows[0][1] == ""
    assert not os.path.exists(os.path.join(SRC, "Content", "img", "Staff", file_name))


def test_staff_sort_order(site):
    names = ["Sort " + uuid.uuid4().hex for _ in range(2)]
    ids = [add_staff(site, n)[1][0][0] for n in names]
    assert site.post(STAFF + "UpdateStaffProfileSortOrder", data={"ImageArray": ids[::-1]}).json() is True
    page = site.get(STAFF + "UpdateStaffSortOrder").text
    assert page.index(names[1]) < page.index(names[0])


def test_add_edit_delete_video(site):
    title = "Fryer " + uuid.uuid4().hex
    page, vid = add_video(site, title)
    assert "Added/Updated Successfully!" in page and title in page
    assert title in site.get(VIDEO + "EditVideoLibraryDetails", params={"VideoLibraryID": vid}).text
    site.post(VIDEO + "AddUpdateVideoLibrary", data={"__RequestVerificationToken": token(site, VIDEO + "AddVideoLibrary"),
              "VideoLibraryID": vid, "Title": title + " v2", "VideoURL": "https://videos.example/v2", "IsActive": "true"})
    assert title + " v2" in site.get(VIDEO + "GetVideoLibraryList").text
    site.get(VIDEO + "DeleteVideoLibrary", params={"VideoLibraryID": vid})
    assert title + " v2" in site.get(VIDEO + "Index").text
    assert post_form(site, VIDEO + "DeleteVideoLibrary", {"VideoLibraryID": vid}, page=VIDEO + "Index").json() == {"result": True}
    assert title not in site.get(VIDEO + "Index").text


def test_video_sort_order_shows_site_videos_in_order(site):
    titles = ["Video " + uuid.uuid4().hex for _ in range(3)]
    ids = [add_video(site, t, active)[1] for t, active in zip(titles, ["true", "true", "false"])]
    assert site.post(VIDEO + "UpdateVideoLibraryOrder", data={"ImageArray": [ids[1], ids[0]]}).json() is True
    page = site.get(VIDEO + "UpdateVideoLibrarySortOrder").text
    assert page.index(titles[1]) < page.index(titles[0]) and titles[2] not in page
