/*
 * Admin web catalogue search and quote building. Index reads optional quotationID and contactID
 * values from the query string and builds the full search model through GetWebCatViewModel. The
 * option actions render the category, keyword and recent-purchase search panels. Each GetItemsBy
 * action runs the matching WebCatManagement search and renders either the shared _SearchResult
 * view or an inline no-results message. AddItemToWebQuote turns ticked result rows into a
 * comma-separated ID list, sends it to QuoteBLL, then moves the session's web-catalogue items into
 * the admin quote and inserts them under the given quotation. SessionValues state links the add
 * and clear actions.
 */
using ZENTEVEL.BE.ViewModel;
using ZENTEVEL.BLL;
using ZENTEVEL.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web.Mvc;
using ZENTEVEL.Controllers;

namespace ZENTEVEL.Areas.Admin.Controllers
{
    public class WebCatManagerController : BaseController
    {
        public ActionResult Index()
        {
            int QuotationID = 0, contactID = 0;

            // Missing or non-numeric values fall back to 0. For example, ?quotationID=42 gives 42,
            // while ?quotationID=abc or no parameter gives 0. A zero contactID later skips the
            // contact lookup.
            QuotationID = Request.QueryString["quotationID"] != null ? (int.TryParse(Request.QueryString["quotationID"], out QuotationID) ? QuotationID : 0) : 0;
            contactID = Request.QueryString["contactID"] != null ? (int.TryParse(Request.QueryString["contactID"], out contactID) ? contactID : 0) : 0;

            // Passing true requests the total active item count. Among these actions only Index
            // asks for it.
            WebCatViewModel webCatViewModel = GetWebCatViewModel(true, QuotationID, contactID);
            return View(webCatViewModel);
        }

        public ActionResult GetCategorySearchOption()
        {            
            // The category panel needs the category and subcategory lists, so it reuses the shared
            // builder with no active count, quotation or contact.
            WebCatViewModel webCatViewModel = GetWebCatViewModel();
            return PartialView("_CategorySearch", webCatViewModel);
        }

        public ActionResult GetKeywordSearchOption()
        {
            ProductManagement productManagement = new ProductManagement();
            WebCatViewModel webCatViewModel = new WebCatViewModel();
            // Only the object-status list is loaded here. The same list instance is assigned to
            // all three search models rather than being fetched three times.
            webCatViewModel.CategorySearch.lstObjectStatus = productManagement.GetObjectStatus();
            webCatViewModel.KeywordSearch.lstObjectStatus = webCatViewModel.CategorySearch.lstObjectStatus;
            webCatViewModel.RecentPurchaseSearch.lstObjectStatus = webCatViewModel.CategorySearch.lstObjectStatus;
            return PartialView("_KeywordSearch", webCatViewModel);
        }

        public ActionResult GetRecentPurchaseSearchOption()
        {
            ProductManagement productManagement = new ProductManagement();
            WebCatViewModel webCatViewModel = new WebCatViewModel();
            // Same status setup as the keyword panel; it differs only in the partial view it
            // renders.
            webCatViewModel.CategorySearch.lstObjectStatus = productManagement.GetObjectStatus();
            webCatViewModel.KeywordSearch.lstObjectStatus = webCatViewModel.CategorySearch.lstObjectStatus;
            webCatViewModel.RecentPurchaseSearch.lstObjectStatus = webCatViewModel.CategorySearch.lstObjectStatus;
            return PartialView("_RecentInventorySearch", webCatViewModel);
        }

