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

-- staff profiles, the staff page text and the video library
CREATE TABLE StaffProfilePage (
    PageTitle varchar(200),
    PageDescription text
);
INSERT INTO StaffProfilePage (PageTitle, PageDescription) VALUES ('Meet Our Team', '');

CREATE TABLE StaffProfiles (
    StaffProfileID serial PRIMARY KEY,
    Name varchar(200),
    Designation varchar(200),
    Email varchar(200),
    Description text,
    Image varchar(260),
    IsActive boolean NOT NULL DEFAULT true,
    SortOrder int NOT NULL DEFAULT 0,
    CreatedOn timestamp NOT NULL DEFAULT now(),
    UpdatedOn timestamp
);

CREATE TABLE VideoLibrary (
    VideoLibraryID serial PRIMARY KEY,
    Title varchar(200),
    VideoURL varchar(500),
    Description text,
    IsActive boolean NOT NULL DEFAULT true,
    SortOrder int NOT NULL DEFAULT 0,
    CreatedOn timestamp NOT NULL DEFAULT now(),
    UpdatedOn timestamp
);

-- manufacturers, their document library (files in DocLibProcessedNetworkFolder) and notes;
-- general documents (files in GeneralDocuments). FileName is the stored file's name in its folder.
CREATE TABLE Manufacturers (
    ManufacturerID serial PRIMARY KEY,
    ManufacturerName varchar(200) NOT NULL,
    IsActive boolean NOT NULL DEFAULT true
);

CREATE TABLE ManufacturerNotes (
    ManufacturerNoteID serial PRIMARY KEY,
    ManufacturerID int NOT NULL REFERENCES Manufacturers,
    Notes text NOT NULL,
    CreatedOn timestamp NOT NULL DEFAULT now()
);

CREATE TABLE DocumentLibraryFiles (
    DocumentLibraryFileID serial PRIMARY KEY,
    ManufacturerName varchar(200) NOT NULL,
    DocumentType varchar(50) NOT NULL,
    FileName varchar(300) NOT NULL
);

CREATE TABLE GeneralDocuments (
    GeneralDocumentID serial PRIMARY KEY,
    Title varchar(200),
    Keywords varchar(500),
    FileName varchar(300) NOT NULL
);

-- categories and sub-categories. A category belongs to one language; its name and its
-- sub-category's name (each unique in its scope) are what /food-equipment/{CatName}/{SubCatName} carries.
CREATE TABLE Categories (
    CategoryID serial PRIMARY KEY,
    LanguageID int NOT NULL,
    CategoryName varchar(200) NOT NULL,
    Image varchar(300),
    SortOrder int NOT NULL DEFAULT 0,
    IsActive boolean NOT NULL DEFAULT true
);

CREATE TABLE SubCategories (
    SubCategoryID serial PRIMARY KEY,
    CategoryID int NOT NULL REFERENCES Categories,
    SubCategoryName varchar(200) NOT NULL,
    Description text,
    Image varchar(300),
    SubCategoryLogo varchar(300),
    SortOrder int NOT NULL DEFAULT 0,
    IsActive boolean NOT NULL DEFAULT true,
    SortField1 varchar(100),
    SortField2 varchar(100),
    SortField3 varchar(100)
);

CREATE TABLE SubCategoryFilters (
    FilterID serial PRIMARY KEY,
    SubCategoryID int NOT NULL REFERENCES SubCategories ON DELETE CASCADE,
    LanguageID int NOT NULL,
    FilterName varchar(200) NOT NULL
);

-- An equipment item (inventory object): APMOBJECTID is its stock number, APMOBJSTAGE its stage
-- (3 and 4: sold), NFAARONASKINGPRICE its asking price.
CREATE TABLE Items (
    ItemID serial PRIMARY KEY,
    APMOBJECTID varchar(50) UNIQUE,
    APMOBJECTDESCRIPTION varchar(500),
    NFAARONASKINGPRICE numeric(12,2),
    APMOBJSTAGE int NOT NULL DEFAULT 1,
    CategoryID int,
    SubCategoryID int,
    Filter int,
    CountryID int NOT NULL DEFAULT 0,
    StateID int NOT NULL DEFAULT 0,
    LanguageID int NOT NULL DEFAULT 1,
    IsActive boolean NOT NULL DEFAULT true,
    SortOrder int NOT NULL DEFAULT 0,
    CreatedOn timestamp NOT NULL DEFAULT now()
);

