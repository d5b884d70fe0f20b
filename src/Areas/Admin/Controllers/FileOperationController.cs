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
            if (!System.IO.File.Exists(file))
            {
                return HttpNotFound();
            }

            byte[] fileBytes = System.IO.File.ReadAllBytes(file);
            var response = new FileContentResult(fileBytes, "application/octet-stream");
            response.FileDownloadName = file.Substring(file.LastIndexOf('/') + 1);
            return response;

        }
        #endregion

        public JsonResult SaveEmployeeRecord(string id, string name)
        {
            string strID = id;
            string strName = name;
            return Json(new
            {
                ID = strID,
                Name = strName
            }, JsonRequestBehavior.AllowGet);
        }

    }
}
