/*
 * Serves the bulk item-image upload page: the GET action shows the form, and the POST action
 * gathers the posted files and passes them to ItemImageServices. It builds two server folders from
 * web config settings and reports the outcome through ViewBag.Message on the same view.
 */
using ZENTEVEL.BE;
using ZENTEVEL.BE.Models;
using ZENTEVEL.BE.ViewModel;
using ZENTEVEL.BLL;
using ZENTEVEL.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace ZENTEVEL.Areas.Admin.Controllers
{
    public class ItemImageUploadController : Controller
    {
        // GET: Admin/ItemImageUpload
        public ActionResult Index()
        {
            return View();
        }
        [HttpPost]
        public ActionResult Index(List<HttpPostedFileBase[]> Itemimg, FormCollection frmItemImageUpload)
        {
            try
            {
                string successUpload = string.Empty;

                string attachmentPrefixFileName = frmItemImageUpload["AttachmentToBeUploaded"];
                // When no file is chosen in an input, MVC binds that entry as null, so a null
                // first group means nothing was picked.
                if (Itemimg != null && Itemimg.Count > 0 && Itemimg[0] != null)
                {
                    List<HttpPostedFileBase> arrItemImages = new List<HttpPostedFileBase>();
                    foreach (HttpPostedFileBase[] itemImages in Itemimg)
                    {
                        // A group is skipped when its first element is null; otherwise every file
                        // in it is kept.
                        if (itemImages[0] != null)
                        {
                            arrItemImages.AddRange(itemImages.ToList());
                        }
                    }
                    // Both folders are mapped under the site root from config settings. The
                    // service gets both, together with the prefix from AttachmentToBeUploaded.
                    string ItemImageBulkUploadPath = Server.MapPath("~/" + Utility.GetWebConfigVar("ItemimgBuldUploadPath"));
                    string ItemImageUploadPath = Server.MapPath("~/" + Utility.GetWebConfigVar("Itemimg"));
                    ItemImageServices objImageService= new ItemImageServices();
                    //For Equipment Inventory Images
                    successUpload = objImageService.UploadItemImages(arrItemImages, ItemImageBulkUploadPath, ItemImageUploadPath, attachmentPrefixFileName);
                }
                else
                {
                    successUpload = "Please select at least one file to be uploaded";
                }
                // An empty result from the service counts as success. Any other text it returns is
                // shown as the message.
                if (string.IsNullOrEmpty(successUpload))
                {
                    successUpload = "Files Uploaded Successfully";
                }
                // The HTML line breaks in the message assume the view writes it out without
                // encoding.
                ViewBag.Message = successUpload + "<br/><br/>";
            }
            catch (Exception ex)
            {
                SystemMessaging.WriteToLog("Error in CategoryManagement() method of CatSubcat Controller page. ", ex);
                ViewBag.Message = "Some system error occured, please contact administrator.<br/><br/>";
            }
            return View();
        }
    }
}
