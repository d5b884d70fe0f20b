import os
import re
import uuid

from conftest import ADMIN, SRC, Site, post_form, sql


def add_user(site, files=None, **fields):
    """Adds a user through /Admin/User/AddNew; returns the response and the posted fields."""
    name = "u" + uuid.uuid4().hex[:10]
    data = dict(UserName=name, Email=name + "@example.com", Password="Secret#123", FirstName="Ann", LastName="Lee",
                Phone="555-0101", UserRoles="Salesman")
    data.update(fields)
    return post_form(site, "/Admin/User/AddNew", data, files=files), data


def user_id(name):
    return sql("SELECT Id FROM AspNetUsers WHERE UserName = %s", name)[0][0]


def save_menu(site, uid, menu, checked="true"):
    return post_form(site, "/Admin/User/SaveUserMenu", {"MenuID": menu, "UserID": uid, "IsChecked": checked},
                     page="/Admin/User/ManageUserMenu?id=" + uid)


def login(name, password):
    """Signs in through /Account/Login; returns the session and the answer."""
    site = Site()
    return site, post_form(site, "/Account/Login", {"UserName": name, "Password": password})


def test_add_new_stores_user_role_profile_and_photo(admin):
    photo = uuid.uuid4().hex + ".png"
    response, user = add_user(admin, files={"postedFile": (photo, b"png-bytes")}, UserRoles="Admin")
    assert response.url.endswith("/Admin/User/Listing")
    row = sql("SELECT u.Email, r.Name, p.FirstName, p.LastName, p.PhoneNo, p.Image, u.PasswordHash FROM AspNetUsers u "
              "JOIN AspNetUserRoles ur ON ur.UserId = u.Id JOIN AspNetRoles r ON r.Id = ur.RoleId "
              "JOIN UserProfiles p ON p.UserID = u.Id WHERE u.UserName = %s", user["UserName"])
    photo = user_id(user["UserName"]) + "_" + photo
    assert row[0][:6] == [user["Email"], "Admin", "Ann", "Lee", "555-0101", photo]
    assert len(row) == 1 and user["Password"] not in row[0][6]
    assert open(os.path.join(SRC, "Content", "img", "ProfilePhotos", photo), "rb").read() == b"png-bytes"

    again, _ = add_user(admin, UserName=user["UserName"])
    assert "Name %s is already taken." % user["UserName"] in again.text
    assert sql("SELECT count(*) FROM AspNetUsers WHERE UserName = %s", user["UserName"]) == [["1"]]


def test_user_list_searches_orders_and_pages(admin):
    tag = uuid.uuid4().hex[:8]
    users = [add_user(admin, FirstName=first, LastName=tag)[1] for first in ("Cy", "Al", "Bo")]
    assert "<h1>Users</h1>" in admin.get("/Admin/User/Index").text
    assert "/Admin/User/Get?" in admin.get("/Admin/User/Listing").text

    answer = admin.get("/Admin/User/Get", params={
        "draw": 7, "start": 1, "length": 1, "search[value]": tag, "columns[0][data]": "FirstName",
        "order[0][column]": 0, "order[0][dir]": "desc"}).json()
    assert (answer["draw"], answer["recordsFiltered"]) == (7, 3) and answer["recordsTotal"] > 3
    assert [row["FirstName"] for row in answer["data"]] == ["Bo"]

    answer = admin.get("/Admin/User/Get", params={"draw": 1, "start": 0, "length": 10, "search[value]": tag}).json()
    assert [row["UserName"] for row in answer["data"]] == sorted(user["UserName"] for user in users)
    answer = admin.get("/Admin/User/Get", params={"start": 0, "length": 10, "search[value]": users[0]["Email"]}).json()
    assert [row["UserId"] for row in answer["data"]] == [user_id(users[0]["UserName"])]


