/*
 * Serves the admin pages for manufacturers: the list page and its refreshable partial, adding or
 * renaming a manufacturer, and a per-manufacturer library of documents and notes. It also offers a
 * prefix search for autocomplete, plus existence checks and downloads of files from two configured
 * folders. Each action creates its own Manufacturer business object, calls one or two of its load
 * or save methods, and hands the object or one of its lists to a view, partial or JSON result.
 * Most writes end by redirecting to the matching read action, so the caller receives the refreshed
 * list partial rather than a separate status. Every file path is built by GetFilePathInFolder,
 * which refuses names that resolve outside the configured folder.
 */
#region Namespaces referred

using ZENTEVEL.BE;
using ZENTEVEL.BLL;
using ZENTEVEL.Controllers;
using ZENTEVEL.Utilities;
using System;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.UI;

#endregion Namespaces referred

namespace ZENTEVEL.Areas.Admin.Controllers
{
    /// <summary>
    /// Inherits from BaseController, which supplies view-to-HTML rendering and email sending; none
    /// of the actions in this class call those members.
    /// </summary>
    public class ManufacturerController : BaseController
    {
        #region AddressBook

        /// <summary>
        /// Function to get the manufacturer list page
        /// </summary>
        /// <returns></returns>
        public ActionResult WebManufacturer()
        {
            Manufacturer objManufacturer = new Manufacturer();
            // The full list is loaded into the object before the object itself becomes the page
            // model, so the view reads the list through it.
            objManufacturer.GetManufacturerList();
            return View(objManufacturer);
        }

