import os

from conftest import ROOT


def test_admin_pages_render(site):
    assert "<h1>Dashboard</h1>" in site.get("/Admin/DashBoard/Index").text
    assert "<h1>Test</h1>" in site.get("/Admin/Test/Index").text


def test_download_sends_existing_file_with_its_name(site):
    path = os.path.join(ROOT, "db", "schema.sql")
    response = site.get("/Admin/FileOperation/Download", params={"file": path})
    assert response.status_code == 200
    assert 'filename=schema.sql' in response.headers["Content-Disposition"]
    assert response.content == open(path, "rb").read()


def test_download_of_missing_file_is_404(site):
    response = site.get("/Admin/FileOperation/Download", params={"file": "/no/such/file.txt"})
    assert response.status_code == 404


def test_save_employee_record_echoes_json(site):
    assert site.get("/Admin/FileOperation/SaveEmployeeRecord", params={"id": "7", "name": "Ann"}).json() == \
        {"ID": "7", "Name": "Ann"}
