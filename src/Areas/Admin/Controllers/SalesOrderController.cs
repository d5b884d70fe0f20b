/*
 * Admin MVC controller that turns quotes into sales orders and manages them: listing by status,
 * building a draft from a quote, saving, viewing, deleting, editing billing and shipping
 * addresses, and emailing a confirmation. The line items being edited are kept in session through
 * SessionValues. The load and view actions clear that store and refill it from the quote or the
 * saved order, and the item-list and remove-item actions read or change it. Until an order exists,
 * the address actions pass through LoadDetails with the quote and address ids in the route; after
 * that they redirect to ViewSalesOrder. A confirmation renders a Razor view to HTML with
 * RenderViewToString and marks the order processed only once the mail reports success.
 */
using ZENTEVEL.BLL;
using ZENTEVEL.Utilities;
using Rotativa;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using System.Linq.Dynamic;
using ZENTEVEL.BE.ViewModel;
using ZENTEVEL.BE;

namespace ZENTEVEL.Areas.Admin.Controllers
{
    public class SalesOrderController : Controller
    {
        #region [Sales Order/Quotes List]
        /// <summary>
        /// Loads up Get Sales ORder List in viewbag.
        /// </summary>
        /// <returns></returns>
        public ActionResult GetSalesOrderList()
        {
            SalesOrderDetails objSalesOrderDetails = new SalesOrderDetails();
            SalesOrderServices objSalesOrderServices = new SalesOrderServices();
            // Status 1 matches the Pending entry of the drop-down built below, so the first load
            // of the page shows pending orders only.
            objSalesOrderDetails.SalesOrder.Status = 1;// Default for quote status

            // Values 1 and 2 are the status ids passed to GetSalesOrderList, and the POST overload
            // builds the same list so the drop-down is still there when the page is rendered
            // again.
            List<SelectListItem> items = new List<SelectListItem>();
            items.Add(new SelectListItem { Text = "Pending", Value = "1" });
            items.Add(new SelectListItem { Text = "Processed", Value = "2" });
            ViewBag.SalesOrderStatus = items.ToList();

            // The list is limited to the logged-in user, whose id is passed as a string.
            var loggedInUserID = SessionValues.LoggedInUserID.ToString();
            return View("GetSalesOrderList", objSalesOrderServices.GetSalesOrderList(objSalesOrderDetails.SalesOrder.Status, loggedInUserID));
        }

        /// <summary>
        /// Method to filter list on the basis of Status(Pending or processed)
        /// </summary>
        /// <param name="SalesOrderStatusID"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult GetSalesOrderList(int SalesOrderStatusID)
        {
            // Works like the GET action, but filters by the status posted from the drop-down
            // instead of the default 1; any other integer goes straight through to the service.
            SalesOrderDetails objSalesOrderDetails = new SalesOrderDetails();
            SalesOrderServices objSalesOrderServices = new SalesOrderServices();
            List<SelectListItem> items = new List<SelectListItem>();
            items.Add(new SelectListItem { Text = "Pending", Value = "1" });
            items.Add(new SelectListItem { Text = "Processed", Value = "2" });
            ViewBag.SalesOrderStatus = items.ToList();

            var loggedInUserID = SessionValues.LoggedInUserID.ToString();
            return View("GetSalesOrderList", objSalesOrderServices.GetSalesOrderList(SalesOrderStatusID, loggedInUserID));
        }
        #endregion

