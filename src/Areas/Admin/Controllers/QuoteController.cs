/*
 * Serves the admin quote screens: lists of quotations filtered by source and status, per-salesman
 * interest funnels and quote lists, and the create/edit/preview page of a single quote, plus item,
 * note, "no quote" and reassignment actions. The list actions fill a QuoteListViewModel from
 * QuoteBLL and QuoteUtility, and the detail actions fill a QuoteViewModel. While a quote is being
 * edited, its items are kept in session through SessionValues. Edit loads them into session, the
 * item actions and GetQuoteItemList work on that session list, and each branch of the Create post
 * that saves or sends clears it. Reassignment renders a Razor view to HTML and mails it to the
 * newly assigned salesman.
 */
using ZENTEVEL.BE;
using ZENTEVEL.BE.Models;
using ZENTEVEL.BE.ViewModel;
using ZENTEVEL.BLL;
using ZENTEVEL.Utilities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Dynamic;
using System.Text;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using Utilities;
using QuoteUtility = Utilities.QuoteUtility;

namespace ZENTEVEL.Areas.Admin.Controllers
{
    public class QuoteController : ZENTEVEL.Controllers.BaseController
    {
        #region Public Methods

        /// <summary>
        /// Gets the list of Quotations by Salesman.
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public ActionResult GetAll()
        {
            // Builds the initial list page with fixed defaults: pending status, no source filter
            // (0) and non-eBay leads.
            QuoteListViewModel quoteListViewModel = new QuoteListViewModel();
            quoteListViewModel.QuoteStatusID = (int)eQuoteStatus.PENDING;
            quoteListViewModel.QuoteFromID = 0;
            quoteListViewModel.IsEbayLead = false;
            quoteListViewModel.QuoteFromList = QuoteUtility.GetSelectListOfQuoteFrom();
            quoteListViewModel.QuoteStatusList = QuoteUtility.GetSelectListOfQuoteStatus();
            quoteListViewModel.QuoteList = QuoteBLL.GetQuotationsListForAdminForView(Utility.DefaultLanguateID(), quoteListViewModel.QuoteStatusID, quoteListViewModel.View, quoteListViewModel.IsEbayLead, quoteListViewModel.QuoteFromID);

            // The funnel counts here are taken for the configured default creator's ID, whereas
            // the filtered POST overload uses Guid.Empty.
            quoteListViewModel.QuoteInterests = QuoteBLL.GetInterestStageCountsForSalesman(new Guid(QuoteUtility.DefaultCreatedBy), false);

            quoteListViewModel.UsersSalesQuoteDetails = QuoteBLL.GetSalesUsersAssignments(false);

            // Tells the shared QuotationList view that it is not showing processed quotes.
            ViewBag.IsProcessedQuote = false;

            return View("QuotationList", quoteListViewModel);


        }

        /// <summary>
        /// Gets the associated Quotation.
        /// </summary>
        /// <param name="QuoteFromID">The quote from.</param>
        /// <param name="QuoteStatusID">The Quote Status.</param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult GetAll(int QuoteFromID, int QuoteStatusID)
        {
            // Filtered version of the list page, posted from its source and status selectors, and
            // rebuilt from scratch the same way as the GET overload.
            QuoteListViewModel quoteListViewModel = new QuoteListViewModel();
            quoteListViewModel.QuoteStatusID = QuoteStatusID;
            quoteListViewModel.QuoteFromID = QuoteFromID;

            // The view gets the processed-quote flag only when the chosen status equals
            // eQuoteStatus.PROCESSED.
            ViewBag.IsProcessedQuote = QuoteStatusID == (int)eQuoteStatus.PROCESSED ? true : false;

            quoteListViewModel.IsEbayLead = false;
            quoteListViewModel.QuoteFromList = QuoteUtility.GetSelectListOfQuoteFrom();
            quoteListViewModel.QuoteStatusList = QuoteUtility.GetSelectListOfQuoteStatus();
            quoteListViewModel.QuoteList = QuoteBLL.GetQuotationsListForAdminForView(Utility.DefaultLanguateID(), quoteListViewModel.QuoteStatusID, quoteListViewModel.View, quoteListViewModel.IsEbayLead, quoteListViewModel.QuoteFromID);
            quoteListViewModel.QuoteInterests = QuoteBLL.GetInterestStageCountsForSalesman(Guid.Empty, false);
            quoteListViewModel.UsersSalesQuoteDetails = QuoteBLL.GetSalesUsersAssignments(false);

            return View("QuotationList", quoteListViewModel);
        }

