/*
 * Serves the admin pages for quotations: a filtered quote list, a detail page for editing or
 * creating one quote, and small partial grids and JSON lookups for contacts and dealers. Both list
 * actions fill a QuoteListViewModel whose filter values are passed back into
 * GetPizzaQuotationsList, so the model is both input and output. Quote line items are kept in the
 * session: Edit loads them there, GetQuoteItemList renders them from there, and Create clears
 * them. The POST Create either saves the quote or renders an email from a view and sends it to the
 * chosen dealer, then redirects back to Edit.
 */
using ZENTEVEL.BE;
using ZENTEVEL.BE.ViewModel;
using ZENTEVEL.BLL;
using ZENTEVEL.Utilities;
using Rotativa;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Utilities;


namespace ZENTEVEL.Areas.Admin.Controllers
{
    public class PizzaMasterController : ZENTEVEL.Controllers.BaseController
    {
        #region "Fields"
        /// <summary>
        /// Computed once per controller instance and used by the list and email lookups; Edit calls
        /// Utility.DefaultLanguateID() directly instead.
        /// </summary>
        private readonly int languaugeID = ZENTEVEL.Utilities.Utility.DefaultLanguateID();
        #endregion

        #region "Quote Management"
        /// <summary>
        /// Default Action method which can be used to get default quote list page
        /// </summary>
        /// <returns>target view and specified model</returns>
        public ActionResult Index()
        {
            QuoteListViewModel model = new QuoteListViewModel();

            // These defaults are also the filter for GetPizzaQuotationsList below, so the first
            // list shown holds pending quotes with QuoteFromID 0.
            model.QuoteStatusID = (int)eQuoteStatus.PENDING;
            model.QuoteFromID = 0;
            model.IsEbayLead = false;

            model.QuoteFromList = QuoteUtility.GetSelectListOfQuoteFrom();
            model.QuoteStatusList = QuoteUtility.GetSelectListOfQuoteStatus();

            // new Guid throws FormatException if DefaultCreatedBy is not a GUID string, which
            // would fail the whole page.
            model.QuoteInterests = QuoteBLL.GetInterestStageCountsForSalesman(new Guid(QuoteUtility.DefaultCreatedBy), true);

            model.UsersSalesQuoteDetails = QuoteBLL.GetSalesUsersAssignments(true);

            model.QuoteList = QuoteBLL.GetPizzaQuotationsList(languaugeID, model);
            // False here because the default filter is PENDING, so the view never starts in
            // processed mode.
            ViewBag.IsProcessedQuote = false;
            TempData["PizzaMaster"] = true;
            return View("PizzaMaster", model);
        }

       

        /// <summary>
        /// Default Action method which can be used to get list of quotes for given filter values
        /// </summary>
        /// <param name="QuoteFromID">indicated the quote form id</param>
        /// <param name="QuoteStatusID">indicated the quote status id</param>
        /// <returns>target view and specified model</returns>
        [HttpPost]
        public ActionResult Index(int QuoteFromID, int QuoteStatusID)
        {
            QuoteListViewModel model = new QuoteListViewModel();

            // Enum.Parse on a numeric string returns that number even when no member has it, so
            // the cast back to int passes the posted value through unchanged.
            model.QuoteStatusID = (int)Enum.Parse(typeof(eQuoteStatus), QuoteStatusID.ToString());
            model.QuoteFromID = (int)Enum.Parse(typeof(eQuoteForm), QuoteFromID.ToString());
            model.IsEbayLead = false;

            model.QuoteFromList = QuoteUtility.GetSelectListOfQuoteFrom();
            model.QuoteStatusList = QuoteUtility.GetSelectListOfQuoteStatus();

            model.QuoteInterests = QuoteBLL.GetInterestStageCountsForSalesman(new Guid(QuoteUtility.DefaultCreatedBy), true);

            model.UsersSalesQuoteDetails = QuoteBLL.GetSalesUsersAssignments(true);

            model.QuoteList = QuoteBLL.GetPizzaQuotationsList(languaugeID, model);
            // True only when the posted status equals PROCESSED; every other status renders the
            // list as unprocessed.
            ViewBag.IsProcessedQuote = QuoteStatusID == (int)eQuoteStatus.PROCESSED;
            TempData["PizzaMaster"] = true;
            return View("PizzaMaster", model);
        }
        #endregion

        #region "Quote Detail"