        #region [Sales Order Details]
        /// <summary>
        /// Action method to get/load sales order details from Quote
        /// </summary>
        /// <param name="QuotationID"></param>
        /// <returns></returns>
        public ActionResult LoadSalesOrderDetails(int QuotationID)
        {
            SalesOrderDetails objSalesOrderDetails = new SalesOrderDetails();
            SalesOrderServices objSalesOrderServices = new SalesOrderServices();
            // The quote is read in the default language and its id and contact seed the new order;
            // a contact id of 0 or less gives an empty ContactViewModel instead of a lookup.
            Quote objQuote = BLL.QuoteBLL.GetQuotationDetails(QuotationID, Utility.DefaultLanguateID());
            objSalesOrderDetails.QuotationID = objQuote.QuotationID;
            objSalesOrderDetails.ContactID = objQuote.ContactID;
            objSalesOrderDetails.ContactDetails = (objSalesOrderDetails.ContactID > 0) ? BLL.QuoteBLL.GetCotactDetails(objSalesOrderDetails.ContactID) : new ContactViewModel();

            // Clearing first drops items left in session by an earlier order or quote, so that the
            // item-list and remove-item actions then work on this quote's items only.
            SessionValues.ClearAdminSalesOrder();
            SessionValues.SetAdminSalesOrderItems(BLL.QuoteBLL.GetQuoteItems(QuotationID));
            objSalesOrderDetails.SalesOrderItems = SessionValues.GetAdminSalesOrderItems();
            return View("LoadSalesOrderDetails", objSalesOrderDetails);
        }

        /// <summary>
        ///  Action method to get quote items
        /// </summary>
        /// <returns></returns>
        public ActionResult GetSalesOrderQuoteItemList()
        {
            // Renders the item partial from the session copy, so it shows removals made through
            // RemoveItemFromSalesOrder since the page was loaded.
            SalesOrderDetails objSalesOrderDetails = new SalesOrderDetails();
            objSalesOrderDetails.SalesOrderItems = SessionValues.GetAdminSalesOrderItems();
            return View("_SalesOrderItems", objSalesOrderDetails);
        }

        /// <summary>
        /// Action methon to save sales order details
        /// </summary>
        /// <returns></returns>
        public ActionResult SaveSalesOrderDeatils()
        {
            return View();
        }

        /// <summary>
        /// Action methon to save sales order details
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPost]
        [ValidateInput(false)]
        public ActionResult SaveSalesOrderDeatils(SalesOrderDetails model)
        {
            SalesOrderServices objSalesOrderServices = new SalesOrderServices();

            // For an existing order, the quote id is taken from the stored order data, which keeps
            // the saved order tied to its quote.
            if (model.SalesOrder.SalesOrderID > 0)
            {
                model.QuotationID = model.SalesOrder.QuotationID;
            }

            // The creator is set from the session on every save, updates included.
            string loggedInUserID = SessionValues.LoggedInUserID.ToString();
            model.CreatedBy = loggedInUserID;
            // The order header is saved first, then its items, then the address rows are linked to
            // it; the address updates and the redirect read SalesOrderID from the model as it
            // stands after these calls.
            objSalesOrderServices.AddUpdateSalesOrder(model);
            objSalesOrderServices.InsertUpdateSalesOrderItem(model);

            objSalesOrderServices.UpdateSalesOrderIDInSalesOrderBillingAddress(model.SalesOrder.SalesOrderID, model.SalesOrderBillingAddress.SOBillingAddressID);
            objSalesOrderServices.UpdateSalesOrderIDInSalesOrderShippingAddress(model.SalesOrder.SalesOrderID, model.SalesOrderShippingAddress.SOShippingAddressID);

            // TempData survives the redirect, so the order page can show this message once.
            TempData["Success"] = "Sales Order Created / Updated !!";
            var salesOrderID = model.SalesOrder.SalesOrderID;
            return RedirectToAction("ViewSalesOrder", new { SalesOrderID = salesOrderID });
        }

