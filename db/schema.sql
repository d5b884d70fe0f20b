-- The whole schema of the site and its reference data, loaded into a fresh database by run.sh.

CREATE TABLE Contacts (
    ContactID serial PRIMARY KEY,
    AccountID int NOT NULL DEFAULT 0,
    FirstName varchar(100),
    LastName varchar(100),
    CompanyName varchar(200),
    Email varchar(200),
    Phone varchar(50),
    Address1 varchar(200),
    Address2 varchar(200),
    City varchar(100),
    Zip varchar(20),
    CountryID int NOT NULL DEFAULT 0,
    StateID int NOT NULL DEFAULT 0,
    Comments text,
    CreatedFrom varchar(50),
    CreatedBy uuid,
    UpdatedBy uuid,
    CreatedOn timestamp NOT NULL DEFAULT now(),
    UpdatedOn timestamp
);

-- Issue 3: users and sign-in (the tables of the Identity stand-in), user profiles, admin menus.
CREATE TABLE AspNetUsers (
    Id uuid PRIMARY KEY,
    UserName varchar(256) NOT NULL UNIQUE,
    Email varchar(256),
    PasswordHash text
);
CREATE TABLE AspNetRoles (
    Id uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    Name varchar(256) NOT NULL UNIQUE
);
CREATE TABLE AspNetUserRoles (
    UserId uuid NOT NULL REFERENCES AspNetUsers (Id) ON DELETE CASCADE,
    RoleId uuid NOT NULL REFERENCES AspNetRoles (Id) ON DELETE CASCADE,
    PRIMARY KEY (UserId, RoleId)
);
CREATE TABLE AspNetUserLogins (
    LoginProvider varchar(128) NOT NULL,
    ProviderKey varchar(128) NOT NULL,
    UserId uuid NOT NULL REFERENCES AspNetUsers (Id) ON DELETE CASCADE,
    PRIMARY KEY (LoginProvider, ProviderKey, UserId)
);
CREATE TABLE UserProfiles (
    UserID uuid PRIMARY KEY,
    FirstName varchar(100),
    LastName varchar(100),
    PhoneNo varchar(50),
    Image varchar(260)
);
CREATE TABLE Menus (
    MenuID serial PRIMARY KEY,
    ParentMenuID int REFERENCES Menus (MenuID),
    MenuName varchar(100) NOT NULL,
    Url varchar(200)
);
CREATE TABLE UserMenus (
    UserID uuid NOT NULL,
    MenuID int NOT NULL REFERENCES Menus (MenuID),
    PRIMARY KEY (UserID, MenuID)
);

INSERT INTO AspNetRoles (Name) VALUES ('SuperAdmin'), ('Admin'), ('Salesman');

INSERT INTO Menus (MenuID, ParentMenuID, MenuName, Url) VALUES
    (1, NULL, 'Home', NULL),
    (2, 1, 'Dashboard', '/Admin/DashBoard/Index'),
    (10, NULL, 'Catalogue', NULL),
    (11, 10, 'Categories', '/Admin/CatSubcat/CategoryManagement'),
    (12, 10, 'Sub categories', '/Admin/CatSubcat/SubCategoryManagement'),
    (13, 10, 'Add item', '/Admin/Item/AddItem'),
    (14, 10, 'Item image upload', '/Admin/ItemImageUpload/Index'),
    (15, 10, 'Specifications', '/Admin/SpecificationManager/Index'),
    (16, 10, 'WebCat manager', '/Admin/WebCatManager/Index'),
    (17, 10, 'Manufacturers', '/Admin/Manufacturer/WebManufacturer'),
    (18, 10, 'Manufacturer library', '/Admin/Manufacturer/MfgLibrary'),
    (19, 10, 'Document library', '/Admin/DocumentLibrary/List'),
    (20, 10, 'General documents', '/Admin/DocumentLibrary/Manage'),
    (30, NULL, 'Sales', NULL),
    (31, 30, 'Quotes', '/Admin/Quote/GetAll'),
    (32, 30, 'Pizza quotes', '/Admin/PizzaMaster/Index'),
    (33, 30, 'Sales orders', '/Admin/SalesOrder/GetSalesOrderList'),
    (34, 30, 'Opportunities', '/Admin/Opportunity/List'),
    (35, 30, 'E-mail us requests', '/Admin/RequestForm/EmailUsList'),
    (36, 30, 'Sell your equipment', '/Admin/SellYourEquipmentAdmin/AssignmentList'),
    (50, NULL, 'Website', NULL),
    (51, 50, 'Home page banners', '/Admin/HomePageManagement/Index'),
    (52, 50, 'Home bottom banners', '/Admin/HomeBottomBanner/Index'),
    (53, 50, 'Static pages', '/Admin/StaticPage/Index'),
    (54, 50, 'Staff profiles', '/Admin/StaffProfileManagement/Index'),
    (55, 50, 'Video library', '/Admin/VideoLibraryManagement/Index'),
    (70, NULL, 'Users', NULL),
    (71, 70, 'Users', '/Admin/User/Listing'),
    (72, 70, 'Add user', '/Admin/User/AddNew');
SELECT setval('menus_menuid_seq', (SELECT max(MenuID) FROM Menus));
