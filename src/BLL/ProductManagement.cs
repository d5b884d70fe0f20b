/*
 * Reads and writes equipment items and everything keyed by their stock number APMOBJECTID through
 * DataAccess. Many members take no arguments and read or fill objItemDetails, so the caller sets
 * the fields they need first. GetItemDetails loads the item and then calls those members to fill
 * the form's lists. Uploads pass through Chosen, which picks the files, and Save, which writes
 * each one as APMOBJECTID_name. The insert that follows uses ON CONFLICT (FileName) DO NOTHING, so
 * an upload whose name is already recorded adds no row. FileUrl and DeleteFile turn a stored name
 * back into a URL or a disk path. Sort sets SortOrder to 1..n in the order of the posted ids.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using ZENTEVEL.BE.Models;
using ZENTEVEL.BE.ViewModel;
using ZENTEVEL.DAL;
using ZENTEVEL.Utilities;

namespace ZENTEVEL.BLL
{
    /// <summary>
    /// Equipment items and what belongs to them by stock number (APMOBJECTID): specification values,
    /// images (Itemimg folder), attachments (its Attachments/ sub-folder), bullet points, internal comments.
    /// The members without arguments work on objItemDetails.
    /// </summary>
    public class ProductManagement
    {
        /// <summary>
        /// Working state for the argument-less members; GetItemDetails replaces it with the loaded
        /// row.
        /// </summary>
        public ItemDetails objItemDetails { get; set; } = new ItemDetails();

        /// <summary>
        /// The setting is a virtual folder joined by plain concatenation, so it must end with a
        /// slash for "Attachments/" and file names to land inside it.
        /// </summary>
        private static string ImageFolder => Utility.GetWebConfigVar("Itemimg");
        private static string AttachmentFolder => ImageFolder + "Attachments/";

        /// <summary>Loads the item objItemDetails.ItemID (none when 0) with the lists that its form shows.</summary>
        public void GetItemDetails()
        {
            // An ItemID of 0 prepares the form for a new item. An unknown id keeps the posted
            // object instead of null.
            if (objItemDetails.ItemID > 0)
                objItemDetails = DataAccess.Single<ItemDetails>("SELECT * FROM Items WHERE ItemID = @ItemID", new { objItemDetails.ItemID }) ?? objItemDetails;
            var d = objItemDetails;
            // Categories are per language, so a missing LanguageID is set to the default before
            // the lists load.
            if (d.LanguageID == 0)
                d.LanguageID = Utility.DefaultLanguateID();
            // CategorySubCategoryManagement reads the language and category set on its
            // modelSubCategory, then returns the categories and the sub-categories of the item's
            // category.
            var catSubCat = new CategorySubCategoryManagement();
            catSubCat.modelSubCategory.objSubCategoryBE.LanguageID = d.LanguageID;
            catSubCat.modelSubCategory.objSubCategoryBE.CategoryID = d.CategoryID;
            catSubCat.GetCategoryListSubCategoryList();
            d.lstCategories = catSubCat.modelSubCategory.lstCategories;
            d.lstSubCategories = catSubCat.modelSubCategory.lstSubCategories;
            var utility = new UtilityBLL();
            utility.GetCountries();
            // A missing CountryID loads the states of country 0.
            utility.GetStateListByCountryID(d.CountryID ?? 0);
            d._countries = utility._countries;
            d._states = utility._states;
            // Order matters: LoadSpecificationByCategory reads the CategoryID and APMOBJECTID
            // loaded above. GetAllBulletPoint and GetInternalComments read APMOBJECTID from
            // objBulletPoint and objEquipmentInternalComment, which is why it is copied there
            // first.
            LoadSpecificationByCategory();
            d.lstObjectImages = GetItemImages(d.APMOBJECTID);
            d.lstItemAttachment = GetItemAttachment(d.APMOBJECTID);
            d.objBulletPoint.APMOBJECTID = d.APMOBJECTID;
            GetAllBulletPoint();
            d.objEquipmentInternalComment.APMOBJECTID = d.APMOBJECTID;
            GetInternalComments();
        }

        /// <summary>Inserts or updates objItemDetails: 0 when another item has its stock number, else its ItemID.</summary>
        public int AddUpdateItemDetails()
        {
            var d = objItemDetails;
            // The check ignores case and excludes the item itself: saving "ab-1" fails when
            // another item has "AB-1". A new item has ItemID 0, so every existing item is checked.
            if (DataAccess.Scalar<int>("SELECT count(*) FROM Items WHERE lower(APMOBJECTID) = lower(@APMOBJECTID) AND ItemID <> @ItemID", new { d.APMOBJECTID, d.ItemID }) > 0)
                return 0;
            // Null CountryID and StateID are stored as 0.
            var args = new { d.ItemID, d.APMOBJECTID, d.APMOBJECTDESCRIPTION, d.NFAARONASKINGPRICE, d.APMOBJSTAGE, d.CategoryID, d.SubCategoryID, d.Filter,
                CountryID = d.CountryID ?? 0, StateID = d.StateID ?? 0, d.LanguageID, d.IsActive };
            if (d.ItemID > 0)
                DataAccess.Execute("UPDATE Items SET APMOBJECTID = @APMOBJECTID, APMOBJECTDESCRIPTION = @APMOBJECTDESCRIPTION, NFAARONASKINGPRICE = @NFAARONASKINGPRICE, " +
                    "APMOBJSTAGE = @APMOBJSTAGE, CategoryID = @CategoryID, SubCategoryID = @SubCategoryID, Filter = @Filter, CountryID = @CountryID, StateID = @StateID, " +
                    "LanguageID = @LanguageID, IsActive = @IsActive WHERE ItemID = @ItemID", args);
            else
                d.ItemID = DataAccess.Scalar<int>("INSERT INTO Items (APMOBJECTID, APMOBJECTDESCRIPTION, NFAARONASKINGPRICE, APMOBJSTAGE, CategoryID, SubCategoryID, Filter, " +
                    "CountryID, StateID, LanguageID, IsActive, SortOrder) VALUES (@APMOBJECTID, @APMOBJECTDESCRIPTION, @NFAARONASKINGPRICE, @APMOBJSTAGE, @CategoryID, " +
                    "@SubCategoryID, @Filter, @CountryID, @StateID, @LanguageID, @IsActive, (SELECT coalesce(max(SortOrder), 0) + 1 FROM Items)) RETURNING ItemID", args);
            // The new id after an insert, or the unchanged id after an update.
            return d.ItemID;
        }

        /// <summary>The stages an item can be in.</summary>
        public List<ObjectStatus> GetObjectStatus()
        {
            return DataAccess.Query<ObjectStatus>("SELECT * FROM ObjectStatus ORDER BY APMOBJSTAGE");
        }

        /// <summary>How many items are active and not sold.</summary>
        public int GetActiveItemCount()
        {
            return DataAccess.Scalar<int>("SELECT count(*) FROM Items WHERE IsActive AND APMOBJSTAGE NOT IN (3, 4)");
        }

        public List<SubcategoryFilter> GetFilters(int subcategoryID)
        {
            // Delegates to CategorySubCategoryManagement.GetSubCategoryFilters.
            return new CategorySubCategoryManagement().GetSubCategoryFilters(subcategoryID);
        }

        /// <summary>Sets the items' sort order to the order of their ItemIDs.</summary>
        public void SortItemsOrder(string[] itemIDs)
        {
            Sort("Items", "ItemID", itemIDs);
        }

        #region Specifications
        /// <summary>The specifications of objItemDetails.CategoryID with the values of objItemDetails.APMOBJECTID and their options (also set as its lstSpecifications).</summary>
        public List<Specification> LoadSpecificationByCategory()
        {
            // Only specifications linked to the category through CategoryItemSpecifications are
            // listed. The LEFT JOIN keeps each one even when this item has no value for it,
            // leaving Value null.
            objItemDetails.lstSpecifications = DataAccess.Query<Specification>("SELECT s.ItemSpecificationID, s.SpecificationName, s.Type, v.Value FROM CategoryItemSpecifications c " +
                "JOIN ItemSpecifications s ON s.ItemSpecificationID = c.ItemSpecificationID LEFT JOIN ItemSpecificationValues v ON v.ItemSpecificationID = s.ItemSpecificationID " +
                "AND v.APMOBJECTID = @APMOBJECTID WHERE c.CategoryID = @CategoryID ORDER BY s.SpecificationName", new { objItemDetails.APMOBJECTID, objItemDetails.CategoryID });
            GetSpecificationsOptions();
            return objItemDetails.lstSpecifications;
        }

        /// <summary>Fills the options of the drop-down specifications of objItemDetails.lstSpecifications.</summary>
        public void GetSpecificationsOptions()
        {
            // One query fetches the options of all these specifications together, and they are
            // grouped in memory. Options keep ItemSpecificationOptionID order. With no type-2
            // specifications the id array is empty, and ANY matches nothing.
            var specifications = objItemDetails.lstSpecifications.Where(s => s.Type == 2).ToList();
            var ids = specifications.Select(s => s.ItemSpecificationID).ToArray();
            var options = DataAccess.Query<Specification>("SELECT ItemSpecificationID, OptionName AS Value FROM ItemSpecificationOptions " +
                "WHERE ItemSpecificationID = ANY(@ids) ORDER BY ItemSpecificationOptionID", new { ids });
            foreach (var s in specifications)
                s.Options = options.Where(o => o.ItemSpecificationID == s.ItemSpecificationID).Select(o => o.Value).ToList();
        }

        public void DeleteAssignedItemSpecifications(string APMOBJECTID)
        {
            // Removes every stored value of the item. AssignItemInventoryToSpecification only
            // inserts, so replacing values means calling this first.
            DataAccess.Execute("DELETE FROM ItemSpecificationValues WHERE APMOBJECTID = @APMOBJECTID", new { APMOBJECTID });
        }

        /// <summary>Stores the item's filled-in specification values.</summary>
        public void AssignItemInventoryToSpecification(IEnumerable<Specification> specifications, string APMOBJECTID)
        {
            // Blank or whitespace values are skipped, so a cleared field has no value once the old
            // values are deleted.
            foreach (var s in specifications.Where(s => !string.IsNullOrWhiteSpace(s.Value)))
                DataAccess.Execute("INSERT INTO ItemSpecificationValues (APMOBJECTID, ItemSpecificationID, Value) VALUES (@APMOBJECTID, @ItemSpecificationID, @Value)",
                    new { APMOBJECTID, s.ItemSpecificationID, s.Value });
        }
        #endregion

        #region Images and attachments
        /// <summary>Saves the chosen files into folder as images of the item; the item's first image becomes its default one.</summary>
        public void UploadItemImages(string APMOBJECTID, List<HttpPostedFileBase> files, string filesToBeUploaded, string folder)
        {
            // Save writes the file while the arguments are built, before the insert. count(*) = 0
            // over the item's existing images makes IsDefault true only when it has none.
            // SortOrder is one past that item's largest. Here folder is a physical path from the
            // caller; attachments map AttachmentFolder themselves.
            foreach (var file in Chosen(files, filesToBeUploaded))
                DataAccess.Execute("INSERT INTO ObjectImages (APMOBJECTID, FileName, IsDefault, SortOrder) SELECT @APMOBJECTID, @fileName, count(*) = 0, " +
                    "coalesce(max(SortOrder), 0) + 1 FROM ObjectImages WHERE APMOBJECTID = @APMOBJECTID ON CONFLICT (FileName) DO NOTHING",
                    new { APMOBJECTID, fileName = Save(file, folder, APMOBJECTID) });
        }

        public List<ObjectImage> GetItemImages(string APMOBJECTID)
        {
            var images = DataAccess.Query<ObjectImage>("SELECT * FROM ObjectImages WHERE APMOBJECTID = @APMOBJECTID ORDER BY SortOrder, ObjectImageID", new { APMOBJECTID });
            // ImagePath is the app-absolute URL of the image folder followed by the escaped file
            // name.
            images.ForEach(i => i.ImagePath = FileUrl(ImageFolder, i.FileName));
            return images;
        }

        public void DeleteObjectImage(int? ObjectImageID, string FileName)
        {
            DataAccess.Execute("DELETE FROM ObjectImages WHERE ObjectImageID = @ObjectImageID", new { ObjectImageID });
            // The record is removed first, then the file, when it exists.
            DeleteFile(ImageFolder, FileName);
        }

        public void UpdateDefaultImage(int? ObjectImageID, string APMOBJECTID)
        {
            // Sets IsDefault true only for the chosen image and false for the item's other images.
            // With a null ObjectImageID the comparison is null, and coalesce turns it into false,
            // so every image of the item is cleared.
            DataAccess.Execute("UPDATE ObjectImages SET IsDefault = coalesce(ObjectImageID = @ObjectImageID, false) WHERE APMOBJECTID = @APMOBJECTID", new { ObjectImageID, APMOBJECTID });
        }

        /// <summary>Sets the images' sort order to the order of their ObjectImageIDs.</summary>
        public void SortImageOrder(string[] imageIDs)
        {
            Sort("ObjectImages", "ObjectImageID", imageIDs);
        }

        public void UploadItemAttachments(string APMOBJECTID, List<HttpPostedFileBase> files, string attachmentToBeUploaded)
        {
            foreach (var file in Chosen(files, attachmentToBeUploaded))
                DataAccess.Execute("INSERT INTO ItemAttachments (APMOBJECTID, FileName) VALUES (@APMOBJECTID, @fileName) ON CONFLICT (FileName) DO NOTHING",
                    new { APMOBJECTID, fileName = Save(file, Utility.MapPath(AttachmentFolder), APMOBJECTID) });
        }

        public List<ItemAttachment> GetItemAttachment(string APMOBJECTID)
        {
            var attachments = DataAccess.Query<ItemAttachment>("SELECT * FROM ItemAttachments WHERE APMOBJECTID = @APMOBJECTID ORDER BY FileName", new { APMOBJECTID });
            // FilePath is built like ImagePath, from the attachment folder.
            attachments.ForEach(a => a.FilePath = FileUrl(AttachmentFolder, a.FileName));
            return attachments;
        }

        public void DeleteAttachment(string APMOBJECTID, string FileName)
        {
            // Matching APMOBJECTID as well as FileName limits the delete to that item's
            // attachment.
            DataAccess.Execute("DELETE FROM ItemAttachments WHERE APMOBJECTID = @APMOBJECTID AND FileName = @FileName", new { APMOBJECTID, FileName });
            DeleteFile(AttachmentFolder, FileName);
        }

        /// <summary>The uploaded files, without empty inputs; only those named in the comma-separated names when there are any.</summary>
        internal static List<HttpPostedFileBase> Chosen(List<HttpPostedFileBase> files, string names)
        {
            // Null names count as none, and empty entries are dropped: "a.jpg, ,b.jpg" gives
            // [a.jpg, b.jpg]. With no names, every non-empty file is kept.
            var chosen = (names ?? string.Empty).Split(',').Select(n => n.Trim()).Where(n => n.Length > 0).ToList();
            return (files ?? new List<HttpPostedFileBase>()).Where(f => f != null && f.ContentLength > 0 &&
                (chosen.Count == 0 || chosen.Contains(Path.GetFileName(f.FileName)))).ToList();
        }

        private static string Save(HttpPostedFileBase file, string folder, string APMOBJECTID)
        {
            Directory.CreateDirectory(folder);
            // The stock-number prefix groups files by item: "X12" and "photo.jpg" give
            // "X12_photo.jpg".
            var fileName = APMOBJECTID + "_" + Path.GetFileName(file.FileName);
            file.SaveAs(Path.Combine(folder, fileName));
            return fileName;
        }

        private static string FileUrl(string folder, string fileName)
        {
            // Uri.EscapeDataString encodes the name, so "X12_my photo.jpg" is appended as
            // "X12_my%20photo.jpg".
            return VirtualPathUtility.ToAbsolute("~/" + folder) + Uri.EscapeDataString(fileName);
        }

        private static void DeleteFile(string folder, string fileName)
        {
            // Only the name part of fileName is used. A null name maps to the folder itself, which
            // File.Exists reports as false for a directory, so nothing is deleted.
            var path = Utility.MapPath(folder + Path.GetFileName(fileName ?? string.Empty));
            if (File.Exists(path))
                File.Delete(path);
        }
        #endregion

        #region Bullet points and internal comments
        public void AddUpdateBulletPoint()
        {
            var b = objItemDetails.objBulletPoint;
            // A new bullet point goes after the item's last one; an update changes only Detail.
            DataAccess.Execute(b.BulletID > 0 ? "UPDATE BulletPoints SET Detail = @Detail WHERE BulletID = @BulletID"
                : "INSERT INTO BulletPoints (APMOBJECTID, Detail, SortOrder) VALUES (@APMOBJECTID, @Detail, " +
                  "(SELECT coalesce(max(SortOrder), 0) + 1 FROM BulletPoints WHERE APMOBJECTID = @APMOBJECTID))", new { b.BulletID, b.APMOBJECTID, b.Detail });
        }

        public void DeleteBulletPoint()
        {
            DataAccess.Execute("DELETE FROM BulletPoints WHERE BulletID = @BulletID", new { objItemDetails.objBulletPoint.BulletID });
        }

        public void GetAllBulletPoint()
        {
            // Reads APMOBJECTID from objBulletPoint, not from objItemDetails.APMOBJECTID, so it
            // must be set there first.
            objItemDetails.lstBulletPoint = DataAccess.Query<BulletPoint>("SELECT * FROM BulletPoints WHERE APMOBJECTID = @APMOBJECTID ORDER BY SortOrder, BulletID",
                new { objItemDetails.objBulletPoint.APMOBJECTID });
        }

        public void AddUpdateInternalComment()
        {
            var c = objItemDetails.objEquipmentInternalComment;
            // An update changes only Comment; the item link is set only on insert.
            DataAccess.Execute(c.EquipmentInternalCommentID > 0 ? "UPDATE EquipmentInternalComments SET Comment = @Comment WHERE EquipmentInternalCommentID = @EquipmentInternalCommentID"
                : "INSERT INTO EquipmentInternalComments (APMOBJECTID, Comment) VALUES (@APMOBJECTID, @Comment)", new { c.EquipmentInternalCommentID, c.APMOBJECTID, c.Comment });
        }

        public void DeleteInternalComment()
        {
            DataAccess.Execute("DELETE FROM EquipmentInternalComments WHERE EquipmentInternalCommentID = @EquipmentInternalCommentID",
                new { objItemDetails.objEquipmentInternalComment.EquipmentInternalCommentID });
        }

        public void GetInternalComments()
        {
            // Reads APMOBJECTID from objEquipmentInternalComment; newest first.
            objItemDetails.lstInternalComment = DataAccess.Query<EquipmentInternalComment>("SELECT * FROM EquipmentInternalComments WHERE APMOBJECTID = @APMOBJECTID " +
                "ORDER BY CreatedOn DESC, EquipmentInternalCommentID DESC", new { objItemDetails.objEquipmentInternalComment.APMOBJECTID });
        }
        #endregion

        private static void Sort(string table, string key, string[] ids)
        {
            // Position i gets SortOrder i + 1: ["7","3"] gives item 7 order 1 and item 3 order 2.
            // A non-numeric entry throws at its position, after the earlier rows have already been
            // updated.
            for (int i = 0; i < ids.Length; i++)
                DataAccess.Execute("UPDATE " + table + " SET SortOrder = @SortOrder WHERE " + key + " = @id", new { SortOrder = i + 1, id = Convert.ToInt32(ids[i]) });
        }
    }
}