        /// <summary>
        /// Get view saved sales order
        /// </summary>
        /// <param name="SalesOrderID"></param>
        /// <returns></returns>
        [HttpGet]
        public ActionResult ViewSalesOrder(int SalesOrderID)
        {
            SalesOrderServices objSalesOrderServices = new SalesOrderServices();
            SalesOrderDetails objSalesOrderDetails = new SalesOrderDetails();
            // The header and both addresses are read straight from the stored order by its id.
            objSalesOrderDetails.SalesOrder = objSalesOrderServices.GetSalesOrderDetails(SalesOrderID);
            objSalesOrderDetails.SalesOrderBillingAddress = objSalesOrderServices.GetSalesOrderBillingAddress(SalesOrderID);
            objSalesOrderDetails.SalesOrderShippingAddress = objSalesOrderServices.GetSalesOrderShippingAddress(SalesOrderID);

            // The session item store is reset to the saved order's items, so edits on this page
            // start from what is stored and not from a quote.
            SessionValues.ClearAdminSalesOrder();
            SessionValues.SetAdminSalesOrderItems(BLL.SalesOrderServices.GetSalesOrderItemsBySalesOrderID(SalesOrderID));
            objSalesOrderDetails.SalesOrderItems = SessionValues.GetAdminSalesOrderItems();
            objSalesOrderDetails.ContactDetails = (objSalesOrderDetails.SalesOrder.ContactID > 0) ? BLL.QuoteBLL.GetCotactDetails(objSalesOrderDetails.SalesOrder.ContactID) : new ContactViewModel();

            // A full view path is used because the view's name differs from this action's name.
            return View("~/Areas/Admin/Views/SalesOrder/EditSalesOrderDetails.cshtml", objSalesOrderDetails);
        }

        #region [Delete Sales Order]
        /// <summary>
        /// Action method to Delete Sales Order
        /// </summary>
        /// <param name="SalesOrderID"></param>
        /// <returns></returns>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult DeleteSalesOrder(int SalesOrderID)
        {
            // Ids of 0 or less only set an error message; both outcomes redirect to the list,
            // which reloads with the default Pending status.
            if (SalesOrderID > 0)
            {
                SalesOrderServices objSalesOrderServices = new SalesOrderServices();
                SalesOrderDetails objSalesOrderDetails = new SalesOrderDetails();
                // A new SalesOrderDetails is used only to carry the logged-in user id as DeletedBy
                // into the update call.
                objSalesOrderDetails.SalesOrder.DeletedBy = SessionValues.LoggedInUserID;
                objSalesOrderServices.UpdateIsDeletedOfSalesOrder(SalesOrderID, objSalesOrderDetails.SalesOrder.DeletedBy);
                TempData["DeleteMessage"] = "Record Deleted Successfully !";
            }
            else
            {
                TempData["ErrorMessage"] = "Something went wrong please contact administrator !";
            }
            return RedirectToAction("GetSalesOrderList");
        }
        #endregion

        #region [GET ITEM DETAILS]
        /// <summary>
        ///  Action method to remove an item from the sales order
        /// </summary>
        /// <param name="itemID"></param>
        /// <returns></returns>
        public ActionResult RemoveItemFromSalesOrder(string itemID)
        {
            // Works on the session item store; the itemID in the reply is always an empty string,
            // whatever item was removed.
            bool isSuccess = SessionValues.RemoveItemFromAdminSalesOrder(itemID);
            return Json(new { isSuccess, itemID = string.Empty }, JsonRequestBehavior.AllowGet);
        }
        /// <summary>
        /// Action method to get items along with price/qty
        /// </summary>
        /// <param name="APMObjectIDs"></param>
        /// <returns></returns>
        public ActionResult AddItemToSalesOrder(string APMObjectIDs)
        {
            // Both ref outputs start empty and are filled by AddSelectedItems, then sent back to
            // the client unchanged along with the success flag.
            string APMObjectIDsAfterProcess = string.Empty;
            string availableAPMObjectIDs = string.Empty;
            bool isSuccess = SalesOrderServices.AddSelectedItems(APMObjectIDs, ref APMObjectIDsAfterProcess, ref availableAPMObjectIDs);
            return Json(new { isSuccess, APMObjectIDsAfterProcess, availableAPMObjectIDs }, JsonRequestBehavior.AllowGet);
        }
        #endregion