        public ActionResult GetItemsByCategory(WebCatCategorySearch categorySearch)
        {
            CategorySubCategoryManagement objSubCategoryManagement = new CategorySubCategoryManagement();

            WebCatSearchResult webCatSearchResult = new WebCatSearchResult();

            WebCatManagement webCatManagement = new WebCatManagement();

            // The search runs with the default language ID instead of one taken from the request.
            List<ItemDetails> items = webCatManagement.GetItemDetailsForCategorySearch(categorySearch, Utility.DefaultLanguateID());

            if (items != null && items.Count > 0)
            {
                // Category results come from a single subcategory, so the category/subcategory
                // column is hidden. The keyword and recent-purchase searches set it to true.
                webCatSearchResult.ShowCategorySubCategoryColumn = false;
                webCatSearchResult.ItemDetails = items;

                // Sort field captions are looked up for the searched subcategory, and only the
                // first entry of the returned list is read below.
                webCatSearchResult.objSortFieldNames = objSubCategoryManagement.GetSortFieldsBySubCategoryID(categorySearch.SubCategoryID);

                // Each flag is true only when the list has a first entry whose matching caption is
                // non-empty. For example, a first entry with SortField1 "Size" and an empty
                // SortField2 gives HasSortField1 true and HasSortField2 false.
                webCatSearchResult.HasSortField1 = (webCatSearchResult.objSortFieldNames != null && webCatSearchResult.objSortFieldNames.Count > 0 && !string.IsNullOrEmpty(webCatSearchResult.objSortFieldNames[0].SortField1)) ? true : false;
                webCatSearchResult.HasSortField2 = (webCatSearchResult.objSortFieldNames != null && webCatSearchResult.objSortFieldNames.Count > 0 && !string.IsNullOrEmpty(webCatSearchResult.objSortFieldNames[0].SortField2)) ? true : false;
                webCatSearchResult.HasSortField3 = (webCatSearchResult.objSortFieldNames != null && webCatSearchResult.objSortFieldNames.Count > 0 && !string.IsNullOrEmpty(webCatSearchResult.objSortFieldNames[0].SortField3)) ? true : false;

                if (webCatSearchResult.HasSortField1)
                {  
                    // Sort Field Name 1                  
                    webCatSearchResult.objSortFieldNames[0].SortField1 = webCatSearchResult.objSortFieldNames != null && webCatSearchResult.objSortFieldNames.Count > 0 ? webCatSearchResult.objSortFieldNames[0].SortField1 : string.Empty;
                }

                if (webCatSearchResult.HasSortField2)
                {                                                           
                    //Sort Field Name 2
                    webCatSearchResult.objSortFieldNames[0].SortField2 =  webCatSearchResult.objSortFieldNames != null && webCatSearchResult.objSortFieldNames.Count > 0 ? webCatSearchResult.objSortFieldNames[0].SortField2 : string.Empty;
                }

                if (webCatSearchResult.HasSortField3)
                {                  
                    //Sort Field Name 3
                    webCatSearchResult.objSortFieldNames[0].SortField3 = webCatSearchResult.objSortFieldNames != null && webCatSearchResult.objSortFieldNames.Count > 0 ? webCatSearchResult.objSortFieldNames[0].SortField3 : string.Empty;
                }

                // Heading example: category "Tools", subcategory "Drills" and 1 item give "Tools -
                // Drills - 1 Item", while 5 items end in "5 Items".
                ViewBag.SearchHeading = categorySearch.CategoryName + " - " + categorySearch.SubCategoryName + " - " + items.Count.ToString() + (items.Count == 1 ? " Item" : " Items");
                return View("_SearchResult", webCatSearchResult);
            }
            else
            {               
                // A null or empty result returns a raw HTML alert instead of a view, so the caller
                // receives a ready-to-insert fragment in both cases.
                return Content(@"<div style=""color:red;width: 100% !important;"" class=""alert alert-danger text-center""> <b> There is no result for above search criteria. </b> </div>");
            }

        }

        public ActionResult GetItemsByKeyWord(WebCatKeywordSearch keyWordSearch)
        {
            WebCatSearchResult webCatSearchResult = new WebCatSearchResult();

            WebCatManagement webCatManagement = new WebCatManagement();

            List<ItemDetails> items = webCatManagement.GetItemDetailsForKeyWordSearch(keyWordSearch, Utility.DefaultLanguateID());

            if (items != null && items.Count > 0)
            {
                webCatSearchResult.ShowCategorySubCategoryColumn = true;
                webCatSearchResult.ItemDetails = items;
                // The heading is the search text plus the count; for example, "bolt" with 3 hits
                // gives "bolt - 3 Items".
                ViewBag.SearchHeading = keyWordSearch.StockOrKeyword + " - " + items.Count.ToString() + (items.Count == 1 ? " Item" : " Items");
                return View("_SearchResult", webCatSearchResult);
            }
            else
            {
                return Content(@"<div style=""color:red;width: 100% !important;"" class=""alert alert-danger text-center""> <b> There is no result for above search criteria. </b> </div>");
            }
        }

        public ActionResult GetItemsByRecentPurchase(WebCatRecentPurchaseSearch recentPurchaseSearch)
        {
            WebCatSearchResult webCatSearchResult = new WebCatSearchResult();

            WebCatManagement webCatManagement = new WebCatManagement();

            List<ItemDetails> items = webCatManagement.GetItemDetailsForRecentPurchaseSearch(recentPurchaseSearch, Utility.DefaultLanguateID());

            if (items != null && items.Count > 0)
            {
                webCatSearchResult.ShowCategorySubCategoryColumn = true;
                webCatSearchResult.ItemDetails = items;
                // Built without a space after the dash, so 2 hits read "Recent Purchases -2
                // Items".
                ViewBag.SearchHeading = "Recent Purchases -" + items.Count.ToString() + (items.Count == 1 ? " Item" : " Items");
                return View("_SearchResult", webCatSearchResult);
            }
            else
            {
                return Content(@"<div style=""color:red;width: 100% !important;"" class=""alert alert-danger text-center""> <b> There is no result for above search criteria. </b> </div>");
            }
        }

        public ActionResult GetItemImageList(string APMObjectID)
        {
            ProductManagement productManagement = new ProductManagement();
            // Images for the one item ID are rendered through the _ItemImageList partial.
            List<ObjectImage> imagePaths =  productManagement.GetItemImages(APMObjectID);
            return View("_ItemImageList", imagePaths);
        }

