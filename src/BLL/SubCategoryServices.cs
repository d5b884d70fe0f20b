using ZENTEVEL.BE;
using ZENTEVEL.DAL;

namespace ZENTEVEL.BLL
{
    /// <summary>The sub-categories of the public catalogue, found by their names.</summary>
    public class SubCategoryServices
    {
        /// <summary>The active sub-category of that name in the active category of that name and language, with its filters (an empty one when there is none).</summary>
        public SubCategoryBE GetSubCategoryDetails(int languageID, string catName, string subCatName)
        {
            var subCategory = DataAccess.Single<SubCategoryBE>(CategorySubCategoryManagement.SubCategorySql + "WHERE c.LanguageID = @languageID AND c.IsActive AND s.IsActive " +
                "AND lower(c.CategoryName) = lower(@catName) AND lower(s.SubCategoryName) = lower(@subCatName)", new { languageID, catName, subCatName }) ?? new SubCategoryBE();
            subCategory.lstFilters = new CategorySubCategoryManagement().GetSubCategoryFilters(subCategory.SubCategoryID);
            return subCategory;
        }
    }
}
