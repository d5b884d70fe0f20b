/*
 * Handles the request-more-info flow. Items picked on product pages are held in a session list:
 * RequestInfoItem adds them through the request-info service, RemoveItemFromInfo drops one, and
 * both answer with JSON. The GET Index shows that list. The POST Index creates a contact when none
 * is posted, records the request against the session items, clears the list and redirects to the
 * thank-you page, which answers on two routes.
 */
using ZENTEVEL.BE;
using ZENTEVEL.BE.ViewModel;
using ZENTEVEL.BLL;
using ZENTEVEL.BLL.Utilities;
using ZENTEVEL.DAL;
using ZENTEVEL.Utilities;
using System;
using System.Web;
using System.Web.Mvc;

namespace ZENTEVEL.Controllers
{
    public class RequestMoreInfoController : Controller
    {
        [Route("request-more-info")]
        public ActionResult Index()
        {
            RequestInfoViewModel model = new RequestInfoViewModel();
            Util util = new Util();
            model.ItemDetails = SessionValues.GetWebsiteRequestItems();
            return View("Index", model);
        }

        [HttpPost]
        [Route("request-more-info")]
        public ActionResult Index(RequestInfoViewModel model, ItemDetails itemsInQuote)
        {
            #region Variables
            RequestInfoViewModel requestInfoViewModel = new RequestInfoViewModel();
            // Items are reread from session, not taken from the posted form; their APMOBJECTID is
            // what the request is recorded against.
            requestInfoViewModel.ItemDetails = SessionValues.GetWebsiteRequestItems();
            Contact objContactBLL = new Contact();
            RequestInfoServices objRequestInfoBLL = new RequestInfoServices();
            #endregion Variables
            try
            {
                // A ContactID of 0 means no existing contact was posted, so one is created and
                // marked as coming from the web form; a non-zero ID goes straight to recording the
                // request.
                if (model.ContactDetails.ContactID == 0)
                {
                    model.ContactDetails.CreatedFrom = "web";
                    model.ContactDetails.IgnoreFormRequest = false;
                    System.Web.HttpContext.Current.Session["Contact"] = model;
                    model.ContactDetails.CreatedBy = model.ContactDetails.UpdatedBy = SessionValues.LoggedInUserID;
                    objContactBLL.AddUpdateContact(model.ContactDetails);

                    // ErrorNo is read after AddUpdateContact; a non-zero value stops the
                    // submission and shows the form again with a generic error, leaving the
                    // session items in place.
                    if (model.ContactDetails.ErrorNo == 0)
                        objContactBLL.AddUpdateContactFromRequestForm(model.ContactDetails);
                    else
                    {
                        ModelState.AddModelError("", "Some system error occured, please contact administrator.");
                        return View(model);
                    }

                }


                objRequestInfoBLL.InsertRequestInfo(model.ContactDetails, requestInfoViewModel.ItemDetails.APMOBJECTID);

                // Cleared only after the request is stored, so an exception above keeps the
                // visitor's selection.
                SessionValues.ClearWebsiteRequestItems();
                return Redirect("Thanks-Request-More-Info");

            }
            catch (Exception ex)
            {
                // Exceptions are logged, and the form is redisplayed with the posted model.
                SystemMessaging.WriteToLog("Error in ContactUs() action method of ContactUsController.cs", ex);
            }
            return View(model);
        }

        [Route("thank-you")]
        [Route("Thanks-Request-More-Info")]
        public ActionResult Thankyou()
        {
            return View();
        }


        public ActionResult RequestInfoItem(string APMObjectIDs, int CategoryIDs, int SubCategoryIDs, ItemDetails item)
        {
            string NotAvailableItems = string.Empty;
            string AddedItems = string.Empty;
            // The service fills NotAvailableItems and AddedItems through ref, and both go back in
            // the JSON with the status so the page can report each list.
            bool staus = RequestInfoServices.AddSelectedWebsiteItemsForInfo(APMObjectIDs, CategoryIDs, SubCategoryIDs, ref NotAvailableItems, ref AddedItems, item);

            return Json(new { status = staus, AddedItems = AddedItems, NotAvailableItems = NotAvailableItems }, JsonRequestBehavior.AllowGet);
        }
       
        public ActionResult RemoveItemFromInfo(string APMOBJECTID)
        {
            bool staus = SessionValues.RemoveItemFromWebsiteRequest(APMOBJECTID);
            return Json(new { status = staus, AddedItems = string.Empty }, JsonRequestBehavior.AllowGet);
        }

    }
}
