/*
 * Admin actions to add, edit, list and delete home page banner images through
 * HomePageManagementService. An optional uploaded image is stored in a configured folder under the
 * site root. The record and its image information are then saved, and the browser is redirected to
 * the list, with TempData carrying a success message. Unlike the bottom banner save, this save
 * does not check ModelState and always saves the information under HomePageImageID. Errors are
 * logged, and a failed save sets no message.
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
    public class HomePageManagementController : Controller
    {
        #region "HomePageManagement"
        [HttpGet]
        public ActionResult Index()
        {
            HomePageManagement model = new HomePageManagement();
            return View(model);
        }
        [HttpPost]
        public ActionResult Index(HomePageManagement model, HttpPostedFileBase HomePageImage)
        {
            try
            {
                HomePageManagementService objHomePageManagementService = new HomePageManagementService();
                // The image is kept only for a non-empty file whose extension maps to an image/
                // type.
                if (HomePageImage != null && HomePageImage.ContentLength > 0
                    && MimeMapping.GetMimeMapping(System.IO.Path.GetFileName(HomePageImage.FileName)).StartsWith("image/", StringComparison.OrdinalIgnoreCase))
                {
                    // Spaces are removed, so "home page.jpg" becomes "homepage.jpg", which is both
                    // the saved file name and ImageName.
                    string filename = System.IO.Path.GetFileName(HomePageImage.FileName).Replace(" ", "");
                    HomePageImage.SaveAs(Server.MapPath("~/" + Utility.GetWebConfigVar("HomePageBannerImage") + filename));
                    model.ImageName = filename;
                }
                // This holds for any ImageName, so both saves always run. A bound ImageName is
                // kept when no image was posted.
                if ((!string.IsNullOrEmpty(model.ImageName)) || string.IsNullOrEmpty(model.ImageName))
                {

                    objHomePageManagementService.AddupdateHomePageImage(model);
                    // Uses model.HomePageImageID as it stands after the first save, with no check
                    // for zero.
                    objHomePageManagementService.AddupdateHomePageImageInformation(model.HomePageImageID, model);
                    this.TempData["Success"] = "Added/Updated Successfully!";
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged; TempData gets no message.
                SystemMessaging.WriteToLog("Error in Index() method of HomePageManagementController.cs", ex);
            }
            ModelState.Clear();
            return RedirectToAction("GetHomePageManagementList");
        }
        #endregion
        #region "GetHomePageManagementList"
        [HttpGet]
        public ActionResult GetHomePageManagementList()
        {
            HomePageManagementService objHomePageManagementService = new HomePageManagementService();
            // The list is fetched for the default language ID only.
            return View("~/Areas/Admin/Views/HomePageManagement/GetHomePageManagementList.cshtml", objHomePageManagementService.GetHomePageManagementListAdmin(Utility.DefaultLanguateID()));
        }
        #endregion

        #region Edit HomePageManagementDetails
        public ActionResult EditHomePageManagementDetails(int ImageID)
        {
            HomePageManagementService objHomePageManagementService = new HomePageManagementService();
            UtilityBLL objUtilityBLL = new UtilityBLL();
            try
            {
                // An ImageID of zero or less skips the lookup and renders the default view with no
                // model.
                if (ImageID > 0)
                {
                    return View("~/Areas/Admin/Views/HomePageManagement/EditHomePageManagementDetails.cshtml", objHomePageManagementService.EditHomePageManagementList(ImageID));
                }
            }
            catch (Exception ex)
            {
                SystemMessaging.WriteToLog("Error in EditHomePageManagementDetails() method of HomePageManagement Controller page. ", ex);
                ModelState.AddModelError("", "System Error Occurred. Please contact Administrator.");
                return View(new HomePageManagement());
            }
            return View();
        }
        #endregion

        #region "delete HomePageManagement"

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
                        HomePageManagementService objHomePageManagementService = new HomePageManagementService();
                        // Deletion is carried out by the service's status update for this ID.
                        objHomePageManagementService.UpdateStatusForHomePageManagement(ImageID);
                        TempData["DeleteMessage"] = "Record Deleted Successfully !";
                    }
                    
                    return RedirectToAction("GetHomePageManagementList");
                }
                else
                {
                    return RedirectToAction("GetHomePageManagementList");
                }
            }
            catch (Exception ex)
            {
                SystemMessaging.WriteToLog("Error in Delete() method of HomePageManagement Controller page. ", ex);
                ModelState.AddModelError("", "System Error Occurred. Please contact Administrator.");
                return RedirectToAction("GetHomePageManagementList");
            }
        }
        #endregion
    }
}