        #region [order confirmation]
        /// <summary>
        /// SEND ORDER CONFIRMATION
        /// </summary>
        /// <param name="SalesOrderID"></param>
        /// <param name="QuotationID"></param>
        /// <returns></returns>
        public ActionResult SendOrderConfirmation(int SalesOrderID, int QuotationID)
        {
            SalesOrderDetails objSalesOrderDetails = new SalesOrderDetails();
            SalesOrderServices objSalesOrderServices = new SalesOrderServices();
            bool sent = false;
            try
            {
                // Items are read from the database here, not from session, so the mail shows the
                // saved order even if the session items were edited since.
                objSalesOrderDetails.SalesOrder = objSalesOrderServices.GetSalesOrderDetails(SalesOrderID);
                objSalesOrderDetails.SalesOrderBillingAddress = objSalesOrderServices.GetSalesOrderBillingAddress(SalesOrderID);
                objSalesOrderDetails.SalesOrderShippingAddress = objSalesOrderServices.GetSalesOrderShippingAddress(SalesOrderID);
                objSalesOrderDetails.SalesOrderItems = BLL.SalesOrderServices.GetSalesOrderItemsBySalesOrderID(SalesOrderID);
                objSalesOrderDetails.ContactDetails = (objSalesOrderDetails.SalesOrder.ContactID > 0) ? BLL.QuoteBLL.GetCotactDetails(objSalesOrderDetails.SalesOrder.ContactID) : new ContactViewModel();

                // The mail body is the HTML of the confirmation view rendered with the full order
                // model.
                string mailBody = RenderViewToString("SalesOrder", "~/Areas/Admin/Views/SalesOrder/SendOrderConfirmation.cshtml", objSalesOrderDetails);
                // The MailMessage only holds the subject and body; the send itself goes through
                // Utility.SendMail, with the sender and two bcc addresses taken from config and
                // the billing address email as recipient.
                using (MailMessage mailMessage = new MailMessage(Utility.GetWebConfigVar("MailFrom"), objSalesOrderDetails.SalesOrderBillingAddress.Email))
                {
                    mailMessage.Subject = "ZENTEVEL Food Equipment Group. - Sales Order Confirmation";
                    mailMessage.Body = mailBody;
                    mailMessage.IsBodyHtml = true;

                    sent = Utility.SendMail(
                        Utility.GetWebConfigVar("MailFrom"),
                        objSalesOrderDetails.SalesOrderBillingAddress.Email,
                        Utility.GetWebConfigVar("EmailBcc1"),
                        Utility.GetWebConfigVar("EmailBcc2"),
                        mailMessage.Subject, mailBody, true);

                }
            }
            catch (Exception ex)
            {
                // A failure while loading, rendering or sending is logged and leaves sent false.
                SystemMessaging.WriteToLog("Error in SalesOrderController() method of SendOrderConfirmation.cs", ex);
            }
            // On failure the order and quote stay unchanged and the user returns to the order
            // page; the failure notice is also stored under the Success key.
            if (!sent)
            {
                TempData["Success"] = "Email Confirmation could not be sent, please contact administrator.";
                return RedirectToAction("ViewSalesOrder", new { SalesOrderID = SalesOrderID });
            }

            TempData["Success"] = "Email Confirmation sent !!";
            // The status update runs only after a successful send, so an order whose mail failed
            // keeps its status.
            objSalesOrderServices.UpdateStatusOfSalesOrder(SalesOrderID);// PROCESS SALES ORDER
            // A quote id of 0 or less means there is no quote to update.
            if (QuotationID > 0)
            {
                objSalesOrderServices.UpdateCRMStatusInQuote(QuotationID);// UPDATE QUOTE STATUS TO ORDERCONFIRMED(MERGE)
            }

            return RedirectToAction("ViewSalesOrder", new { SalesOrderID = SalesOrderID });
        }

