/*
 * Shows a customer a quote from a link carrying the contact's email and the public QuoteID, either
 * as a web page or as a PDF rendered by Rotativa. Both actions load the quote, its items and its
 * contact, then answer 404 unless the email matches. Index also sets the quote's lookup flag on
 * the first view.
 */
using ZENTEVEL.BE;
using ZENTEVEL.BLL;
using ZENTEVEL.BE.ViewModel;
using ZENTEVEL.Utilities;
using System;
using System.Web;
using System.Web.Mvc;

namespace ZENTEVEL.Controllers
{
    public class QuoteLookupController : Controller
    {
        [Route("quotelookup/{Email}/{QuoteID}")]
        public ActionResult Index(string Email, string QuoteID)
        {
            QuoteViewModel model = new QuoteViewModel();
            model.Quote = QuoteBLL.GetQuotationDetailsBasedOnQuoteID(QuoteID, ZENTEVEL.Utilities.Utility.DefaultLanguateID());
            model.QuoteItems = QuoteBLL.GetQuoteItems(model.Quote.QuotationID);
            model.ContactDetails = model.Quote.ContactID > 0 ? QuoteBLL.GetCotactDetails(model.Quote.ContactID) : new ContactViewModel();
            // The email works as a check on the link: an empty value or one that differs from the
            // contact's address, ignoring case, gives 404 even when the QuoteID exists.
            if (string.IsNullOrEmpty(Email) || !string.Equals(Email, model.ContactDetails.Email, StringComparison.OrdinalIgnoreCase))
                return HttpNotFound();
            // Both branches load the sales user from the quote's CreatedBy; only a quote not yet
            // viewed has its lookup flag updated first.
            if (model.Quote.IsQuoteViewed)
            {
                model.SalesUserDetails = BLL.User.GetUserDetailsObject(model.Quote.CreatedBy.Value);
            }
            else
            {
                BLL.QuoteBLL.UpdateQuoteLookUpFlag(model.Quote.QuotationID);
                model.SalesUserDetails = BLL.User.GetUserDetailsObject(model.Quote.CreatedBy.Value);
            }
            return View("~/Views/QuoteLookup/Index.cshtml", model);
        }

        public ActionResult ExportPdf(string Email, string QuoteID)
        {
            QuoteViewModel model = new QuoteViewModel();
            model.Quote = QuoteBLL.GetQuotationDetailsBasedOnQuoteID(QuoteID, ZENTEVEL.Utilities.Utility.DefaultLanguateID());
            model.QuoteItems = QuoteBLL.GetQuoteItems(model.Quote.QuotationID);
            model.ContactDetails = model.Quote.ContactID > 0 ? QuoteBLL.GetCotactDetails(model.Quote.ContactID) : new ContactViewModel();
            if (string.IsNullOrEmpty(Email) || !string.Equals(Email, model.ContactDetails.Email, StringComparison.OrdinalIgnoreCase))
                return HttpNotFound();
            model.SalesUserDetails = BLL.User.GetUserDetailsObject(model.Quote.CreatedBy.Value);
            // Renders a separate PDF view from the same model instead of returning HTML.
            return new Rotativa.MVC.ViewAsPdf("~/Views/QuoteLookup/QuoteLookupForPdf.cshtml", model);
        }

    }
}