-- item specifications (Type 1 text, 2 drop-down), the options of a drop-down one, and the
-- specifications assigned to a category (which an item of that category fills in).
CREATE TABLE ItemSpecifications (
    ItemSpecificationID serial PRIMARY KEY,
    SpecificationName varchar(200) NOT NULL,
    Type int NOT NULL DEFAULT 1
);

CREATE TABLE ItemSpecificationOptions (
    ItemSpecificationOptionID serial PRIMARY KEY,
    ItemSpecificationID int NOT NULL REFERENCES ItemSpecifications ON DELETE CASCADE,
    OptionName varchar(200) NOT NULL
);

CREATE TABLE CategoryItemSpecifications (
    CategoryID int NOT NULL REFERENCES Categories ON DELETE CASCADE,
    ItemSpecificationID int NOT NULL REFERENCES ItemSpecifications ON DELETE CASCADE,
    PRIMARY KEY (CategoryID, ItemSpecificationID)
);

-- users and sign-in (the tables of the Identity stand-in), user profiles, admin menus.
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

-- static pages. A page's name is unique among the pages not deleted; its title and text are
-- stored per language; it is shown in destination menus and tied to categories. Its banners and its
-- content sections belong to one language; a section is one row whatever its kind (the kind's columns
-- filled), and a gallery section (kind 5) holds images.
CREATE TABLE DestinationMenus (
    DestinationMenuID serial PRIMARY KEY,
    MenuName varchar(100) NOT NULL
);
INSERT INTO DestinationMenus (MenuName) VALUES ('Main menu'), ('About us'), ('Services'), ('Footer');

CREATE TABLE StaticPageSectionTypes (
    SectionTypeID int PRIMARY KEY,
    SectionTypeName varchar(100) NOT NULL
);
INSERT INTO StaticPageSectionTypes VALUES (1, 'Full width text'), (2, 'Text with image right'), (3, 'Text with image left'),
    (4, 'Full width image'), (5, 'Gallery'), (6, 'Text with video right'), (7, 'Text with video left'), (8, 'Meet our team'),
    (9, 'Full width video');

CREATE TABLE StaticPages (
    PageID serial PRIMARY KEY,
    PageName varchar(200) NOT NULL,
    IconImageName varchar(300),
    IsDeleted boolean NOT NULL DEFAULT false
);

CREATE TABLE StaticPageText (
    PageID int NOT NULL REFERENCES StaticPages,
    LanguageID int NOT NULL,
    PageTitle varchar(300),
    PageDescription text,
    PRIMARY KEY (PageID, LanguageID)
);

CREATE TABLE StaticPageMenus (
    PageID int NOT NULL REFERENCES StaticPages,
    DestinationMenuID int NOT NULL REFERENCES DestinationMenus,
    PRIMARY KEY (PageID, DestinationMenuID)
);

CREATE TABLE StaticPageCategories (
    PageID int NOT NULL REFERENCES StaticPages,
    CategoryID int NOT NULL REFERENCES Categories ON DELETE CASCADE,
    PRIMARY KEY (PageID, CategoryID)
);

CREATE TABLE StaticPageBanners (
    StaticPageBannerID serial PRIMARY KEY,
    StaticPageID int NOT NULL REFERENCES StaticPages,
    LanguageID int NOT NULL,
    Title varchar(300),
    Image varchar(300) NOT NULL
);

