using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using ZENTEVEL.BE;
using ZENTEVEL.BE.ViewModel;

namespace ZENTEVEL.Utilities
{
    /// <summary>
    /// Values kept in the visitor's session.
    /// </summary>
    public static class SessionValues
    {
        private static HttpSessionState Session => HttpContext.Current?.Session;

        /// <summary>The signed-in user (Session["UserId"], set at /Account/Login), or Guid.Empty.</summary>
        public static Guid LoggedInUserID
        {
            get
            {
                Guid id;
                return Guid.TryParse(Convert.ToString(Session?["UserId"]), out id) ? id : Guid.Empty;
            }
        }

        /// <summary>The description of the sell-equipment lead that an opportunity is being made from.</summary>
        public static string sellUsEqpPageDescription
        {
            get { return Convert.ToString(Session?["sellUsEqpPageDescription"]); }
            set { Session["sellUsEqpPageDescription"] = value; }
        }

        /// <summary>The reply sent to the sell-equipment lead that an opportunity is being made from.</summary>
        public static string sellUsEqpPageSentReply
        {
            get { return Convert.ToString(Session?["sellUsEqpPageSentReply"]); }
            set { Session["sellUsEqpPageSentReply"] = value; }
        }

        /// <summary>The reply last composed for an "Email Us" request; emptied when the request list is loaded.</summary>
        public static string EmailUsComments
        {
            get { return Convert.ToString(Session?["EmailUsComments"]); }
            set { Session["EmailUsComments"] = value; }
        }

        /// <summary>The website visitor's quote cart, keyed by stock number (APMOBJECTID); null until something is added.</summary>
        public static Dictionary<string, ItemDetails> WebsiteQuoteItems
        {
            get { return Session?["WebsiteQuoteItems"] as Dictionary<string, ItemDetails>; }
            set { Session["WebsiteQuoteItems"] = value; }
        }

        /// <summary>The items the visitor asks information about, kept as the quote cart is.</summary>
        public static Dictionary<string, ItemDetails> WebsiteRequestItems
        {
            get { return Session?["WebsiteRequestItems"] as Dictionary<string, ItemDetails>; }
            set { Session["WebsiteRequestItems"] = value; }
        }

        public static List<ItemDetails> GetWebsiteQuoteItems()
        {
            return WebsiteQuoteItems?.Values.ToList() ?? new List<ItemDetails>();
        }

        /// <summary>The item the visitor asks information about (an empty one when there is none).</summary>
        public static ItemDetails GetWebsiteRequestItems()
        {
            return WebsiteRequestItems?.Values.FirstOrDefault() ?? new ItemDetails();
        }

        /// <summary>Removes an item from the quote cart; false when it was not there.</summary>
        public static bool RemoveItemFromWebsiteQuote(string APMOBJECTID) => WebsiteQuoteItems?.Remove(APMOBJECTID ?? "") ?? false;

        /// <summary>Removes an item from the information request; false when it was not there.</summary>
        public static bool RemoveItemFromWebsiteRequest(string APMOBJECTID) => WebsiteRequestItems?.Remove(APMOBJECTID ?? "") ?? false;

        /// <summary>Empties the quote cart (the information request keeps its items).</summary>
        public static void ClearWebsiteQuoteItems() => Session.Remove("WebsiteQuoteItems");

        public static void ClearWebsiteRequestItems() => Session.Remove("WebsiteRequestItems");

        /// <summary>The items of the quote edited in the admin area, keyed by stock number (ItemID).</summary>
        public static Dictionary<string, QuoteItem> AdminQuoteItems
        {
            get { return Session?["AdminQuoteItems"] as Dictionary<string, QuoteItem>; }
            set { Session["AdminQuoteItems"] = value; }
        }

        public static Dictionary<string, ItemDetails> WebCatQuoteItems
        {
            get { return Session?["WebCatQuoteItems"] as Dictionary<string, ItemDetails>; }
            set { Session["WebCatQuoteItems"] = value; }
        }

        public static List<QuoteItem> GetAdminQuoteItems() => AdminQuoteItems?.Values.ToList() ?? new List<QuoteItem>();

        public static void SetAdminQuoteItems(List<QuoteItem> items)
        {
            var held = AdminQuoteItems ?? (AdminQuoteItems = new Dictionary<string, QuoteItem>());
            items.Where(i => !held.ContainsKey(i.ItemID)).ToList().ForEach(i => held[i.ItemID] = i);
        }

        public static void AddItemsToAdminQuote(IEnumerable<ItemDetails> items) => SetAdminQuoteItems(items.Select(i =>
            new QuoteItem { ItemID = i.APMOBJECTID, ItemDesc = i.APMOBJECTDESCRIPTION, QuotePrice = i.NFAARONASKINGPRICE ?? 0 }).ToList());

        public static void GetWebCatQuoteItemsIntoAdminQuote() => AddItemsToAdminQuote(WebCatQuoteItems?.Values ?? Enumerable.Empty<ItemDetails>());

        public static bool RemoveItemFromAdminQuote(string itemID) => AdminQuoteItems?.Remove(itemID ?? "") ?? false;

        public static bool RemoveItemFromWebCatQuote(string APMOBJECTID) => WebCatQuoteItems?.Remove(APMOBJECTID ?? "") ?? false;

        public static void ClearAdminQuoteItems() => Session.Remove("AdminQuoteItems");

        public static void ClearWebCatQuoteItems() => Session.Remove("WebCatQuoteItems");

        /// <summary>The items of the sales order being made or edited in the admin area, keyed by stock number (ItemID).</summary>
        public static Dictionary<string, QuoteItem> AdminSalesOrderItems
        {
            get { return Session?["AdminSalesOrderItems"] as Dictionary<string, QuoteItem>; }
            set { Session["AdminSalesOrderItems"] = value; }
        }

        public static List<QuoteItem> GetAdminSalesOrderItems() => AdminSalesOrderItems?.Values.ToList() ?? new List<QuoteItem>();

        public static void SetAdminSalesOrderItems(List<QuoteItem> items)
        {
            var held = AdminSalesOrderItems ?? (AdminSalesOrderItems = new Dictionary<string, QuoteItem>());
            items.Where(i => !held.ContainsKey(i.ItemID)).ToList().ForEach(i => held[i.ItemID] = i);
        }

        public static bool RemoveItemFromAdminSalesOrder(string itemID) => AdminSalesOrderItems?.Remove(itemID ?? "") ?? false;

        public static void ClearAdminSalesOrder() => Session.Remove("AdminSalesOrderItems");
    }
}
