using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using ZENTEVEL.BE;
using ZENTEVEL.BE.ViewModel;
using ZENTEVEL.DAL;
using ZENTEVEL.Utilities;

namespace ZENTEVEL.BLL
{
    /// <summary>
    /// Quotes, their items, notes and contacts.
    /// </summary>
    public class QuoteBLL
    {
        /// <summary>The contact as a mail names it, or null for an unknown id.</summary>
        public static ContactInformation GetContactInformation(int contactId)
        {
            return DataAccess.Single<ContactInformation>(
                "SELECT ContactID, FirstName, LastName, CompanyName, Email AS EmailAddress, Phone FROM Contacts WHERE ContactID = @contactId",
                new { contactId });
        }

        /// <summary>Puts the visitor's chosen items (comma-separated stock numbers) into the quote cart; those unknown, inactive or sold are named in NotAvailableItems.</summary>
        public static bool AddSelectedWebsiteItems(string APMObjectIDs, int CategoryIDs, int SubCategoryIDs, ref string NotAvailableItems, ref string AddedItems)
        {
            var cart = SessionValues.WebsiteQuoteItems ?? (SessionValues.WebsiteQuoteItems = new Dictionary<string, ItemDetails>());
            return AddWebsiteItems(cart, APMObjectIDs, ref NotAvailableItems, ref AddedItems);
        }

        /// <summary>Adds the available items among the stock numbers to a session list of website items; true when any was added.</summary>
        internal static bool AddWebsiteItems(Dictionary<string, ItemDetails> items, string APMObjectIDs, ref string NotAvailableItems, ref string AddedItems)
        {
            foreach (var id in (APMObjectIDs ?? "").Split(',').Select(i => i.Trim()).Where(i => i.Length > 0))
            {
                var item = DataAccess.Single<ItemDetails>("SELECT * FROM Items WHERE APMOBJECTID = @id AND IsActive AND APMOBJSTAGE NOT IN (3, 4)", new { id });
                if (item == null)
                {
                    NotAvailableItems += (NotAvailableItems.Length > 0 ? ", " : "") + id;
                    continue;
                }
                items[id] = item;
                AddedItems += (AddedItems.Length > 0 ? ", " : "") + id;
            }
            return AddedItems.Length > 0;
        }

        /// <summary>A new quote number: Q and the next of the QuoteNumbers sequence.</summary>
        public static string GenerateQuoteID()
        {
            return "Q" + DataAccess.Scalar<long>("SELECT nextval('QuoteNumbers')");
        }

        /// <summary>The address of the customer's quote page (/quotelookup/{email}/{quoteID}) on this site.</summary>
        public static string GetCustomerQuoteLink(string email, string quoteID)
        {
            return HttpContext.Current.Request.Url.GetLeftPart(UriPartial.Authority) + "/quotelookup/" + Uri.EscapeDataString(email ?? "") + "/" + quoteID;
        }

        /// <summary>Stores the quote (a new one, or the one of its QuoteID) and replaces its items, at once; sets Quote.QuotationID.</summary>
        public static void InsertUpdateQuote(QuoteViewModel model, int languageID)
        {
            var q = model.Quote;
            using (var connection = DataAccess.Open())
            using (var transaction = connection.BeginTransaction())
            {
                q.QuotationID = DataAccess.ConvertTo<int>(DataAccess.Command(connection,
                    @"INSERT INTO Quotes (QuoteID, ContactID, AccountID, EstimateCloseDate, QuoteFrom, CustomerComments, CustomerLink, CoverLetter, LanguageID, CreatedBy, UpdatedBy)
                      VALUES (@QuoteID, NULLIF(@ContactID, 0), @AccountID, @EstimateCloseDate, @QuoteFrom, @CustomerComments, @CustomerLink, @CoverLetter, @languageID, @CreatedBy, @UpdatedBy)
                      ON CONFLICT (QuoteID) DO UPDATE SET ContactID = EXCLUDED.ContactID, AccountID = EXCLUDED.AccountID, EstimateCloseDate = EXCLUDED.EstimateCloseDate,
                      QuoteFrom = EXCLUDED.QuoteFrom, CustomerComments = EXCLUDED.CustomerComments, CustomerLink = EXCLUDED.CustomerLink, CoverLetter = EXCLUDED.CoverLetter,
                      LanguageID = EXCLUDED.LanguageID, UpdatedBy = EXCLUDED.UpdatedBy, UpdatedOn = now() RETURNING QuotationID",
                    new { q.QuoteID, q.ContactID, q.AccountID, q.EstimateCloseDate, q.QuoteFrom, q.CustomerComments, q.CustomerLink, q.CoverLetter, languageID, q.CreatedBy, q.UpdatedBy }).ExecuteScalar());
                DataAccess.Command(connection, "DELETE FROM QuoteItems WHERE QuotationID = @QuotationID", new { q.QuotationID }).ExecuteNonQuery();
                foreach (var i in model.QuoteItems)
                    DataAccess.Command(connection, "INSERT INTO QuoteItems (QuotationID, ItemID, ItemDesc, QuotePrice) VALUES (@QuotationID, @ItemID, @ItemDesc, @QuotePrice)",
                        new { q.QuotationID, i.ItemID, i.ItemDesc, i.QuotePrice }).ExecuteNonQuery();
                transaction.Commit();
            }
        }

        /// <summary>The quote of a quote number, or null.</summary>
        public static Quote GetQuotationDetailsBasedOnQuoteID(string quoteID, int languageID)
        {
            return DataAccess.Single<Quote>("SELECT * FROM Quotes WHERE QuoteID = @quoteID", new { quoteID });
        }

        public static List<QuoteItem> GetQuoteItems(int quotationID)
        {
            return DataAccess.Query<QuoteItem>("SELECT * FROM QuoteItems WHERE QuotationID = @quotationID ORDER BY QuoteItemID", new { quotationID });
        }

        /// <summary>The contact with the names of its country and state (empty for an unknown id).</summary>
        public static ContactViewModel GetCotactDetails(int contactID)
        {
            return DataAccess.Single<ContactViewModel>(
                @"SELECT c.*, co.CountryName, s.StateName FROM Contacts c LEFT JOIN Countries co ON co.CountryID = c.CountryID
                  LEFT JOIN States s ON s.StateID = c.StateID WHERE c.ContactID = @contactID", new { contactID }) ?? new ContactViewModel();
        }

        /// <summary>Marks the quote as seen by the customer.</summary>
        public static void UpdateQuoteLookUpFlag(int quotationID)
        {
            DataAccess.Execute("UPDATE Quotes SET IsQuoteViewed = true WHERE QuotationID = @quotationID", new { quotationID });
        }
    }
}