        /// <summary>
        /// Edit Action method which can be used to get quote details pages for given quote id
        /// </summary>
        /// <param name="quotationID">indicated the quote id</param>
        /// <returns>target view and specified model</returns>
        public ActionResult Edit(int quotationID)
        {
            var quoteModel = new QuoteViewModel();
            quoteModel.inetrestTypes = QuoteBLL.GetInterestTypeList();
            quoteModel.lstOpportunityFunnelStage = QuoteBLL.GetOpportunityFunnelStageList();
            quoteModel.lstStatus = QuoteBLL.GetCRMStatusList();
            quoteModel.Quote = QuoteBLL.GetQuotationDetails(quotationID, Utility.DefaultLanguateID());
            // Notes are fetched by the QuotationID of the loaded record rather than the route
            // parameter.
            quoteModel.lsNotes = QuoteBLL.GetNoteList(quoteModel.Quote.QuotationID);
            if (!string.IsNullOrEmpty(Request.QueryString["from"]))
            {
                // The session item list is cleared only when "from" is "listPage" or "contact";
                // any other or missing value skips the clear before the items are stored.
                if ("listPage".Equals(Request.QueryString["from"]) || "contact".Equals(Request.QueryString["from"]))
                {
                    SessionValues.ClearAdminQuoteItems();
                }
            }
            // Items are stored in the session and read back, so the view and later
            // GetQuoteItemList calls work from the same session list.
            SessionValues.SetAdminQuoteItems(QuoteBLL.GetQuoteItems(quotationID));
            quoteModel.QuoteItems = SessionValues.GetAdminQuoteItems();
            //to get the contact details by contactid
            quoteModel.ContactDetails = quoteModel.Quote.ContactID > 0 ?
                QuoteBLL.GetCotactDetails(quoteModel.Quote.ContactID) :
                new ContactViewModel();
            return View("PizzaQuoteDetail", quoteModel);
        }

        /// <summary>
        /// To Create Quote
        /// </summary>
        /// <param name="contactID"></param>
        /// <returns></returns>
        public ActionResult Create(int? contactID)
        {
            // A fresh model for a new quote: source CALL and a cover letter read from the template
            // named in the web config setting "QuoteCoverLetter".
            var quoteModel = new QuoteViewModel();
            //to estimate the default quote quoteForm
            quoteModel.Quote.QuoteFrom = Convert.ToInt32(eQuoteForm.CALL);
            //to estimate the default coverLetter
            quoteModel.Quote.CoverLetter = Utility.GetTemplateText(Utility.GetWebConfigVar("QuoteCoverLetter"));
            //to get all the interest types list
            quoteModel.inetrestTypes = QuoteBLL.GetInterestTypeList();
            quoteModel.lstOpportunityFunnelStage = QuoteBLL.GetOpportunityFunnelStageList();
            quoteModel.lstStatus = QuoteBLL.GetCRMStatusList();
            //to get the contact details by contactid
            quoteModel.ContactDetails = contactID.HasValue && contactID.Value > 0 ? 
                QuoteBLL.GetCotactDetails(contactID.Value) : 
                new ContactViewModel();

            //to assign default contactID to quote
            quoteModel.Quote.ContactID = quoteModel.ContactDetails.ContactID;
            //quote created by the logged-in user
            if (Session["UserId"] != null)
            {
                // Guid.Parse throws if the session value is not a GUID; without a "UserId" session
                // value CreatedBy keeps its default.
                quoteModel.Quote.CreatedBy = Guid.Parse(Session["UserId"].ToString());
            }

            // Clearing here makes a new quote start with an empty item grid, whatever an earlier
            // Edit left in the session.
            SessionValues.ClearAdminQuoteItems();

            return View("PizzaQuoteDetail", quoteModel);
        }

        /// <summary>
        /// To save quotes
        /// </summary>
        /// <param name="quoteDetails"></param>
        /// <param name="action"></param>
        /// <returns></returns>
        [HttpPost, ValidateInput(false)]
        public ActionResult Create(QuoteViewModel quoteDetails, string action)
        {
            // Lowercasing makes the button text match case-insensitively; a null or empty action
            // matches no case and falls to the redirect at the end.
            action = string.IsNullOrEmpty(action) ? string.Empty : action.ToLower();
            // The source comes from the raw "quotefrom" form field, overriding any bound value;
            // Convert.ToInt32 gives 0 for a null string and throws for non-numeric text.
            quoteDetails.Quote.QuoteFrom = Convert.ToInt32(Request.Form["quotefrom"]);
            switch (action)
            {
                case "save":
                    // Taken before SaveQuote runs, so the message reflects whether the posted
                    // quote had no ID yet.
                    var IsNewQuote = (quoteDetails.Quote.QuotationID <= 0);

                    // For a new quote the message reads "Quote  added  " with the extra spaces
                    // from the concatenation; a false save result gives "Please try later!!!".
                    TempData["QuoteOperationMessage"] = QuoteBLL.SaveQuote(quoteDetails) ?
                        ("Quote " + (IsNewQuote ? " added " : " updated ") + " ") : "Please try later!!!";
                    SessionValues.ClearAdminQuoteItems();
                    return RedirectToAction("Edit", new { quotationID = quoteDetails.Quote.QuotationID });
                case "send to dealer":
                    // DealerId.Value throws InvalidOperationException when no dealer is set; the
                    // status update runs only when the email step reports true.
                    var sendEmailToDealer = SendReassignmentEmailToDealer(quoteDetails.Quote.QuoteID, quoteDetails.Quote.QuotationID, quoteDetails.Quote.DealerId.Value);
                    // UpdateQuoteStatusOnSend returning 0 or less produces the red HTML error
                    // message instead of the success text.
                    TempData["QuoteOperationMessage"] = !sendEmailToDealer ? "Error in email sending. Please try later!!" :
                        (QuoteBLL.UpdateQuoteStatusOnSend(quoteDetails.Quote.QuotationID) > 0 ? "Quote sent and status updated successfully!!" :
                        "<br><font color=red>Error in updating quote status. Please try later!!</font>");
                   
                    SessionValues.ClearAdminQuoteItems();
                    return RedirectToAction("Edit", new { quotationID = quoteDetails.Quote.QuotationID });
            }

            // Any other action value, including empty, returns to the blank create page for the
            // posted contact.
            return RedirectToAction("create", new { contactID = quoteDetails.ContactDetails.ContactID });
        }

