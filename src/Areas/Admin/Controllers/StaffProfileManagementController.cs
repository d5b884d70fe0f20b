/*
 * Runs the admin pages for staff profiles and the staff page text, sending each request to one
 * StaffProfileServices instance held in a field. Saving a profile or the page information
 * redirects to Index, which reloads the page information, and the outcome message goes through
 * TempData. Delete and sort-order actions reply with JSON. Uploaded staff images are stored on
 * disk under a folder named in the web config, and only the file name is kept on the profile.
 */
using ZENTEVEL.BE.Models;
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using ZENTEVEL.Utilities;
using ZENTEVEL.BLL;
using ZENTEVEL.BE.ViewModel;

namespace ZENTEVEL.Areas.Admin.Controllers
{
    public class StaffProfileManagementController : Controller
    {

        /// <summary>
        /// Created along with the controller and used by every action.
        /// </summary>
        private ZENTEVEL.BLL.StaffProfileServices objStaffProfileServices = new ZENTEVEL.BLL.StaffProfileServices();

        #region BatchList
        public ActionResult Index()
        {
            // Index's model is the page information, not the staff list; the list is loaded
            // separately through GetStaffProfileList.
            return View(objStaffProfileServices.GetStaffProfilePageInformation());
        }
        #endregion
        #region StaffProfileManagement

        public ActionResult GetStaffProfileList()
        {
            return PartialView("_GetStaffProfileList", objStaffProfileServices.GetStaffProfileList());
        }

        /// <summary>
        /// To Call the add View page
        /// </summary>
        /// <returns></returns>
        public ActionResult AddStaffProfile()
        {
            return View();
        }

        /// <summary>         
        /// To add update staff profile details/information
        /// </summary>
        /// <param name="model"></param>
        /// <param name="StaffImage"></param>
        /// <returns></returns>         
        [HttpPost]
        [ValidateAntiForgeryToken]
        [ValidateInput(false)]
        public ActionResult AddUpdateStaffProfile(StaffProfile model, HttpPostedFileBase StaffImage)
        {
            try
            {
                // A file is kept only if it has content and its name maps to an image/ MIME type;
                // the mapping comes from the file extension, not from the bytes. Otherwise
                // model.Image keeps the posted value.
                if (StaffImage != null && StaffImage.ContentLength > 0
                    && MimeMapping.GetMimeMapping(System.IO.Path.GetFileName(StaffImage.FileName)).StartsWith("image/", StringComparison.OrdinalIgnoreCase))
                {
                    // Path.GetFileName drops any client folder path. The config folder is joined
                    // straight to the name, so the setting needs its own trailing slash, and two
                    // uploads with the same name map to one path.
                    string fileName = System.IO.Path.GetFileName(StaffImage.FileName);
                    StaffImage.SaveAs(Server.MapPath("~/" + Utilities.Utility.GetWebConfigVar("StaffImage") + fileName));
                    model.Image = fileName;
                }
                if (!string.IsNullOrEmpty(model.Image) || string.IsNullOrEmpty(model.Image))
                {
                    objStaffProfileServices.AddUpdateStaffInformation(model);
                    TempData["Success"] = "Added/Updated Successfully!";
                }
            }
            catch (Exception ex)
            {
                // Errors are logged, and the user is redirected to Index with an error message.
                SystemMessaging.WriteToLog(string.Concat("Error in AddUpdateStaffProfile() method of StaffProfileManagementController.cs"), ex);
                TempData["Message"] = "Some system error occured, please contact administrator.";
            }
            // ModelState is cleared before the redirect in every case, and the outcome reaches
            // Index only through TempData.
            ModelState.Clear();
            return RedirectToAction("Index");
        }

        public ActionResult EditStaffProfile(int StaffProfileID)
        {
            StaffProfile objStaffProfile = new StaffProfile();
            UtilityBLL objUtilityBLL = new UtilityBLL();
            try
            {
                // A zero or negative id, or an exception (with an error message), falls through to
                // the default view with no model.
                if (StaffProfileID > 0)
                {
                    objStaffProfile = objStaffProfileServices.EditStaffProfileDetails(StaffProfileID);
                    // Uses a full view path, while the fall-through View() below finds its view by
                    // action name.
                    return View("~/Areas/Admin/Views/StaffProfileManagement/EditStaffProfile.cshtml", objStaffProfile);
                }
            }
            catch (Exception ex)
            {
                SystemMessaging.WriteToLog(string.Concat("Error in EditStaffProfile() method of StaffProfileManagementController page. "), ex);
                ModelState.AddModelError("", "Some system error occured, please contact administrator.");
            }
            return View();
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult DeleteStaffProfile(int StaffProfileID)
        {
            // The service's delete result is returned unchanged as status, and the id is not
            // checked here.
            return Json(new { status = objStaffProfileServices.DeleteStaffProfileData(StaffProfileID) }, JsonRequestBehavior.AllowGet);

        }
        #endregion

        public ActionResult StaffProfilePageInfo()
        {
            return PartialView("StaffProfilePageInfo", objStaffProfileServices.GetStaffProfilePageInformation());
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        [ValidateInput(false)]
        public ActionResult AddUpdateStaffProfilePageInformation(StaffProfileViewModel model)
        {
            // The message is set once the service call returns, and the user goes back to Index.
            objStaffProfileServices.AddUpdateStaffProfilePageInformation(model);
            TempData["Message"] = "Information Added Updated Successfully";
            return RedirectToAction("Index");
        }



        public ActionResult UpdateStaffSortOrder()
        {
            // The ordering page shows profiles in the order that GetStaffProfileListForWebSite
            // returns them.
            return View("UpdateStaffSortOrder", objStaffProfileServices.GetStaffProfileListForWebSite());
        }

        public ActionResult UpdateStaffProfileSortOrder(string[] ImageArray)
        {
            try
            {
                // ImageArray goes to the service unchanged; the client gets true on success, or
                // false with the error logged if the call throws.
                objStaffProfileServices.SortStaffProfileSortOrder(ImageArray);
                return Json(true, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                SystemMessaging.WriteToLog(string.Concat("Error in UpdateStaffProfileSortOrder() method of StaffProfileManagement Controller page. "), ex);
                ModelState.AddModelError("", "System Error Occurred. Please contact Administrator.");
                return Json(false, JsonRequestBehavior.AllowGet);
            }
        }

    }
}
