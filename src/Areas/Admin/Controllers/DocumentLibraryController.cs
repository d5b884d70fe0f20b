/*
 * Admin actions for the document library: they list general documents or one manufacturer's
 * documents and notes, upload files, and delete a general document along with its stored file.
 * Each action hands the data work to a Manufacturer model, which comes from model binding or, for
 * a delete, is created fresh. The upload actions collect files by reflection over the bound
 * model's List<HttpPostedFileBase> properties instead of using the fileUpload parameter. Both the
 * plain List() and the delete send the browser to GeneralDocumentList, which fills the model and
 * renders the shared List view. Errors in the listing actions are logged and shown as a general
 * model error on the same view.
 */
using ZENTEVEL.BLL;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using ZENTEVEL.Utilities;
using System.IO;
using System.Reflection;
using System.Net;

namespace ZENTEVEL.Areas.Admin.Controllers
{
    public class DocumentLibraryController : Controller
    {
        // GET: /Admin/DocumentLibrary/
        #region method List() redirects to actionresult GeneralDocumentList
        public ActionResult List()
        {
            // The plain GET has no manufacturer selected, so it shows the general document list.
            return RedirectToAction("GeneralDocumentList");
        }
        #endregion

        #region method ActionResult List(Manufacturer objManufacturer)
        [HttpPost]
        public ActionResult List(Manufacturer objManufacturer)
        {
            try
            {
                if (ModelState.IsValid)
                {
                    // Data is loaded only for a positive ManufacturerID that also has a non-empty
                    // name. Any other posted model is rendered back unchanged.
                    if (objManufacturer.objManufacturerBE.ManufacturerID > 0)
                    {
                        if (!string.IsNullOrEmpty(objManufacturer.objManufacturerBE.ManufacturerName))
                        {
                            // Documents are looked up by manufacturer name, while the notes below
                            // are looked up by ID.
                            objManufacturer.GetDocumentLibraryList(objManufacturer.objManufacturerBE.ManufacturerName);
                            objManufacturer.GetMfrNotesList(objManufacturer.objManufacturerBE.ManufacturerID);
                        }

                        return View(objManufacturer);
                    }
                    else
                    {
                        return View(objManufacturer);
                    }
                }
                else
                {
                    return View(objManufacturer);
                }
            }
            catch (Exception ex)
            {
                SystemMessaging.WriteToLog("Error in List() method of DocumentLibrary Controller page. ", ex);
                ModelState.AddModelError("", "System Error Occurred. Please contact Administrator.");
                return View(objManufacturer);
            }
        }
        #endregion

        #region method ActionResult Manage()
        public ActionResult Manage()
        {
            return View();
        }
        #endregion

        #region method UploadGeneralDocuments
        //function for uploading Document to Document Library
        [HttpPost]
        public ActionResult GeneralDocumentUpload(Manufacturer model, List<HttpPostedFileBase> fileUpload)
        {
            // The bound parameter is thrown away, and files are taken only from the model
            // properties matched below.
            fileUpload = new List<HttpPostedFileBase>();
            // Matches properties whose type is exactly List<HttpPostedFileBase> and whose name
            // contains lowercase "file". Contains is ordinal, so a name holding only "File" is not
            // matched.
            var listofFiles = model.GetType().GetProperties().Where(item => item.PropertyType == typeof(List<HttpPostedFileBase>) && (item.Name.Contains("file"))).ToList();
            foreach (var prop in listofFiles)
            {
                var val = prop.GetValue(model, null) as List<HttpPostedFileBase>;
                if (val != null)
                {
                    if (val.Count > 0)
                    {
                        fileUpload.AddRange(val);
                    }
                }
            }
       
            // If no non-empty list was found, nothing is uploaded.
            if (fileUpload.Count > 0)
            {
                model.UploadGeneralDocuments(fileUpload, model.DocLibFilesToBeUploaded, model.objDocumentLibraryListBE, model.Title,model.Keywords);
            }
            TempData["status"] = "General Document Uploaded Successfully";
            // Passing the model as route values sends its simple property values to Manage, and
            // TempData carries the status across the redirect.
            return RedirectToAction("Manage", model);
            
        }
        #endregion

