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

-- Issue 16: staff profiles, the staff page text and the video library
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

-- Issue 14: manufacturers, their document library (files in DocLibProcessedNetworkFolder) and notes;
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