        /// <summary>
        /// Returns the interest funnel partial for one salesman. userID must be a GUID string; new
        /// Guid throws on null or on a malformed value.
        /// </summary>
        public ActionResult GetQuoteInterestDetailsByUser(string userID)
        {
            List<QuoteInterestType> lstQuoteInterests = new List<QuoteInterestType>();
            lstQuoteInterests = QuoteBLL.GetInterestStageCountsForSalesman(new Guid(userID), false);
            return PartialView("_InterestFunnelView", lstQuoteInterests);
        }

        /// <summary>
        /// Returns a salesman's quotes in the _QuoteList partial. A missing status falls back to
        /// PENDING, and interest, sales rep and page size are passed as 0 with wantsAll false.
        /// </summary>
        public ActionResult GetPendingQuotationsListByUser(string userID, int? status)
        {
            List<Quote> lstQuotation = new List<Quote>();
            int languageId = Utility.DefaultLanguateID();
            int salesRep = 0;
            int pageSize = 0;
            bool wantsAll = false;
            int interestId = 0;
            int quoteStatus = status.HasValue ? status.Value : (int)eQuoteStatus.PENDING;

            lstQuotation = QuoteBLL.GetQuotationsListForView(new Guid(userID), languageId, quoteStatus, interestId, wantsAll, salesRep, pageSize);

            return PartialView("_QuoteList", lstQuotation);
        }

        /// <summary>
        /// Loads a salesman's processed quotes with every search, sort and paging argument left
        /// empty or 0. The same data goes to the pizza partial by full path when isPizzaQuote is
        /// true, and to _QuoteList otherwise.
        /// </summary>
        public ActionResult GetProcessedQuotationListByUser(string userID, bool isPizzaQuote)
        {
            string view = isPizzaQuote ? "~/Areas/Admin/Views/PizzaMaster/_PizzaQuoteList.cshtml" : "_QuoteList";

            List<Quote> lstQuotation = new List<Quote>();
            int languageId = Utility.DefaultLanguateID();
            int quoteStatus = 0;
            int salesRep = 0;
            int pageSize = 0;
            int interestId = 0;
            bool wantsAll = false;
            int flag = 0;
            string searchString = string.Empty;
            string whichColumn = string.Empty;
            string sortDir = string.Empty;
            string sortCol = string.Empty;
            int? customerId = 0;

            lstQuotation = QuoteBLL.GetProcessedQuotationsList(languageId, new Guid(userID), searchString, whichColumn, sortDir, sortCol,
                interestId, wantsAll,flag, quoteStatus, salesRep, pageSize, customerId,isPizzaQuote);

            return PartialView(view, lstQuotation);
        }

        public ActionResult GetQuotationListByUserAndInterest(string userID, int interestID)
        {
            List<Quote> lstQuotation = new List<Quote>();
            return PartialView("_QuoteList", lstQuotation);
        }

        /// <summary>
        /// Gets the list of Quotations
        /// </summary>
        /// <param name="QuoteFromID">The QuoteFrom ID.</param>
        /// <param name="QuoteStatusID">The Quote Status.</param>
        /// <returns></returns>
        public ActionResult GetQuotationList(int QuoteFromID, int QuoteStatusID)
        {
            // Partial-view twin of the list POST: same query and filters, but it returns only the
            // rendered _QuoteList rows for an in-page refresh.
            QuoteListViewModel quoteListViewModel = new QuoteListViewModel();
            quoteListViewModel.QuoteStatusID = QuoteStatusID;
            quoteListViewModel.QuoteFromID = QuoteFromID;
            quoteListViewModel.IsEbayLead = false;
            quoteListViewModel.QuoteList = QuoteBLL.GetQuotationsListForAdminForView(Utility.DefaultLanguateID(), quoteListViewModel.QuoteStatusID, quoteListViewModel.View, quoteListViewModel.IsEbayLead, quoteListViewModel.QuoteFromID);
            return PartialView("_QuoteList", quoteListViewModel.QuoteList);
        }