CREATE TABLE StaticPageSections (
    StaticPageSectionID serial PRIMARY KEY,
    StaticPageID int NOT NULL REFERENCES StaticPages,
    SectionTypeID int NOT NULL REFERENCES StaticPageSectionTypes,
    LanguageID int NOT NULL,
    SectionName varchar(200),
    Title varchar(300),
    Description text,
    Image varchar(300),
    VideoURL varchar(500)
);

CREATE TABLE SectionGalleryImages (
    ID serial PRIMARY KEY,
    SectionGalleryID int NOT NULL REFERENCES StaticPageSections ON DELETE CASCADE,
    Title varchar(300),
    Image varchar(300) NOT NULL
);

-- what belongs to an item (by its stock number, following a change of it): specification
-- values (a drop-down one holds the option's name), images and attachments (files in the Itemimg
-- folder and its Attachments/ sub-folder), bullet points, internal comments; the item stages;
-- countries and states.
CREATE TABLE ItemSpecificationValues (
    APMOBJECTID varchar(50) NOT NULL REFERENCES Items (APMOBJECTID) ON UPDATE CASCADE ON DELETE CASCADE,
    ItemSpecificationID int NOT NULL REFERENCES ItemSpecifications ON DELETE CASCADE,
    Value text NOT NULL,
    PRIMARY KEY (APMOBJECTID, ItemSpecificationID)
);

CREATE TABLE ObjectImages (
    ObjectImageID serial PRIMARY KEY,
    APMOBJECTID varchar(50) NOT NULL REFERENCES Items (APMOBJECTID) ON UPDATE CASCADE ON DELETE CASCADE,
    FileName varchar(300) NOT NULL UNIQUE,
    IsDefault boolean NOT NULL DEFAULT false,
    SortOrder int NOT NULL DEFAULT 0
);

CREATE TABLE ItemAttachments (
    ItemAttachmentID serial PRIMARY KEY,
    APMOBJECTID varchar(50) NOT NULL REFERENCES Items (APMOBJECTID) ON UPDATE CASCADE ON DELETE CASCADE,
    FileName varchar(300) NOT NULL UNIQUE
);

CREATE TABLE BulletPoints (
    BulletID serial PRIMARY KEY,
    APMOBJECTID varchar(50) NOT NULL REFERENCES Items (APMOBJECTID) ON UPDATE CASCADE ON DELETE CASCADE,
    Detail text NOT NULL,
    SortOrder int NOT NULL DEFAULT 0
);

CREATE TABLE EquipmentInternalComments (
    EquipmentInternalCommentID serial PRIMARY KEY,
    APMOBJECTID varchar(50) NOT NULL REFERENCES Items (APMOBJECTID) ON UPDATE CASCADE ON DELETE CASCADE,
    Comment text NOT NULL,
    CreatedOn timestamp NOT NULL DEFAULT now()
);

CREATE TABLE ObjectStatus (
    APMOBJSTAGE int PRIMARY KEY,
    StatusName varchar(100) NOT NULL
);
INSERT INTO ObjectStatus VALUES (1, 'In Stock'), (2, 'On Hold'), (3, 'Sold'), (4, 'Sold - Shipped');

CREATE TABLE Countries (
    CountryID serial PRIMARY KEY,
    CountryName varchar(100) NOT NULL,
    CountryCode varchar(3) NOT NULL
);
INSERT INTO Countries (CountryName, CountryCode) VALUES ('United States', 'US'), ('Canada', 'CA'), ('Mexico', 'MX');

CREATE TABLE States (
    StateID serial PRIMARY KEY,
    CountryID int NOT NULL REFERENCES Countries,
    StateName varchar(100) NOT NULL,
    StateCode varchar(3) NOT NULL
);
INSERT INTO States (CountryID, StateName, StateCode) VALUES
    (1, 'California', 'CA'), (1, 'Florida', 'FL'), (1, 'Illinois', 'IL'), (1, 'New York', 'NY'), (1, 'Texas', 'TX'),
    (2, 'British Columbia', 'BC'), (2, 'Ontario', 'ON'), (2, 'Quebec', 'QC'), (3, 'Jalisco', 'JAL');

