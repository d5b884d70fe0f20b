import os
import re
import uuid

from conftest import SRC, post_form, sql

M = "/Admin/Manufacturer/"
D = "/Admin/DocumentLibrary/"


def new_manufacturer(site, prefix="Mfr"):
    name = prefix + uuid.uuid4().hex[:8]
    site.get(M + "AddUpdate", params={"ManufacturerName": name})
    return site.post(M + "AutoComplete", data={"prefix": name}).json()[0]["ManufacturerID"], name


def upload_to_library(site, name, filename, content):
    site.post(D + "ManageGeneralUpload", data={"objDocumentLibraryListBE.ManufacturerName": name,
              "objDocumentLibraryListBE.DocumentType": "Certificate"},
              files=[("attachmentUpload", (filename, content))]).raise_for_status()
    return sql("SELECT DocumentLibraryFileID, FileName FROM DocumentLibraryFiles WHERE ManufacturerName = %s", name)[0]


def test_manufacturer_list_add_and_rename(site):
    name, renamed = "Add" + uuid.uuid4().hex[:8], "Ren" + uuid.uuid4().hex[:8]
    added = site.get(M + "AddUpdate", params={"ManufacturerName": name})
    assert added.url.endswith(M + "WebManufacturerPartial") and name in added.text
    mid = sql("SELECT ManufacturerID FROM Manufacturers WHERE ManufacturerName = %s", name)[0][0]
    assert renamed in site.get(M + "AddUpdate", params={"ManufacturerID": mid, "ManufacturerName": renamed}).text
    assert site.get(M + "AddUpdate", params={"ManufacturerName": renamed.lower()}).json() is False
    assert "<h1>Manufacturers</h1>" in site.get(M + "WebManufacturer").text
    partial = site.get(M + "WebManufacturerPartial").text
    assert renamed in partial and name not in partial and "<html" not in partial


def test_autocomplete_lists_active_manufacturers_or_not_found(site):
    mid, name = new_manufacturer(site, "Auto")
    assert site.post(M + "AutoComplete", data={"prefix": name[:-1]}).json() == [{"ManufacturerID": mid, "ManufacturerName": name}]
    sql("UPDATE Manufacturers SET IsActive = false WHERE ManufacturerID = %s", mid)
    assert site.post(M + "AutoComplete", data={"prefix": name}).json() == \
        [{"ManufacturerID": 0, "ManufacturerName": name + " - Manufacturer not found"}]


def test_library_and_notes_of_a_manufacturer(site):
    mid, name = new_manufacturer(site)
    _, stored = upload_to_library(site, name, "manual.pdf", b"pdf")
    notes = site.post(M + "AddNote", data={"Note": "Call the rep", "ManufacturerID": mid})
    assert "Call the rep" in notes.text and notes.url.endswith("GetManufacturerNotes?ManufacturerID=%s" % mid)
    assert "Call the rep" in site.get(M + "GetManufacturerNotes", params={"ManufacturerID": mid}).text
    assert stored in site.get(M + "GetDocumentLibraryList", params={"ManufacturerName": name}).text
    assert "<h1>Manufacturer Library</h1>" in site.get(M + "MfgLibrary").text
    form = {"objManufacturerBE.ManufacturerID": mid, "objManufacturerBE.ManufacturerName": name}
    for page in (site.post(M + "MfgLibrary", data=form).text, site.post(D + "List", data=form).text):
        assert stored in page and "Certificate" in page and "Call the rep" in page


