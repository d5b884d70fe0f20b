/*
 * Reads and writes manufacturers, their library records, their notes and the general documents
 * through DataAccess. Each Get method leaves its result in one of the public list properties for
 * the caller to read. Both upload methods go through Store. Store filters the posted files, lets a
 * database insert choose the stored file name, and saves the file under that name in a folder
 * taken from a configuration setting. Library records point to a manufacturer by name, not by id,
 * so renaming a manufacturer also rewrites that name on its library records.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using ZENTEVEL.BE;
using ZENTEVEL.DAL;
using ZENTEVEL.Utilities;

namespace ZENTEVEL.BLL
{
    /// <summary>
    /// Manufacturers, their document library (manuals, certificates) and notes, and the general documents.
    /// Bound from the admin forms as well: the upload properties hold the posted files.
    /// </summary>
    public class Manufacturer
    {
        /// <summary>
        /// Input of AddUpdateManufacturer: a ManufacturerID of 0 adds a new manufacturer, and any
        /// other value renames that one.
        /// </summary>
        public ManufacturerBE objManufacturerBE { get; set; } = new ManufacturerBE();
        /// <summary>
        /// Filled by GetActiveManufacturer, with only active manufacturers matching a prefix.
        /// </summary>
        public List<ManufacturerBE> lstManufacturerBE { get; set; } = new List<ManufacturerBE>();
        /// <summary>
        /// Filled by GetManufacturerList with every manufacturer, whether active or not.
        /// </summary>
        public List<ManufacturerBE> lstAllManufacturerBE { get; set; } = new List<ManufacturerBE>();
        public List<DocumentLibraryListBE> DocumentLibraryList { get; set; } = new List<DocumentLibraryListBE>();
        public List<ManufacturerNotes> ManufacturerNotesList { get; set; } = new List<ManufacturerNotes>();
        public List<GeneralDocumentBE> GeneralDocumentList { get; set; } = new List<GeneralDocumentBE>();
        public DocumentLibraryListBE objDocumentLibraryListBE { get; set; } = new DocumentLibraryListBE();
        /// <summary>Comma-separated names of the chosen files to store; empty stores all.</summary>
        public string DocLibFilesToBeUploaded { get; set; }
        /// <summary>
        /// Read the same way as DocLibFilesToBeUploaded: Store keeps a file whose bare name equals
        /// one of the trimmed comma-separated entries, and keeps every file when the string is null
        /// or empty.
        /// </summary>
        public string AttachmentToBeUploaded { get; set; }
        public string Title { get; set; }
        public string Keywords { get; set; }
        public List<HttpPostedFileBase> fileUpload { get; set; }
        public List<HttpPostedFileBase> attachmentUpload { get; set; }

        public void GetManufacturerList()
        {
            lstAllManufacturerBE = DataAccess.Query<ManufacturerBE>("SELECT ManufacturerID, ManufacturerName FROM Manufacturers ORDER BY ManufacturerName");
        }

        /// <summary>Adds objManufacturerBE, or renames it (its library documents with it) when it has an id; 1 when done, 0 for an empty
        /// or taken name or an unknown id.</summary>
        public int AddUpdateManufacturer()
        {
            // Trimming, with null turned into "", lets the SQL test @name <> '' reject null and
            // blank names alike. For a new manufacturer the id is 0, which matches no row, so the
            // duplicate test covers every existing manufacturer.
            var args = new { id = objManufacturerBE.ManufacturerID, name = (objManufacturerBE.ManufacturerName ?? "").Trim() };
            // Shared condition for both paths: the name is not empty and no other manufacturer has
            // it, ignoring case. For example, renaming id 5 to "acme" fails when id 7 is "ACME",
            // but succeeds when only id 5 itself is "Acme", because its own row is excluded.
            const string free = " WHERE @name <> '' AND NOT EXISTS (SELECT 1 FROM Manufacturers WHERE lower(ManufacturerName) = lower(@name) AND ManufacturerID <> @id)";
            // The update is a single statement. CTE o reads the old name, m renames the
            // manufacturer and returns a row only when it changes one, and d renames library
            // records only when m returned a row. count(*) over m therefore gives 1 or 0, and an
            // unknown id gives 0. On the insert path, Execute returns the affected row count: 1,
            // or 0 when the condition filtered the name out.
            return args.id > 0
                ? DataAccess.Scalar<int>("WITH o AS (SELECT ManufacturerName FROM Manufacturers WHERE ManufacturerID = @id), " +
                    "m AS (UPDATE Manufacturers SET ManufacturerName = @name" + free + " AND ManufacturerID = @id RETURNING 1), " +
                    "d AS (UPDATE DocumentLibraryFiles SET ManufacturerName = @name WHERE ManufacturerName = (SELECT ManufacturerName FROM o) " +
                    "AND EXISTS (SELECT 1 FROM m)) SELECT count(*) FROM m", args)
                : DataAccess.Execute("INSERT INTO Manufacturers (ManufacturerName) SELECT @name" + free, args);
        }

        /// <summary>
        /// ILIKE makes this a case-insensitive prefix match, so "ac" finds "Acme". Any % or _ in
        /// the prefix works as a wildcard.
        /// </summary>
        public void GetActiveManufacturer(string prefix)
        {
            lstManufacturerBE = DataAccess.Query<ManufacturerBE>(
                "SELECT ManufacturerID, ManufacturerName FROM Manufacturers WHERE IsActive AND ManufacturerName ILIKE @prefix || '%' ORDER BY ManufacturerName",
                new { prefix });
        }

        /// <summary>
        /// The exact, case-sensitive name match is why AddUpdateManufacturer carries a rename over
        /// to DocumentLibraryFiles.
        /// </summary>
        public void GetDocumentLibraryList(string ManufacturerName)
        {
            DocumentLibraryList = DataAccess.Query<DocumentLibraryListBE>(
                "SELECT * FROM DocumentLibraryFiles WHERE ManufacturerName = @ManufacturerName ORDER BY DocumentType DESC, FileName",
                new { ManufacturerName });
        }

        /// <summary>Deletes a library record; 0 when done.</summary>
        public int DeleteDocumentLibraryDetails(int id)
        {
            // Execute returns the affected row count: 1 becomes 0, and anything else, such as an
            // unknown id, becomes 1.
            return DataAccess.Execute("DELETE FROM DocumentLibraryFiles WHERE DocumentLibraryFileID = @id", new { id }) == 1 ? 0 : 1;
        }

        public void GetMfrNotesList(int ManufacturerID)
        {
            // Newest first; ManufacturerNoteID orders notes that share the same CreatedOn.
            ManufacturerNotesList = DataAccess.Query<ManufacturerNotes>(
                "SELECT * FROM ManufacturerNotes WHERE ManufacturerID = @ManufacturerID ORDER BY CreatedOn DESC, ManufacturerNoteID DESC",
                new { ManufacturerID });
        }

        public void AddUpdateManufacturerNote(ManufacturerNotes note)
        {
            // Always inserts a new note; only ManufacturerID and Notes are taken from the
            // argument.
            DataAccess.Execute("INSERT INTO ManufacturerNotes (ManufacturerID, Notes) VALUES (@ManufacturerID, @Notes)",
                new { note.ManufacturerID, note.Notes });
        }

        public void GetGeneralDocumentList()
        {
            GeneralDocumentList = DataAccess.Query<GeneralDocumentBE>("SELECT * FROM GeneralDocuments ORDER BY Title, FileName");
        }

        /// <summary>Deletes a general document record; 0 when done.</summary>
        public int DeleteGeneralDocument(int id)
        {
            return DataAccess.Execute("DELETE FROM GeneralDocuments WHERE GeneralDocumentID = @id", new { id }) == 1 ? 0 : 1;
        }

        /// <summary>Stores the files in the GeneralDocuments folder, each with a record carrying the title and keywords.</summary>
        public void UploadGeneralDocuments(List<HttpPostedFileBase> files, string filesToBeUploaded, DocumentLibraryListBE document, string title, string keywords)
        {
            // The sequence value is fetched first so the stored FileName can begin with the
            // record's own id. For example, id 42 and "spec.pdf" give "42_spec.pdf", so two
            // uploads with the same name get different files on disk.
            Store(files, filesToBeUploaded, "GeneralDocuments", name => DataAccess.Scalar<string>(
                "WITH n AS (SELECT nextval('generaldocuments_generaldocumentid_seq') AS id) " +
                "INSERT INTO GeneralDocuments (GeneralDocumentID, Title, Keywords, FileName) SELECT id, @title, @keywords, id || '_' || @name FROM n RETURNING FileName",
                new { title, keywords, name }));
        }

        /// <summary>Stores the files in the DocLibProcessedNetworkFolder folder, in the library of document.ManufacturerName.</summary>
        public void UploadDocumentLibraryGeneral(List<HttpPostedFileBase> files, string attachmentToBeUploaded, DocumentLibraryListBE document)
        {
            // A null DocumentType is stored as 'Manual'. The record joins its manufacturer by
            // ManufacturerName, under the same id-prefix naming as the general documents.
            Store(files, attachmentToBeUploaded, "DocLibProcessedNetworkFolder", name => DataAccess.Scalar<string>(
                "WITH n AS (SELECT nextval('documentlibraryfiles_documentlibraryfileid_seq') AS id) " +
                "INSERT INTO DocumentLibraryFiles (DocumentLibraryFileID, ManufacturerName, DocumentType, FileName) " +
                "SELECT id, @ManufacturerName, COALESCE(@DocumentType, 'Manual'), id || '_' || @name FROM n RETURNING FileName",
                new { document.ManufacturerName, document.DocumentType, name }));
        }

        /// <summary>Saves each chosen file under the folder of the setting, named as the record that insert makes returns.</summary>
        private static void Store(List<HttpPostedFileBase> files, string toBeUploaded, string folderKey, Func<string, string> insert)
        {
            // The setting holds a virtual path, which is mapped to a physical folder.
            // Directory.CreateDirectory does nothing when the folder already exists.
            var folder = Utility.MapPath(Utility.GetWebConfigVar(folderKey));
            Directory.CreateDirectory(folder);
            // Null entries and empty file inputs (ContentLength 0) are skipped.
            foreach (var file in files.Where(f => f != null && f.ContentLength > 0))
            {
                // Path.GetFileName removes any client-side directory part, so both matching and
                // the stored name use only the bare file name.
                var name = Path.GetFileName(file.FileName);
                // The insert runs before SaveAs, so the record and its returned name exist before
                // the file is written. Entries are trimmed and compared case-sensitively: "a.pdf,
                // b.pdf" keeps a file named b.pdf but not B.PDF.
                if (string.IsNullOrEmpty(toBeUploaded) || toBeUploaded.Split(',').Select(s => s.Trim()).Contains(name))
                    file.SaveAs(Path.Combine(folder, insert(name)));
            }
        }
    }
}