        /// <summary>
        /// Renders a Razor view to a string outside the normal action result. The route data
        /// carries the controller name so the view engine searches that controller's folders, and
        /// when there is no current HTTP context a placeholder context is built. FindView is called
        /// with no master page and with caching off; if the view is not found, View is null and
        /// Render throws.
        /// </summary>
        public static string RenderViewToString(string controllerName, string viewName, object viewData)
        {
            using (var sw = new StringWriter())
            {
                var routeData = new RouteData();
                routeData.Values.Add("controller", controllerName);
                var controllerContext = new ControllerContext(new HttpContextWrapper(System.Web.HttpContext.Current ?? new HttpContext(new HttpRequest(null, "http://google.com", null), new HttpResponse(null))), routeData, new SalesOrderController());
                var razorViewEngine = new RazorViewEngine();
                var razorViewResult = razorViewEngine.FindView(controllerContext, viewName, "", false);
                // The object passed in becomes the view's model through the ViewDataDictionary,
                // and TempData starts empty.
                var viewContext = new ViewContext(controllerContext, razorViewResult.View, new ViewDataDictionary(viewData), new TempDataDictionary(), sw);
                razorViewResult.View.Render(viewContext, sw);
                return sw.ToString();
            }
        }
        #endregion
        #endregion

        #region [address:billing/shipping]
        /// <summary>
        /// Action method to add records in sales order billing address table
        /// </summary>
        /// <param name="QuotationID"></param>
        /// <returns></returns>
        public ActionResult InsertBillingAddress(int QuotationID)
        {
            SalesOrderDetails objSalesOrderDetails = new SalesOrderDetails();
            SalesOrderServices objSalesOrderServices = new SalesOrderServices();
            // Builds the same quote and contact data as LoadSalesOrderDetails and passes it to
            // InsertBillingAddress; the redirect then reads both address ids from the model after
            // the insert, so that LoadDetails can reload them.
            Quote objQuote = BLL.QuoteBLL.GetQuotationDetails(QuotationID, Utility.DefaultLanguateID());
            objSalesOrderDetails.QuotationID = objQuote.QuotationID;
            objSalesOrderDetails.ContactID = objQuote.ContactID;
            objSalesOrderDetails.ContactDetails = (objSalesOrderDetails.ContactID > 0) ? BLL.QuoteBLL.GetCotactDetails(objSalesOrderDetails.ContactID) : new ContactViewModel();

            objSalesOrderServices.InsertBillingAddress(objSalesOrderDetails);
            return RedirectToAction("LoadDetails", new { QuotationID = objSalesOrderDetails.QuotationID, SOBillingAddressID = objSalesOrderDetails.SalesOrderBillingAddress.SOBillingAddressID, SOShippingAddressID = objSalesOrderDetails.SalesOrderShippingAddress.SOShippingAddressID });
        }

        /// <summary>
        /// Action method to add records in sales order shipping address table
        /// </summary>
        /// <param name="SOBillingAddressID"></param>
        /// <param name="QuotationID"></param>
        /// <returns></returns>
        public ActionResult InsertShippingAddress(int SOBillingAddressID, int QuotationID)
        {
            SalesOrderDetails objSalesOrderDetails = new SalesOrderDetails();
            SalesOrderServices objSalesOrderServices = new SalesOrderServices();
            // The new shipping address is built from the stored billing address; the quote id is
            // only passed on to LoadDetails.
            objSalesOrderDetails.SalesOrderBillingAddress = objSalesOrderServices.GetSalesOrderBillingAddressBySOBillingAddressID(SOBillingAddressID);
            objSalesOrderServices.InsertShippingAddress(objSalesOrderDetails);
            return RedirectToAction("LoadDetails", new { QuotationID = QuotationID, SOBillingAddressID = objSalesOrderDetails.SalesOrderBillingAddress.SOBillingAddressID, SOShippingAddressID = objSalesOrderDetails.SalesOrderShippingAddress.SOShippingAddressID });
        }