-- sales opportunities of a contact: their types (4: made from a sell-equipment lead), the
-- funnel stages of each type, ratings, the products (category / sub-category) wanted and notes.
CREATE TABLE OpportunityTypes (
    OpportunityTypeID int PRIMARY KEY,
    OptyTypeName varchar(100) NOT NULL
);
CREATE TABLE OpportunityFunnelStages (
    OpportunityFunnelStageID serial PRIMARY KEY,
    OpportunityTypeID int NOT NULL REFERENCES OpportunityTypes,
    StageName varchar(100) NOT NULL,
    SortOrder int NOT NULL DEFAULT 0
);
CREATE TABLE OpportunityRatings (
    RatingID int PRIMARY KEY,
    RatingName varchar(50) NOT NULL
);
CREATE TABLE Opportunities (
    OpportunityID serial PRIMARY KEY,
    ContactID int REFERENCES Contacts,
    OpportunityTypeID int REFERENCES OpportunityTypes,
    OpportunityFunnelStageID int REFERENCES OpportunityFunnelStages,
    RatingID int REFERENCES OpportunityRatings,
    UserID uuid,
    Topic varchar(200),
    Description text,
    EstimateRevenue numeric(12,2),
    CreatedBy uuid,
    CreatedOn timestamp NOT NULL DEFAULT now(),
    UpdatedBy uuid,
    UpdatedOn timestamp
);
CREATE TABLE ProductsToOpportunity (
    ProductsToOpportunityID serial PRIMARY KEY,
    OpportunityID int NOT NULL REFERENCES Opportunities ON DELETE CASCADE,
    CategoryID int REFERENCES Categories ON DELETE SET NULL,
    SubCategoryID int REFERENCES SubCategories ON DELETE SET NULL,
    Quantity int NOT NULL DEFAULT 1,
    Comments text
);
CREATE TABLE OpportunityNotes (
    OpportunityNoteID serial PRIMARY KEY,
    OpportunityID int NOT NULL REFERENCES Opportunities ON DELETE CASCADE,
    Notes text NOT NULL,
    CreatedBy uuid,
    CreatedOn timestamp NOT NULL DEFAULT now()
);

INSERT INTO OpportunityTypes VALUES (1, 'New Equipment'), (2, 'Used Equipment'), (3, 'Service'), (4, 'Sell Equipment');
INSERT INTO OpportunityFunnelStages (OpportunityTypeID, StageName, SortOrder)
    SELECT t, s.name, s.n FROM generate_series(1, 3) t,
        unnest(ARRAY['Prospect', 'Qualified', 'Proposal', 'Negotiation', 'Won', 'Lost']) WITH ORDINALITY s (name, n)
    UNION ALL
    SELECT 4, s.name, s.n FROM unnest(ARRAY['Lead', 'Appraisal', 'Offer Made', 'Purchased', 'Declined']) WITH ORDINALITY s (name, n)
    ORDER BY 1, 3;
INSERT INTO OpportunityRatings VALUES (1, 'Hot'), (2, 'Warm'), (3, 'Cold');

-- the home-page banners and the banners at the bottom of the home page: the image (a file in
-- HomePageBannerImage / HomeBottomBannerImage) and its state, and the text of each language.
CREATE TABLE HomePageImages (
    HomePageImageID serial PRIMARY KEY,
    ImageName varchar(300),
    IsActive boolean NOT NULL DEFAULT true,
    IsDeleted boolean NOT NULL DEFAULT false
);

CREATE TABLE HomePageImageText (
    HomePageImageID int NOT NULL REFERENCES HomePageImages,
    LanguageID int NOT NULL,
    Title varchar(300),
    Description text,
    LinkURL varchar(500),
    PRIMARY KEY (HomePageImageID, LanguageID)
);

CREATE TABLE HomeBottomBanners (
    HomeBottomBannerID serial PRIMARY KEY,
    BackGroundImageName varchar(300),
    IsActive boolean NOT NULL DEFAULT true,
    IsDeleted boolean NOT NULL DEFAULT false
);

