/*
 * Runs the website quote cart. AddItemToQuote and RemoveItemFromQuoteSystem change a session list
 * of items, which the pop-down and the request-a-quote page display. Posting the request-a-quote
 * form creates or updates the contact and builds a website quote with a new QuoteID, a close
 * estimate one month ahead, a customer link and a cover letter. It turns the session items into
 * quote lines, saves the quote, emails a confirmation listing the items, clears the list and
 * redirects to the thank-you page. On an exception the form is redisplayed with its country and
 * state lists reloaded.
 */
using ZENTEVEL.BE;
using ZENTEVEL.BE.ViewModel;
using ZENTEVEL.BLL;
using ZENTEVEL.BLL.Utilities;
using ZENTEVEL.DAL;
using ZENTEVEL.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.UI.WebControls;
using Utilities;

namespace ZENTEVEL.Controllers
{
    public class RequestQuoteController : BaseController
    {
        //
        // GET: /RequestQuote/

        public ActionResult Index()
        {
            return View();
        }

        [HttpGet]
        public ActionResult AddItemToQuote()
        {

            return View();
        }

        [HttpPost]
        public ActionResult AddItemToQuote(string APMObjectIDs, int CategoryIDs, int SubCategoryIDs)
        {
            string NotAvailableItems = string.Empty;
            string AddedItems = string.Empty;
            // QuoteBLL fills the added and unavailable item lists through ref; the JSON returns
            // both with the status.
            bool staus = QuoteBLL.AddSelectedWebsiteItems(APMObjectIDs, CategoryIDs, SubCategoryIDs, ref NotAvailableItems, ref AddedItems);

            return Json(new { status = staus, AddedItems = AddedItems, NotAvailableItems = NotAvailableItems }, JsonRequestBehavior.AllowGet);
        }

        public ActionResult RemoveItemFromQuoteSystem(string APMOBJECTID)
        {
            bool staus = SessionValues.RemoveItemFromWebsiteQuote(APMOBJECTID);
            return Json(new { status = staus, AddedItems = string.Empty }, JsonRequestBehavior.AllowGet);
        }

        [Route("request-a-quote")]
        public ActionResult WebSiteQuoteDetail()
        {
            RquestQuoteViewModel model = new RquestQuoteViewModel();
            Util util = new Util();
            // Country and state lists feed the contact form; the POST action reloads them the same
            // way when it redisplays the form.
            model.ContactDetails._countries = util.Countries;
            model.ContactDetails._states = util.StatesByCountry;
            model.ItemDetails = SessionValues.GetWebsiteQuoteItems();

            return View("WebSiteQuoteDetail", model);
        }

        public ActionResult CartPopDown()
        {
            RquestQuoteViewModel model = new RquestQuoteViewModel();
            model.ItemDetails = SessionValues.GetWebsiteQuoteItems();
            return PartialView("_CartPopDown", model);
        }

