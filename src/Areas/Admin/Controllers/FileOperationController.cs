/*
 * Sends a file from the e-mail attachments folder under App_Data as a download, and echoes an id
 * and a name back as JSON.
 */
using System;
using System.Web;
using System.Web.Mvc;

namespace ZENTEVEL.Areas.Admin.Controllers
{
    public class FileOperationController : Controller
    {
        #region "File Download"

        public ActionResult Download(string file)
        {
            // Only the e-mail request attachments, the one folder the pages link here, are served.
            string folder = System.IO.Path.GetFullPath(Utilities.Utility.MapPath("App_Data/EmailUsAttachments/"));
            // GetFullPath resolves segments such as ".." before the prefix check, so a path that
            // climbs out of the folder no longer starts with it and gets a 404. The comparison is
            // ordinal, so case must match exactly.
            if (!System.IO.File.Exists(file) || !System.IO.Path.GetFullPath(file).StartsWith(folder, StringComparison.Ordinal))
            {
                return HttpNotFound();
            }

            byte[] fileBytes = System.IO.File.ReadAllBytes(file);
            var response = new FileContentResult(fileBytes, "application/octet-stream");
            // The text after the last slash or backslash becomes the download name. If neither is
            // present, LastIndexOfAny gives -1, so the whole string is used.
            response.FileDownloadName = file.Substring(file.LastIndexOfAny(new[] { '/', '\\' }) + 1);
            return response;

        }
        #endregion

        public JsonResult SaveEmployeeRecord(string id, string name)
        {
            // Returns the two values as received; AllowGet lets this JSON be returned to GET
            // requests.
            return Json(new
            {
                ID = id,
                Name = name
            }, JsonRequestBehavior.AllowGet);
        }

    }
}
