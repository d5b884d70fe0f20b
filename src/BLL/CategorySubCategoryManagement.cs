/*
 * Reads and writes categories, sub-categories, their images and sub-category filters through
 * DataAccess against PostgreSQL. Many methods share state: the caller fills the criteria object in
 * modelCategory or modelSubCategory, calls a method, and reads the result from the same model.
 * Adds and updates first check names case-insensitively, and new rows go to the end of their sort
 * order. Image methods pair a file on disk with a column on the row. Return codes differ: some
 * methods give 0 for success, others 1.
 */
using System.Collections.Generic;
using System.IO;
using System.Web;
using ZENTEVEL.BE;
using ZENTEVEL.BE.Models;
using ZENTEVEL.BE.ViewModel;
using ZENTEVEL.DAL;
using ZENTEVEL.Utilities;

namespace ZENTEVEL.BLL
{
    /// <summary>
    /// Categories, their sub-categories and the sub-categories' filters and sort fields. The language
    /// is taken from the criteria objects (objCategoryBE, objSubCategoryBE) that the caller fills.
    /// </summary>
    public class CategorySubCategoryManagement
    {
        /// <summary>
        /// Callers append their own WHERE and ORDER BY, hence the trailing space. SubCategoryCount
        /// comes from a correlated subquery, so a category with no sub-categories gets 0 rather
        /// than being dropped.
        /// </summary>
        private const string CategorySql = "SELECT c.*, (SELECT count(*) FROM SubCategories s WHERE s.CategoryID = c.CategoryID) AS SubCategoryCount FROM Categories c ";
        /// <summary>
        /// Internal so other classes of this assembly can reuse it. The join brings in the parent's
        /// name and LanguageID, which the language filter of GetSubCategoryListByCategoryID needs.
        /// ItemCount counts items per sub-category the same way as SubCategoryCount.
        /// </summary>
        internal const string SubCategorySql = "SELECT s.*, c.CategoryName, c.LanguageID, (SELECT count(*) FROM Items i WHERE i.SubCategoryID = s.SubCategoryID) AS ItemCount FROM SubCategories s JOIN Categories c ON c.CategoryID = s.CategoryID ";

        /// <summary>
        /// Holds both the input criteria (objCategoryBE) and the outputs (lstCategories, or
        /// objCategoryBE replaced by the loaded row); a later call reads whatever an earlier one
        /// left here.
        /// </summary>
        public CategoryManagementModel modelCategory { get; set; } = new CategoryManagementModel();
        public SubCategoryManagementModel modelSubCategory { get; set; } = new SubCategoryManagementModel();

        /// <summary>
        /// Reads only objCategoryBE.LanguageID, so that must be set first; rows are sorted by
        /// SortOrder, with ties sorted by name.
        /// </summary>
        public void GetCategoryList()
        {
            modelCategory.lstCategories = DataAccess.Query<Categories>(CategorySql + "WHERE c.LanguageID = @LanguageID ORDER BY c.SortOrder, c.CategoryName",
                new { modelCategory.objCategoryBE.LanguageID });
        }

        /// <summary>
        /// When no row has the id, the ?? keeps the caller's criteria object, so objCategoryBE does
        /// not become null and still holds the requested id.
        /// </summary>
        public void GetCategoryDetails()
        {
            modelCategory.objCategoryBE = DataAccess.Single<CategoryBE>(CategorySql + "WHERE c.CategoryID = @CategoryID",
                new { modelCategory.objCategoryBE.CategoryID }) ?? modelCategory.objCategoryBE;
        }

        /// <summary>Inserts or updates objCategoryBE: 0 when its language has another category of that name, else 1.</summary>
        public int AddUpdateCategoryDetails()
        {
            var c = modelCategory.objCategoryBE;
            // The CategoryID <> @CategoryID term keeps an update from clashing with its own row;
            // for a new category (id 0) it excludes nothing, assuming ids start at 1. Names are
            // compared with lower(), so Tools and tools clash.
            if (DataAccess.Scalar<int>("SELECT count(*) FROM Categories WHERE LanguageID = @LanguageID AND lower(CategoryName) = lower(@CategoryName) AND CategoryID <> @CategoryID",
                new { c.LanguageID, c.CategoryName, c.CategoryID }) > 0)
                return 0;
            // An update leaves LanguageID and SortOrder as they were. An insert takes SortOrder
            // one past the highest in its language, so with orders 1, 2, 5 it gets 6, and the
            // first category of a language gets 1. RETURNING writes the new id back into
            // objCategoryBE.
            if (c.CategoryID > 0)
                DataAccess.Execute("UPDATE Categories SET CategoryName = @CategoryName, IsActive = @IsActive WHERE CategoryID = @CategoryID",
                    new { c.CategoryName, c.IsActive, c.CategoryID });
            else
                c.CategoryID = DataAccess.Scalar<int>("INSERT INTO Categories (LanguageID, CategoryName, IsActive, SortOrder) " +
                    "SELECT @LanguageID, @CategoryName, @IsActive, coalesce(max(SortOrder), 0) + 1 FROM Categories WHERE LanguageID = @LanguageID RETURNING CategoryID",
                    new { c.LanguageID, c.CategoryName, c.IsActive });
            return 1;
        }