def test_edit_shows_and_updates_user(admin):
    user = add_user(admin)[1]
    uid = user_id(user["UserName"])
    page = admin.get("/Admin/User/Edit/" + uid)
    assert page.url.endswith("/Admin/User/UserDetails") and 'value="555-0101"' in page.text
    assert '<option selected="selected" value="Salesman">' in page.text

    response = post_form(admin, "/Admin/User/UserDetails", {
        "objUserDetails.UserId": uid, "objUserDetails.UserName": user["UserName"], "objUserDetails.Email": "new@example.com",
        "objUserDetails.Password": "Changed#456", "objUserDetails.FirstName": "Anna", "objUserDetails.LastName": "Lee",
        "objUserDetails.Phone": "555-0199", "UserRoles": "Admin"}, page="/Admin/User/Edit/" + uid)
    assert "User Information Updated Successfully !!" in response.text
    assert sql("SELECT u.Email, r.Name, p.FirstName, p.PhoneNo FROM AspNetUsers u JOIN AspNetUserRoles ur ON ur.UserId = u.Id "
               "JOIN AspNetRoles r ON r.Id = ur.RoleId JOIN UserProfiles p ON p.UserID = u.Id WHERE u.Id = %s", uid) == \
        [["new@example.com", "Admin", "Anna", "555-0199"]]
    assert "/Admin/DashBoard" in login(user["UserName"], "Changed#456")[1].url


def test_delete_removes_user_roles_profile_and_menus(admin):
    uid = user_id(add_user(admin)[1]["UserName"])
    save_menu(admin, uid, 31)
    admin.get("/Admin/User/Delete", params={"UserId": uid})
    assert sql("SELECT count(*) FROM AspNetUsers WHERE Id = %s", uid) == [["1"]]
    response = post_form(admin, "/Admin/User/Delete", {"UserId": uid}, page="/Admin/User/Listing")
    assert response.url.endswith("/Admin/User/Listing") and "User Deleted Successfully" in response.text
    assert sql("SELECT (SELECT count(*) FROM AspNetUsers WHERE Id = %s) + (SELECT count(*) FROM AspNetUserRoles WHERE UserId = %s)"
               " + (SELECT count(*) FROM UserProfiles WHERE UserID = %s) + (SELECT count(*) FROM UserMenus WHERE UserID = %s)",
               uid, uid, uid, uid) == [["0"]]
    assert post_form(admin, "/Admin/User/Delete", {}, page="/Admin/User/Listing").status_code == 400


def checked_menus(site, uid):
    page = site.get("/Admin/User/ManageUserMenu", params={"id": uid, "FullName": "Ann Lee"}).text
    assert "Menus of Ann Lee" in page and "Sub categories" in page
    return re.findall(r'checked="checked"\s+onchange="[^"]*MenuID=(\d+)&', page)


def test_manage_user_menu_assigns_and_removes(admin):
    uid = user_id(add_user(admin)[1]["UserName"])
    admin.get("/Admin/User/SaveUserMenu", params={"MenuID": 33, "UserID": uid, "IsChecked": "true"})
    assert checked_menus(admin, uid) == []
    for menu in (33, 12):
        assert save_menu(admin, uid, menu).status_code == 200
    assert checked_menus(admin, uid) == ["12", "33"]
    save_menu(admin, uid, 12, "false")
    assert checked_menus(admin, uid) == ["33"]


def test_left_navigation_shows_the_signed_in_users_menu(admin):
    user = add_user(admin)[1]
    save_menu(admin, user_id(user["UserName"]), 33)
    page = admin.get("/Admin/DashBoard/Index").text
    assert "Sales (6)" in page and all(m in page for m in ("Categories", "Quotes", "Static pages", '"/Admin/User/Listing"'))

    page = login(user["UserName"], user["Password"])[0].get("/Admin/DashBoard/Index").text
    assert "Sales (1)" in page and '"/Admin/SalesOrder/GetSalesOrderList"' in page and "Quotes" not in page

    page = Site().get("/Admin/DashBoard/Index").text
    assert "<h1>Dashboard</h1>" in page and "Sales" not in page