        /// <summary>
        /// This method is used to Add/Update manufacturer.
        /// </summary>
        /// <param name="ManufacturerID">manufacturer id</param>
        /// <param name="ManufacturerName">manufacturer name</param>
        /// <returns></returns>
        public ActionResult AddUpdate(int? ManufacturerID, string ManufacturerName)
        {
            Manufacturer objManufacturer = new Manufacturer();
            try
            {
                // The id is copied only when the request carries one; otherwise the business
                // entity's id is left as it was created, and the save receives the name alone.
                if (ManufacturerID != null)
                {
                    objManufacturer.objManufacturerBE.ManufacturerID = Convert.ToInt32(ManufacturerID);
                }

                objManufacturer.objManufacturerBE.ManufacturerName = ManufacturerName;
                int result = objManufacturer.AddUpdateManufacturer();
                // Only a result of 1 counts as success, and then the caller is redirected to
                // WebManufacturerPartial so it receives the re-rendered list; any other result,
                // for example 0, is answered with JSON false.
                if (result == 1)
                {
                    return RedirectToAction("WebManufacturerPartial", new { area = "Admin" });
                }
                else
                {
                    return Json(false, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged and the caller gets the same JSON false as a refused
                // save.
                SystemMessaging.WriteToLog("Error in AddUpdate() method of Manufacturer Controller page. ", ex);
                ModelState.AddModelError("", "System Error Occurred. Please contact Administrator.");
                return Json(false, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Function to get the manufacturer list partial
        /// </summary>
        /// <returns></returns>
        public ActionResult WebManufacturerPartial()
        {
            Manufacturer objManufacturer = new Manufacturer();
            try
            {
                objManufacturer.GetManufacturerList();
            }
            catch (Exception ex)
            {
                
                // A failed load is only logged; the partial below is still rendered with whatever
                // list the object holds, so the caller gets markup instead of an error response.
                SystemMessaging.WriteToLog("Error in WebManufacturerPartial() method of Manufacturer Controller page. ", ex);
            }
            // The partial receives the list itself, not the Manufacturer object that the full page
            // receives.
            return PartialView("_ManufacturerList", objManufacturer.lstAllManufacturerBE);
        }

        /// <summary>
        /// This method is used to open manufacturer library page
        /// </summary>
        /// <returns></returns>
        public ActionResult MfgLibrary()
        {
            // The GET shows the empty library page; the POST overload below fills it for a chosen
            // manufacturer.
            return View();
        }

        /// <summary>
        /// This method is used to load the library documents and notes of a manufacturer
        /// </summary>
        /// <param name="objManufacturer"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult MfgLibrary(Manufacturer objManufacturer)
        {
            try
            {
                if (ModelState.IsValid)
                {
                    // Library data loads only when the posted manufacturer has a positive id and a
                    // non-empty name; in every other case the same view is shown with the posted
                    // values and no documents or notes.
                    if (objManufacturer.objManufacturerBE.ManufacturerID > 0)
                    {
                        if (!string.IsNullOrEmpty(objManufacturer.objManufacturerBE.ManufacturerName))
                        {
                            //Call to load Manufacturer Library Manuals and certificates.
                            objManufacturer.GetDocumentLibraryList(objManufacturer.objManufacturerBE.ManufacturerName);
                            // Documents are looked up by manufacturer name and notes by
                            // manufacturer id, so both fields of the posted entity must describe
                            // the same manufacturer for the two lists to match.
                            objManufacturer.GetMfrNotesList(objManufacturer.objManufacturerBE.ManufacturerID);
                        }
                        return View(objManufacturer);
                    }
                    else
                        return View(objManufacturer);
                }
                else
                    return View(objManufacturer);
            }
            catch (Exception ex)
            {
                // On failure the view is still returned with whatever was loaded before the
                // exception, plus a general model error for the page.
                SystemMessaging.WriteToLog("Error in MfgLibrary() method of Manufacturer Controller page. ", ex);
                ModelState.AddModelError("", "System Error Occurred. Please contact Administrator.");
                return View(objManufacturer);
            }
        }
        #endregion AddressBook

        #region Site Specific

        /// <summary>
        /// This method is used to get search manufacturer
        /// </summary>
        /// <param name="prefix">search keyword</param>
        /// <returns>searched manufacturer</returns>
        [HttpPost]
        public JsonResult AutoComplete(string prefix)
        {
            Manufacturer objManufacturer = new Manufacturer();
            try
            {
                objManufacturer.GetActiveManufacturer(prefix);
                // When the search finds nothing, a single placeholder with id 0 is returned, for
                // example prefix "Acme" gives "Acme - Manufacturer not found", so the JSON list is
                // never empty and id 0 marks the entry as no real manufacturer.
                if (objManufacturer.lstManufacturerBE.Count == 0)
                    objManufacturer.lstManufacturerBE.Add(new ManufacturerBE { ManufacturerName = prefix + " - Manufacturer not found", ManufacturerID = 0 });
                return Json(objManufacturer.lstManufacturerBE);
            }
            catch (Exception ex)
            {
                SystemMessaging.WriteToLog("Error in AutoComplete() method of Manufacturer Controller page. ", ex);
                ModelState.AddModelError("", "System Error Occurred. Please contact Administrator.");
                // On failure the same placeholder is appended to whatever the list already holds,
                // so the caller still gets a list rather than an error.
                objManufacturer.lstManufacturerBE.Add(new ManufacturerBE { ManufacturerName = prefix + " - Manufacturer not found", ManufacturerID = 0 });
                return Json(objManufacturer.lstManufacturerBE);
            }

        }

        #endregion Site Specific

        #region Document Library Methods

        /// <summary>
        /// This method is used for checking file exits or not at server level
        /// </summary>
        /// <returns></returns>
        public ActionResult Download(string FileName)
        {
            // Only reports whether the file is there, as JSON true or false, while StartDownload
            // sends the content. A name that resolves outside the configured folder gets null back
            // and is answered as missing.
            string strFile = GetFilePathInFolder(Utility.GetWebConfigVar("DocLibProcessedNetworkFolder"), FileName);
            if (strFile == null)
            {
                return Json(false, JsonRequestBehavior.AllowGet);
            }
            FileInfo objFile = new FileInfo(strFile);
            if (objFile.Exists)
            {
                return Json(true, JsonRequestBehavior.AllowGet);
            }
            else
            {
                return Json(false, JsonRequestBehavior.AllowGet);
            }

        }

        /// <summary>
        /// This method is used to download the file from server to local system
        /// </summary>
        /// <param name="FileName">Name of the file to be downloaded</param>
        /// <returns></returns>
        public ActionResult StartDownload(string FileName)
        {
            try
            {
                string strFile = GetFilePathInFolder(Utility.GetWebConfigVar("DocLibProcessedNetworkFolder"), FileName);
                if (strFile == null)
                {
                    return Json(false, JsonRequestBehavior.AllowGet);
                }
                FileInfo objFile = new FileInfo(strFile);
                if (objFile.Exists)
                {
                    string mimetype = "application/octet-stream";
                    // The file is sent as generic binary and named after its own file name, so the
                    // client sees no part of the server path.
                    return File(strFile, mimetype, objFile.Name);
                }
                else
                {
                    return Json(false, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and answered with JSON false, the same answer a missing file
                // gets.
                SystemMessaging.WriteToLog("Error in StartDownload() method of Manufacturer Controller page. ", ex);
                ModelState.AddModelError("", "System Error Occurred. Please contact Administrator.");
                return Json(false, JsonRequestBehavior.AllowGet);
            }

        }

        /// <summary>
        /// Delete the document from library
        /// </summary>
        /// <param name="DocumentLibraryFileID">unique id of the record</param>
        /// <param name="ManufacturerName">Manufacturer name</param>
        /// <param name="FileName">file name</param>
        /// <returns>True if successful or else false</returns>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult DeleteDocumentLibraryFile(int DocumentLibraryFileID, string ManufacturerName, string FileName)
        {
            if (ModelState.IsValid)
            {
                // An id of 0 is refused with 400 Bad Request; a negative id passes both checks,
                // deletes nothing, sets no message and only redirects.
                if (DocumentLibraryFileID == 0)
                {
                    return new HttpStatusCodeResult(System.Net.HttpStatusCode.BadRequest);
                }
                if (DocumentLibraryFileID > 0)
                {
                    Manufacturer objManufacturer = new Manufacturer();
                    // The database record is removed first, and a return of 0 counts as success.
                    // The file on disk is deleted only after that, so a failed record delete
                    // leaves the file in place.
                    if (objManufacturer.DeleteDocumentLibraryDetails(DocumentLibraryFileID) == 0)
                    {
                        //Check whether File exits if then delete it from Document library folder
                        string strDocFile = GetFilePathInFolder(Utility.GetWebConfigVar("DocLibProcessedNetworkFolder"), FileName?.Trim());
                        if (strDocFile != null && System.IO.File.Exists(strDocFile))
                        {
                            System.IO.File.Delete(strDocFile);
                        }

                        // TempData keeps the message across the redirect, so the list partial
                        // rendered next can show it.
                        TempData["DocumentLibraryMessage"] = "Document Library File Deleted Successfully !";
                    }
                    else
                    {
                        TempData["DocumentLibraryMessage"] = "Document Library File cannot deleted. Some system error occured, please contact administrator.";
                    }
                }

                // Both branches redirect to GetDocumentLibraryList with the same manufacturer
                // name, so the caller always receives the refreshed document list.
                return RedirectToAction("GetDocumentLibraryList", new { ManufacturerName = ManufacturerName, Area = "Admin" });
            }
            else
            {
                return RedirectToAction("GetDocumentLibraryList", new { ManufacturerName = ManufacturerName, Area = "Admin" });
            }
        }

        /// <summary>
        /// Get Document Library listing for Searched Manufacturer
        /// </summary>
        /// <param name="ManufacturerName">Manufacturer Name</param>
        /// <returns>Document Library Listing page</returns>
        public ActionResult GetDocumentLibraryList(string ManufacturerName)
        {
            Manufacturer objManufacturer = new Manufacturer();
            // Documents are looked up by manufacturer name, the same key the library page uses.
            objManufacturer.GetDocumentLibraryList(ManufacturerName);
            return PartialView("_Manuals", objManufacturer.DocumentLibraryList);
        }

        #endregion Document Library Methods

        #region Manufacturer Notes

        /// <summary>
        /// This method is used to add manufacturer notes
        /// </summary>
        /// <param name="Note">notes</param>
        /// <param name="ManufacturerID">manufacturer id</param>
        /// <returns></returns>
        public ActionResult AddNote(string Note, int ManufacturerID)
        {
            Manufacturer objManufacturer = new Manufacturer();
            ManufacturerNotes objManufacturerNotes = new ManufacturerNotes();
            try
            {
                // An empty note or a non-positive id skips the save, but the caller is still
                // redirected to the notes partial, so every outcome returns the current list.
                if (!String.IsNullOrEmpty(Note) && ManufacturerID > 0)
                {
                    objManufacturerNotes.ManufacturerID = ManufacturerID;
                    objManufacturerNotes.Notes = Note;
                    objManufacturer.AddUpdateManufacturerNote(objManufacturerNotes);
                    return RedirectToAction("GetManufacturerNotes", new { ManufacturerID = ManufacturerID, Area = "Admin" });
                }
                else
                {
                    return RedirectToAction("GetManufacturerNotes", new { ManufacturerID = ManufacturerID, Area = "Admin" });
                }
            }
            catch (Exception ex)
            {
                SystemMessaging.WriteToLog("Error in AddNote() method of Manufacturer Controller page. ", ex);
                ModelState.AddModelError("", "System Error Occurred. Please contact Administrator.");
                return RedirectToAction("GetManufacturerNotes", new { ManufacturerID = ManufacturerID, Area = "Admin" });
            }
        }

        /// <summary>
        /// This method is used to get manufacturer notes list based on mfr id
        /// </summary>
        /// <param name="ManufacturerID">manufacturer id</param>
        /// <returns></returns>
        public ActionResult GetManufacturerNotes(int ManufacturerID)
        {
            Manufacturer objManufacturer = new Manufacturer();
            try
            {
                objManufacturer.GetMfrNotesList(ManufacturerID);
            }
            catch (Exception ex)
            {
                // A failed load is only logged; the partial below is rendered with whatever the
                // notes list holds.
                SystemMessaging.WriteToLog("Error in GetManufacturerNotes() method of Manufacturer Controller page. ", ex);   
            }

            return PartialView("_Notes", objManufacturer.ManufacturerNotesList);
        }

        #endregion Manufacturer Notes

        #region General Documents
        /// <summary>
        /// This method is used for checking file exits or not at server level
        /// </summary>
        /// <returns></returns>
        public ActionResult DownloadGeneralDocument(string FileName)
        {
            // Same check as Download, but against the folder named by the GeneralDocuments
            // setting.
            string strFile = GetFilePathInFolder(Utility.GetWebConfigVar("GeneralDocuments"), FileName);
            if (strFile == null)
            {
                return Json(false, JsonRequestBehavior.AllowGet);
            }
            FileInfo objFile = new FileInfo(strFile);
            if (objFile.Exists)
            {
                return Json(true, JsonRequestBehavior.AllowGet);
            }
            else
            {
                return Json(false, JsonRequestBehavior.AllowGet);
            }

        }
       
        /// <summary>
        /// This method is used to download the file from server to local system
        /// </summary>
        /// <param name="FileName">Name of the file to be downloaded</param>
        /// <returns></returns>
        public ActionResult StartDownloadGeneralDocument(string FileName)
        {
            try
            {
                // Same flow as StartDownload, resolved against the GeneralDocuments folder.
                string strFile = GetFilePathInFolder(Utility.GetWebConfigVar("GeneralDocuments"), FileName);
                if (strFile == null)
                {
                    return Json(false, JsonRequestBehavior.AllowGet);
                }
                FileInfo objFile = new FileInfo(strFile);
                if (objFile.Exists)
                {
                    string mimetype = "application/octet-stream";
                    return File(strFile, mimetype, objFile.Name);
                }
                else
                {
                    return Json(false, JsonRequestBehavior.AllowGet);
                }
            }
            catch (Exception ex)
            {
                SystemMessaging.WriteToLog("Error in StartDownloadGeneralDocument() method of Manufacturer Controller page. ", ex);
                ModelState.AddModelError("", "System Error Occurred. Please contact Administrator.");
                return Json(false, JsonRequestBehavior.AllowGet);
            }

        }
           #endregion General Documents

        /// <summary>
        /// Builds the full path of a file in the given folder, or null if it lies outside that folder
        /// </summary>
        private static string GetFilePathInFolder(string folder, string fileName)
        {
            // An empty or null folder falls back to the current directory, with a trailing
            // separator, as the root. For example, folder "D:\Docs\" with name "a.pdf" gives
            // "D:\Docs\a.pdf", which starts with the root and is returned, while name "..\b.txt"
            // resolves to "D:\b.txt" and gives null.
            string root = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." + Path.DirectorySeparatorChar : folder);
            // Folder and name are joined by plain concatenation, so the configured folder is
            // expected to end with a directory separator; GetFullPath collapses any ".." segments
            // before the check below.
            string fullPath = Path.GetFullPath(folder + fileName);
            // The comparison ignores case, as Windows paths usually do.
            if (!fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }
            return fullPath;
        }
    }

    
}