CREATE TABLE HomeBottomBannerText (
    HomeBottomBannerID int NOT NULL REFERENCES HomeBottomBanners,
    LanguageID int NOT NULL,
    Title varchar(300),
    Description text,
    LinkURL varchar(500),
    PRIMARY KEY (HomeBottomBannerID, LanguageID)
);

-- quotes (QuotationID the key, QuoteID the number the customer sees; QuoteFrom 1 Mastersys, 2 Website)
-- and their items (ItemID: the item's stock number), the website's information requests, and the sales user
-- that website quotes are made for (the CreatedBy setting of Web.config).
CREATE SEQUENCE QuoteNumbers START 100001;
CREATE TABLE Quotes (
    QuotationID serial PRIMARY KEY,
    QuoteID varchar(20) NOT NULL UNIQUE,
    ContactID int REFERENCES Contacts,
    AccountID int NOT NULL DEFAULT 0,
    QuoteFrom int NOT NULL DEFAULT 1,
    EstimateCloseDate timestamp,
    CustomerComments text,
    CustomerLink varchar(500),
    CoverLetter text,
    IsQuoteViewed boolean NOT NULL DEFAULT false,
    LanguageID int NOT NULL DEFAULT 1,
    CreatedBy uuid,
    CreatedOn timestamp NOT NULL DEFAULT now(),
    UpdatedBy uuid,
    UpdatedOn timestamp,
    QuoteStatusID int NOT NULL DEFAULT 1,
    CRMStatusID int,
    InterestTypeID int REFERENCES OpportunityTypes,
    OpportunityFunnelStageID int REFERENCES OpportunityFunnelStages,
    CcList varchar(500),
    IsPizzaQuote boolean NOT NULL DEFAULT false,
    DealerId int REFERENCES Contacts -- the dealer's contact a dealer quote (IsPizzaQuote) is passed to
);
CREATE TABLE QuoteItems (
    QuoteItemID serial PRIMARY KEY,
    QuotationID int NOT NULL REFERENCES Quotes ON DELETE CASCADE,
    ItemID varchar(50) NOT NULL,
    ItemDesc varchar(500),
    QuotePrice numeric(12,2) NOT NULL DEFAULT 0
);
CREATE TABLE RequestInfo (
    RequestInfoID serial PRIMARY KEY,
    ContactID int REFERENCES Contacts,
    APMOBJECTID varchar(50),
    Comments text,
    CreatedOn timestamp NOT NULL DEFAULT now()
);
INSERT INTO AspNetUsers (Id, UserName, Email) VALUES ('00000000-0000-0000-0000-000000000001', 'sales', 'sales@zentevel.local');
INSERT INTO UserProfiles (UserID, FirstName, LastName, PhoneNo) VALUES ('00000000-0000-0000-0000-000000000001', 'Sam', 'Seller', '555-0199');
INSERT INTO AspNetUserRoles SELECT '00000000-0000-0000-0000-000000000001', Id FROM AspNetRoles WHERE Name = 'Salesman';

-- sell-your-equipment leads of a contact (SellUsReqStatusID 1 new, 2 processed, 3 deleted) with the
-- equipment offered and the reply sent, the reply templates; "Email Us" requests (EmailUsStatusID 1 pending,
-- 2 sent, 3 cancelled) with the sales person assigned (UserID) and their attachments (files in App_Data/EmailUsAttachments/).
CREATE TABLE SellYourEquipment (
    SellYourEquipmentID serial PRIMARY KEY,
    ContactID int NOT NULL REFERENCES Contacts,
    Description text,
    SellUsReqStatusID int NOT NULL DEFAULT 1,
    ReplySubject varchar(300),
    ReplyMessage text,
    CreatedOn timestamp NOT NULL DEFAULT now()
);
CREATE TABLE SellYourEquipmentItems (
    SellYourEquipmentItemID serial PRIMARY KEY,
    SellYourEquipmentID int NOT NULL REFERENCES SellYourEquipment ON DELETE CASCADE,
    Manufacturer varchar(200),
    ModelNo varchar(100),
    Age varchar(50),
    Quantity int NOT NULL DEFAULT 1
);
CREATE TABLE SellYourEquipmentMessages (
    SellYourEquipmentMessageID serial PRIMARY KEY,
    Name varchar(200) NOT NULL,
    Subject varchar(300),
    Message text,
    CCEmail varchar(500),
    BCCEmail varchar(500),
    UserID uuid
);
CREATE TABLE EmailUs (
    EmailUsID serial PRIMARY KEY,
    ContactID int NOT NULL REFERENCES Contacts,
    LanguageID int NOT NULL DEFAULT 1,
    Comments text,
    EmailUsStatusID int NOT NULL DEFAULT 1,
    UserID uuid,
    IsQuoted boolean NOT NULL DEFAULT false,
    CreatedOn timestamp NOT NULL DEFAULT now()
);
CREATE TABLE EmailUsAttachments (
    EmailUsAttachmentID serial PRIMARY KEY,
    EmailUsID int NOT NULL REFERENCES EmailUs ON DELETE CASCADE,
    FileName varchar(260) NOT NULL
);

-- where quotes come from (Utilities.eQuoteForm), CRM statuses, notes. Quotes.QuoteStatusID is Utilities.eQuoteStatus;
-- a quote's interest and funnel stage are an opportunity type and stage; IsPizzaQuote marks dealer quotes.
CREATE TABLE QuoteFrom (
    QuoteFromID int PRIMARY KEY,
    QuoteFromName varchar(50) NOT NULL
);
INSERT INTO QuoteFrom VALUES (1, 'Mastersys'), (2, 'Website'), (3, 'Call'), (4, 'Email');
CREATE TABLE CRMStatuses (
    CRMStatusID int PRIMARY KEY,
    StatusName varchar(50) NOT NULL
);
INSERT INTO CRMStatuses VALUES (1, 'Open'), (2, 'Won'), (3, 'Lost'), (4, 'Order Confirmed');
CREATE TABLE QuoteNotes (
    QuoteNoteID serial PRIMARY KEY,
    QuotationID int NOT NULL REFERENCES Quotes ON DELETE CASCADE,
    Notes text NOT NULL,
    CreatedBy uuid,
    CreatedOn timestamp NOT NULL DEFAULT now()
);

-- sales orders made from quotes (Status 1 pending, 2 processed), their items (ItemID: the stock number)
-- and their billing and shipping addresses, made before the order and tied to it when it is saved.
CREATE TABLE SalesOrders (
    SalesOrderID serial PRIMARY KEY,
    QuotationID int REFERENCES Quotes ON DELETE SET NULL,
    ContactID int REFERENCES Contacts,
    Status int NOT NULL DEFAULT 1,
    IsDeleted boolean NOT NULL DEFAULT false,
    DeletedBy uuid,
    CreatedBy uuid,
    CreatedOn timestamp NOT NULL DEFAULT now(),
    UpdatedOn timestamp
);
CREATE TABLE SalesOrderItems (
    SalesOrderItemID serial PRIMARY KEY,
    SalesOrderID int NOT NULL REFERENCES SalesOrders ON DELETE CASCADE,
    ItemID varchar(50) NOT NULL,
    ItemDesc varchar(500),
    QuotePrice numeric(12,2) NOT NULL DEFAULT 0
);
CREATE TABLE SalesOrderAddresses (
    AddressID serial PRIMARY KEY,
    SalesOrderID int REFERENCES SalesOrders ON DELETE CASCADE,
    IsShipping boolean NOT NULL,
    FirstName varchar(100),
    LastName varchar(100),
    CompanyName varchar(200),
    Email varchar(200),
    Phone varchar(50),
    Address1 varchar(200),
    City varchar(100),
    StateName varchar(100),
    Zip varchar(20),
    CountryName varchar(100)
);
