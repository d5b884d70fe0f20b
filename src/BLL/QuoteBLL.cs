/*
 * Handles quotes for the website and the admin pages. It builds quote carts in the session from
 * comma-separated stock numbers, stores quotes with their items, lists and counts quotes for sales
 * staff, and mails quotes to customers. AddWebsiteItems is the shared step: it looks up each stock
 * number and fills whatever dictionary the caller passes, writing the available and unavailable
 * numbers into the two ref strings. SaveQuote numbers a new quote, builds the customer link and
 * merges posted prices into the session's admin items. It then calls InsertUpdateQuote, which
 * upserts the quote and rewrites its items in one transaction, and afterwards sets the CRM fields
 * with a second update. Most listings go through ListQuotes, which adds the language filter and
 * joins the customer and salesman names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using ZENTEVEL.BE;
using ZENTEVEL.BE.ViewModel;
using ZENTEVEL.DAL;
using ZENTEVEL.Utilities;
using Utilities;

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
            // The alias Email AS EmailAddress lets the column fill the EmailAddress member; the
            // other columns keep their own names.
            return DataAccess.Single<ContactInformation>(
                "SELECT ContactID, FirstName, LastName, CompanyName, Email AS EmailAddress, Phone FROM Contacts WHERE ContactID = @contactId",
                new { contactId });
        }

        /// <summary>Puts the visitor's chosen items (comma-separated stock numbers) into the quote cart; those unknown, inactive or sold are named in NotAvailableItems.</summary>
        public static bool AddSelectedWebsiteItems(string APMObjectIDs, int CategoryIDs, int SubCategoryIDs, ref string NotAvailableItems, ref string AddedItems)
        {
            // The cart is created in the session on first use and kept, so later calls add to the
            // same dictionary.
            var cart = SessionValues.WebsiteQuoteItems ?? (SessionValues.WebsiteQuoteItems = new Dictionary<string, ItemDetails>());
            return AddWebsiteItems(cart, APMObjectIDs, ref NotAvailableItems, ref AddedItems);
        }

        /// <summary>Adds the available items among the stock numbers to a session list of website items; true when any was added.</summary>
        internal static bool AddWebsiteItems(Dictionary<string, ItemDetails> items, string APMObjectIDs, ref string NotAvailableItems, ref string AddedItems)
        {
            // A null string is treated as empty, each part is trimmed and empty parts are dropped,
            // so "A1, ,B2," yields A1 and B2.
            foreach (var id in (APMObjectIDs ?? "").Split(',').Select(i => i.Trim()).Where(i => i.Length > 0))
            {
                // An item is available only when it is active and its APMOBJSTAGE is neither 3 nor
                // 4; with no matching row, the number is reported as not available.
                var item = DataAccess.Single<ItemDetails>("SELECT * FROM Items WHERE APMOBJECTID = @id AND IsActive AND APMOBJSTAGE NOT IN (3, 4)", new { id });
                if (item == null)
                {
                    // Numbers are joined with ", ", so unknown X then Y give "X, Y". The caller
                    // must pass a non-null string because its Length is read.
                    NotAvailableItems += (NotAvailableItems.Length > 0 ? ", " : "") + id;
                    continue;
                }
                // The indexer overwrites an existing key, so a repeated stock number keeps one
                // entry but is listed in AddedItems each time.
                items[id] = item;
                AddedItems += (AddedItems.Length > 0 ? ", " : "") + id;
            }
            // The result tests AddedItems as a whole, so text the caller passed in also counts as
            // "added".
            return AddedItems.Length > 0;
        }

        /// <summary>A new quote number: Q and the next of the QuoteNumbers sequence.</summary>
        public static string GenerateQuoteID()
        {
            // Reads the next value of the PostgreSQL sequence and appends it unpadded, so 1042
            // gives "Q1042"; a value taken by a rolled-back save is not handed out again.
            return "Q" + DataAccess.Scalar<long>("SELECT nextval('QuoteNumbers')");
        }

        /// <summary>The address of the customer's quote page (/quotelookup/{email}/{quoteID}) on this site.</summary>
        public static string GetCustomerQuoteLink(string email, string quoteID)
        {
            // GetLeftPart(UriPartial.Authority) gives the scheme, host and port of the current
            // request, so this needs an HTTP request in progress. The email is escaped (an @
            // becomes %40); the quote number is not.
            return HttpContext.Current.Request.Url.GetLeftPart(UriPartial.Authority) + "/quotelookup/" + Uri.EscapeDataString(email ?? "") + "/" + quoteID;
        }

        /// <summary>Stores the quote (a new one, or the one of its QuoteID) and replaces its items, at once; sets Quote.QuotationID.</summary>
        public static void InsertUpdateQuote(QuoteViewModel model, int languageID)
        {
            // q is the caller's Quote object, so setting QuotationID below is visible in
            // model.Quote afterwards.
            var q = model.Quote;
            // If anything throws before Commit, disposing the uncommitted transaction rolls it
            // back.
            using (var connection = DataAccess.Open())
            using (var transaction = connection.BeginTransaction())
            {
                // A new QuoteID inserts a row; an existing one updates that row in place, leaving
                // CreatedBy as stored. RETURNING yields QuotationID in both cases, and a ContactID
                // of 0 is stored as null.
                q.QuotationID = DataAccess.ConvertTo<int>(DataAccess.Command(connection,
                    @"INSERT INTO Quotes (QuoteID, ContactID, AccountID, EstimateCloseDate, QuoteFrom, CustomerComments, CustomerLink, CoverLetter, LanguageID, CreatedBy, UpdatedBy)
                      VALUES (@QuoteID, NULLIF(@ContactID, 0), @AccountID, @EstimateCloseDate, @QuoteFrom, @CustomerComments, @CustomerLink, @CoverLetter, @languageID, @CreatedBy, @UpdatedBy)
                      ON CONFLICT (QuoteID) DO UPDATE SET ContactID = EXCLUDED.ContactID, AccountID = EXCLUDED.AccountID, EstimateCloseDate = EXCLUDED.EstimateCloseDate,
                      QuoteFrom = EXCLUDED.QuoteFrom, CustomerComments = EXCLUDED.CustomerComments, CustomerLink = EXCLUDED.CustomerLink, CoverLetter = EXCLUDED.CoverLetter,
                      LanguageID = EXCLUDED.LanguageID, UpdatedBy = EXCLUDED.UpdatedBy, UpdatedOn = now() RETURNING QuotationID",
                    new { q.QuoteID, q.ContactID, q.AccountID, q.EstimateCloseDate, q.QuoteFrom, q.CustomerComments, q.CustomerLink, q.CoverLetter, languageID, q.CreatedBy, q.UpdatedBy }).ExecuteScalar());
                // Every stored item of the quote is deleted and then re-inserted from
                // model.QuoteItems, so the posted list replaces it; an empty list leaves the quote
                // with no items.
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
            // The LEFT JOINs keep a contact whose country or state is missing, with those names
            // null. An unknown id gives an empty view model, so callers such as SaveQuote can read
            // Email without a null check.
            return DataAccess.Single<ContactViewModel>(
                @"SELECT c.*, co.CountryName, s.StateName FROM Contacts c LEFT JOIN Countries co ON co.CountryID = c.CountryID
                  LEFT JOIN States s ON s.StateID = c.StateID WHERE c.ContactID = @contactID", new { contactID }) ?? new ContactViewModel();
        }

        /// <summary>Marks the quote as seen by the customer.</summary>
        public static void UpdateQuoteLookUpFlag(int quotationID)
        {
            // Sets the flag whatever its current value; an unknown id changes no row.
            DataAccess.Execute("UPDATE Quotes SET IsQuoteViewed = true WHERE QuotationID = @quotationID", new { quotationID });
        }

        private static List<Quote> ListQuotes(string where, object args) => DataAccess.Query<Quote>(
            @"SELECT q.*, concat_ws(' ', c.FirstName, c.LastName) AS CustomerName, c.CompanyName, concat_ws(' ', p.FirstName, p.LastName) AS SalesmanName
            FROM Quotes q LEFT JOIN Contacts c USING (ContactID) LEFT JOIN UserProfiles p ON p.UserID = q.CreatedBy
            WHERE q.LanguageID = @languageID AND " + where + " ORDER BY q.QuotationID DESC", args);

        public static List<Quote> GetQuotationsListForAdminForView(int languageID, int quoteStatusID, string view, bool isEbayLead, int quoteFromID) =>
            ListQuotes("NOT IsPizzaQuote AND @quoteStatusID IN (0, QuoteStatusID) AND @quoteFromID IN (0, QuoteFrom)", new { languageID, quoteStatusID, quoteFromID });

        /// <summary>
        /// Only this user's quotes with exactly that status are returned; interestID 0 matches
        /// every interest type.
        /// </summary>
        public static List<Quote> GetQuotationsListForView(Guid userID, int languageID, int quoteStatus, int interestID, bool wantsAll, int salesRep, int pageSize) =>
            ListQuotes("q.CreatedBy = @userID AND QuoteStatusID = @quoteStatus AND @interestID IN (0, InterestTypeID)", new { userID, languageID, quoteStatus, interestID });

        /// <summary>
        /// Only pizza quotes are returned; the model's status and source filters use 0 for "any".
        /// </summary>
        public static List<Quote> GetPizzaQuotationsList(int languageID, QuoteListViewModel model) =>
            ListQuotes("IsPizzaQuote AND @QuoteStatusID IN (0, QuoteStatusID) AND @QuoteFromID IN (0, QuoteFrom)", new { languageID, model.QuoteStatusID, model.QuoteFromID });

        /// <summary>
        /// Returns true when at least one quote had that number.
        /// </summary>
        public static bool SaveDealerInformation(int dealerId, string quoteId) =>
            DataAccess.Execute("UPDATE Quotes SET DealerId = @dealerId WHERE QuoteID = @quoteId", new { dealerId, quoteId }) > 0;

        /// <summary>A sales person's quotes of a status, or (0) all no longer pending.</summary>
        public static List<Quote> GetProcessedQuotationsList(int languageID, Guid userID, string searchString, string whichColumn, string sortDir, string sortCol,
            int interestID, bool wantsAll, int flag, int quoteStatus, int salesRep, int pageSize, int? customerID, bool isPizzaQuote) =>
            ListQuotes("q.CreatedBy = @userID AND IsPizzaQuote = @isPizzaQuote AND (QuoteStatusID = @quoteStatus OR @quoteStatus = 0 AND QuoteStatusID > 1)",
                new { userID, languageID, isPizzaQuote, quoteStatus });

        /// <summary>The number of quotes in each funnel stage of each interest type: a sales person's, or everyone's for Guid.Empty.</summary>
        public static List<QuoteInterestType> GetInterestStageCountsForSalesman(Guid userID, bool isPizzaQuote) => DataAccess.Query<QuoteInterestType>(
            @"SELECT t.OptyTypeName AS InterestName, f.StageName, count(q.QuotationID) AS QuoteCount FROM OpportunityFunnelStages f JOIN OpportunityTypes t USING (OpportunityTypeID)
            LEFT JOIN Quotes q ON q.OpportunityFunnelStageID = f.OpportunityFunnelStageID AND q.IsPizzaQuote = @isPizzaQuote AND @userID IN (@all, q.CreatedBy)
            GROUP BY t.OpportunityTypeID, f.OpportunityFunnelStageID ORDER BY t.OpportunityTypeID, f.SortOrder", new { userID, isPizzaQuote, all = Guid.Empty });

        /// <summary>
        /// Only users in the Salesman role appear. Status 1 counts as pending and any higher status
        /// as processed, and the LEFT JOINs keep a salesman with no quotes (counts 0) or no profile
        /// (null names).
        /// </summary>
        public static List<Salesman> GetSalesUsersAssignments(bool isPizzaQuote) => DataAccess.Query<Salesman>(
            @"SELECT u.Id AS UserID, p.FirstName, p.LastName, count(q.QuotationID) FILTER (WHERE QuoteStatusID = 1) AS PendingQuotes,
            count(q.QuotationID) FILTER (WHERE QuoteStatusID > 1) AS ProcessedQuotes FROM AspNetUsers u JOIN AspNetUserRoles ur ON ur.UserId = u.Id
            JOIN AspNetRoles r ON r.Id = ur.RoleId AND r.Name = 'Salesman' LEFT JOIN UserProfiles p ON p.UserID = u.Id
            LEFT JOIN Quotes q ON q.CreatedBy = u.Id AND q.IsPizzaQuote = @isPizzaQuote GROUP BY u.Id, p.UserID ORDER BY p.FirstName", new { isPizzaQuote });

        /// <summary>
        /// Counts website quotes only (isPizzaQuote false).
        /// </summary>
        public static List<Salesman> GetSalesmanList() => GetSalesUsersAssignments(false);

        /// <summary>
        /// Returns true when a quote row was removed.
        /// </summary>
        public static bool DeleteQuote(int quotationID) => DataAccess.Execute("DELETE FROM Quotes WHERE QuotationID = @quotationID", new { quotationID }) > 0;

        /// <summary>
        /// ORDER BY 1 sorts by the table's first column, as in the CRM status and source lists
        /// below.
        /// </summary>
        public static List<OpportunityTypeBE> GetInterestTypeList() => DataAccess.Query<OpportunityTypeBE>("SELECT * FROM OpportunityTypes ORDER BY 1");

        /// <summary>
        /// Each label reads "Type: Stage", ordered by type and then by the stage's SortOrder, the
        /// same order GetInterestStageCountsForSalesman uses.
        /// </summary>
        public static List<OpportunityFunnelStage> GetOpportunityFunnelStageList() => DataAccess.Query<OpportunityFunnelStage>(@"SELECT OpportunityFunnelStageID,
            OptyTypeName || ': ' || StageName AS StageName FROM OpportunityFunnelStages JOIN OpportunityTypes USING (OpportunityTypeID) ORDER BY OpportunityTypeID, SortOrder");

        public static List<CRMStatus> GetCRMStatusList() => DataAccess.Query<CRMStatus>("SELECT * FROM CRMStatuses ORDER BY 1");

        public static List<QuoteFrom> GetQuoteFrom() => DataAccess.Query<QuoteFrom>("SELECT * FROM QuoteFrom ORDER BY 1");

        /// <summary>
        /// Goes through ListQuotes to get the joined names, so the quote must be in that language.
        /// Otherwise an empty Quote comes back instead of null.
        /// </summary>
        public static Quote GetQuotationDetails(int quotationID, int languageID) =>
            ListQuotes("QuotationID = @quotationID", new { languageID, quotationID }).FirstOrDefault() ?? new Quote();

        /// <summary>Stores the quote (a new one numbered, for the signed-in user) with the admin quote's items at their posted prices.</summary>
        public static bool SaveQuote(QuoteViewModel model)
        {
            var q = model.Quote;
            // Only a quote with no number gets a new one from the sequence; an existing number
            // keeps the upsert on the same row.
            q.QuoteID = string.IsNullOrEmpty(q.QuoteID) ? GenerateQuoteID() : q.QuoteID;
            // An existing owner is kept, so editing a quote does not move it to the editor;
            // UpdatedBy always becomes the signed-in user.
            q.CreatedBy = q.CreatedBy ?? SessionValues.LoggedInUserID;
            q.UpdatedBy = SessionValues.LoggedInUserID;
            // An unknown contact gives an empty view model, so its null Email is escaped as an
            // empty string in the link.
            q.CustomerLink = GetCustomerQuoteLink(GetCotactDetails(q.ContactID).Email, q.QuoteID);
            // The session's admin items decide which lines are stored; posted prices only override
            // them.
            var items = SessionValues.GetAdminQuoteItems();
            // A posted price replaces the session price of the same ItemID, e.g. session A 100 and
            // B 50 with posted A 90 give A 90 and B 50. Posted items not in the session are
            // dropped.
            items.ForEach(i => i.QuotePrice = model.QuoteItems.FirstOrDefault(p => p.ItemID == i.ItemID)?.QuotePrice ?? i.QuotePrice);
            model.QuoteItems = items;
            // The quote is always stored under the default language.
            InsertUpdateQuote(model, Utility.DefaultLanguateID());
            // Runs after InsertUpdateQuote has set q.QuotationID and outside its transaction, so
            // the CRM fields are saved in a separate step. Returns true when the row was updated.
            return DataAccess.Execute(@"UPDATE Quotes SET CRMStatusID = @CRMStatusID, InterestTypeID = @InterestTypeID, OpportunityFunnelStageID = @OpportunityFunnelStageID,
                CcList = @CcList, IsPizzaQuote = @IsPizzaQuote WHERE QuotationID = @QuotationID", q) > 0;
        }

        public static int UpdateQuoteStatusOnSend(int quotationID) => SetStatus(quotationID, eQuoteStatus.PROCESSED);

        public static int UpdateQuoteStatusOnNoQuote(int quotationID) => SetStatus(quotationID, eQuoteStatus.NOQUOTE);

        /// <summary>
        /// Returns the number of rows changed, which is 0 when no quote has that id.
        /// </summary>
        private static int SetStatus(int quotationID, eQuoteStatus s) =>
            DataAccess.Execute("UPDATE Quotes SET QuoteStatusID = @status WHERE QuotationID = @quotationID", new { quotationID, status = (int)s });

        public static bool SendQuoteEmailtoCustomer(int quotationID, int contactID, int languageID, string quoteID, string ccList)
        {
            // GetQuotationDetails and GetCotactDetails return empty objects for unknown ids, so
            // the lines below never read from null.
            var model = new QuoteViewModel { Quote = GetQuotationDetails(quotationID, languageID), QuoteItems = GetQuoteItems(quotationID), ContactDetails = GetCotactDetails(contactID) };
            // A quote with no owner looks up the user with Guid.Empty.
            model.SalesUserDetails = User.GetUserDetailsObject(model.Quote.CreatedBy ?? Guid.Empty);
            // The link is rebuilt from the contact's current email for the mail only; the stored
            // CustomerLink is not changed.
            model.Quote.CustomerLink = GetCustomerQuoteLink(model.ContactDetails.Email, quoteID);
            // The mail body is the QuoteEmail Razor view rendered with this model.
            var body = Areas.Admin.Controllers.QuoteController.RenderViewToString("Quote", "~/Areas/Admin/Views/Quote/QuoteEmail.cshtml", model);
            // Sent from MailFrom to the contact, with the given cc list and the EmailBcc1 copy;
            // the result is whatever SendMail reports.
            return Utility.SendMail(Utility.GetWebConfigVar("MailFrom"), model.ContactDetails.Email, ccList, Utility.GetWebConfigVar("EmailBcc1"), "Your quote " + quoteID, body, true);
        }

        public static string GetNoQuoteEmailText(QuoteViewModel quoteDetails, string responseText, ref string toName)
        {
            // toName is the address the controller sends the mail from.
            toName = Utility.GetWebConfigVar("MailFrom");
            // Trim removes the joining space when a name part is empty; with both parts empty the
            // greeting reads "Dear ,".
            var name = (quoteDetails.ContactDetails.FirstName + " " + quoteDetails.ContactDetails.LastName).Trim();
            // Encoding comes before the newline swap, so characters in the names and the response
            // show as text while each "\n" becomes a <br /> tag.
            return HttpUtility.HtmlEncode("Dear " + name + ",\n" + responseText).Replace("\n", "<br />");
        }

        /// <summary>
        /// Newest notes come first. concat_ws skips null names, so a creator with no profile shows
        /// an empty name.
        /// </summary>
        public static List<QuoteNote> GetNoteList(int quotationID) => DataAccess.Query<QuoteNote>(@"SELECT n.*, concat_ws(' ', FirstName, LastName) AS CreatedByName
            FROM QuoteNotes n LEFT JOIN UserProfiles p ON p.UserID = n.CreatedBy WHERE QuotationID = @quotationID ORDER BY QuoteNoteID DESC", new { quotationID });

        public static bool AddQuotationNote(QuoteNote n) => DataAccess.Execute(
            "INSERT INTO QuoteNotes (QuotationID, Notes, CreatedBy) SELECT @QuotationID, @Notes, @CreatedBy::uuid WHERE @Notes <> ''", new { n.QuotationID, Notes = n.Notes ?? "", n.CreatedBy }) > 0;

        /// <summary>Puts the available items among the stock numbers into the admin quote or the catalogue search's selection; the message names the others.</summary>
        public static bool AddSelectedItems(string APMObjectIDs, ref string QuoteItemsMessage, ref string isExists)
        {
            // found collects only this call's available items, and added only absorbs the list of
            // added numbers.
            var found = new Dictionary<string, ItemDetails>();
            string added = "";
            // QuoteItemsMessage receives the unavailable numbers, so it must not be null.
            AddWebsiteItems(found, APMObjectIDs, ref QuoteItemsMessage, ref added);
            // isExists lists the admin quote's items whose ItemID is among the numbers just found,
            // read before the found items are added.
            isExists = string.Join(", ", SessionValues.GetAdminQuoteItems().Select(q => q.ItemID).Where(found.ContainsKey));
            SessionValues.AddItemsToAdminQuote(found.Values);
            // Returns true when at least one item was found.
            return found.Count > 0;
        }

        public static bool AddSelectedItemsToWebCat(string APMObjectIDs, out string result, out string itemNames)
        {
            // Both outputs start empty, so they describe this call only; the catalogue selection
            // is created in the session on first use.
            result = itemNames = "";
            return AddWebsiteItems(SessionValues.WebCatQuoteItems ?? (SessionValues.WebCatQuoteItems = new Dictionary<string, ItemDetails>()), APMObjectIDs, ref result, ref itemNames);
        }

        /// <summary>
        /// Each item is its own statement. A row is added only when the quote exists and has no
        /// item with that ItemID, so repeating a call adds no duplicates.
        /// </summary>
        public static void InsertQuoteItems(List<QuoteItem> items, int languageID, int quotationID) => items.ForEach(i => DataAccess.Execute(
            @"INSERT INTO QuoteItems (QuotationID, ItemID, ItemDesc, QuotePrice) SELECT QuotationID, @ItemID, @ItemDesc, @QuotePrice FROM Quotes q WHERE QuotationID = @quotationID
            AND NOT EXISTS (SELECT 1 FROM QuoteItems WHERE QuotationID = q.QuotationID AND ItemID = @ItemID)", new { quotationID, i.ItemID, i.ItemDesc, i.QuotePrice }));

        /// <summary>
        /// The quote lists filter on CreatedBy, so this moves the quote into the new user's lists.
        /// </summary>
        public static bool ReassignQuote(string quoteId, Guid userId) => DataAccess.Execute("UPDATE Quotes SET CreatedBy = @userId WHERE QuoteID = @quoteId", new { quoteId, userId }) > 0;

        /// <summary>
        /// Takes two steps: the quote number gives ContactID, and that gives the contact.
        /// </summary>
        public static ContactInformation GetContactDetails(string quoteId) =>
            GetContactInformation(DataAccess.Scalar<int>("SELECT ContactID FROM Quotes WHERE QuoteID = @quoteId", new { quoteId }));

        /// <summary>
        /// The salesman is the quote's CreatedBy user, with email from AspNetUsers and name and
        /// phone from the profile; the LEFT JOIN leaves those null when there is no profile.
        /// </summary>
        public static ContactInformation GetSalesManDetails(string quoteId) => DataAccess.Single<ContactInformation>(@"SELECT FirstName, LastName, Email AS EmailAddress,
            PhoneNo AS Phone FROM Quotes q JOIN AspNetUsers u ON u.Id = q.CreatedBy LEFT JOIN UserProfiles p ON p.UserID = u.Id WHERE QuoteID = @quoteId", new { quoteId });
    }
}