        /// <summary>
        /// Render the partial quote item grid view
        /// </summary>
        /// <returns>quote item grid partial view</returns>
        public ActionResult GetQuoteItemList()
        {
            // The grid shows whatever items the session currently holds, so it depends on Edit or
            // Create having run earlier in the session.
            var model = new QuoteViewModel();
            model.QuoteItems = SessionValues.GetAdminQuoteItems();
            return View("_PizzaQuoteItemList", model);
        }

        /// <summary>
        /// Render the contact list partial grid view on change of account
        /// </summary>
        /// <param name="accountID">indicated the contact for given account id</param>
        /// <returns>partial account contact grid view</returns>
        public ActionResult GetContactsForAccount(int accountID)
        {
            Contact contactDetail = new Contact();

            try
            {
                // An ID of zero or less skips the lookup and yields the empty list below.
                if (accountID > 0)
                {
                    contactDetail.GetContactsForAccount(accountID);
                    // The check is on contact but ContactList is what is rendered; when contact is
                    // null the method falls through to the empty list.
                    if (contactDetail.contact != null)
                        return PartialView("~/Areas/Admin/Views/PizzaMaster/_PizzaAccountContactList.cshtml", contactDetail.ContactList);
                }
            }
            catch (Exception ex)
            {
                // After logging, the action still returns the empty list partial, so the caller
                // sees an empty grid rather than an error status.
                SystemMessaging.WriteToLog("Error in AccountDetails() method of Contact Controller page. ", ex);
                ModelState.AddModelError("", "System Error Occurred. Please contact Administrator.");
            }

            // This partial is resolved by name through the normal view search, unlike the full
            // path used above.
            return PartialView("_PizzaAccountContactList", new List<ContactViewModel>());
        }

        /// <summary>
        /// Requires a valid anti-forgery token; the BLL result is returned under the JSON key
        /// "type".
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult SaveDealerInformation(int dealerId, string quoteId)
        {
            
            var result = QuoteBLL.SaveDealerInformation(dealerId, quoteId);
            return Json(new { type = result }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// AllowGet lets this lookup be called with a plain GET; the result is wrapped under the
        /// key "result".
        /// </summary>
        public JsonResult GetDealerInformation(int dealerId)
        {
            var result = QuoteBLL.GetContactInformation(dealerId);
            return Json(new { result = result }, JsonRequestBehavior.AllowGet);
        }

        #endregion

        #region Reassignment Email
        /// <summary>
        /// TO generate email template for reassignment to dealers
        /// </summary>
        /// <param name="quoteId"></param>
        /// <param name="quotationID"></param>
        /// <param name="dealerId"></param>
        /// <returns></returns>
        private bool SendReassignmentEmailToDealer(string quoteId, int quotationID, int dealerId)
        {
            // Contact, salesman and quote header are looked up by the string quoteId, while items
            // and notes use the numeric quotationID.
            var quotationDetail = new PizzaMasterQuoteEmailViewModel()
            {
                ContactDetail = QuoteBLL.GetContactDetails(quoteId),
                SalesmanDetail = QuoteBLL.GetSalesManDetails(quoteId),
                DealerDetail = QuoteBLL.GetContactInformation(dealerId),
                QuoteItems = QuoteBLL.GetQuoteItems(quotationID),
                Notes = QuoteBLL.GetNoteList(quotationID),
                Quote = QuoteBLL.GetQuotationDetailsBasedOnQuoteID(quoteId, languaugeID)
            };

            var viewdata = new ViewDataDictionary();
            viewdata.Model = quotationDetail;
            // The Razor view is rendered to an HTML string with this view data and used as the
            // mail body.
            string mailBody = ToHtml("~/Areas/Admin/Views/PizzaMaster/SendReassignmentEmailToDealer.cshtml", viewdata);
            // The recipient is the dealer's EmailAddress from GetContactInformation; the sender
            // comes from the "MailFrom" setting.
            SendEmail(mailBody, "Dealer Quote Re-Assignment: PizzaMaster Opportunity", Utility.GetWebConfigVar("MailFrom"), quotationDetail.DealerDetail.EmailAddress, "");
            // Returns true once SendEmail returns; a failure reaches the caller only as an
            // exception.
            return true;
        }
        #endregion
    }
}
