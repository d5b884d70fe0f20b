/*
 * Drives the admin handling of "Email Us" requests: listing them by status, cancelling them,
 * showing one with its attachment and sales-person choices, replying by mail, assigning a salesman
 * and turning a request into a quote. Each action creates a BLL.RequestForm, calls a loader on it
 * and then reads the result from fields of that object (lstEmailUsBE, objEmailUsDetails), so the
 * load must run before the field is read. Status values follow the drop-down built in EmailUsList:
 * 1 is Pending, 2 is Sent and 3 is Cancelled. JSON actions return ready-made HTML message
 * fragments, and errors are logged and turned into generic messages.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using System.Net;
using ZENTEVEL.BLL;
using ZENTEVEL.BE;
using ZENTEVEL.Utilities;
using ZENTEVEL.Controllers;

namespace ZENTEVEL.Areas.Admin.Controllers
{
    /// <summary>
    /// Class RequestFormController.
    /// </summary>
    public class RequestFormController : BaseController
    {
        #region Public Methods

        /// <summary>
        /// The primary function to get the email list of the user.
        /// </summary>
        /// <returns></returns>
        public ActionResult EmailUsList()
        {
            // The list is read from objRequestForm even after an exception, so the view gets
            // whatever had been loaded by then.
            BLL.RequestForm objRequestForm = new BLL.RequestForm();
            try
            {
                //Added for setting up the drop down list data
                List<SelectListItem> listItems = new List<SelectListItem>() {
                new SelectListItem(){ Text="Pending", Value = "1",Selected=true},
                new SelectListItem(){ Text="Sent", Value = "2"},
                new SelectListItem(){ Text="Cancelled", Value = "3"}};
                ViewData["statusList"] = listItems;

                // The language comes from the LanguageID config value; Convert.ToInt32 turns a
                // missing value into 0, and non-numeric text throws inside the try.
                objRequestForm.GetEmailUsList(Convert.ToInt32(Utility.GetWebConfigVar("LanguageID")), 1); // By Default Pending Status of Email
            }
            catch (Exception ex)
            {
                SystemMessaging.WriteToLog("Error in EmailUsList() action method of RequestForm Controller page. ", ex);
                TempData["EmailUsMessage"] = "Some system error occured, please contact administrator.";
            }

            return View(objRequestForm.lstEmailUsBE);
        }

        /// <summary>
        /// Gets email list of the user in partial view.
        /// </summary>
        /// <param name="Status">The status.</param>
        /// <returns></returns>
        public ActionResult GetEmailUsList(int Status)
        {
            RequestForm objRequestForm = new RequestForm();
            try
            {
                // Clears the comment text kept in session whenever the list is reloaded for a
                // status.
                SessionValues.EmailUsComments = string.Empty;
                objRequestForm.GetEmailUsList(Convert.ToInt32(Utility.GetWebConfigVar("LanguageID")), Status);
            }
            catch (Exception ex)
            {
                SystemMessaging.WriteToLog("Error in GetEmailUsList() method of RequestForm Controller page. ", ex);
                TempData["EmailUsMessage"] = "Some system error occured, please contact administrator.";
            }
            return PartialView("~/Areas/Admin/Views/RequestForm/_GetEmailUsList.cshtml", objRequestForm.lstEmailUsBE);
        }

        /// <summary>
        /// Deletes or cancels the Email Response.
        /// </summary>
        /// <param name="EmailUsID">The email us ID.</param>
        /// <param name="Status">The status.</param>
        /// <returns></returns>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Delete(int EmailUsID, int Status)
        {
            // Marks a request as cancelled (status 3), then goes back to the list for the status
            // that was being viewed.
            try
            {
                if (ModelState.IsValid)
                {
                    // ID 0 is rejected with 400 Bad Request. A negative ID skips the update but
                    // still redirects.
                    if (EmailUsID == 0)
                    {
                        return new HttpStatusCodeResult(HttpStatusCode.BadRequest);
                    }

                    //Update the status for EmailUsID to cancel
                    if (EmailUsID > 0)
                    {
                        RequestForm forms = new RequestForm();
                        forms.UpdateStatusForEmailUs(3, EmailUsID);
                        TempData["EmailUsMessage"] = "Email Response Cancelled !";
                    }
                    return RedirectToAction("GetEmailUsList", new { Status = Status, link = "admin" });
                }
                else
                {
                    return RedirectToAction("GetEmailUsList", new { Status = Status, link = "admin" });
                }
            }
            catch (Exception ex)
            {
                SystemMessaging.WriteToLog("Error in Delete() method of RequestForm Controller page. ", ex);
                ModelState.AddModelError("", "System Error Occurred. Please contact Administrator.");
                return RedirectToAction("GetEmailUsList", new { Status = Status, link = "admin" });
            }
        }
        /// <summary>
        /// Loads the Email Details.
        /// </summary>
        /// <param name="EmailUsID">The email us ID.</param>
        /// <returns></returns>
        public ActionResult EmailUsDetails(int EmailUsID)
        {
            // Loads a request's details and attachment, then adds the sales people it can be
            // assigned to.
            RequestForm objRequestForm = new RequestForm();
             UtilityBLL objUtility = new UtilityBLL();
            try
            {
                if (EmailUsID > 0)
                {
                    // The ID is set on objEmailUsDetails before each load, so every call sees the
                    // requested ID whatever the previous call left in that object.
                    objRequestForm.objEmailUsDetails.EmailUsID = EmailUsID;
                    objRequestForm.GetEmailUsDetails();

                    ////for getting the attachment for the specific email example image, files etc
                    objRequestForm.objEmailUsDetails.EmailUsID = EmailUsID;
                    objRequestForm.GetEmailUsAttachment();
                    if (objRequestForm.objEmailUsDetails != null)
                    {
                        objRequestForm.objEmailUsDetails.EmailUsID = EmailUsID;
                        // The sales-person list is loaded into the utility object's _users field
                        // and copied onto the details model for the view.
                        objUtility.GetListOfSalesPersonForRequestForm();
                        objRequestForm.objEmailUsDetails.userList = objUtility._users;

                        return View(objRequestForm.objEmailUsDetails);
                    }
                    else
                    {
                        return RedirectToAction("EmailUsList", new { link = "admin" });
                    }
                }
                else
                {
                    return RedirectToAction("EmailUsList", new { link = "admin" });
                }
            }
            catch (Exception ex)
            {
                SystemMessaging.WriteToLog("Error in Edit() method of RequestForm Controller page. ", ex);
                ModelState.AddModelError("", "System Error Occurred. Please contact Administrator.");
                // After an error the view still gets whatever details object exists, with a
                // model-state error added.
                return View(objRequestForm.objEmailUsDetails);
            }
            
        }

        /// <summary>
        /// Sends the reply.
        /// </summary>
        /// <param name="ReplyComment">The reply comment.</param>
        /// <param name="CC">The cc.</param>
        /// <param name="BCC">The BCC.</param>
        /// <param name="EmailUsID">The email us ID.</param>
        /// <param name="Email">The email.</param>
        /// <param name="ContactID">The contact ID.</param>
        /// <param name="Status">The status.</param>
        /// <returns></returns>
        [HttpPost]
        public JsonResult SendReply(string ReplyComment, string CC, string BCC, int EmailUsID, string Email, int ContactID, int Status)
        {
            // Mails a reply to the requester and records the new status only if the mail goes out.
            BLL.RequestForm forms = new BLL.RequestForm();
            string Details = string.Empty;
            string toEmail = string.Empty;
            string Send_Msg = string.Empty;
            try
            {
                // Requires reply text, a positive request ID, a recipient address and a positive
                // contact ID; otherwise only the empty-response message is returned.
                if (!string.IsNullOrEmpty(ReplyComment) && EmailUsID > 0 && !string.IsNullOrEmpty(Email) && ContactID > 0)
                {
                    //The Method is used to getting the path of the email template and adding data and
                    //after all mergin sending the final html string. 
                    string msgBody = forms.LoadEmailTemplateEmailUs(EmailUsID, ContactID, ReplyComment,ref toEmail);
                    string subject = "RE. Your Email for Belvanor";

                    //For saving the attachments....
                    string[] lstAttachments = new string[1];
                    
                    //Send Email Method
                    if (Utility.SendMail(toEmail, Email, CC, BCC, subject, msgBody, true, lstAttachments))
                    {
                        // The cancelled text is the default message; it is replaced by the sent
                        // text only when Status is 2.
                        Send_Msg = "<p class=\"success-text text-center\">Email Response Cancelled !</p>";
                        if (Status == 2)
                        {
                            Send_Msg = "<p class=\"success-text text-center\">Response email Sent to Customer Successfully.</p>";
                        }

                        //Update the status for email
                        //once the email has been successfully sent.
                        forms.UpdateStatusForEmailUs(Status, EmailUsID);
                    }
                    else
                    {
                        Send_Msg = "<p class=\"text-danger text-center\">Response email could not be sent.</p>";
                    }

                }
                else
                {
                    Send_Msg = "<p class=\"text-danger text-center\">Response text could not be empty.</p>";
                }
            }
            catch (Exception ex)
            {
                SystemMessaging.WriteToLog("Error in SendReply() method of RequestForm Controller page. ", ex);
                Send_Msg = "<p class=\"text-danger text-center\">Some system error occured, please contact administrator.</p>";
            }
            return Json(Send_Msg, JsonRequestBehavior.AllowGet);
        }
        /// <summary>
        /// Assigns the sales person.
        /// </summary>
        /// <param name="EmailUsID">The email us ID.</param>
        /// <param name="UserID">The user ID.</param>
        /// <returns></returns>
        [HttpPost]
        public JsonResult AssignSalesPerson(int EmailUsID, string UserID)
        {
            // Assigns a salesman to a request and returns an HTML message as JSON.
            BLL.RequestForm forms = new BLL.RequestForm();
            string Send_Msg = string.Empty;
            try
            {
                if (EmailUsID > 0 && !string.IsNullOrEmpty(UserID))
                {
                    // new Guid throws on a malformed UserID; the catch turns that into the generic
                    // system-error message.
                    forms.UpdateSalesman(EmailUsID, new Guid(UserID));
                    Send_Msg = "<p class=\"success-text text-center\">Email Us Request assigned to SalesPerson Successfully !!</p>";

                }
                else
                {
                    Send_Msg = "<p class=\"text-danger text-center\">Not Assigned to SalesPerson as it is not selected.</p>";
                }
            }
            catch (Exception ex)
            {
                SystemMessaging.WriteToLog("Error in AssignSalesPerson() method of RequestForm Controller page. ", ex);
                Send_Msg = "<p class=\"text-danger text-center\">Some system error occured, please contact administrator.</p>";
            }
            return Json(Send_Msg, JsonRequestBehavior.AllowGet);
        }
        /// <summary>
        /// Converts to quote.
        /// </summary>
        /// <param name="EmailUsID">The email us ID.</param>
        /// <param name="ContactID">The contact ID.</param>
        /// <param name="Email">The email.</param>
        /// <param name="salesmanSelected">string salesmanSelected</param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult ConvertToQuote(int EmailUsID, int ContactID, string Email, string salesmanSelected)
        {
            // Creates a quote from a request and answers with a two-element array: "true" or
            // "false", then a message.
            BLL.RequestForm forms = new BLL.RequestForm();
            string[] strArgument = new string[2];
            int QuotationID = 0;
            try
            {
                if (EmailUsID > 0 && ContactID > 0)
                {
                    if (QuotationID <= 0)
                    {
                        // AddQuoteDetails returns the new quotation ID. The request is flagged as
                        // quoted only when that ID is positive.
                        QuotationID = forms.AddQuoteDetails(ContactID, Email, salesmanSelected);
                        if (QuotationID > 0)
                        {
                            forms.UpdateIsQuotedForEmailBelvanor(EmailUsID);
                        }
                    }
                    strArgument[0] = QuotationID > 0 ? "true" : "false";
                    strArgument[1] = QuotationID > 0 ? "Converted email us entry to quote successful." : "Not converting to Quote.";
                }
                else
                {
                    // A missing request or contact ID gives the same failure pair as a failed
                    // conversion.
                    strArgument[0] = "false";
                    strArgument[1] = "Not converting to Quote.";
                }
            }
            catch (Exception ex)
            {
                SystemMessaging.WriteToLog("Error in ConvertToQuote() method of RequestForm Controller page. ", ex);
                strArgument[0] = "false";
                strArgument[1] = "Some system error occured, please contact administrator.";
            }
            return Json(strArgument, JsonRequestBehavior.AllowGet);
        }

        #endregion
    }
}
