/*
 * Gives controllers a way to render a Razor view to an HTML string and send it as email, plus an
 * inquiry confirmation that chains both. SendInviteConfirmationEmail builds a view model from the
 * contact record, renders the shared confirmation view through ToHtml and passes the HTML to
 * SendEmail with addresses taken from configuration. Each step logs its failures: ToHtml rethrows,
 * but the two email methods swallow errors, so their callers see no exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Web;
using System.Web.Mvc;
using ZENTEVEL.BE.ViewModel;
using ZENTEVEL.BLL;
using ZENTEVEL.Utilities;

namespace ZENTEVEL.Controllers
{
    /// <summary>
    /// This class is used to define base methods
    /// </summary>
    public class BaseController : Controller
    {
        /// <summary>
        /// Used only to name this file in log messages.
        /// </summary>
        private static readonly string _fileName = "BaseController.cs";
        #region Email Settings

        /// <summary>
        /// To the HTML.
        /// </summary>
        /// <param name="viewToRender">The view to render.</param>
        /// <param name="viewData">The view data.</param>
        /// <returns></returns>
        protected virtual string ToHtml(string viewToRender, ViewDataDictionary viewData)
        {
            StringWriter sb = null;
            try
            {
                ControllerContext context = ControllerContext;

                // ViewEngines, to find viewtorender in the current app
                ViewEngineResult viewResult = ViewEngines.Engines.FindView(context, viewToRender, null);

                // Associate ViewContext for output object.
                using (sb = new StringWriter())
                {
                    // The view writes into the StringWriter, and the controller's TempData is
                    // passed along so the view sees the same TempData as the current request.
                    ViewContext viewContext = new ViewContext(context, viewResult.View, viewData, context.Controller.TempData, sb);
                    viewResult.View.Render(viewContext, sb);
                    // The view is released back to its engine once rendering has finished.
                    viewResult.ViewEngine.ReleaseView(context, viewResult.View);
                }
            }
            catch (Exception ex)
            {
                // If FindView found no view, viewResult.View is null and the access above throws;
                // the error is logged and rethrown to the caller.
                SystemMessaging.WriteToLog("Error in ToHtml() action method of " + _fileName, ex);
                throw;
            }

            if (sb == null)
                return string.Empty;
            // The text is read after the using block, since a StringWriter keeps its content after
            // disposal.
            return sb.ToString();
        }

        /// <summary>
        /// Sends the email.
        /// </summary>
        /// <param name="to">To.</param>
        /// <param name="from">From.</param>
        /// <param name="body">The body.</param>
        /// <param name="subject">The subject.</param>
        protected virtual void SendEmail(string body, string subject, string from, string to, 
            string cc = "")
        {
            try
            {
                // MailMessage parses the from and to strings, and To.Single() then requires
                // exactly one recipient, so a to value listing several addresses throws and is
                // logged below. The message object serves only that parsing; Utility.SendMail does
                // the sending, adding a blind copy address from configuration.
                using (var mm = new MailMessage(from, to))
                {
                    mm.Subject = subject;
                    mm.Body = body;
                    mm.IsBodyHtml = true;

                    Utility.SendMail(mm.From.Address, mm.To.Single().Address, cc,
                                             Utility.GetWebConfigVar("EmailBcc1"), mm.Subject,
                                             body, true);
                }
            }
            catch (Exception ex)
            {
                // Send failures are only logged, and callers are not told about them.
                SystemMessaging.WriteToLog("Error in SendEmail() action method of " + _fileName, ex);
            }
        }

        /// <summary>
        /// To send inquiry confirmation email
        /// </summary>
        /// <param name="contactId"></param>
        /// <param name="title"></param>
        protected void SendInviteConfirmationEmail(int contactId, 
            string title,List<ItemDetails> ItemDetails=null)
        {
            try
            {
                var model = GetInviteViewModelData(contactId, title);
                // Item details are attached only when given; otherwise the model keeps what
                // GetInviteViewModelData set.
                if(ItemDetails!=null)
                {
                    model.ItemDetails = ItemDetails;
                }
                var viewData = new ViewDataDictionary();
                viewData.Model = model;
                var body = ToHtml("~/Views/Shared/SendInquiryConfirmation.cshtml", viewData);
                // The title serves as both subject and heading, while sender, recipient and copy
                // come from configuration.
                SendEmail(body, title, Utility.GetWebConfigVar("MailFrom"), Utility.GetWebConfigVar("QuoteEmailTo"), Utility.GetWebConfigVar("QuoteEmailCc"));
            }
            catch (Exception ex)
            {
                SystemMessaging.WriteToLog("Error in SendInviteConfirmationEmail() action method of " + _fileName, ex);
            }
        }

        /// <summary>
        /// To build the inquiry confirmation email data
        /// </summary>
        /// <param name="contactId"></param>
        /// <param name="title"></param>
        /// <returns></returns>
        private static SendInquiryConfirmationViewModel GetInviteViewModelData(int contactId, string title)
        {
            SendInquiryConfirmationViewModel model = null;
            try
            {
                // CreatedOn is the server's current date in the current culture's short date
                // format.
                model = new SendInquiryConfirmationViewModel
                {
                    ContactDetail = QuoteBLL.GetContactInformation(contactId),
                    HeadingTitle = title,
                    CreatedOn = DateTime.Now.ToShortDateString(),
                    Url = Utility.GetWebConfigVar("AdminURL")
                };
            }
            catch (Exception ex)
            {
                // On failure the error is logged and null is returned.
                SystemMessaging.WriteToLog("Error in GetInviteViewModelData() action method of " + _fileName, ex);
            }
            return model;
        }
        #endregion
    }
}