        /// <summary>
        /// Shared model builder. Each LanguageID is set on the management object's model before its
        /// list call, and the resulting lists are then read back from modelCategory and
        /// modelSubCategory. Setting the language after the call would leave the lists loaded
        /// without it.
        /// </summary>
        private static WebCatViewModel GetWebCatViewModel(bool getActiveItemCount = false, int quotationID = 0, int contactID = 0)
        {
            ProductManagement productManagement = new ProductManagement();
            CategorySubCategoryManagement categorySubCategoryManagement = new CategorySubCategoryManagement();

            categorySubCategoryManagement.modelCategory.objCategoryBE.LanguageID = Utility.DefaultLanguateID();
            categorySubCategoryManagement.GetCategoryList();
            categorySubCategoryManagement.modelSubCategory.objSubCategoryBE.LanguageID = Utility.DefaultLanguateID();
            categorySubCategoryManagement.GetSubCategoryListByCategoryID();
            WebCatViewModel webCatViewModel = new WebCatViewModel();
            webCatViewModel.QuotationID = quotationID;
            // Contact details are fetched only for a positive contactID; otherwise ContactDetails
            // keeps the model's default.
            if (contactID > 0)
                webCatViewModel.ContactDetails = ZENTEVEL.BLL.QuoteBLL.GetCotactDetails(contactID);
            webCatViewModel.CategorySearch.CategoryList = categorySubCategoryManagement.modelCategory.lstCategories;
            webCatViewModel.CategorySearch.SubCategories = categorySubCategoryManagement.modelSubCategory.lstSubCategories;
            webCatViewModel.CategorySearch.lstObjectStatus = productManagement.GetObjectStatus();
            webCatViewModel.KeywordSearch.lstObjectStatus = webCatViewModel.CategorySearch.lstObjectStatus;
            webCatViewModel.RecentPurchaseSearch.lstObjectStatus = webCatViewModel.CategorySearch.lstObjectStatus;

            //Get Total Active items count
            if (getActiveItemCount)
                webCatViewModel.TotalActiveItems = productManagement.GetActiveItemCount();

            return webCatViewModel;
        }

        /// <summary>
        /// Returns JSON with the insert flag and the result and itemNames strings from QuoteBLL.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult AddItemToWebQuote(WebCatSearchResult webCatItems, int QuotationID)
        {
            string result = string.Empty;
            string itemNames = string.Empty;
            bool itemInserted = false;

            if (webCatItems != null && webCatItems.ItemDetails != null && webCatItems.ItemDetails.Count > 0)
            {
                StringBuilder selectedItems = new StringBuilder();

                foreach (var item in webCatItems.ItemDetails)
                {
                    // A row counts as selected only if it has an ID, is ticked, and has an
                    // APMOBJSTAGE that is neither 3 nor 4. Every other row, including an unticked
                    // one, is passed to RemoveItemFromWebCatQuote.
                    if (!string.IsNullOrEmpty(item.APMOBJECTID) && item.IsAddedToCart && item.APMOBJSTAGE != 3 && item.APMOBJSTAGE != 4)
                    {
                        // Builds the list with no leading comma; for example, IDs A1, B2 and C3
                        // become "A1,B2,C3".
                        selectedItems.Append((selectedItems.Length > 0) ? "," + item.APMOBJECTID : item.APMOBJECTID);
                    }
                    else
                    {
                        SessionValues.RemoveItemFromWebCatQuote(item.APMOBJECTID);
                    }
                }

                // When no row qualifies, nothing is sent to QuoteBLL, and the reply reports added
                // false with empty result and itemNames.
                if (selectedItems.Length > 0)
                {
                    // The three steps run in this order: the selected IDs go to
                    // AddSelectedItemsToWebCat, then the session's web-catalogue items are copied
                    // into the admin quote, and then InsertQuoteItems reads those admin quote
                    // items and stores them under QuotationID.
                    itemInserted = ZENTEVEL.BLL.QuoteBLL.AddSelectedItemsToWebCat(selectedItems.ToString(), out result, out itemNames);
                    SessionValues.GetWebCatQuoteItemsIntoAdminQuote();
                    ZENTEVEL.BLL.QuoteBLL.InsertQuoteItems(SessionValues.GetAdminQuoteItems(), Utility.DefaultLanguateID(), QuotationID);
                }

            }

            return Json(new { added = itemInserted, result = result, itemNames = itemNames }, JsonRequestBehavior.AllowGet);
        }

        public ActionResult ClearWebCatQuoteItems()
        {
            // Empties the session's web-catalogue quote items and reports success without checking
            // anything.
            SessionValues.ClearWebCatQuoteItems();
            return Json(new { success = true }, JsonRequestBehavior.AllowGet);
        }
        #region Update Item Order

        public ActionResult UpdateItemsOrder(int CategoryID, int SubCategoryID, int APMOBJSTAGE, int languageID)
        {
            WebCatManagement objWebCatManagement = new WebCatManagement();

            ProductListing productListing = new ProductListing();
            // Loads the items of one category, subcategory and stage in the caller's languageID
            // for the reorder view. Unlike the searches, it does not use the default language.
            productListing.lstItemDetails = objWebCatManagement.GetAllActiveItemsForSorting(CategoryID, SubCategoryID, APMOBJSTAGE, languageID); 

            return View("UpdateItemsOrder", productListing);
        }

        #endregion Update Item Order
    }

}
