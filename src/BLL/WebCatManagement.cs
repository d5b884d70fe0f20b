using System.Collections.Generic;
using System.Linq;
using ZENTEVEL.BE.ViewModel;
using ZENTEVEL.DAL;

namespace ZENTEVEL.BLL
{
    /// <summary>The admin's catalogue searches: items of a stage (0: any) with their sort fields' values; ids 0 match any.</summary>
    public class WebCatManagement
    {
        /// <summary>
        /// For n = 1..3 a subquery reads the value of the specification named by the subcategory's
        /// SortFieldn; it is null when there is none or the item has no subcategory. `where` is
        /// pasted into the SQL, so it must be a fixed fragment with values passed in args.
        /// </summary>
        private static List<ItemDetails> Items(string where, object args) => DataAccess.Query<ItemDetails>("SELECT i.*, CategoryName, SubCategoryName" +
            string.Concat(Enumerable.Range(1, 3).Select(n => ", (SELECT Value FROM ItemSpecificationValues v JOIN ItemSpecifications p USING (ItemSpecificationID) " +
            "WHERE v.APMOBJECTID = i.APMOBJECTID AND SpecificationName = s.SortField" + n + " LIMIT 1) AS SortField" + n)) +
            " FROM Items i LEFT JOIN Categories c ON c.CategoryID = i.CategoryID LEFT JOIN SubCategories s ON s.SubCategoryID = i.SubCategoryID " +
            "WHERE i.LanguageID = @languageID AND @APMOBJSTAGE IN (0, APMOBJSTAGE) AND " + where + " ORDER BY i.SortOrder, i.ItemID", args);

        public List<ItemDetails> GetItemDetailsForCategorySearch(WebCatCategorySearch search, int languageID) =>
            Items("i.SubCategoryID = @SubCategoryID", new { languageID, search.APMOBJSTAGE, search.SubCategoryID });

        public List<ItemDetails> GetItemDetailsForKeyWordSearch(WebCatKeywordSearch search, int languageID) =>
            Items("concat_ws(' ', APMOBJECTID, APMOBJECTDESCRIPTION) ILIKE '%' || @k || '%'", new { languageID, search.APMOBJSTAGE, k = search.StockOrKeyword ?? "" });

        public List<ItemDetails> GetItemDetailsForRecentPurchaseSearch(WebCatRecentPurchaseSearch search, int languageID) =>
            Items("i.CreatedOn >= now() - make_interval(days => @Days)", new { languageID, search.APMOBJSTAGE, search.Days });

        public List<ItemDetails> GetAllActiveItemsForSorting(int CategoryID, int SubCategoryID, int APMOBJSTAGE, int languageID) =>
            Items("i.IsActive AND @CategoryID IN (0, i.CategoryID) AND @SubCategoryID IN (0, i.SubCategoryID)", new { languageID, APMOBJSTAGE, CategoryID, SubCategoryID });
    }
}
