/*
 * Backs the admin pages for creating and editing items, along with the AJAX endpoints those pages
 * call for bullet points, internal comments, images, attachments, specifications, states and
 * filters. Each action builds a new ProductManagement or UtilityBLL object, fills fields on its
 * objItemDetails (or a child object such as objBulletPoint), and calls one method that reads those
 * fields. Only AddItem's POST keeps state between requests: it puts a success message in Session
 * before redirecting. The AJAX actions catch errors, log them, and return JSON false or null, or
 * an HTTP 500 result, instead of throwing.
 */
using ZENTEVEL.BE;
using ZENTEVEL.BE.Models;
using ZENTEVEL.BE.ViewModel;
using ZENTEVEL.BLL;
using ZENTEVEL.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Linq.Dynamic;
using System.Reflection;
using System.Web;
using System.Web.Mvc;

namespace ZENTEVEL.Areas.Admin.Controllers
{
    /// <summary>
    /// No fields are kept between actions, so each request starts from fresh business objects and
    /// carries no data from earlier calls.
    /// </summary>
    public class ItemController : Controller
    {
        // GET: Admin/Item
        public ActionResult AddItem(int? ItemID)
        {
            // The view receives objItemDetails, not this wrapper, so anything GetItemDetails loads
            // must end up on that object.
            ProductManagement modelProduct = new ProductManagement();
            // With no ItemID, the details object keeps its default ItemID, and GetItemDetails
            // still runs to prepare the form.
            if (ItemID != null)
            {
                // Convert.ToInt32 unboxes the nullable value, which is known to be non-null here.
                modelProduct.objItemDetails.ItemID = Convert.ToInt32(ItemID);
            }
            modelProduct.GetItemDetails();
            return View(modelProduct.objItemDetails);
        }

