"""Shared fixtures: the running site (./run.sh start or ./run.sh test), its database and its mail folder."""
import email
import glob
import os
import re
import subprocess

import pytest
import requests

BASE_URL = os.environ.get("ZEN_URL", "http://127.0.0.1:8080")
DB = os.environ.get("ZEN_DB", "zentevel")
ROOT = os.path.dirname(os.path.dirname(os.path.abspath(__file__)))
SRC = os.path.join(ROOT, "src")
MAIL_DIR = os.path.join(SRC, "App_Data", "Mail")


class Site(requests.Session):
    """A browser-like session whose paths are relative to the site."""

    def request(self, method, url, *args, **kwargs):
        kwargs.setdefault("timeout", 300)
        return super().request(method, BASE_URL + url, *args, **kwargs)


def sql(query, *params):
    """Runs SQL through psql; %s placeholders take the params as quoted literals. Returns rows of strings."""
    literals = tuple("NULL" if p is None else "'" + str(p).replace("'", "''") + "'" for p in params)
    out = subprocess.run(
        ["psql", "-h", "127.0.0.1", "-U", "zentevel", "-d", DB, "-qAt", "-F", "\t", "-v", "ON_ERROR_STOP=1",
         "-c", query % literals if params else query],
        env=dict(os.environ, PGPASSWORD="zentevel"), capture_output=True, text=True, check=True).stdout
    return [line.split("\t") for line in out.splitlines() if line]


@pytest.fixture
def site():
    with Site() as session:
        yield session


def post_form(session, url, data, files=None, page=None):
    """Posts a form with the anti-forgery token of the form's page (`page`, default `url`), as a browser does."""
    html = session.get(page or url).text
    token = re.search(r'name="__RequestVerificationToken" type="hidden" value="([^"]+)"', html).group(1)
    return session.post(url, data=dict(data, __RequestVerificationToken=token), files=files)


ADMIN = {"UserName": "admin", "Password": "Admin#12345"}


@pytest.fixture
def admin():
    """A session signed in as the SuperAdmin 'admin', who is made through /Admin/User/AddNew the first time."""
    with Site() as session:
        if not sql("SELECT 1 FROM AspNetUsers WHERE UserName = %s", ADMIN["UserName"]):
            post_form(session, "/Admin/User/AddNew", dict(ADMIN, Email="admin@zentevel.local", FirstName="Site",
                                                          LastName="Admin", Phone="555-0100", UserRoles="SuperAdmin"))
        post_form(session, "/Account/Login", ADMIN)
        yield session


@pytest.fixture
def mailbox():
    """Returns a function that gives the mails written since the test began, parsed."""
    before = set(glob.glob(os.path.join(MAIL_DIR, "*.eml")))

    def new_mails():
        files = sorted(set(glob.glob(os.path.join(MAIL_DIR, "*.eml"))) - before, key=os.path.getmtime)
        return [email.message_from_binary_file(open(f, "rb")) for f in files]

    return new_mails


def body(message):
    """The decoded text of a mail's parts."""
    parts = message.walk() if message.is_multipart() else [message]
    return "".join(p.get_payload(decode=True).decode("utf-8", "replace") for p in parts
                   if p.get_content_maintype() == "text")