        #region method GeneralDocumentList
        public ActionResult GeneralDocumentList(Manufacturer objManufacturer)
        {
            try
            {
                // A valid model is filled with the general list and rendered with the List view
                // shared with the manufacturer listing. An invalid one renders the view named
                // after this action.
                if (ModelState.IsValid)
                {                                   
                        objManufacturer.GetGeneralDocumentList();                       
                        return View("List", objManufacturer);
                }
                else
                {
                    return View(objManufacturer);
                }
            }
            catch (Exception ex)
            {
                SystemMessaging.WriteToLog("Error in GeneralDocumentList() method of DocumentLibrary Controller page. ", ex);
                ModelState.AddModelError("", "System Error Occurred. Please contact Administrator.");
                return View(objManufacturer);
            }
        }
        #endregion

        #region method DeleteGeneralDocument

        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult DeleteGeneralDocument(int GeneralDocumentID, string FileName)
        {
            if (ModelState.IsValid)
            {
                // An ID of zero is rejected with 400. A negative ID falls through both branches
                // and redirects without any message.
                if (GeneralDocumentID == 0)
                {
                    return new HttpStatusCodeResult(HttpStatusCode.BadRequest);
                }
                else if (GeneralDocumentID > 0)
                {
                    var objManufacturer = new Manufacturer();
                    // The business call reports success with 0. Any other value is treated as
                    // failure, and the file is left in place.
                    int Success = objManufacturer.DeleteGeneralDocument(GeneralDocumentID);
                    if (Success == 0)
                    {
                        // Path.GetFileName strips any directory part, so only a file directly
                        // inside the configured folder is touched; for example "../x.pdf" becomes
                        // "x.pdf". A null FileName leaves just the folder path, and File.Exists
                        // returns false for that.
                        if (System.IO.File.Exists(Utility.GetWebConfigVar("GeneralDocuments") + Path.GetFileName(FileName?.Trim())))
                        {
                            System.IO.File.Delete(Utility.GetWebConfigVar("GeneralDocuments") + Path.GetFileName(FileName?.Trim()));
                        }
                        TempData["DocumentLibraryMessage"] = "Document Library File Deleted Successfully !";
                    }
                    else
                    {
                        TempData["DocumentLibraryMessage"] = "Document Library File cannot deleted. Some system error occured, please contact administrator.";
                    }
                }
                // After either outcome, the list page shows the TempData message set above.
                return Redirect("/Admin/DocumentLibrary/GeneralDocumentList");
            }
            else
            {
                return RedirectToAction("GetDocumentLibraryList", new { GeneralDocumentID, area = "Admin" });
            }
        }
        #endregion

        #region method ManageGeneralUpload
        [HttpPost]
        public ActionResult ManageGeneralUpload(Manufacturer model, List<HttpPostedFileBase> fileUpload)
        {
            // Same collection pattern as GeneralDocumentUpload, but it matches property names that
            // contain lowercase "attachment".
            fileUpload = new List<HttpPostedFileBase>();
            var listofFiles = model.GetType().GetProperties().Where(item => item.PropertyType == typeof(List<HttpPostedFileBase>) && (item.Name.Contains("attachment"))).ToList();
            foreach (var prop in listofFiles)
            {
                var val = prop.GetValue(model, null) as List<HttpPostedFileBase>;
                if (val != null)
                {
                    if (val.Count > 0)
                    {
                        fileUpload.AddRange(val);
                    }
                }
            }

            if (fileUpload.Count > 0)
            {
                model.UploadDocumentLibraryGeneral(fileUpload, model.AttachmentToBeUploaded, model.objDocumentLibraryListBE);
            }
            // Renders Manage directly with the posted model instead of redirecting, so no TempData
            // message is set.
            return View("Manage", model);           
        }
        #endregion
    }
}
