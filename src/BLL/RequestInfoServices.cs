using System.Collections.Generic;
using ZENTEVEL.BE.ViewModel;
using ZENTEVEL.DAL;
using ZENTEVEL.Utilities;

namespace ZENTEVEL.BLL
{
    /// <summary>The website's information requests about an item (RequestInfo).</summary>
    public class RequestInfoServices
    {
        /// <summary>Makes the named items (instead of earlier ones) those the visitor asks information about, as QuoteBLL.AddSelectedWebsiteItems does for the cart.</summary>
        public static bool AddSelectedWebsiteItemsForInfo(string APMObjectIDs, int CategoryIDs, int SubCategoryIDs, ref string NotAvailableItems, ref string AddedItems, ItemDetails item)
        {
            SessionValues.WebsiteRequestItems = new Dictionary<string, ItemDetails>();
            return QuoteBLL.AddWebsiteItems(SessionValues.WebsiteRequestItems, APMObjectIDs, ref NotAvailableItems, ref AddedItems);
        }

        public void InsertRequestInfo(ContactViewModel contact, string APMOBJECTID)
        {
            DataAccess.Execute("INSERT INTO RequestInfo (ContactID, APMOBJECTID, Comments) VALUES (NULLIF(@ContactID, 0), @APMOBJECTID, @Comments)",
                new { contact.ContactID, APMOBJECTID, contact.Comments });
        }
    }
}