        [Route("request-a-quote"), HttpPost]
        public ActionResult WebSiteQuoteDetail(RquestQuoteViewModel model)
        {
            Contact objContactBLL = new Contact();
            QuoteBLL objQuoteBLL = new QuoteBLL();
            QuoteViewModel objquote = new QuoteViewModel();
            objquote.Quote = model.Quote;
            try
            {
                // A ContactID of 0 means a new visitor, so a contact is created from the form and,
                // when ErrorNo is 0, its new ContactID becomes the quote's contact.
                if (model.Quote.ContactID == 0)
                {
                    model.ContactDetails.CreatedFrom = "web";
                    model.ContactDetails.IgnoreFormRequest = false;
                    System.Web.HttpContext.Current.Session["Contact"] = model;
                    model.ContactDetails.CreatedBy = model.ContactDetails.UpdatedBy = SessionValues.LoggedInUserID;
                    objContactBLL.AddUpdateContact(model.ContactDetails);

                    if (model.ContactDetails.ErrorNo == 0)
                    {
                        objContactBLL.AddUpdateContactFromRequestForm(model.ContactDetails);
                        objquote.Quote.ContactID = model.ContactDetails.ContactID;

                    }

                }
                else
                {
                    // An existing contact is updated with the posted details; the quote's
                    // ContactID and AccountID are copied onto it so the update targets that
                    // record.
                    objquote.Quote.ContactID = model.Quote.ContactID;

                    model.ContactDetails.ContactID = objquote.Quote.ContactID;
                    model.ContactDetails.AccountID = objquote.Quote.AccountID;
                    objContactBLL.AddUpdateContact(model.ContactDetails);
                    if (model.ContactDetails.ErrorNo == 0)
                    {
                        objContactBLL.AddUpdateContactFromRequestForm(model.ContactDetails);
                        objquote.Quote.ContactID = model.ContactDetails.ContactID;
                    }
                }

                UtilityBLL objUtilityBLL = new UtilityBLL();


                // QuoteID is the public identifier that later appears in the customer link and in
                // the quotelookup route.
                model.Quote.QuoteID = QuoteBLL.GenerateQuoteID();
                DateTime estimateDate = DateTime.Now;
                // AddMonths clamps to the last day of the target month, so a request on the 31st
                // of a month followed by a 30-day month gets the 30th.
                estimateDate = estimateDate.AddMonths(1);
                objquote.Quote.EstimateCloseDate = estimateDate;
                objquote.Quote.QuoteFrom = (int)eQuoteForm.WEBSITE; //indicate this quote from Website {Quote from 1:=Mastersys,2:=Website}
                objquote.Quote.CustomerComments = model.ContactDetails.Comments;

                // The configured Guid becomes the quote's creator, and QuoteLookupController loads
                // this user as the sales contact; a setting that is not a valid Guid makes the
                // constructor throw, which the catch below turns into a redisplayed form.
                objquote.Quote.CreatedBy = new Guid(Utility.GetWebConfigVar("CreatedBy"));
                objquote.Quote.UpdatedBy = SessionValues.LoggedInUserID;
                objquote.Quote.LanguageID = Utility.DefaultLanguateID();
                // The link is built from the contact's email and the QuoteID, the two values that
                // QuoteLookupController checks before showing the quote.
                objquote.Quote.CustomerLink = QuoteBLL.GetCustomerQuoteLink(model.ContactDetails.Email, objquote.Quote.QuoteID);
                objquote.Quote.CoverLetter = Utility.GetTemplateText(Utility.GetWebConfigVar("QuoteCoverLetter"));
               objquote.QuoteItems = GetQuoteItems();
               
                QuoteBLL.InsertUpdateQuote(objquote, Utility.DefaultLanguateID());

                List<ItemDetails> lst = new List<ItemDetails>();

                // The email receives the session items as a plain list; the null check covers a
                // session that never held quote items.
                if (SessionValues.WebsiteQuoteItems != null)
                {
                    foreach (KeyValuePair<string, ItemDetails> item in SessionValues.WebsiteQuoteItems)
                    {
                        lst.Add(item.Value);
                    }
                }

                SendInviteConfirmationEmail(objquote.Quote.ContactID,"Request a Quote: Website Request Alert",lst);

                // Cleared only after the quote is saved and the email sent, so an exception above
                // keeps the cart for another attempt.
                SessionValues.ClearWebsiteQuoteItems();
                return Redirect("Thank-You-For-Your-Quote-Request");

            }
            catch (Exception ex)
            {
                SystemMessaging.WriteToLog("Error in ContactUs() action method of ContactUsController.cs", ex);
            }
            Util util = new Util();
            model.ContactDetails._countries = util.Countries;
            model.ContactDetails._states = util.StatesByCountry;
            return View(model);
        }

        /// <summary>
        /// Maps each session cart item to a quote line, taking the ID from APMOBJECTID and the
        /// description from APMOBJECTDESCRIPTION.
        /// </summary>
        private static List<QuoteItem> GetQuoteItems()
        {
            List<ItemDetails> lstitems = SessionValues.GetWebsiteQuoteItems();
            List<QuoteItem> lstQuoteitems = new List<QuoteItem>();

            foreach (ItemDetails item in lstitems)
            {
                // GetValueOrDefault turns a missing asking price into 0, so such an item is still
                // quoted, at zero, rather than skipped.
                QuoteItem quoteItem = new QuoteItem { ItemID = item.APMOBJECTID, QuotePrice = item.NFAARONASKINGPRICE.GetValueOrDefault(), ItemDesc = item.APMOBJECTDESCRIPTION };
                lstQuoteitems.Add(quoteItem);
            }
            return lstQuoteitems;
        }
      
        [Route("Thank-You-For-Your-Quote-Request")]
        public ActionResult Thankyou()
        {
            return View();
        }
    }
}
