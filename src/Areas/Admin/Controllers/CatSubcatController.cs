/*
 * Handles the admin screens for categories and subcategories, turning browser requests into calls
 * on a CategorySubCategoryManagement business object and returning either a view or a JSON reply.
 * Each action that uses the business layer creates its own instance, so nothing is shared between
 * requests. Inputs go onto that instance's modelCategory or modelSubCategory object first, then a
 * parameterless BLL method runs and its results are read back from the same object. Most actions
 * reply with a status flag and a message. Success codes differ by operation: add, update and image
 * upload treat 1 as success, while delete operations treat 0 as success.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using ZENTEVEL.BE;
using ZENTEVEL.BE.Models;
using ZENTEVEL.BE.ViewModel;
using ZENTEVEL.BLL;
using ZENTEVEL.Utilities;

namespace ZENTEVEL.Areas.Admin.Controllers
{
    /// <summary>
    /// Holds no fields of its own; every action builds its state from the request, the web config
    /// language id and a fresh business object.
    /// </summary>
    public class CatSubcatController : Controller
    {
        /// <summary>
        /// Renders the category management page from modelCategory. If loading throws, the error is
        /// logged and the view still renders with whatever the model held by then, which may be an
        /// empty list.
        /// </summary>
        public ActionResult CategoryManagement()
        {
            CategorySubCategoryManagement objBLL = new CategorySubCategoryManagement();
            try
            {
                // The language id goes onto the BLL's model object before the fetch, because
                // GetCategoryList takes no arguments and works from that object. Convert.ToInt32
                // turns a null setting into 0 and throws FormatException on non-numeric text,
                // which the catch below logs.
                objBLL.modelCategory.objCategoryBE.LanguageID = Convert.ToInt32(Utility.GetWebConfigVar("LanguageID"));
                objBLL.GetCategoryList();
            }
            catch (Exception ex)
            {
                SystemMessaging.WriteToLog("Error in CategoryManagement() method of CatSubcat Controller page. ", ex);
            }
            return View(objBLL.modelCategory);
        }

        /// <summary>
        /// Returns one category as JSON with its image path resolved. For a CategoryID of 0 or less
        /// no lookup happens, and the reply is the BLL's default category object carrying only the
        /// language id. On any exception the reply is the bare JSON value false instead of an
        /// object.
        /// </summary>
        public ActionResult GetCategoryData(Int32 CategoryID)
        {
            CategorySubCategoryManagement objBLL = new CategorySubCategoryManagement();
            try
            {
                objBLL.modelCategory.objCategoryBE.LanguageID = Convert.ToInt32(Utility.GetWebConfigVar("LanguageID"));
                if (CategoryID > 0)
                {
                    objBLL.modelCategory.objCategoryBE.CategoryID = CategoryID;
                    // Uses the CategoryID set above to fill objCategoryBE, including the stored
                    // image name read on the next lines.
                    objBLL.GetCategoryDetails();

                    // Starts from the default image with HasImage false. For example, an empty
                    // stored Image keeps both values, so the client gets the default picture and
                    // HasImage false.
                    string actualImage = Utility.DefaultItemImage();
                    bool hasImage = false;
                    if (!string.IsNullOrEmpty(objBLL.modelCategory.objCategoryBE.Image))
                    {
                        // GetCategoryImage turns the stored name into the path sent to the client
                        // and sets hasImage through the ref argument.
                        actualImage = Utility.GetCategoryImage(objBLL.modelCategory.objCategoryBE.Image, ref hasImage);
                    }
                    // Overwrites the stored file name with the resolved path, so the JSON carries
                    // something the browser can display rather than the raw name.
                    objBLL.modelCategory.objCategoryBE.Image = actualImage;
                    objBLL.modelCategory.objCategoryBE.HasImage = hasImage;
                }

                return Json(objBLL.modelCategory.objCategoryBE, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                SystemMessaging.WriteToLog("Error in GetCategoryData() method of CatSubcat Controller page. ", ex);
                return Json(false, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Returns the category list as JSON for the reordering screen. This action has no
        /// try/catch, so an exception here goes to the framework's error handling instead of
        /// producing a status reply.
        /// </summary>
        [HttpGet]
        public ActionResult GetOrderedCategoryList()
        {
            CategorySubCategoryManagement objBLL = new CategorySubCategoryManagement();
            objBLL.modelCategory.objCategoryBE.LanguageID = Convert.ToInt32(Utility.GetWebConfigVar("LanguageID"));
            objBLL.GetCategoryList();

            return Json(objBLL.modelCategory.lstCategories, JsonRequestBehavior.AllowGet);
        }
        /// <summary>
        /// Saves a new category order from the posted list. A null or empty list skips the BLL
        /// call. Every run that does not throw returns the same success reply, and the BLL's return
        /// value is not read.
        /// </summary>
        [HttpPost]
        public ActionResult UpdateCategoriesOrder(List<CategoryBE> orderedCategories)
        {
            if(orderedCategories != null && orderedCategories.Count > 0)
            {
                CategorySubCategoryManagement objBLL = new CategorySubCategoryManagement();
                objBLL.UpdateCategoryOrder(orderedCategories);                
            }
            return Json(new
            {
                status = true,
                msg = "Updated sort order successfully."
            }, JsonRequestBehavior.AllowGet);
        }
        /// <summary>
        /// Creates or updates a category from the posted form. Result 0 means the name is already
        /// taken and 1 means success. Any other result, or a failed model validation, produces the
        /// generic error reply. For example, a result of 2 falls through to the generic error.
        /// </summary>
        [HttpPost]
        public ActionResult AddUpdateCategory(CategoryBE model)
        {
            CategorySubCategoryManagement objBLL = new CategorySubCategoryManagement();
            int result = 0;
            try
            {
                if (ModelState.IsValid)
                {
                    // Assigning the posted model replaces the BLL's own category object, so the
                    // language id has to be set after this line or it would be lost. Any language
                    // id sent by the client is overwritten with the config value.
                    objBLL.modelCategory.objCategoryBE = model;
                    objBLL.modelCategory.objCategoryBE.LanguageID = Convert.ToInt32(Utility.GetWebConfigVar("LanguageID"));
                    result = objBLL.AddUpdateCategoryDetails();
                    if (result == 0)
                    {
                        return Json(new
                        {
                            status = false,
                            msg = "Category with same name already Exists. Please use different name.",
                            modelCategoryID = model.CategoryID
                        });
                    }
                    else if (result == 1)
                    {
                        // modelCategoryID is read from the same object handed to the BLL, so the
                        // client receives whatever CategoryID that object holds once the save
                        // returns.
                        return Json(new
                        {
                            status = true,
                            msg = "Category created / updated successfully.",
                            modelCategoryID = model.CategoryID
                        });
                    }
                }

                return Json(new
                {
                    status = false,
                    msg = "Some system error occured, please contact administrator.",
                    modelCategoryID = model.CategoryID
                });
            }
            catch (Exception ex)
            {
                SystemMessaging.WriteToLog("Error in GetCategoryData() method of AddUpdateCategory Controller page. ", ex);
                return Json(new
                {
                    status = false,
                    msg = "Some system error occured, please contact administrator.",
                    modelCategoryID = model.CategoryID
                });
            }
        }

        /// <summary>
        /// Deletes a category only when it has no subcategories. The details are loaded first
        /// because SubCategoryCount comes from that lookup. A CategoryID of 0 or less skips all of
        /// this and returns the generic error.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult DeleteCategory(Int32 CategoryID)
        {
            CategorySubCategoryManagement objBLL = new CategorySubCategoryManagement();
            try
            {                
                if (CategoryID > 0)
                {
                    objBLL.modelCategory.objCategoryBE.LanguageID = Convert.ToInt32(Utility.GetWebConfigVar("LanguageID"));
                    objBLL.modelCategory.objCategoryBE.CategoryID = CategoryID;
                    objBLL.GetCategoryDetails();
                    // For example, a SubCategoryCount of 3 skips the delete and returns the
                    // refusal message about active sub-categories.
                    if (objBLL.modelCategory.objCategoryBE.SubCategoryCount == 0)
                    {
                        int result = objBLL.DeleteCategory(CategoryID);
                        // Unlike add and update, the delete call reports success with 0 and treats
                        // any other value as failure.
                        if (result == 0)
                        {
                            return Json(new { status = true, msg = "Category Deleted Successfully." }, JsonRequestBehavior.AllowGet);
                        }
                        else
                        {
                            return Json(new { status = false, msg = "Some system error occured, please contact administrator." }, JsonRequestBehavior.AllowGet);
                        }
                    }
                    else
                    {
                        return Json(new { status = false, msg = "Category can not be deleted. It has active sub-categories in it." }, JsonRequestBehavior.AllowGet);
                    }
                }
                return Json(new { status = false, msg = "Some system error occured, please contact administrator." }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                SystemMessaging.WriteToLog("Error in DeleteCategory() method of AddUpdateCategory Controller page. ", ex);
                return Json(new { status = false, msg = "Some system error occured, please contact administrator." }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Uploads a new category image. The file comes from the multipart field named
        /// UploadedFile, and the CategoryBE fields come from the same form.
        /// </summary>
        [HttpPost]
        public ActionResult UpdateCategoryImage(CategoryBE model)
        {
            int result = 0;
            CategorySubCategoryManagement objBLL = new CategorySubCategoryManagement();
            try
            {
                // When the request has no field with this name the indexer yields null, and that
                // null is passed to ProcessImageUpdate unchanged.
                HttpPostedFileBase file = Request.Files["UploadedFile"];
                // The same method name is called with a SubCategoryBE in UpdateSubCategoryImage.
                // Here only a result of 1 counts as success.
                result = objBLL.ProcessImageUpdate(model, file);
                if (result == 1)
                {
                    return Json(new
                    {
                        status = true,
                        msg = "Category image uploaded successfully.",
                        modelCategoryID = model.CategoryID
                    });
                }
                return Json(new
                {
                    status = false,
                    msg = "Some system error occured, please contact administrator.",
                    modelCategoryID = model.CategoryID
                });
            }
            catch (Exception ex)
            {
                SystemMessaging.WriteToLog("Error in GetCategoryData() method of AddUpdateCategory Controller page. ", ex);
                return Json(new
                {
                    status = false,
                    msg = "Some system error occured, please contact administrator.",
                    modelCategoryID = model.CategoryID
                });
            }
        }

        /// <summary>
        /// Removes a category's image, passing the id and the client-supplied file name to the BLL
        /// without checking either. A result of 0 means success.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult DeleteCategoryImage(int CategoryID, string FileName)
        {
            int result = 0;
            CategorySubCategoryManagement objBLL = new CategorySubCategoryManagement();
            try
            {                
                result = objBLL.DeleteCategoryImage(CategoryID, FileName);
                if (result == 0)
                {
                    return Json(new
                    {
                        status = true,
                        msg = "Category image deleted successfully.",
                        modelCategoryID = CategoryID
                    }, JsonRequestBehavior.AllowGet);
                }
                return Json(new
                {
                    status = false,
                    msg = "Some system error occured, please contact administrator.",
                    modelCategoryID = CategoryID
                }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                SystemMessaging.WriteToLog("Error in GetCategoryData() method of AddUpdateCategory Controller page. ", ex);
                return Json(new
                {
                    status = false,
                    msg = "Some system error occured, please contact administrator.",
                    modelCategoryID = CategoryID
                }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Renders the subcategory management page from modelSubCategory, filled by
        /// GetCategoryListSubCategoryList. As on the category page, a failure is logged and the
        /// view renders with whatever the model holds.
        /// </summary>
        public ActionResult SubCategoryManagement()
        {
            CategorySubCategoryManagement objBLL = new CategorySubCategoryManagement();
            try
            {
                objBLL.modelSubCategory.objSubCategoryBE.LanguageID = Convert.ToInt32(Utility.GetWebConfigVar("LanguageID"));
                objBLL.GetCategoryListSubCategoryList();
            }
            catch (Exception ex)
            {
                SystemMessaging.WriteToLog("Error in SubCategoryManagement() method of CatSubcat Controller page. ", ex);
            }

            return View(objBLL.modelSubCategory);
        }

        /// <summary>
        /// Returns the subcategories of one category as JSON. For a CategoryID of 0 or less the
        /// list is returned as the BLL created it, with no lookup. An exception produces an HTTP
        /// 500 status instead of a JSON body.
        /// </summary>
        public ActionResult GetSubCategoryByCategoryID(Int32 CategoryID)
        {
            CategorySubCategoryManagement objBLL = new CategorySubCategoryManagement();
            try
            {
                if (CategoryID > 0)
                {
                    objBLL.modelSubCategory.objSubCategoryBE.LanguageID = Convert.ToInt32(Utility.GetWebConfigVar("LanguageID"));
                    objBLL.modelSubCategory.objSubCategoryBE.CategoryID = CategoryID;
                    // Reads the language and category ids set on the two lines above from
                    // objSubCategoryBE and fills lstSubCategories.
                    objBLL.GetSubCategoryListByCategoryID();
                }

                return Json(objBLL.modelSubCategory.lstSubCategories, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                SystemMessaging.WriteToLog("Error in GetSubCategoryByCategoryID() action method of CatSubcat Controller.cs => ", ex);
            }
            // Only reached from the catch block, because the try block returns on every path that
            // does not throw.
            return new HttpStatusCodeResult(System.Net.HttpStatusCode.InternalServerError);
        }

        /// <summary>
        /// Returns the sort fields for one subcategory as JSON. The list starts empty, so a
        /// SubCategoryID of 0 or less answers with an empty JSON array and makes no BLL call.
        /// Exceptions produce HTTP 500.
        /// </summary>
        public ActionResult GetSortFieldsBySubCategoryID(Int32 SubCategoryID)
        {
            CategorySubCategoryManagement objBLL = new CategorySubCategoryManagement();
            List<SortFieldNames> sortFields = new List<SortFieldNames>();
            try
            {
                if (SubCategoryID > 0)
                {
                    sortFields = objBLL.GetSortFieldsBySubCategoryID(SubCategoryID);
                }

                return Json(sortFields, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                SystemMessaging.WriteToLog("Error in GetSubCategoryByCategoryID() action method of CatSubcat Controller.cs => ", ex);
            }
            return new HttpStatusCodeResult(System.Net.HttpStatusCode.InternalServerError);
        }


        /// <summary>
        /// Returns one subcategory as JSON with both its image and its logo resolved to display
        /// paths, each with its own flag. Ids of 0 or less return the default object with only the
        /// language id set, and exceptions return the JSON value false.
        /// </summary>
        public ActionResult GetSubCategoryDetails(Int32 SubCategoryID)
        {
            CategorySubCategoryManagement objBLL = new CategorySubCategoryManagement();
            try
            {
                objBLL.modelSubCategory.objSubCategoryBE.LanguageID = Convert.ToInt32(Utility.GetWebConfigVar("LanguageID"));
                if (SubCategoryID > 0)
                {
                    objBLL.modelSubCategory.objSubCategoryBE.SubCategoryID = SubCategoryID;
                    // Must run before the image fields are read, because it is what fills Image
                    // and SubCategoryLogo from the stored record.
                    objBLL.GetSubCategoryDetails();

                    string actualImage = Utility.DefaultItemImage();
                    bool hasImage = false;
                    bool hasSubCatgoryLogo = false;

                    // The logo follows the same rule as the image below. An empty name gives the
                    // default picture and leaves hasSubCatgoryLogo false, and otherwise
                    // GetSubCategoryImage resolves the path and sets the flag.
                    string actualSubCatgoryLogo = string.IsNullOrEmpty(objBLL.modelSubCategory.objSubCategoryBE.SubCategoryLogo) ?
                        Utility.DefaultItemImage() :
                        Utility.GetSubCategoryImage(objBLL.modelSubCategory.objSubCategoryBE.SubCategoryLogo, ref hasSubCatgoryLogo);

                    if (!string.IsNullOrEmpty(objBLL.modelSubCategory.objSubCategoryBE.Image))
                    {
                        actualImage = Utility.GetSubCategoryImage(objBLL.modelSubCategory.objSubCategoryBE.Image, ref hasImage);
                    }
                    // For example, an empty logo and a stored image name give the default logo
                    // with SubCategoryLogoHasImage false, while Image and HasImage come from
                    // GetSubCategoryImage.
                    objBLL.modelSubCategory.objSubCategoryBE.Image = actualImage;
                    objBLL.modelSubCategory.objSubCategoryBE.HasImage = hasImage;
                    objBLL.modelSubCategory.objSubCategoryBE.SubCategoryLogo = actualSubCatgoryLogo;
                    objBLL.modelSubCategory.objSubCategoryBE.SubCategoryLogoHasImage = hasSubCatgoryLogo;
                }

                return Json(objBLL.modelSubCategory.objSubCategoryBE, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                SystemMessaging.WriteToLog("Error in GetSubCategoryDetails() method of CatSubcat Controller page. ", ex);
                return Json(false, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Creates or updates a subcategory with the same result rules as AddUpdateCategory. Result
        /// 0 means the name is taken, 1 means success, and anything else or a failed validation
        /// gives the generic error.
        /// </summary>
        [HttpPost]
        public ActionResult AddUpdateSubCategory(SubCategoryBE model)
        {
            CategorySubCategoryManagement objBLL = new CategorySubCategoryManagement();
            int result = 0;
            try
            {
                if (ModelState.IsValid)
                {
                    // Replaces the BLL's subcategory object with the posted one, so the config
                    // language id set next overrides any value from the client.
                    objBLL.modelSubCategory.objSubCategoryBE = model;
                    objBLL.modelSubCategory.objSubCategoryBE.LanguageID = Convert.ToInt32(Utility.GetWebConfigVar("LanguageID"));
                    result = objBLL.AddUpdateSubCategoryDetails();
                    if (result == 0)
                    {
                        return Json(new
                        {
                            status = false,
                            msg = "Sub Category with same name already Exists. Please use different name.",
                            modelSubCategoryID = model.SubCategoryID
                        });
                    }
                    else if (result == 1)
                    {
                        return Json(new
                        {
                            status = true,
                            msg = "Sub Category created / updated successfully.",
                            modelSubCategoryID = model.SubCategoryID
                        });
                    }
                }

                return Json(new
                {
                    status = false,
                    msg = "Some system error occured, please contact administrator.",
                    modelSubCategoryID = model.SubCategoryID
                });
            }
            catch (Exception ex)
            {
                SystemMessaging.WriteToLog("Error in GetCategoryData() method of AddUpdateCategory Controller page. ", ex);
                return Json(new
                {
                    status = false,
                    msg = "Some system error occured, please contact administrator.",
                    modelSubCategoryID = model.SubCategoryID
                });
            }
        }

        /// <summary>
        /// Saves the posted filter list for a subcategory. ModelState covers the bound list items.
        /// A BLL result of 0 yields the failure message, 1 the success message, and any other value
        /// the generic error.
        /// </summary>
        [HttpPost]
        public ActionResult AddUpdateFilters(List<SubcategoryFilter> filters)
        {
            CategorySubCategoryManagement objBLL = new CategorySubCategoryManagement();
            int result = 0;
            try
            {
                if (ModelState.IsValid)
                {

                    result = objBLL.AddUpdateFilters(1, filters);
                    if (result == 0)
                    {
                        return Json(new { status = false, msg = "Enable to add subcategory filters" });
                    }
                    else if (result == 1)
                    {
                        return Json(new { status = true, msg = "Sub Category Filters Successfully Saved." });
                    }
                }
                return Json(new { status = false, msg = "Some system error occured, please contact administrator." });
            }
            catch (Exception ex)
            {
                SystemMessaging.WriteToLog("Error in AddUpdateFilters() method of CatSubcat Controller page. ", ex);
                return Json(new { status = false, msg = "Some system error occured, please contact administrator." });
            }
        }

        /// <summary>
        /// Returns the filters of a subcategory wrapped in a status, message and filters object.
        /// The id goes to the BLL as received, with no range check.
        /// </summary>
        public JsonResult GetSubCategoryFilters(int subcategoryID)
        {
            CategorySubCategoryManagement objBLL = new CategorySubCategoryManagement();
            try
            {
                var filters = objBLL.GetSubCategoryFilters(subcategoryID);
                return Json(new { status = true, msg = "Success", filters = filters }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                SystemMessaging.WriteToLog("Error in GetSubCategoryFilters() method of CatSubcat Controller page. ", ex);
                return Json(new { status = false, msg = "Some system error occured, please contact administrator." }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Deletes one filter. The BLL answers with text: null or empty means success, and any
        /// other text becomes the message sent back with status false.
        /// </summary>
        [HttpPost]
        public JsonResult DeleteSubcategoryFilter(int filterID)
        {
            CategorySubCategoryManagement objBLL = new CategorySubCategoryManagement();
            try
            {
                var res = objBLL.DeleteSubCategoryFilter(filterID);
                return Json(new { status = string.IsNullOrEmpty(res), msg = string.IsNullOrEmpty(res) ? "Selected Filter Successfully Deleted!" : res }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                SystemMessaging.WriteToLog("Error in DeleteSubcategoryFilter() method of CatSubcat Controller page. ", ex);
                return Json(new { status = false, msg = "Some system error occured, please contact administrator." }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Deletes a subcategory only when it has no items, loading its details first to get
        /// ItemCount. Both reply fields start as false and empty, so a SubCategoryID of 0 or less
        /// returns status false with an empty message.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult DeleteSubCategory(Int32 SubCategoryID)
        {
            var result = false;
            string msg = string.Empty;
            CategorySubCategoryManagement objBLL = new CategorySubCategoryManagement();
            try
            {
                if (SubCategoryID > 0)
                {
                    objBLL.modelSubCategory.objSubCategoryBE.LanguageID = Convert.ToInt32(Utility.GetWebConfigVar("LanguageID"));
                    objBLL.modelSubCategory.objSubCategoryBE.SubCategoryID = SubCategoryID;
                    objBLL.GetSubCategoryDetails();
                    // For example, an ItemCount of 2 leaves result false and sends the message
                    // about active items.
                    if (objBLL.modelSubCategory.objSubCategoryBE.ItemCount == 0)
                    {
                        // A delete result of 0 maps to true. Any other value maps to false and
                        // selects the generic error text on the next line.
                        result = objBLL.DeleteSubCategory(SubCategoryID) == 0 ? true : false;
                        msg = result ? "Sub Category Deleted Successfully." : "Some system error occured, please contact administrator.";
                    }
                    else
                    {
                        msg = "Sub Category can not be deleted, It has active item/s.";
                    }
                }
                return Json(new { status = result, msg = msg, modelSubCategoryID = SubCategoryID }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                SystemMessaging.WriteToLog("Error in DeleteCategory() method of AddUpdateCategory Controller page. ", ex);
                return Json(new { status = false, msg = "Some system error occured, please contact administrator.", modelSubCategoryID = SubCategoryID }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Uploads a subcategory image through the same ProcessImageUpdate call used for
        /// categories, reading the file from the UploadedFile field. Only a result of 1 counts as
        /// success.
        /// </summary>
        [HttpPost]
        public ActionResult UpdateSubCategoryImage(SubCategoryBE model)
        {
            int result = 0;
            CategorySubCategoryManagement objBLL = new CategorySubCategoryManagement();
            try
            {
                HttpPostedFileBase file = Request.Files["UploadedFile"];
                result = objBLL.ProcessImageUpdate(model, file);
                if (result == 1)
                {
                    return Json(new
                    {
                        status = true,
                        msg = "Image uploaded successfully.",
                        modelSubCategoryID = model.SubCategoryID
                    });
                }
                return Json(new
                {
                    status = false,
                    msg = "Some system error occured, please contact administrator.",
                    modelSubCategoryID = model.SubCategoryID
                });
            }
            catch (Exception ex)
            {
                // The log text gets the method name from the current stack frame at run time
                // rather than from a fixed string.
                SystemMessaging.WriteToLog("Error in " + new System.Diagnostics.StackFrame().GetMethod().Name + " method of CatSubcat Controller page. ", ex);
                return Json(new
                {
                    status = false,
                    msg = "Some system error occured, please contact administrator.",
                    modelSubCategoryID = model.SubCategoryID
                });
            }
        }

        /// <summary>
        /// Removes a subcategory image or logo. isLogoUpdate is passed to the BLL unchanged, and a
        /// request that omits it sends false. A result of 0 means success.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult DeleteSubCategoryImage(int SubCategoryID, string FileName, bool isLogoUpdate=false)
        {
            int result = 0;
            CategorySubCategoryManagement objBLL = new CategorySubCategoryManagement();
            try
            {
                result = objBLL.DeleteSubCategoryImage(SubCategoryID, FileName, isLogoUpdate);
                if (result == 0)
                {
                    return Json(new
                    {
                        status = true,
                        msg = "Image deleted successfully.",
                        modelSubCategoryID = SubCategoryID
                    }, JsonRequestBehavior.AllowGet);
                }
                return Json(new
                {
                    status = false,
                    msg = "Some system error occured, please contact administrator.",
                    modelSubCategoryID = SubCategoryID
                }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                SystemMessaging.WriteToLog("Error in GetCategoryData() method of DeleteSubCategoryImage Controller page. ", ex);
                return Json(new
                {
                    status = false,
                    msg = "Some system error occured, please contact administrator.",
                    modelSubCategoryID = SubCategoryID
                }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Saves a new subcategory order in the same way as UpdateCategoriesOrder: an empty or null
        /// list skips the BLL call, and the success reply is sent in every case that does not
        /// throw. With no verb attribute, MVC routes any HTTP method here.
        /// </summary>
        public ActionResult UpdateSubCategoriesOrder(List<SubCategoryBE> orderedSubCategories)
        {
            if (orderedSubCategories != null && orderedSubCategories.Count > 0)
            {
                CategorySubCategoryManagement objBLL = new CategorySubCategoryManagement();
                objBLL.UpdateSubCategoryOrder(orderedSubCategories);
            }
            return Json(new
            {
                status = true,
                msg = "Updated sort order successfully."
            }, JsonRequestBehavior.AllowGet);
        }
    }
}