        /// <summary>
        /// Rebuilds the draft order page from a quote plus any address rows already created. An
        /// address id of 0 or less skips that lookup and keeps the address object the new
        /// SalesOrderDetails holds. The session items are reset to the quote's items on every call,
        /// so items removed earlier in the draft come back after each address step.
        /// </summary>
        public ActionResult LoadDetails(int QuotationID, int SOBillingAddressID, int SOShippingAddressID)
        {
            SalesOrderDetails objSalesOrderDetails = new SalesOrderDetails();
            SalesOrderServices objSalesOrderServices = new SalesOrderServices();
            Quote objQuote = BLL.QuoteBLL.GetQuotationDetails(QuotationID, Utility.DefaultLanguateID());
            objSalesOrderDetails.QuotationID = objQuote.QuotationID;
            objSalesOrderDetails.ContactID = objQuote.ContactID;
            objSalesOrderDetails.ContactDetails = (objSalesOrderDetails.ContactID > 0) ? BLL.QuoteBLL.GetCotactDetails(objSalesOrderDetails.ContactID) : new ContactViewModel();

            ////If billing address is available
            if (SOBillingAddressID > 0)
            {
                objSalesOrderDetails.SalesOrderBillingAddress = objSalesOrderServices.GetSalesOrderBillingAddressBySOBillingAddressID(SOBillingAddressID);
            }

            // If shipping address is available
            if (SOShippingAddressID > 0)
            {
                objSalesOrderDetails.SalesOrderShippingAddress = objSalesOrderServices.GetSalesOrderShippingAddressBySalesOrderShippingAddressID(SOShippingAddressID);
            }

            SessionValues.ClearAdminSalesOrder();
            SessionValues.SetAdminSalesOrderItems(BLL.QuoteBLL.GetQuoteItems(QuotationID));
            objSalesOrderDetails.SalesOrderItems = SessionValues.GetAdminSalesOrderItems();
            return View("LoadSalesOrderDetails", objSalesOrderDetails);

        }

        /// <summary>
        /// Saves the posted billing address, then picks the next page by whether an order exists: a
        /// positive SalesOrderID goes to ViewSalesOrder, otherwise LoadDetails with the quote id
        /// and both address ids from the posted model.
        /// </summary>
        [HttpPost]
        public ActionResult AddUpdateSalesOrderBillingAddress(SalesOrderDetails model)
        {
            SalesOrderDetails objSalesOrderDetails = new SalesOrderDetails();
            SalesOrderServices objSalesOrderServices = new SalesOrderServices();
            objSalesOrderServices.AddUpdateSalesOrderBillingAddress(model);
            int QuotationID = 0;
            // When record for SOID is already present than redirect to view sales order details else redirect to Load details
            if (model.SalesOrder.SalesOrderID > 0)
            {
                QuotationID = model.SalesOrder.QuotationID;
                return RedirectToAction("ViewSalesOrder", new { SalesOrderID = model.SalesOrder.SalesOrderID });
            }
            else
            {
                QuotationID = model.QuotationID;
                return RedirectToAction("LoadDetails", new { QuotationID = QuotationID, SOBillingAddressID = model.SalesOrderBillingAddress.SOBillingAddressID, SOShippingAddressID = model.SalesOrderShippingAddress.SOShippingAddressID }); 
            }
        }

        /// <summary>
        /// Follows the same flow as the billing action, for the shipping address.
        /// </summary>
        [HttpPost]
        public ActionResult AddUpdateSalesOrderShippingAddress(SalesOrderDetails model)
        {
            SalesOrderDetails objSalesOrderDetails = new SalesOrderDetails();
            SalesOrderServices objSalesOrderServices = new SalesOrderServices();
            objSalesOrderServices.AddUpdateSalesOrderShippingAddress(model);

            int QuotationID = 0;
            // When record for SOID is already present than redirect to view sales order details else redirect to Load details
            if (model.SalesOrder.SalesOrderID > 0)
            {
                QuotationID = model.SalesOrder.QuotationID;
                return RedirectToAction("ViewSalesOrder", new { SalesOrderID = model.SalesOrder.SalesOrderID });
            }
            else
            {
                QuotationID = model.QuotationID;
                return RedirectToAction("LoadDetails", new { QuotationID = QuotationID, SOBillingAddressID = model.SalesOrderBillingAddress.SOBillingAddressID, SOShippingAddressID = model.SalesOrderShippingAddress.SOShippingAddressID }); 
            }
        }
        #endregion
    }
}
