import os

from conftest import ROOT


def test_admin_pages_render(site):
    assert "<h1>Dashboard</h1>" in site.get("/Admin/DashBoard/Index").text
    assert "<h1>Test</h1>" in site.get("/Admin/Test/Index").text


def test_download_sends_an_attachment_with_its_name_and_no_file_elsewhere(site):
    path = os.path.join(ROOT, "src", "App_Data", "EmailUsAttachments", "note.txt")
    os.makedirs(os.path.dirname(path), exist_ok=True)
    open(path, "w").write("note")
    response = site.get("/Admin/FileOperation/Download", params={"file": path})
    assert response.status_code == 200
    assert 'filename=note.txt' in response.headers["Content-Disposition"]
    assert response.content == b"note"
    assert site.get("/Admin/FileOperation/Download", params={"file": os.path.join(ROOT, "db", "schema.sql")}).status_code == 404


def test_download_of_missing_file_is_404(site):
    response = site.get("/Admin/FileOperation/Download", params={"file": "/no/such/file.txt"})
    assert response.status_code == 404


def test_save_employee_record_echoes_json(site):
    assert site.get("/Admin/FileOperation/SaveEmployeeRecord", params={"id": "7", "name": "Ann"}).json() == \
        {"ID": "7", "Name": "Ann"}
