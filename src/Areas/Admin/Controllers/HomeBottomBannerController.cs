/*
 * Admin actions to add, edit, list and delete the home page bottom banner. A posted banner may
 * carry an image, which is stored in a configured folder under the site root before the banner and
 * its ML information are saved through HomeBottomBannerService. Saving and deleting both end with
 * a redirect to the list action, with a result message passed in TempData. The list and edit
 * actions render their views by full path. Errors are logged through SystemMessaging.
 */
using ZENTEVEL.BE.Models;
using ZENTEVEL.BLL;
using ZENTEVEL.Utilities;
using System;
using System.Net;
using System.Web;
using System.Web.Mvc;

namespace ZENTEVEL.Areas.Admin.Controllers
{
    public class HomeBottomBannerController : Controller
    {
        #region "Index"
        /// <summary>
        /// Starts the form with an empty banner model.
        /// </summary>
        [HttpGet]
        public ActionResult Index()
        {
            HomeBottomBanner model = new HomeBottomBanner();
            return View(model);
        }
        [HttpPost]
        public ActionResult Index(HomeBottomBanner model, HttpPostedFileBase HomePageImage)
        {
            try
            {
                if (ModelState.IsValid)
                {
                    HomeBottomBannerService objHomeBottomBannerService = new HomeBottomBannerService();
                    // The image is kept only if a non-empty file was posted and its extension maps
                    // to an image/ MIME type. MimeMapping judges the file name, not the file's
                    // content.
                    if (HomePageImage != null && HomePageImage.ContentLength > 0
                        && MimeMapping.GetMimeMapping(System.IO.Path.GetFileName(HomePageImage.FileName)).StartsWith("image/", StringComparison.OrdinalIgnoreCase))
                    {
                        // Spaces are removed, so "my banner.png" is both saved and recorded as
                        // "mybanner.png".
                        string filename = System.IO.Path.GetFileName(HomePageImage.FileName).Replace(" ", "");
                        HomePageImage.SaveAs(Server.MapPath("~/" + Utility.GetWebConfigVar("HomeBottomBannerImage") + filename));
                        model.BackGroundImageName = filename;
                    }
                    // This test holds for both empty and non-empty names, so a valid model is
                    // always saved. When no image was posted, any BackGroundImageName already
                    // bound is kept.
                    if ((!string.IsNullOrEmpty(model.BackGroundImageName)) || string.IsNullOrEmpty(model.BackGroundImageName))
                    {

                        objHomeBottomBannerService.AddupdateHomeBottomBanner(model);
                        // The ML information is saved only when HomeBottomBannerID is nonzero at
                        // this point.
                        if (model.HomeBottomBannerID != 0)
                        {
                            objHomeBottomBannerService.AddUpdateHomeBottomBannerMLInformation(model.HomeBottomBannerID, model);
                        }
                        this.TempData["Success"] = "Added/Updated Successfully!";
                    }
                }
            }
            catch (Exception ex)
            {
                SystemMessaging.WriteToLog("Error in Index() method of HomeBottomBannerController.cs", ex);
                // The error text uses the same TempData key as the success text, so the list page
                // shows whichever message was set last.
                TempData["Success"] = "Some system error occured, please contact administrator.";
            }
            // An invalid post also reaches this clear-and-redirect, landing on the list with no
            // message.
            ModelState.Clear();
            return RedirectToAction("GetHomeBottomBannerManagementList");
        }
        #endregion
        #region "GetHomeBottomBannerManagementList"
        [HttpGet]
        public ActionResult GetHomeBottomBannerManagementList()
        {
            HomeBottomBannerService objHomeBottomBannerService = new HomeBottomBannerService();
            // The list is fetched for the default language ID only.
            return View("~/Areas/Admin/Views/HomeBottomBanner/GetHomeBottomBannerManagementList.cshtml", objHomeBottomBannerService.GetHomeBottomBanerListAdmin(Utility.DefaultLanguateID()));
        }
        #endregion

        #region Edit HomeBottomBanerManagementDetails
        public ActionResult EditHomeBottomBanerManagementDetails(int ImageID)
        {
            HomeBottomBannerService objHomeBottomBannerService = new HomeBottomBannerService();
            UtilityBLL objUtilityBLL = new UtilityBLL();
            try
            {
                // An ImageID of zero or less skips the lookup and renders the default view with no
                // model.
                if (ImageID > 0)
                {
                    return View("~/Areas/Admin/Views/HomeBottomBanner/EditHomeBottomBanerManagementDetails.cshtml", objHomeBottomBannerService.EditHomeBottomBanerList(ImageID));
                }
            }
            catch (Exception ex)
            {
                SystemMessaging.WriteToLog("Error in EditHomeBottomBanerManagementDetails() method of HomeBottomBanner Controller page. ", ex);
                ModelState.AddModelError("", "System Error Occurred. Please contact Administrator.");
                return View(new HomeBottomBanner());
            }
            return View();
        }
        #endregion

        #region "delete HomeBottomBaner"

        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Delete(int ImageID)
        {
            try
            {
                if (ModelState.IsValid)
                {
                    // Zero yields a 400. A negative ID redirects to the list without any message.
                    if (ImageID == 0)
                    {
                        return new HttpStatusCodeResult(HttpStatusCode.BadRequest);
                    }
                    else if (ImageID > 0)
                    {
                        HomeBottomBannerService objHomeBottomBannerService = new HomeBottomBannerService();
                        // Deletion is carried out by the service's status update for this ID.
                        objHomeBottomBannerService.UpdateStatusForHomeBottomBaner(ImageID);
                        TempData["DeleteMessage"] = "Record Deleted Successfully !";
                    }
                    
                    return RedirectToAction("GetHomeBottomBannerManagementList");
                }
                else
                {
                    return RedirectToAction("GetHomeBottomBannerManagementList");
                }               
            }
            catch (Exception ex)
            {
                SystemMessaging.WriteToLog("Error in Delete() method of HomeBottomBanner Controller page. ", ex);
                ModelState.AddModelError("", "System Error Occurred. Please contact Administrator.");
                return RedirectToAction("GetHomeBottomBannerManagementList");
            }
        }
        #endregion
    }
}
