/*
 * Defines what the web catalogue page binds and gets back. Three search forms share the stage
 * filter of WebCatSearch and add their own criteria. The page model also carries the quotation,
 * the contact and a count of active items. The search result holds the found items, their
 * sort-field names and flags for the view.
 */
using System.Collections.Generic;
using ZENTEVEL.BE.Models;

namespace ZENTEVEL.BE.ViewModel
{
    public class WebCatViewModel
    {
        /// <summary>
        /// Each search form starts non-null so the page can render all three before any search
        /// runs.
        /// </summary>
        public WebCatCategorySearch CategorySearch { get; set; } = new WebCatCategorySearch();
        public WebCatKeywordSearch KeywordSearch { get; set; } = new WebCatKeywordSearch();
        public WebCatRecentPurchaseSearch RecentPurchaseSearch { get; set; } = new WebCatRecentPurchaseSearch();
        public int QuotationID { get; set; }
        public ContactViewModel ContactDetails { get; set; } = new ContactViewModel();
        public int TotalActiveItems { get; set; }
    }

    /// <summary>A search's item stage (APMOBJSTAGE, 0 for any) and the stages to choose from.</summary>
    public class WebCatSearch
    {
        public int APMOBJSTAGE { get; set; }
        /// <summary>
        /// Left null until filled, unlike most lists in this file.
        /// </summary>
        public List<ObjectStatus> lstObjectStatus { get; set; }
    }

    public class WebCatCategorySearch : WebCatSearch
    {
        public int SubCategoryID { get; set; }
        public string CategoryName { get; set; }
        public string SubCategoryName { get; set; }
        public List<Categories> CategoryList { get; set; }
        public List<SubCategoryBE> SubCategories { get; set; }
    }

    public class WebCatKeywordSearch : WebCatSearch
    {
        public string StockOrKeyword { get; set; }
    }

    public class WebCatRecentPurchaseSearch : WebCatSearch
    {
        /// <summary>
        /// Keeps 30 when the form posts no value for it.
        /// </summary>
        public int Days { get; set; } = 30;
    }

    public class WebCatSearchResult
    {
        /// <summary>
        /// Null until a search fills it.
        /// </summary>
        public List<ItemDetails> ItemDetails { get; set; }
        public bool ShowCategorySubCategoryColumn { get; set; }
        public List<SortFieldNames> objSortFieldNames { get; set; } = new List<SortFieldNames>();
        public bool HasSortField1 { get; set; }
        public bool HasSortField2 { get; set; }
        public bool HasSortField3 { get; set; }
    }
}