        /// <summary>0 when the category was deleted.</summary>
        public int DeleteCategory(int categoryID)
        {
            // Only exactly one affected row counts as success; an unknown id gives 1.
            return DataAccess.Execute("DELETE FROM Categories WHERE CategoryID = @categoryID", new { categoryID }) == 1 ? 0 : 1;
        }

        public void UpdateCategoryOrder(List<CategoryBE> orderedCategories)
        {
            // List positions become SortOrder values from 1: the list [7, 3] sets category 7 to 1
            // and category 3 to 2. Each row is updated by its own statement, and categories left
            // out of the list keep their old SortOrder.
            for (int i = 0; i < orderedCategories.Count; i++)
                DataAccess.Execute("UPDATE Categories SET SortOrder = @SortOrder WHERE CategoryID = @CategoryID", new { SortOrder = i + 1, orderedCategories[i].CategoryID });
        }

        /// <summary>Stores the uploaded file as the category's image: 1 on success.</summary>
        public int ProcessImageUpdate(CategoryBE model, HttpPostedFileBase file)
        {
            // The stored name is the id, an underscore and the uploaded name, so category 4 with
            // logo.png becomes 4_logo.png.
            var fileName = SaveImage("CategoryImage", model.CategoryID + "_", file);
            // Returns the number of updated rows: 0 when no file or an empty one was sent (the row
            // is left alone) or when no category has the id.
            return fileName != null ? DataAccess.Execute("UPDATE Categories SET Image = @fileName WHERE CategoryID = @CategoryID", new { fileName, model.CategoryID }) : 0;
        }

        /// <summary>0 when the category's image was removed.</summary>
        public int DeleteCategoryImage(int categoryID, string fileName)
        {
            // The file is removed before the row is cleared; a missing file is skipped, and the
            // column is cleared anyway.
            DeleteImage("CategoryImage", fileName);
            return DataAccess.Execute("UPDATE Categories SET Image = NULL WHERE CategoryID = @categoryID", new { categoryID }) == 1 ? 0 : 1;
        }

        /// <summary>The categories of objSubCategoryBE's language and their sub-categories (of objSubCategoryBE.CategoryID when set).</summary>
        public void GetCategoryListSubCategoryList()
        {
            // GetCategoryList reads objCategoryBE.LanguageID, so the language must be copied over
            // first; the resulting list is then shared with modelSubCategory by reference.
            modelCategory.objCategoryBE.LanguageID = modelSubCategory.objSubCategoryBE.LanguageID;
            GetCategoryList();
            modelSubCategory.lstCategories = modelCategory.lstCategories;
            GetSubCategoryListByCategoryID();
        }

        /// <summary>The sub-categories of objSubCategoryBE.CategoryID, or of every category of its language when that is 0.</summary>
        public void GetSubCategoryListByCategoryID()
        {
            var s = modelSubCategory.objSubCategoryBE;
            // A CategoryID of 0 makes the first OR term true, so every sub-category of the
            // language is returned; otherwise only those of that category. Rows come grouped by
            // category order, then by sub-category order and name.
            modelSubCategory.lstSubCategories = DataAccess.Query<SubCategoryBE>(SubCategorySql +
                "WHERE c.LanguageID = @LanguageID AND (@CategoryID = 0 OR s.CategoryID = @CategoryID) ORDER BY c.SortOrder, s.SortOrder, s.SubCategoryName",
                new { s.LanguageID, s.CategoryID });
        }