        /// <summary>
        /// Delete the specified Quote respective to QuotationID.
        /// </summary>
        /// <param name="QuotationID">The quotation ID.</param>
        /// <returns></returns>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult DeleteQuote(int QuotationID)
        {
            // Answers with JSON { result } carrying whatever QuoteBLL.DeleteQuote returns.
            return Json(new { result = QuoteBLL.DeleteQuote(QuotationID) }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Creates a empty quote.
        /// </summary>
        /// <param name="contactID">The contact ID.</param>
        /// <returns></returns>
        public ActionResult Create(int? contactID)
        {
            // Prepares a blank quote marked as coming from MASTERSYS. Its cover letter is the
            // template named by the QuoteCoverLetter config key, and it carries the interest,
            // funnel-stage and CRM-status lookups.
            QuoteViewModel quoteViewModel = new QuoteViewModel();
            quoteViewModel.Quote.QuoteFrom = (int)eQuoteForm.MASTERSYS;
            quoteViewModel.Quote.CoverLetter = Utility.GetTemplateText(Utility.GetWebConfigVar("QuoteCoverLetter"));
            quoteViewModel.inetrestTypes = QuoteBLL.GetInterestTypeList();
            quoteViewModel.lstOpportunityFunnelStage = QuoteBLL.GetOpportunityFunnelStageList();
            quoteViewModel.lstStatus = QuoteBLL.GetCRMStatusList();
            // A contact is loaded only for a positive contactID; otherwise an empty
            // ContactViewModel is used, whose ContactID becomes the quote's ContactID.
            quoteViewModel.ContactDetails = (contactID.HasValue && contactID.Value > 0) ? QuoteBLL.GetCotactDetails(contactID.Value) : new ContactViewModel();
            quoteViewModel.Quote.ContactID = quoteViewModel.ContactDetails.ContactID;
            // The creator is the session's UserId; a missing session value throws
            // NullReferenceException, and a non-GUID value makes Guid.Parse throw FormatException.
            quoteViewModel.Quote.CreatedBy = Guid.Parse(Session["UserId"].ToString());
            // Starts the item list empty so items left in session from a previously edited quote
            // do not appear on the new one.
            SessionValues.ClearAdminQuoteItems();
            return View("QuoteDetails", quoteViewModel);
        }

        /// <summary>
        /// Create or Update the quotation
        /// </summary>
        /// <param name="quoteDetails">The quote details.</param>
        /// <param name="action">The action.</param>
        /// <returns></returns>
        [HttpPost]
        [ValidateInput(false)]
        public ActionResult Create(QuoteViewModel quoteDetails, string action)
        {
            // Dispatches on the submit button text: "save", "convert quote" or "send quote",
            // compared in lower case. Any other value saves nothing and returns to a new blank
            // quote for the same contact.
            bool isAdd;

            action = string.IsNullOrEmpty(action) ? string.Empty : action.ToLower();
            // The quote source comes from the raw form field; Convert.ToInt32 yields 0 for a
            // missing field and throws on non-numeric text.
            quoteDetails.Quote.QuoteFrom = Convert.ToInt32(Request.Form["quotefrom"]);

            switch (action)
            {
                case "save":

                    // Decides between add and update from the ID as posted, before SaveQuote runs.
                    // A new quote arrives with ID 0 or below, so the message reads "Quote  added
                    // ".
                    isAdd = quoteDetails.Quote.QuotationID <= 0;
                    TempData["QuoteOperationMessage"] = QuoteBLL.SaveQuote(quoteDetails) ? "Quote " + (isAdd ? " added " : " updated ") + " " : "Please try later!!!";
                    SessionValues.ClearAdminQuoteItems();
                    return RedirectToAction("Edit", new { quotationID = quoteDetails.Quote.QuotationID });
                
                case "convert quote":
                    
                    // The save result is not checked here. The message depends only on
                    // UpdateQuoteStatusOnSend returning a positive count: an empty string on
                    // success, red HTML text otherwise.
                    QuoteBLL.SaveQuote(quoteDetails);
                    TempData["QuoteOperationMessage"] = QuoteBLL.UpdateQuoteStatusOnSend(quoteDetails.Quote.QuotationID) > 0 ? "" : "<br><font color=red>Error updating Quote status. Please try later!!</font>";
                    SessionValues.ClearAdminQuoteItems();
                    return RedirectToAction("Edit", new { quotationID = quoteDetails.Quote.QuotationID });
                
                case "send quote":
                    // Mails the quote to the contact, with the CC list, first. The status is
                    // updated only when the mail succeeds, because the ternary evaluates
                    // UpdateQuoteStatusOnSend only on that branch.
                    bool IsEmailSent = QuoteBLL.SendQuoteEmailtoCustomer(quoteDetails.Quote.QuotationID, quoteDetails.Quote.ContactID,
                        Utility.DefaultLanguateID(), quoteDetails.Quote.QuoteID,quoteDetails.Quote.CcList );
                    TempData["QuoteOperationMessage"] = IsEmailSent ? (QuoteBLL.UpdateQuoteStatusOnSend(quoteDetails.Quote.QuotationID) > 0 ? "Quote sent and status updated successfully!!" : "<br><font color=red>Error in updating quote status. Please try later!!</font>")
                        : "Error in email sending. Please try later!!";
                    SessionValues.ClearAdminQuoteItems();
                    return RedirectToAction("Edit", new { quotationID = quoteDetails.Quote.QuotationID });

                default:
                    break;
            }

            return RedirectToAction("create", new { contactID = quoteDetails.ContactDetails.ContactID });
        }

        /// <summary>
        /// Edit the quotation
        /// </summary>
        /// <param name="quotationID">The quotation ID.</param>
        /// <returns></returns>
        public ActionResult Edit(int quotationID)
        {
            // Loads a saved quote, its notes and the lookups for the QuoteDetails view, and makes
            // the session item list the working copy of its items.
            QuoteViewModel quoteDetails = new QuoteViewModel();

            quoteDetails.inetrestTypes = QuoteBLL.GetInterestTypeList();
            quoteDetails.lstOpportunityFunnelStage = QuoteBLL.GetOpportunityFunnelStageList();
            quoteDetails.lstStatus = QuoteBLL.GetCRMStatusList();

            quoteDetails.Quote = QuoteBLL.GetQuotationDetails(quotationID, Utility.DefaultLanguateID());
            quoteDetails.lsNotes = QuoteBLL.GetNoteList(quoteDetails.Quote.QuotationID);

            // The session item list is cleared first only when the page is opened from the list
            // page or from a contact, as shown by the "from" query value.
            if (!string.IsNullOrEmpty(Request.QueryString["from"]))
            {
                if (Request.QueryString["from"].Equals("listPage") || Request.QueryString["from"].Equals("contact"))
                {
                    SessionValues.ClearAdminQuoteItems();
                }
            }
            // Items read from the store are pushed into session and read back from there, so this
            // view and the later item actions share the same list.
            SessionValues.SetAdminQuoteItems(QuoteBLL.GetQuoteItems(quotationID));
            quoteDetails.QuoteItems = SessionValues.GetAdminQuoteItems();
            quoteDetails.ContactDetails = quoteDetails.Quote.ContactID > 0 ? QuoteBLL.GetCotactDetails(quoteDetails.Quote.ContactID) : new ContactViewModel();
            return View("QuoteDetails", quoteDetails);
        }

        /// <summary>
        /// Gets the quote details preview.
        /// </summary>
        /// <param name="QuotationID">The quotation ID.</param>
        /// <returns></returns>
        public ActionResult GetQuoteDetailsPreview(int QuotationID)
        {
            // Read-only preview built directly from the store, without touching the session item
            // list.
            QuoteViewModel quoteDetails = new ZENTEVEL.BE.ViewModel.QuoteViewModel();
            quoteDetails.Quote = QuoteBLL.GetQuotationDetails(QuotationID, Utility.DefaultLanguateID());
            quoteDetails.QuoteItems = QuoteBLL.GetQuoteItems(QuotationID);
            quoteDetails.ContactDetails = quoteDetails.Quote.ContactID > 0 ? QuoteBLL.GetCotactDetails(quoteDetails.Quote.ContactID) : new ContactViewModel();
            // The salesman shown is the quote's creator; CreatedBy is read with .Value, so a quote
            // without a creator throws InvalidOperationException.
            quoteDetails.SalesUserDetails = ZENTEVEL.BLL.User.GetUserDetailsObject(quoteDetails.Quote.CreatedBy.Value);
            return PartialView("_QuotePreview", quoteDetails);
        }

        /// <summary>
        /// Adds the item to Quote
        /// </summary>
        /// <param name="APMObjectIDs">The APM object ids.</param>
        /// <returns></returns>
        public ActionResult AddItemToQuote(string APMObjectIDs)
        {
            // Both message strings are filled by AddSelectedItems through ref and returned to the
            // caller's script next to the success flag.
            string QuoteItemsMessage = string.Empty;
            string isExists = string.Empty;
            bool result = QuoteBLL.AddSelectedItems(APMObjectIDs, ref QuoteItemsMessage, ref isExists);
            return Json(new { result = result, ItemsMessage = QuoteItemsMessage, IsExists = isExists }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Removes the item from quote.
        /// </summary>
        /// <param name="itemID">The item ID.</param>
        /// <returns></returns>
        public ActionResult RemoveItemFromQuote(string itemID)
        {
            // Removes the item only from the session list; the stored quote changes on the next
            // save.
            bool result = SessionValues.RemoveItemFromAdminQuote(itemID);
            return Json(new { result = result, message = string.Empty }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Gets the quote item list in partial view.
        /// </summary>
        /// <returns></returns>
        public ActionResult GetQuoteItemList()
        {
            // Renders the current session item list, for example after an add or a remove.
            QuoteViewModel QuoteDetails = new QuoteViewModel();
            QuoteDetails.QuoteItems = SessionValues.GetAdminQuoteItems();
            return View("_QuoteItemList", QuoteDetails);
        }

        /// <summary>
        /// Add the notes from admin side for the specific Quote.
        /// </summary>
        /// <param name="quoteNote">The quote note.</param>
        /// <returns></returns>
        public ActionResult AddNotesForQuote(QuoteNote quoteNote)
        {
            // A null note leaves result false, and nothing is stored. Otherwise the author is
            // overwritten with the logged-in user's ID before saving.
            bool result = false;
            if (quoteNote != null)
            {
                quoteNote.CreatedBy = SessionValues.LoggedInUserID.ToString();
                result = QuoteBLL.AddQuotationNote(quoteNote);
            }
            return Json(new { result = result }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Gets the quote notes.
        /// </summary>
        /// <param name="quotationID">The quotation ID.</param>
        /// <returns></returns>
        public ActionResult GetNoteList(int quotationID)
        {
            return View("_quoteNotes", QuoteBLL.GetNoteList(quotationID));
        }

        /// <summary>
        /// Returns the replay message page editor on no quote.
        /// </summary>
        /// <param name="quotationID">The quotation ID.</param>
        /// <returns></returns>
        public ActionResult Noquote(int quotationID)
        {
            // Prepares the reply page for declining a quote, signed with the logged-in user's
            // details and not with the quote creator's.
            QuoteViewModel quoteDetails = new QuoteViewModel();
            quoteDetails.Quote = QuoteBLL.GetQuotationDetails(quotationID, Utility.DefaultLanguateID());
            quoteDetails.ContactDetails = quoteDetails.Quote.ContactID > 0 ? QuoteBLL.GetCotactDetails(quoteDetails.Quote.ContactID) : new ContactViewModel();
            quoteDetails.SalesUserDetails = ZENTEVEL.BLL.User.GetUserDetailsObject(SessionValues.LoggedInUserID);
            return View("NoQuote", quoteDetails);
        }

        /// <summary>
        /// Sends the response text to user for not sending quote.
        /// </summary>
        /// <param name="quotationID">The quotation ID.</param>
        /// <param name="contactID">The contact ID.</param>
        /// <param name="responseText">The response text.</param>
        /// <param name="action">The action.</param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult Noquote(int quotationID, int contactID, string responseText, string action)
        {
            // Only the "send" button, compared case-insensitively, triggers any work; every path
            // ends on the list page.
            if (!string.IsNullOrEmpty(action) && action.ToLower().Equals("send"))
            {
                StringBuilder sbError = new StringBuilder();
                const string emailSubject = "Unable to assist you regarding your comments";
                QuoteViewModel quoteDetails = new QuoteViewModel();
                // All three inputs are required. With quotationID 0, contactID 5 and no text, the
                // message becomes "Check quotation details!!! Check response text!!! ".
                if (quotationID > 0 && contactID > 0 && !string.IsNullOrEmpty(responseText))
                {
                    quoteDetails.Quote = QuoteBLL.GetQuotationDetails(quotationID, Utility.DefaultLanguateID());
                    quoteDetails.ContactDetails = QuoteBLL.GetCotactDetails(contactID);
                    string toName = string.Empty;
                    // Builds the mail body from the reply text and fills toName by ref; the
                    // recipient address comes from the loaded contact.
                    string emailContent = QuoteBLL.GetNoQuoteEmailText(quoteDetails, responseText, ref toName);
                    // The status changes to "no quote" only if the mail is sent. A failed send
                    // sets no TempData message.
                    if (Utility.SendMail(toName, quoteDetails.ContactDetails.Email, string.Empty, string.Empty, emailSubject, emailContent, true))
                    {
                        QuoteBLL.UpdateQuoteStatusOnNoQuote(quoteDetails.Quote.QuotationID);
                    }
                }
                else
                {
                    sbError.Append(quotationID > 0 ? string.Empty : "Check quotation details!!! ")
                        .Append((contactID > 0 ? string.Empty : "Check contact details!!! "))
                        .Append(string.IsNullOrEmpty(responseText) ? "Check response text!!! " : string.Empty);
                    TempData["QuoteOperationMessage"] = sbError.ToString();
                }
                return RedirectToAction("GetAll");
            }
            return RedirectToAction("GetAll");
        }

        /// <summary>
        /// Gets the list of Quote From.
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public JsonResult GetQuoteFrom()
        {
            // Lookup data for the source drop-down, returned as JSON to GET requests.
            List<QuoteFrom> quoteFrom = QuoteBLL.GetQuoteFrom();
            return Json(quoteFrom, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Gets the list of Salesman.
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public JsonResult GetSalesman()
        {
            // Lookup data for the salesman drop-down, returned as JSON to GET requests.
            List<Salesman> salesman = QuoteBLL.GetSalesmanList();
            return Json(salesman, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Reassigns a quote and, only when that succeeds, notifies the new salesman.
        /// </summary>
        [HttpPost]
        public JsonResult ReassignQuote(string quoteId, Guid userId)
        {
            // Any exception, from the reassignment or from the email, is logged and reported as
            // result false, even when the reassignment was already stored.
            try
            {
                var result = QuoteBLL.ReassignQuote(quoteId, userId);

                if (result)
                {
                    SendReassignmentEmailToSalesman(quoteId);
                }
                

                return Json(new { result }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                SystemMessaging.WriteToLog("Error in ReassignQuote() action method of QuoteController.cs => ", ex);
            }
            return Json(new { result = false }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Builds the notification model from the quote's contact and salesman, then renders the
        /// email view to HTML through ToHtml and sends it through SendEmail. The sender is the
        /// MailFrom config value.
        /// </summary>
        private void SendReassignmentEmailToSalesman(string quoteId)
        {
            var model = new SalesmanReassignmentViewModel
            {
                ContactDetail = QuoteBLL.GetContactDetails(quoteId),
                SalesmanDetail = QuoteBLL.GetSalesManDetails(quoteId),
                Url = Request.UrlReferrer?.ToString()
            };

            var viewData = new ViewDataDictionary {Model = model};
            var messageContents = ToHtml("~/Areas/Admin/Views/Quote/SendSalesmanReassignmentEmail.cshtml",viewData);
            const string subject = "A Quote Request Has Been Assigned To You";
            

            SendEmail(messageContents, subject, Utility.GetWebConfigVar("MailFrom"), model.SalesmanDetail.EmailAddress, "");
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Render the view to string.
        /// </summary>
        /// <param name="controllerName">The controller name</param>
        /// <param name="viewName">The view name.</param>
        /// <param name="viewData">The view data.</param>
        /// <returns></returns>
        public static string RenderViewToString(string controllerName, string viewName, Object viewData)
        {
            // Renders a view to a string outside the normal action pipeline, using a new
            // QuoteController and route data carrying only the controller name.
            using (var sw = new StringWriter())
            {
                var routeData = new RouteData();
                routeData.Values.Add("controller", controllerName);

                // When no request is in progress, HttpContext.Current is null, so a minimal
                // HttpContext is built to give the controller context a context to wrap.
                var controllerContext = new ControllerContext(new HttpContextWrapper(System.Web.HttpContext.Current ?? new HttpContext(new HttpRequest(null, "http://google.com", null), new HttpResponse(null))),
                                                               routeData, new QuoteController());

                var razor = new RazorViewEngine();
                // FindView is called with no master page and with caching off. The result's View
                // is used without a check, so a view that is not found fails at Render.
                var viewResult = razor.FindView(controllerContext, viewName, "", false);

                var viewContext = new ViewContext(controllerContext, viewResult.View, new ViewDataDictionary(viewData), new TempDataDictionary(), sw);
                viewResult.View.Render(viewContext, sw);

                return sw.ToString();
            }
        }

        #endregion
    }
}
