using System.Collections.Generic;
using ZENTEVEL.BE.ViewModel;
using ZENTEVEL.DAL;

namespace ZENTEVEL.BLL
{
    /// <summary>
    /// The items of the public catalogue: a sub-category's listing and an item's page, whose
    /// specifications, images and bullet points come from ProductManagement.
    /// </summary>
    public class ProductServices
    {
        private readonly ProductManagement objProductManagement = new ProductManagement();

        /// <summary>The active items of the sub-category in the language with their images; only in-stock ones when asked, only those of the filter when one is given.</summary>
        public List<ItemDetails> GetProductListing(int languageID, int subCategoryID, bool inStock, int filter)
        {
            var items = DataAccess.Query<ItemDetails>("SELECT * FROM Items WHERE IsActive AND LanguageID = @languageID AND SubCategoryID = @subCategoryID " +
                "AND (NOT @inStock OR APMOBJSTAGE = 1) AND (@filter = 0 OR Filter = @filter) ORDER BY SortOrder, ItemID", new { languageID, subCategoryID, inStock, filter });
            items.ForEach(i => i.lstObjectImages = objProductManagement.GetItemImages(i.APMOBJECTID));
            return items;
        }

        /// <summary>The active item of that stock number in the category and sub-category (an empty one when there is none).</summary>
        public ItemDetails GetProductDetails(int languageID, int categoryID, int subCategoryID, string APMObjectID)
        {
            return DataAccess.Single<ItemDetails>("SELECT * FROM Items WHERE IsActive AND LanguageID = @languageID AND CategoryID = @categoryID " +
                "AND SubCategoryID = @subCategoryID AND APMOBJECTID = @APMObjectID", new { languageID, categoryID, subCategoryID, APMObjectID }) ?? new ItemDetails();
        }

        public List<Specification> LoadSpecificationByCategory(int categoryID, string APMObjectID)
        {
            objProductManagement.objItemDetails.CategoryID = categoryID;
            objProductManagement.objItemDetails.APMOBJECTID = APMObjectID;
            return objProductManagement.LoadSpecificationByCategory();
        }

        public List<ObjectImage> LoadImagesByCategory(string APMObjectID)
        {
            return objProductManagement.GetItemImages(APMObjectID);
        }

        public List<BulletPoint> LoadBulletPoint(string APMObjectID)
        {
            objProductManagement.objItemDetails.objBulletPoint.APMOBJECTID = APMObjectID;
            objProductManagement.GetAllBulletPoint();
            return objProductManagement.objItemDetails.lstBulletPoint;
        }
    }
}