        public void GetSubCategoryDetails()
        {
            // As in GetCategoryDetails, a missing row leaves the criteria object in place instead
            // of null.
            modelSubCategory.objSubCategoryBE = DataAccess.Single<SubCategoryBE>(SubCategorySql + "WHERE s.SubCategoryID = @SubCategoryID",
                new { modelSubCategory.objSubCategoryBE.SubCategoryID }) ?? modelSubCategory.objSubCategoryBE;
        }

        /// <summary>Inserts or updates objSubCategoryBE: 0 when its category has another sub-category of that name, else 1.</summary>
        public int AddUpdateSubCategoryDetails()
        {
            var s = modelSubCategory.objSubCategoryBE;
            // Names need only be unique within one category, so the same name may exist under
            // another category. The self-exclusion works as in AddUpdateCategoryDetails.
            if (DataAccess.Scalar<int>("SELECT count(*) FROM SubCategories WHERE CategoryID = @CategoryID AND lower(SubCategoryName) = lower(@SubCategoryName) AND SubCategoryID <> @SubCategoryID",
                new { s.CategoryID, s.SubCategoryName, s.SubCategoryID }) > 0)
                return 0;
            // One parameter object serves both statements; the insert does not use SubCategoryID.
            var args = new { s.SubCategoryID, s.CategoryID, s.SubCategoryName, s.Description, s.IsActive, s.SortField1, s.SortField2, s.SortField3 };
            // An update may move the sub-category to another CategoryID but keeps the SortOrder it
            // had in the old category. An insert goes last within its category: the highest
            // SortOrder plus 1, or 1 for the first one. The new id is written back into
            // objSubCategoryBE.
            if (s.SubCategoryID > 0)
                DataAccess.Execute("UPDATE SubCategories SET CategoryID = @CategoryID, SubCategoryName = @SubCategoryName, Description = @Description, IsActive = @IsActive, " +
                    "SortField1 = @SortField1, SortField2 = @SortField2, SortField3 = @SortField3 WHERE SubCategoryID = @SubCategoryID", args);
            else
                s.SubCategoryID = DataAccess.Scalar<int>("INSERT INTO SubCategories (CategoryID, SubCategoryName, Description, IsActive, SortField1, SortField2, SortField3, SortOrder) " +
                    "SELECT @CategoryID, @SubCategoryName, @Description, @IsActive, @SortField1, @SortField2, @SortField3, coalesce(max(SortOrder), 0) + 1 " +
                    "FROM SubCategories WHERE CategoryID = @CategoryID RETURNING SubCategoryID", args);
            return 1;
        }

        /// <summary>0 when the sub-category (and its filters) was deleted.</summary>
        public int DeleteSubCategory(int subCategoryID)
        {
            return DataAccess.Execute("DELETE FROM SubCategories WHERE SubCategoryID = @subCategoryID", new { subCategoryID }) == 1 ? 0 : 1;
        }

        public void UpdateSubCategoryOrder(List<SubCategoryBE> orderedSubCategories)
        {
            // Same numbering as UpdateCategoryOrder: SortOrder is the list position plus 1.
            for (int i = 0; i < orderedSubCategories.Count; i++)
                DataAccess.Execute("UPDATE SubCategories SET SortOrder = @SortOrder WHERE SubCategoryID = @SubCategoryID", new { SortOrder = i + 1, orderedSubCategories[i].SubCategoryID });
        }

        /// <summary>Stores the uploaded file as the sub-category's logo (IsLogoUpdate) or image: 1 on success.</summary>
        public int ProcessImageUpdate(SubCategoryBE model, HttpPostedFileBase file)
        {
            // Logo and image get different prefixes, so both can hold an upload of the same name:
            // sub-category 12 with a.png gives 12_logo_a.png or 12_a.png.
            var fileName = SaveImage("SubCategoryImage", model.SubCategoryID + (model.IsLogoUpdate ? "_logo_" : "_"), file);
            // Only one of two fixed column names is joined into the SQL text; the file name goes
            // in as a parameter.
            return fileName != null ? DataAccess.Execute("UPDATE SubCategories SET " + (model.IsLogoUpdate ? "SubCategoryLogo" : "Image") +
                " = @fileName WHERE SubCategoryID = @SubCategoryID", new { fileName, model.SubCategoryID }) : 0;
        }

