/*
 * Admin screens for a video library: listing, add/update, edit, delete and reordering. Each action
 * hands its work to a VideoLibraryService held in a field, which is created with each controller
 * instance. Add/update posts with anti-forgery validation and reports its outcome through TempData
 * on a redirect to Index. Delete and reorder answer with JSON instead. Failures in add/update,
 * edit and reorder are written to the system log rather than raised to the caller.
 */
#region Namespaces
using System.Web.Mvc;
using ZENTEVEL.BE.Models;
using ZENTEVEL.BLL;
using ZENTEVEL.Utilities;
using System;

#endregion

namespace ZENTEVEL.Areas.Admin.Controllers
{
    public class VideoLibraryManagementController : Controller
    {
        VideoLibraryService objVideoLibraryService = new VideoLibraryService();

        public ActionResult Index()
        {
            return View();
        }

        public ActionResult GetVideoLibraryList()
        {
            return PartialView("GetVideoLibraryList", objVideoLibraryService.GetVideoLibraryList());
        }  

        #region Add/Update Video Library

        public ActionResult AddVideoLibrary()
        {
            return View();
        }

        /// <summary>
        /// Request validation is switched off, so the posted model may carry markup. Success and
        /// failure messages both go into TempData under the same "Success" key. Either way the user
        /// is redirected to Index, and TempData carries the message across that redirect.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        [ValidateInput(false)]
        public ActionResult AddUpdateVideoLibrary(VideoLibrary model)
        {
            try
            {
                VideoLibrary objVideoLibrary = new VideoLibrary();
                objVideoLibraryService.AddUpdateVideoLibraryInformation(model);
                TempData["Success"] = "Added/Updated Successfully!";                
            }
            catch (Exception ex)
            {
                SystemMessaging.WriteToLog("Error in AddUpdateVideoLibrary() method of VideoLibraryManagementController.cs", ex);
                TempData["Success"] = "Some system error occured, please contact administrator.";
            }

            ModelState.Clear();
            return RedirectToAction("Index");
        }


        #endregion

        #region Edit Video Library Information

        /// <summary>
        /// Renders the explicit edit view path with the loaded record.
        /// </summary>
        public ActionResult EditVideoLibraryDetails(int VideoLibraryID)
        {
            VideoLibrary objVideoLibrary = new VideoLibrary();
            UtilityBLL objZENTEVELWeb = new UtilityBLL();

            try
            {
                // Only positive IDs are looked up. A zero or negative ID, or a lookup that throws,
                // falls through to the default view with no model.
                if (VideoLibraryID > 0)
                {
                    objVideoLibrary = objVideoLibraryService.EditVideoLibraryDetails(VideoLibraryID);
                    return View("~/Areas/Admin/Views/VideoLibraryManagement/EditVideoLibraryDetails.cshtml", objVideoLibrary);
                }
            }
            catch (Exception ex)
            {
                SystemMessaging.WriteToLog("Error in EditVideoLibraryDetails() method of VideoLibraryManagementController page. ", ex);
            }

            return View();
        }

        #endregion

        #region Delete

        [HttpPost]
        [ValidateAntiForgeryToken]
        public JsonResult DeleteVideoLibrary(int VideoLibraryID)
        {
            // The JSON object's result field carries whatever the service's delete call returns
            // for this ID.
            return Json(new { result = objVideoLibraryService.DeleteVideoLibraryDetails(VideoLibraryID) }, JsonRequestBehavior.AllowGet);
        }     
        #endregion

        #region Update VideoLibrary sort order

        public ActionResult UpdateVideoLibrarySortOrder()
        {         
            // The reorder view is fed the website-facing list rather than the admin list used by
            // GetVideoLibraryList.
            return View("UpdateVideoLibrarySortOrder", objVideoLibraryService.GetVideoLibraryListForWebsite());
        }

        /// <summary>
        /// Update Video Library Order into database
        /// </summary>
        /// <returns></returns>
        public ActionResult UpdateVideoLibraryOrder(string[] ImageArray)
        {
            // A local service instance is used here instead of the field. The client's ordered
            // array is passed on unchanged, and the reply is JSON true on success or false after
            // the error has been logged.
            VideoLibraryService objVideoLibraryService = new VideoLibraryService();

            try
            {
                objVideoLibraryService.SortVideoLibraryOrder(ImageArray);
                return Json(true, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                SystemMessaging.WriteToLog("Error in UpdateVideoLibraryOrder() method of VideoLibrary Management Controller page. ", ex);
                ModelState.AddModelError("", "System Error Occurred. Please contact Administrator.");
                return Json(false, JsonRequestBehavior.AllowGet);
            }

        }

        #endregion


    }
}