def test_login_rejects_wrong_password(admin):
    site, response = login(ADMIN["UserName"], "wrong-password")
    assert response.url.endswith("/Account/Login") and "Invalid login attempt." in response.text
    assert "Sales (" not in site.get("/Admin/DashBoard/Index").text


def test_edit_keeps_a_new_photo_on_the_next_save(admin):
    user = add_user(admin)[1]
    uid, photo = user_id(user["UserName"]), uuid.uuid4().hex + ".png"
    form = {"objUserDetails.UserId": uid, "objUserDetails.UserName": user["UserName"], "objUserDetails.Email": user["Email"],
            "objUserDetails.Password": user["Password"], "objUserDetails.Image": "", "UserRoles": "Salesman"}
    page = post_form(admin, "/Admin/User/UserDetails", form, files={"postedFile": (photo, b"png")}, page="/Admin/User/Edit/" + uid).text
    form["objUserDetails.Image"] = re.search(r'name="objUserDetails.Image" type="hidden" value="([^"]*)"', page).group(1)
    post_form(admin, "/Admin/User/UserDetails", dict(form, **{"objUserDetails.Phone": "555-0102"}), page="/Admin/User/Edit/" + uid)
    assert sql("SELECT Image, PhoneNo FROM UserProfiles WHERE UserID = %s", uid) == [[uid + "_" + photo, "555-0102"]]


def test_photo_must_be_an_image_and_stays_the_users_own(admin):
    photo = uuid.uuid4().hex
    users = [add_user(admin, files={"postedFile": (photo + ".png", body)})[1] for body in (b"ann", b"bob")]
    for user, body in zip(users, (b"ann", b"bob")):
        image = sql("SELECT Image FROM UserProfiles WHERE UserID = %s", user_id(user["UserName"]))[0][0]
        assert open(os.path.join(SRC, "Content", "img", "ProfilePhotos", image), "rb").read() == body
    user = add_user(admin, files={"postedFile": (photo + ".txt", b"text")})[1]
    assert sql("SELECT count(*) FROM UserProfiles WHERE UserID = %s AND Image IS NULL", user_id(user["UserName"])) == [["1"]]
    assert not [f for f in os.listdir(os.path.join(SRC, "Content", "img", "ProfilePhotos")) if f.endswith(photo + ".txt")]


def test_a_failed_profile_save_shows_an_error_and_leaves_no_user(admin):
    response, user = add_user(admin, FirstName="A" * 101)
    assert "Some system error occured, please contact administrator." in response.text
    assert sql("SELECT count(*) FROM AspNetUsers WHERE UserName = %s", user["UserName"]) == [["0"]]


def test_form_errors_keep_every_role(admin):
    roles = sorted(row[0] for row in sql("SELECT Name FROM AspNetRoles"))
    offered = lambda page: sorted(re.findall(r"<option[^>]*>([^<]*)</option>", page.text))
    user = add_user(admin)[1]
    assert offered(add_user(admin, UserName="")[0]) == roles
    assert offered(add_user(admin, UserName=user["UserName"])[0]) == roles
    uid = user_id(user["UserName"])
    assert offered(post_form(admin, "/Admin/User/UserDetails", {"objUserDetails.UserId": uid, "objUserDetails.Email": "",
                                                                "UserRoles": "Admin"}, page="/Admin/User/Edit/" + uid)) == roles


def test_sign_in_outlives_the_session(admin):
    user = add_user(admin)[1]
    save_menu(admin, user_id(user["UserName"]), 33)
    cid = sql("INSERT INTO Contacts (FirstName, LastName) VALUES ('Ann', 'Lee') RETURNING ContactID")[0][0]
    site = login(user["UserName"], user["Password"])[0]
    site.cookies.pop("ASP.NET_SessionId")
    assert "Sales (1)" in site.get("/Admin/DashBoard/Index").text
    assert site.get("/Admin/Quote/Create", params={"contactID": cid}).status_code == 200