        /// <summary>
        /// Saves the posted item, then in order replaces its specification assignments, uploads its
        /// images, and uploads its attachments. It then redirects back to the GET form, or on a
        /// duplicate Stock # redisplays the form with the posted values.
        /// </summary>
        [HttpPost]
        public ActionResult AddItem(ItemDetails model, IEnumerable<Specification> lstSpecifications
                                            , List<HttpPostedFileBase> fileUpload
                                            , List<HttpPostedFileBase> attachmentUpload)
        {
            // The filter value is read straight from the raw form because it is posted as
            // FilterDropdown rather than under a model property name. Convert.ToInt32 turns a
            // missing field into 0 and throws FormatException on non-numeric text.
            NameValueCollection objFormCollection = System.Web.HttpContext.Current.Request.Form;
            model.Filter = Convert.ToInt32(objFormCollection["FilterDropdown"]);

            int addItem = 0;
            var objModelProduct = new ProductManagement();
            CategorySubCategoryManagement objModelCatSubCat = new CategorySubCategoryManagement();
            UtilityBLL objUtilityBLL = new UtilityBLL();
            // objItemDetails now refers to the same object as model, so changes made by the save
            // are visible through both names.
            objModelProduct.objItemDetails = model;
            // LanguageID always comes from the LanguageID setting in web config, never from the
            // form.
            objModelProduct.objItemDetails.LanguageID = Convert.ToInt32(Utility.GetWebConfigVar("LanguageID"));
            // Any nonzero result continues to the success path; only 0 is handled as the duplicate
            // case.
            addItem = objModelProduct.AddUpdateItemDetails();
            //addItem = 0 if there is already an item exist with the same Stock#
            if (addItem == 0)
            {
                objModelProduct.objItemDetails.ItemID = model.ItemID;
                objModelProduct.objItemDetails.ErrorMessage = "Item with same Stock # already exist, please select different Stock #.";
                // On the redisplay path, the dropdown lists are not posted back, so categories,
                // subcategories, countries and states are loaded again for the form. The language
                // and category IDs set first decide which lists GetCategoryListSubCategoryList
                // returns.
                objModelCatSubCat.modelSubCategory.objSubCategoryBE.LanguageID = objModelProduct.objItemDetails.LanguageID;
                objModelCatSubCat.modelSubCategory.objSubCategoryBE.CategoryID = objModelProduct.objItemDetails.CategoryID;
                objModelCatSubCat.GetCategoryListSubCategoryList();
                objModelProduct.objItemDetails.lstCategories = objModelCatSubCat.modelSubCategory.lstCategories;
                objModelProduct.objItemDetails.lstSubCategories = objModelCatSubCat.modelSubCategory.lstSubCategories;
                objUtilityBLL.GetCountries();
                // With no CountryID, 0 is passed, so the state list is fetched for country 0.
                objUtilityBLL.GetStateListByCountryID(Convert.ToInt32(objModelProduct.objItemDetails.CountryID.HasValue ? objModelProduct.objItemDetails.CountryID : 0));
                objModelProduct.objItemDetails._countries = objUtilityBLL._countries;
                objModelProduct.objItemDetails._states = objUtilityBLL._states;
                // The posted specifications are put back on the model before
                // GetSpecificationsOptions runs, so the user's entries reappear. When none were
                // posted, the list is left as it is.
                if (lstSpecifications != null)
                {
                    objModelProduct.objItemDetails.lstSpecifications = lstSpecifications.ToList();
                    objModelProduct.GetSpecificationsOptions();
                }
                // Returning View here, rather than redirecting, keeps the user's input and the
                // ErrorMessage visible.
                return View(objModelProduct.objItemDetails);
            }
            // Stored in Session, not TempData or ViewBag, so the message outlives the redirect at
            // the end of this action.
            Session["SuccessMessageItemUpdate"] = "Item Information Added/Updated Successfully !!";

            // Existing assignments are deleted before the posted ones are assigned, so the result
            // replaces the old set rather than adding to it. An empty or missing list leaves
            // current assignments untouched.
            if (lstSpecifications != null && lstSpecifications.Count() > 0)
            {
                objModelProduct.DeleteAssignedItemSpecifications(objModelProduct.objItemDetails.APMOBJECTID);
                objModelProduct.AssignItemInventoryToSpecification(lstSpecifications, objModelProduct.objItemDetails.APMOBJECTID);
            }
            //Rather hard code but search for all the property based on the cretira
            fileUpload = new List<HttpPostedFileBase>();
            // The bound fileUpload parameter was just replaced. Image files come only from model
            // properties of type List<HttpPostedFileBase> whose names contain "file". Contains is
            // ordinal, so a property starting with "File" does not match, while one containing
            // "profile" does.
            List<PropertyInfo> lstImges = model.GetType().GetProperties().Where(item => item.PropertyType == typeof(List<HttpPostedFileBase>) && item.Name.Contains("file")).ToList();
            foreach (PropertyInfo imges in lstImges)
            {
                // A property that is null or holds no files adds nothing. Files from several
                // matching properties are joined in property order.
                var files = imges.GetValue(model, null) as List<HttpPostedFileBase>;

                if (files != null && files.Count > 0)
                {
                    fileUpload.AddRange(files);
                }
            }

            // Uploading needs both an APMOBJECTID that is not the empty string and at least one
            // gathered file. The folder is the Itemimg setting, mapped under the site root.
            if (objModelProduct.objItemDetails.APMOBJECTID != string.Empty && fileUpload.Count > 0)
            {
                var path = Server.MapPath("~/" + Utility.GetWebConfigVar("Itemimg"));
                objModelProduct.UploadItemImages(objModelProduct.objItemDetails.APMOBJECTID, fileUpload, model.FilesToBeUploaded, path);
            }
            //Attachments
            attachmentUpload = new List<HttpPostedFileBase>();
            // Attachments are gathered the same way from properties whose names contain "attach".
            // A property whose name contains both "file" and "attach" would be gathered by both
            // loops.
            List<PropertyInfo> lstAttachments = model.GetType().GetProperties().Where(item => item.PropertyType == typeof(List<HttpPostedFileBase>) && item.Name.Contains("attach")).ToList();
            foreach (PropertyInfo attach in lstAttachments)
            {
                var files = attach.GetValue(model, null) as List<HttpPostedFileBase>;

                if (files != null && files.Count > 0)
                {
                    attachmentUpload.AddRange(files);
                }
            }
            // Unlike images, no folder path is passed for attachments; UploadItemAttachments gets
            // only the ID, the files and AttachmentToBeUploaded.
            if (objModelProduct.objItemDetails.APMOBJECTID != string.Empty && attachmentUpload.Count > 0)
            {
                objModelProduct.UploadItemAttachments(objModelProduct.objItemDetails.APMOBJECTID, attachmentUpload, model.AttachmentToBeUploaded);
            }
            // The redirect uses the ItemID held on the details object after saving. A From query
            // value is passed back so the reloaded page keeps it.
            if (Request.QueryString["From"] != null)
            {
                return RedirectToAction("AddItem", new { ItemID = objModelProduct.objItemDetails.ItemID, From = Request.QueryString["From"] });
            }
            return RedirectToAction("AddItem", new { ItemID = objModelProduct.objItemDetails.ItemID });
        }
        #region Bullet Points
        /// <summary>
        /// Returns the _GetBulletPoint partial bound to a new, empty BulletPoint; the form starts
        /// blank whatever ItemID is given.
        /// </summary>
        [HttpPost]
        public ActionResult LoadBulletPointsView(int ItemID)
        {
            BulletPoint objBulletPoint = new BulletPoint();
            return PartialView("_GetBulletPoint", objBulletPoint);
        }
        //  /Admin/Item/AddUpdateBulletPoint
        public ActionResult AddUpdateBulletPoint(int? BulletID, string Detail, string APMOBJECTID)
        {

            ProductManagement objProductManagement = new ProductManagement();
            try
            {
                // A missing BulletID is passed on as 0. Detail and APMOBJECTID are passed as
                // received, with no checks here.
                objProductManagement.objItemDetails.objBulletPoint.BulletID = Convert.ToInt32(BulletID.HasValue ? BulletID : 0);
                objProductManagement.objItemDetails.objBulletPoint.Detail = Detail;
                objProductManagement.objItemDetails.objBulletPoint.APMOBJECTID = APMOBJECTID;
                objProductManagement.AddUpdateBulletPoint();
                // JsonRequestBehavior.AllowGet is needed because this action has no HttpPost
                // attribute, and MVC refuses to return JSON to a GET request without it.
                return Json(true, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                SystemMessaging.WriteToLog("Error in AddUpdateBulletPoint() method of Item Controller page. ", ex);
                // The client only sees the false JSON value; the model error goes with no view.
                ModelState.AddModelError("", "System Error Occurred. Please contact Administrator.");
                return Json(false, JsonRequestBehavior.AllowGet);
            }
        }
        //        /Admin/Item/DeleteBulletPoint
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult DeleteBulletPoint(int? BulletID)
        {

            ProductManagement objProductManagement = new ProductManagement();
            try
            {
                // Deletion needs the anti-forgery token posted with the request, and a missing
                // BulletID is sent on as 0.
                objProductManagement.objItemDetails.objBulletPoint.BulletID = Convert.ToInt32(BulletID.HasValue ? BulletID : 0);
                objProductManagement.DeleteBulletPoint();
                return Json(true, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                SystemMessaging.WriteToLog("Error in DeleteObjectImage() method of Item Controller page. ", ex);
                ModelState.AddModelError("", "System Error Occurred. Please contact Administrator.");
                return Json(false, JsonRequestBehavior.AllowGet);
            }
        }
        // /Admin/Item/LoadAllBulletPoint
        public ActionResult LoadAllBulletPoint(string APMOBJECTID)
        {

            ProductManagement objProductManagement = new ProductManagement();
            try
            {
                // Only the exact empty string skips the lookup. In that case the lstBulletPoint of
                // a freshly built object is serialized as it stands.
                if (APMOBJECTID != string.Empty)
                {
                    objProductManagement.objItemDetails.objBulletPoint.APMOBJECTID = APMOBJECTID;
                    objProductManagement.GetAllBulletPoint();
                }
                return Json(objProductManagement.objItemDetails.lstBulletPoint, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                SystemMessaging.WriteToLog("Error in AddUpdateBulletPoint() method of Item Controller page. ", ex);
                ModelState.AddModelError("", "System Error Occurred. Please contact Administrator.");
                // A failed lookup returns JSON null, so the client must tell this apart from an
                // empty list.
                return Json(null, JsonRequestBehavior.AllowGet);
            }
        }
        #endregion

        #region Internal Comments
        /// <summary>
        /// Add Update Internal comments by user
        /// </summary>
        /// <param name="EquipmentInternalCommentID"></param>
        /// <param name="Comment"></param>
        /// <param name="APMOBJECTID"></param>
        /// <returns></returns>
        public ActionResult AddUpdateInternalComment(int? EquipmentInternalCommentID, string Comment, string APMOBJECTID)
        {
            ProductManagement objProductManagement = new ProductManagement();
            try
            {
                // Works like AddUpdateBulletPoint, but on objEquipmentInternalComment. A missing
                // ID becomes 0.
                objProductManagement.objItemDetails.objEquipmentInternalComment.EquipmentInternalCommentID = Convert.ToInt32(EquipmentInternalCommentID.HasValue ? EquipmentInternalCommentID : 0);
                objProductManagement.objItemDetails.objEquipmentInternalComment.Comment = Comment;
                objProductManagement.objItemDetails.objEquipmentInternalComment.APMOBJECTID = APMOBJECTID;
                objProductManagement.AddUpdateInternalComment();
                return Json(true, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                SystemMessaging.WriteToLog("Error in AddUpdateInternalComment() method of Item Controller page. ", ex);
                ModelState.AddModelError("", "System Error Occurred. Please contact Administrator.");
                return Json(false, JsonRequestBehavior.AllowGet);
            }
        }
        /// <summary>
        /// Delete any internal comments given by user
        /// </summary>
        /// <param name="EquipmentInternalCommentID"></param>
        /// <returns></returns>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult DeleteInternalComment(int? EquipmentInternalCommentID)
        {
            ProductManagement objProductManagement = new ProductManagement();
            try
            {
                // Needs the anti-forgery token, like the other delete actions.
                objProductManagement.objItemDetails.objEquipmentInternalComment.EquipmentInternalCommentID = Convert.ToInt32(EquipmentInternalCommentID.HasValue ? EquipmentInternalCommentID : 0);
                objProductManagement.DeleteInternalComment();
                return Json(true, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                SystemMessaging.WriteToLog("Error in DeleteInternalComment() method of Item Controller page. ", ex);
                ModelState.AddModelError("", "System Error Occurred. Please contact Administrator.");
                return Json(false, JsonRequestBehavior.AllowGet);
            }
        }
        public ActionResult LoadInternalComments(string APMOBJECTID)
        {
            ProductManagement objProductManagement = new ProductManagement();
            try
            {
                // The same empty-string rule as LoadAllBulletPoint applies; on error the client
                // gets JSON null.
                if (APMOBJECTID != string.Empty)
                {
                    objProductManagement.objItemDetails.objEquipmentInternalComment.APMOBJECTID = APMOBJECTID;
                    objProductManagement.GetInternalComments();
                }
                return Json(objProductManagement.objItemDetails.lstInternalComment, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                SystemMessaging.WriteToLog("Error in LoadInternalComments() method of Item Controller page. ", ex);
                ModelState.AddModelError("", "System Error Occurred. Please contact Administrator.");
                return Json(null, JsonRequestBehavior.AllowGet);
            }
        }
        #endregion

        #region Country/State
        /// <summary>
        /// This method is used to get states according to country id
        /// </summary>
        /// <returns></returns>
        public ActionResult GetStateByCountryID(int CountryID)
        {
            List<State> _states = new List<State>();
            UtilityBLL objUtilityBLL = new UtilityBLL();
            try
            {
                // A CountryID of zero or less returns an empty JSON array without calling
                // UtilityBLL. For example, 0 gives [].
                if (CountryID > 0)
                {
                    objUtilityBLL.GetStateListByCountryID(CountryID);
                    _states = objUtilityBLL._states;
                }
                return Json(_states, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                SystemMessaging.WriteToLog("Error in GetStateByCountryID() action method of Item Controller.cs => ", ex);
            }
            // Reached only after an exception is logged, so the client sees HTTP 500 instead of
            // JSON.
            return new HttpStatusCodeResult(System.Net.HttpStatusCode.InternalServerError);
        }
        #endregion

        #region Specifications

        public ActionResult GetSpecificationByCategoryID(int CategoryID)
        {
            ProductManagement objModelProduct = new ProductManagement();
            try
            {
                // A CategoryID of zero or less renders the partial with lstSpecifications as set
                // on a fresh details object, without loading anything.
                if (CategoryID > 0)
                {
                    objModelProduct.objItemDetails.CategoryID = CategoryID;
                    objModelProduct.objItemDetails.lstSpecifications = objModelProduct.LoadSpecificationByCategory();
                }
                // The full view path is given so this partial resolves no matter which view folder
                // would otherwise be searched.
                return PartialView("~/Areas/Admin/Views/Item/_ItemSpecification.cshtml", objModelProduct.objItemDetails.lstSpecifications);
            }
            catch (Exception ex)
            {
                SystemMessaging.WriteToLog("Error in GetSpecificationByCategoryID() action method of Item Controller.cs => ", ex);
            }
            // As in GetStateByCountryID, an exception is logged and turned into HTTP 500.
            return new HttpStatusCodeResult(System.Net.HttpStatusCode.InternalServerError);
        }
        #endregion
        #region Object image methods

        /// <summary>
        /// Delete Object Image from assigned folder and database
        /// </summary>
        /// <param name="ObjectImageID"></param>
        /// <param name="FileName"></param>
        /// <returns></returns>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult DeleteObjectImage(int? ObjectImageID, string FileName)
        {
            ProductManagement objProductManagement = new ProductManagement();
            try
            {
                // ObjectImageID and FileName go to ProductManagement unchanged, nullable ID
                // included.
                objProductManagement.DeleteObjectImage(ObjectImageID, FileName);
                return Json(true, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                SystemMessaging.WriteToLog("Error in DeleteObjectImage() method of Item Controller page. ", ex);
                ModelState.AddModelError("", "System Error Occurred. Please contact Administrator.");
                return Json(false, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// This method is used to make an image default image for equipment
        /// </summary>
        /// <param name="ObjectImageID"></param>
        /// <param name="APMOBJECTID"></param>
        /// <returns></returns>
        public ActionResult UpdateDefaultImage(int? ObjectImageID, string APMOBJECTID)
        {
            ProductManagement objProductManagement = new ProductManagement();
            try
            {
                // No HttpPost attribute or anti-forgery check applies here, so a GET request can
                // reach this change.
                objProductManagement.UpdateDefaultImage(ObjectImageID, APMOBJECTID);
                return Json(true, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                SystemMessaging.WriteToLog("Error in UpdateDefaultImage() method of Item Controller page. ", ex);
                ModelState.AddModelError("", "System Error Occurred. Please contact Administrator.");
                return Json(false, JsonRequestBehavior.AllowGet);
            }
        }

        public ActionResult GetObjectimg(string APMOBJECTID)
        {
            ProductManagement objProductManagement = new ProductManagement();
            // There is no try/catch here, so an error in GetItemImages reaches the framework's
            // error handling rather than becoming a JSON false.
            objProductManagement.objItemDetails.lstObjectImages = objProductManagement.GetItemImages(APMOBJECTID);
            return PartialView("_Objectimg", objProductManagement.objItemDetails.lstObjectImages);
        }

        public ActionResult UpdateimgortOrder(string[] ImageArray)
        {
            ProductManagement objProductManagement = new ProductManagement();
            try
            {
                // The client's array is passed to SortImageOrder unchanged, with no check on its
                // length or contents.
                objProductManagement.SortImageOrder(ImageArray);
                return Json(true, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                SystemMessaging.WriteToLog("Error in UpdateimgortOrder() method of Item Controller page. ", ex);
                ModelState.AddModelError("", "System Error Occurred. Please contact Administrator.");
                return Json(false, JsonRequestBehavior.AllowGet);
            }
        }

        //Attachment methods
        public ActionResult LoadAttachments(string APMOBJECTID)
        {
            ProductManagement objProductManagement = new ProductManagement();
            try
            {
                // A failure returns JSON null, as in the other load actions.
                objProductManagement.objItemDetails.lstItemAttachment = objProductManagement.GetItemAttachment(APMOBJECTID);
                return Json(objProductManagement.objItemDetails.lstItemAttachment, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                SystemMessaging.WriteToLog("Error in LoadAttachments() method of Item Controller page. ", ex);
                ModelState.AddModelError("", "System Error Occurred. Please contact Administrator.");
                return Json(null, JsonRequestBehavior.AllowGet);
            }
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult DeleteAttachment(string APMOBJECTID, string FileName)
        {
            ProductManagement objProductManagement = new ProductManagement();
            try
            {
                // Both the APMOBJECTID and the file name go to DeleteAttachment, which needs them
                // to find the file.
                objProductManagement.DeleteAttachment(APMOBJECTID, FileName);
                return Json(true, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                SystemMessaging.WriteToLog("Error in DeleteAttachment() method of Item Controller page. ", ex);
                ModelState.AddModelError("", "System Error Occurred. Please contact Administrator.");
                return Json(false, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// This method will take care of sorting of the items
        /// </summary>
        /// <param name="ImageArray"></param>
        /// <returns></returns>
        public ActionResult UpdateItemsOrder(string[] ImageArray)
        {
            ProductManagement objProductManagement = new ProductManagement();
            try
            {
                // Despite the parameter name, the array is passed to SortItemsOrder, not
                // SortImageOrder.
                objProductManagement.SortItemsOrder(ImageArray);
                return Json(true, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                SystemMessaging.WriteToLog("Error in UpdateItemsOrder() method of Item Controller page. ", ex);
                ModelState.AddModelError("", "System Error Occurred. Please contact Administrator.");
                return Json(false, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// This is used to get the filters feilds by sub category Id
        /// </summary>
        /// <param name="subcategoryID"></param>
        /// <returns></returns>
        public JsonResult GetFilters(int subcategoryID)
        {
            // No error handling; any exception from GetFilters propagates.
            List<SubcategoryFilter> filters = new ProductManagement().GetFilters(subcategoryID);
            return Json(filters, JsonRequestBehavior.AllowGet);
        }
        #endregion
    }
}