        /// <summary>0 when the sub-category's logo (isLogoUpdate) or image was removed.</summary>
        public int DeleteSubCategoryImage(int subCategoryID, string fileName, bool isLogoUpdate)
        {
            DeleteImage("SubCategoryImage", fileName);
            return DataAccess.Execute("UPDATE SubCategories SET " + (isLogoUpdate ? "SubCategoryLogo" : "Image") + " = NULL WHERE SubCategoryID = @subCategoryID",
                new { subCategoryID }) == 1 ? 0 : 1;
        }

        public List<SortFieldNames> GetSortFieldsBySubCategoryID(int subCategoryID)
        {
            // Yields one row, or none when the id does not exist.
            return DataAccess.Query<SortFieldNames>("SELECT SortField1, SortField2, SortField3 FROM SubCategories WHERE SubCategoryID = @subCategoryID", new { subCategoryID });
        }

        /// <summary>Inserts the named filters without an id and renames the others, in the given language: 1 when any were given.</summary>
        public int AddUpdateFilters(int languageID, List<SubcategoryFilter> filters)
        {
            // Returns 0 before opening a connection when there is nothing to store.
            if (filters == null || filters.Count == 0)
                return 0;
            // All writes share one connection and one transaction; if any statement throws, Commit
            // is not reached and disposing the transaction rolls it back.
            using (var connection = DataAccess.Open())
            using (var transaction = connection.BeginTransaction())
            {
                foreach (var f in filters)
                {
                    // Blank names are skipped silently; a list of only blank names still returns
                    // 1, with no rows written.
                    if (string.IsNullOrWhiteSpace(f.FilterName))
                        continue;
                    // An id above 0 renames the existing filter and sets its language, but does
                    // not move it to another sub-category; an id of 0 inserts it under
                    // f.SubCategoryID.
                    DataAccess.Command(connection, f.FilterID > 0
                        ? "UPDATE SubCategoryFilters SET FilterName = @FilterName, LanguageID = @languageID WHERE FilterID = @FilterID"
                        : "INSERT INTO SubCategoryFilters (SubCategoryID, FilterName, LanguageID) VALUES (@SubCategoryID, @FilterName, @languageID)",
                        new { f.FilterID, f.SubCategoryID, f.FilterName, languageID }).ExecuteNonQuery();
                }
                transaction.Commit();
            }
            return 1;
        }

        public List<SubcategoryFilter> GetSubCategoryFilters(int subCategoryID)
        {
            return DataAccess.Query<SubcategoryFilter>("SELECT FilterID, SubCategoryID, FilterName FROM SubCategoryFilters WHERE SubCategoryID = @subCategoryID ORDER BY FilterID", new { subCategoryID });
        }

        /// <summary>An empty string when the filter was deleted, else why not.</summary>
        public string DeleteSubCategoryFilter(int filterID)
        {
            // A filter referenced by any item's Filter column is refused with a message, and
            // nothing is deleted.
            if (DataAccess.Scalar<int>("SELECT count(*) FROM Items WHERE Filter = @filterID", new { filterID }) > 0)
                return "Filter can not be deleted, it is assigned to item/s.";
            // Returns an empty string only when one row was deleted; an unknown id gives the
            // not-found message.
            return DataAccess.Execute("DELETE FROM SubCategoryFilters WHERE FilterID = @filterID", new { filterID }) == 1 ? string.Empty : "Filter not found.";
        }

        /// <summary>
        /// Returns null without touching the disk for a missing or empty upload; both callers then
        /// return 0 without updating the row.
        /// </summary>
        private static string SaveImage(string folderKey, string prefix, HttpPostedFileBase file)
        {
            if (file == null || file.ContentLength == 0)
                return null;
            // The folder comes from a config key mapped to a server path, and it is created when
            // missing.
            var folder = Utility.MapPath(Utility.GetWebConfigVar(folderKey));
            Directory.CreateDirectory(folder);
            // Path.GetFileName drops any directory part of the client's file name before the
            // prefix is added.
            var fileName = prefix + Path.GetFileName(file.FileName);
            file.SaveAs(Path.Combine(folder, fileName));
            return fileName;
        }

        private static void DeleteImage(string folderKey, string fileName)
        {
            // Strips any directory from the stored name, unescapes percent-encoded characters, and
            // maps the folder plus the name to a server path; a null name becomes empty.
            var path = Utility.MapPath(Utility.GetWebConfigVar(folderKey) + System.Uri.UnescapeDataString(Path.GetFileName(fileName ?? string.Empty)));
            // A file that is not there is skipped rather than treated as an error.
            if (File.Exists(path))
                File.Delete(path);
        }
    }
}