def test_library_file_upload_download_delete(site):
    _, name = new_manufacturer(site)
    fid, stored = upload_to_library(site, name, "spec sheet.pdf", b"%PDF spec")
    assert re.fullmatch(r"\d+_spec sheet\.pdf", stored)
    assert site.get(M + "Download", params={"FileName": stored}).json() is True
    sent = site.get(M + "StartDownload", params={"FileName": stored})
    assert sent.content == b"%PDF spec" and stored in sent.headers["Content-Disposition"]
    library = M + "GetDocumentLibraryList?ManufacturerName=" + name
    assert post_form(site, M + "DeleteDocumentLibraryFile", {"DocumentLibraryFileID": 0, "ManufacturerName": name,
                     "FileName": stored}, page=library).status_code == 400
    assert site.get(M + "DeleteDocumentLibraryFile", params={"DocumentLibraryFileID": fid, "ManufacturerName": name,
                    "FileName": stored}).status_code == 404
    after = post_form(site, M + "DeleteDocumentLibraryFile", {"DocumentLibraryFileID": fid, "ManufacturerName": name,
                      "FileName": stored}, page=library)
    assert "Deleted Successfully" in after.text and stored not in after.text
    assert site.get(M + "Download", params={"FileName": stored}).json() is False


def test_general_document_upload_list_download_delete(site):
    title = "Price list " + uuid.uuid4().hex[:8]
    assert site.get(D + "List").url.endswith(D + "GeneralDocumentList")
    assert "<h1>Upload documents</h1>" in site.get(D + "Manage").text
    done = site.post(D + "GeneralDocumentUpload", data={"Title": title, "Keywords": "prices"},
                     files=[("fileUpload", ("prices.txt", b"1 oven 100"))])
    assert "General Document Uploaded Successfully" in done.text
    gid, stored = sql("SELECT GeneralDocumentID, FileName FROM GeneralDocuments WHERE Title = %s AND Keywords = 'prices'", title)[0]
    assert title in site.get(D + "List").text
    assert site.get(M + "DownloadGeneralDocument", params={"FileName": stored}).json() is True
    assert site.get(M + "StartDownloadGeneralDocument", params={"FileName": stored}).content == b"1 oven 100"
    assert post_form(site, D + "DeleteGeneralDocument", {"GeneralDocumentID": 0, "FileName": stored}, page=D + "List").status_code == 400
    assert site.get(D + "DeleteGeneralDocument", params={"GeneralDocumentID": gid, "FileName": stored}).status_code == 404
    after = post_form(site, D + "DeleteGeneralDocument", {"GeneralDocumentID": gid, "FileName": stored}, page=D + "List")
    assert "Deleted Successfully" in after.text and title not in after.text
    assert site.get(M + "DownloadGeneralDocument", params={"FileName": stored}).json() is False


def test_file_outside_the_folder_is_refused(site):
    for action in ("Download", "StartDownload", "DownloadGeneralDocument", "StartDownloadGeneralDocument"):
        assert site.get(M + action, params={"FileName": "../../Web.config"}).json() is False
    title = "Outside " + uuid.uuid4().hex[:8]
    site.post(D + "GeneralDocumentUpload", data={"Title": title}, files=[("fileUpload", ("a.txt", b"a"))])
    gid = sql("SELECT GeneralDocumentID FROM GeneralDocuments WHERE Title = %s", title)[0][0]
    outside = os.path.join(SRC, "App_Data", title + ".txt")
    open(outside, "w").close()
    assert "Deleted Successfully" in post_form(site, D + "DeleteGeneralDocument", {"GeneralDocumentID": gid, "FileName": "../" + title + ".txt"}, page=D + "List").text
    assert os.path.exists(outside)
    os.remove(outside)


def test_rename_keeps_the_library_documents(site):
    (mid, name), (_, taken) = new_manufacturer(site), new_manufacturer(site)
    _, stored = upload_to_library(site, name, "manual.pdf", b"pdf")
    assert site.get(M + "AddUpdate", params={"ManufacturerID": mid, "ManufacturerName": taken}).json() is False
    assert stored in site.get(M + "GetDocumentLibraryList", params={"ManufacturerName": name}).text
    site.get(M + "AddUpdate", params={"ManufacturerID": mid, "ManufacturerName": name + "X"})
    assert stored in site.post(M + "MfgLibrary", data={"objManufacturerBE.ManufacturerID": mid, "objManufacturerBE.ManufacturerName": name + "X"}).text


def test_general_document_list_shows_a_refused_value(site):
    page = site.get(D + "GeneralDocumentList", params={"objManufacturerBE.ManufacturerID": "abc"})
    assert page.status_code == 200 and "The value &#39;abc&#39; is not valid" in page.text
