/*
 * Serves the admin pages for item specifications: creating and editing them, keeping their
 * dropdown options and assigning them to categories. Each action builds a fresh
 * ItemSpecificationService and turns its integer results into views or JSON. A result above zero
 * means success, and on failure an out value above zero means the name already exists. Successful
 * full-page saves redirect to the Edit GET after putting a message in TempData, and Edit reads
 * that message into the model. Option, delete and assignment actions answer with a JSON object
 * holding status and message for the page's scripts.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using ZENTEVEL.BE.Models;
using ZENTEVEL.BE.ViewModel;
using ZENTEVEL.BLL;

namespace ZENTEVEL.Areas.Admin.Controllers
{
    /// <summary>
    /// Holds no fields; each action creates its own service objects, so no state is kept between
    /// calls.
    /// </summary>
    public class SpecificationManagerController : Controller
    {

        /// <summary>
        /// GET: Product Specification Index Page to view the list of product specifications
        /// </summary>
        /// <returns></returns>
        public ActionResult Index()
        {
            SpecificationManagerViewModel model = new SpecificationManagerViewModel();
            CategorySubCategoryManagement cri = new CategorySubCategoryManagement();
            // LanguageID comes from the web config and is set on the category criteria before
            // GetCategoryList is called; a setting that is not a number makes Convert.ToInt32
            // throw FormatException.
            cri.modelCategory.objCategoryBE.LanguageID = System.Convert.ToInt32(Utilities.Utility.GetWebConfigVar("LanguageID"));
            ItemSpecificationService objSpecification = new ItemSpecificationService();
            cri.GetCategoryList();
            model.ItemSpecifications = objSpecification.GetItemSpecificationList(0);
            // A null category model or list becomes an empty list, so the view always gets a
            // non-null Categories collection.
            model.Categories = cri.modelCategory != null && cri.modelCategory.lstCategories != null ? cri.modelCategory.lstCategories : new List<Categories>();

            return View("SpecificationAssignment", model);

        }

        /// <summary>
        /// POST: Specification list by category id selection filter
        /// </summary>
        /// <param name="categoryID"></param>
        /// <returns></returns>
        public ActionResult GetSpecificationList(int? categoryID)
        {
            SpecificationManagerViewModel model = new SpecificationManagerViewModel();
            ItemSpecificationService objSpecification = new ItemSpecificationService();
            // A missing categoryID becomes 0, so a request without the parameter takes the else
            // branch and gets the flat specification list.
            model.CategoryID = categoryID.HasValue ? categoryID.Value : 0;
            model.ItemSpecifications = objSpecification.GetCategoryItemSpecificationList(model.CategoryID);
            if (model.CategoryID > 0)
            {
                // With a category chosen, the list is split on the IsSeleted flag: 1 goes to the
                // assigned list, 0 to the unassigned one, and any other value lands in neither.
                // For example, flags 1, 0, 1 give two assigned specifications and one unassigned.
                model.AssignedItemSpecifications = model.ItemSpecifications.Where(m => m.IsSeleted == 1).ToList();
                model.UnAssignedItemSpecifications = model.ItemSpecifications.Where(m => m.IsSeleted == 0).ToList();
                // The category partial gets the whole model, while the no-category branch passes
                // only the specification list to _SpecificationList.
                return View("_CategorySpecificationList", model);
            }
            else
                return View("_SpecificationList", model.ItemSpecifications);
        }

        /// <summary>
        /// GET: Add New Specification
        /// </summary>
        /// <returns></returns>
        public ActionResult Create()
        {
            // Starts the form with a new ItemSpecification so the view has a non-null model.
            return View("AddSpecification", new ItemSpecification());
        }

        /// <summary>
        /// POST: To add new specification in system
        /// </summary>
        /// <param name="specification">Model to create new specification</param>
        /// <returns></returns>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Create(ItemSpecification specification)
        {
            try
            {
                if (ModelState.IsValid)
                {
                    int existStatus = 0;
                    ItemSpecificationService objSpecification = new ItemSpecificationService();
                    // A checked IsDropDown is stored as Type 2 and an unchecked one as Type 1; the
                    // Edit GET maps Type 2 back to IsDropDown, so the two mappings must stay in
                    // step.
                    specification.Type = specification.IsDropDown ? 2 : 1;
                    // A result above zero means the save worked; otherwise an existStatus above
                    // zero picks the duplicate-name message, and any other value picks the generic
                    // failure message.
                    if (objSpecification.AddUpdateItemSpecification(specification, out existStatus) > 0)
                    {
                        // TempData outlives the redirect, so the Edit GET shows this message once,
                        // after which it is gone.
                        TempData["Message"] = "Item Specification added successfully!!";
                        // The redirect uses specification.ItemSpecificationID as it stands after
                        // the service call.
                        return RedirectToAction("Edit", new { ID = specification.ItemSpecificationID });
                    }
                    else
                        specification.Message = existStatus > 0 ? "Specification with same name already exists!!" : "Not able to perform operation. Please contact Administrative!!!";

                }
                // Reached when validation fails or the save returns zero or less; the form comes
                // back as a partial with the posted values and any Message.
                return PartialView("AddSpecification", specification);
            }
            catch
            {
                // Any exception returns the form with what the user entered and the failure message.
                specification.Message = "Not able to perform operation. Please contact Administrative!!!";
                return PartialView("AddSpecification", specification);
            }
        }

        /// <summary>
        /// GET: Edit specification details
        /// </summary>
        /// <param name="id">Specification ID to edit specification</param>
        /// <returns></returns>
        public ActionResult Edit(int id)
        {
            ItemSpecificationService objSpecification = new ItemSpecificationService();
            // An unknown id gives an empty specification, so the view is still reached.
            ItemSpecification Specification = objSpecification.GetItemSpecificationDetails(id) ?? new ItemSpecification();
            // Type 2 turns back into a checked IsDropDown, the reverse of the mapping in the POST
            // actions.
            Specification.IsDropDown = Specification.Type == 2 ? true : false;
            // Reading TempData here uses up the success message set by Create or Edit before the
            // redirect; a direct visit shows an empty message.
            Specification.Message = TempData["Message"] != null ? TempData["Message"].ToString() : string.Empty;
            return View("EditSpecification", Specification ?? new ItemSpecification());
        }

        /// <summary>
        /// POST: To update specification 
        /// </summary>
        /// <param name="specification">model to update existing specification</param>
        /// <returns></returns>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Edit(ItemSpecification specification)
        {
            try
            {
                if (ModelState.IsValid)
                {
                    int existStatus = 0; ;
                    ItemSpecificationService objSpecification = new ItemSpecificationService();
                    // Uses the same Type mapping and the same AddUpdateItemSpecification call as
                    // Create, and the posted ItemSpecificationID goes to the service with the
                    // model.
                    specification.Type = specification.IsDropDown ? 2 : 1;
                    if (objSpecification.AddUpdateItemSpecification(specification, out existStatus) > 0)
                    {
                        // On success the user returns to this record's Edit GET, which shows this
                        // message.
                        TempData["Message"] = "Item Specification updated successfully!!";
                        return RedirectToAction("Edit", new { ID = specification.ItemSpecificationID });
                    }
                    else
                        specification.Message = existStatus > 0 ? "Specification with same name already exists!!" : "Not able to perform operation. Please contact Administrative!!!";
                }
                // Validation and save failures return the edit partial with the posted values, so
                // the user's changes stay on the form.
                return PartialView("EditSpecification", specification);
            }
            catch
            {
                specification.Message = "Not able to perform operation. Please contact Administrative!!!";
                return PartialView("EditSpecification", specification);
            }
        }

        /// <summary>
        /// POST: To delete specification
        /// </summary>
        /// <param name="specificationID"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult Delete(int specificationID)
        {
            try
            {
                // Ids of zero or below are turned away without calling the service.
                if (specificationID > 0)
                {
                    ItemSpecificationService objSpecification = new ItemSpecificationService();
                    // A result above zero counts as deleted; a result of zero or less, or any
                    // exception caught below, gives status false.
                    if (objSpecification.DeleteItemSpecification(specificationID) > 0)
                    {
                        // Each JSON action in this controller returns status and message, so page
                        // scripts can handle them the same way.
                        return Json(new { status = true, message = "Option has been deleted successfully." }, JsonRequestBehavior.AllowGet);
                    }
                    else
                        return Json(new { status = false, message = "Not able to delete the specification. Please try again!!" }, JsonRequestBehavior.AllowGet);
                }
                else
                    return Json(new { status = false, message = "Could not found specification id. Please refresh page and try again!!" }, JsonRequestBehavior.AllowGet);
            }
            catch
            {
                return Json(new { status = false, message = "Not able to delete the specification. Please try again!!" }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// GET: To get the item specification option list
        /// </summary>
        /// <param name="itemSpeficationID"></param>
        /// <returns></returns>
        public ActionResult ItemSpecificationOptionList(int itemSpeficationID)
        {
            ItemSpecificationService objSpecification = new ItemSpecificationService();
            ItemSpecificationOptionViewModel model = new ItemSpecificationOptionViewModel();
            // For an id of zero or below the model is sent unfilled, with ItemSpecificationID and
            // SpecificationOptions left at their defaults.
            if (itemSpeficationID > 0)
            {
                model.ItemSpecificationID = itemSpeficationID;
                model.SpecificationOptions = objSpecification.GetItemSpecificationOptionList(itemSpeficationID);
            }
            return View("_SpecificationOptionList", model);
        }

        /// <summary>
        /// POST: To add specification option
        /// </summary>
        /// <param name="itemSpecificationID"></param>
        /// <param name="optionName"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult AddSpecificationOption(int itemSpecificationID, string optionName)
        {
            int existStatus;
            // Both checks must pass before the service is called; a name of only spaces is not
            // empty here and is passed on.
            if (itemSpecificationID > 0 && !string.IsNullOrEmpty(optionName))
            {
                ItemSpecificationService objSpecification = new ItemSpecificationService();
                // The option is sent with ItemSpecificationOptionID 0, while
                // EditSpecificationOption sends the existing id to the same service call. On
                // failure, an existStatus above zero gives the duplicate-name message.
                if (objSpecification.AddUpdateItemSpecificationOption(new ItemSpecificationOption { ItemSpecificationID = itemSpecificationID, ItemSpecificationOptionID = 0, OptionName = optionName }, out existStatus) > 0)
                {
                    return Json(new { status = true, message = "Option has been added successfully." }, JsonRequestBehavior.AllowGet);
                }
                else
                    return Json(new { status = false, message = existStatus > 0 ? "Option name already exist. Please try with new option name." : "Not able to perform opration. Please try later or contact Admin!!" }, JsonRequestBehavior.AllowGet);
            }
            else
                return Json(new { status = false, message = string.IsNullOrEmpty(optionName) ? "Option name should not be empty!!" : "Could not found item specification id! Please refresh page and try again!!" }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// POST: To edit item specification option
        /// </summary>
        /// <param name="itemSpecificationOptionID"></param>
        /// <param name="itemSpecificationID"></param>
        /// <param name="optionName"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult EditSpecificationOption(int itemSpecificationOptionID, int itemSpecificationID, string optionName)
        {
            int existStatus;
            // All three values must be set before saving. The failure message checks an empty name
            // first, then a zero specification id, then a zero option id, and otherwise gives a
            // general message. For example, itemSpecificationID -1 with a name set gets the
            // general message.
            if (itemSpecificationID > 0 && itemSpecificationOptionID > 0 && !string.IsNullOrEmpty(optionName))
            {
                ItemSpecificationService objSpecification = new ItemSpecificationService();
                // Passes the existing option id to the same AddUpdateItemSpecificationOption call
                // that adding uses; on failure, an existStatus above zero gives the duplicate-name
                // message.
                if (objSpecification.AddUpdateItemSpecificationOption(new ItemSpecificationOption { ItemSpecificationID = itemSpecificationID, ItemSpecificationOptionID = itemSpecificationOptionID, OptionName = optionName }, out existStatus) > 0)
                {
                    return Json(new { status = true, message = "Option has been updated successfully." }, JsonRequestBehavior.AllowGet);
                }
                else
                    return Json(new { status = false, message = existStatus > 0 ? "Option name already exist. Please try with new option name." : "Not able to perform opration. Please try later or contact Admin!!" }, JsonRequestBehavior.AllowGet);
            }
            else
                return Json(new { status = false, message = string.IsNullOrEmpty(optionName) ? "Option name should not be empty!!" : itemSpecificationID == 0 ? "Could not found item specification id! Please refresh page and try again!!" : itemSpecificationOptionID == 0 ? "Could not found item specification id! Please refresh page and try again!!" : "Not able to process the request. Please refresh page and try again." }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// GET: To fetch specification option details
        /// </summary>
        /// <param name="itemSpecificationOptionID"></param>
        /// <returns></returns>
        public ActionResult GetSpecificationOption(int itemSpecificationOptionID)
        {
            // Only ids above zero reach the service.
            if (itemSpecificationOptionID > 0)
            {
                ItemSpecificationService objSpecification = new ItemSpecificationService();
                ItemSpecificationOption option = objSpecification.GetItemSpecificationOptionDetails(itemSpecificationOptionID);
                // status is true whenever the id is positive, and Option is whatever the service
                // returned for that id.
                return Json(new { status = true, message = "", Option = option }, JsonRequestBehavior.AllowGet);
            }
            else
                return Json(new { status = false, message = "Spefication option id could not found. Please refresh page and try again." }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// POST: To delete the specification option from the database
        /// </summary>
        /// <param name="specificationOptionID"></param>
        /// <returns></returns>
        [HttpPost]				  
        public ActionResult DeleteSpecificationOption(int specificationOptionID)
        {
            try
            {
                // Works like Delete: non-positive ids and results of zero or less give status
                // false, and the catch turns exceptions into the same failure message.
                if (specificationOptionID > 0)
                {
                    ItemSpecificationService objSpecification = new ItemSpecificationService();
                    if (objSpecification.DeleteItemSpecificationOption(specificationOptionID) > 0)
                    {
                        return Json(new { status = true, message = "Option has been deleted successfully." }, JsonRequestBehavior.AllowGet);
                    }
                    else
                        return Json(new { status = false, message = "Not able to delete the specification. Please try again!!" }, JsonRequestBehavior.AllowGet);
                }
                else
                    return Json(new { status = false, message = "Could not found specification id. Please refresh page and try again!!" }, JsonRequestBehavior.AllowGet);
            }
            catch
            {
                return Json(new { status = false, message = "Not able to delete the specification. Please try again!!" }, JsonRequestBehavior.AllowGet);
            }
        }



        /// <summary>
        /// POST: To assign specification against perticular category
        /// </summary>
        /// <param name="categoryID"></param>
        /// <param name="specificationID"></param>
        /// <param name="selected"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult AssignItemSpecificationToCategory(int categoryID, int specificationID, int selected)
        {
            // Both ids must be positive; then selected picks the action, 1 to assign and 0 to
            // remove the link.
            if (categoryID > 0 && specificationID > 0)
            {
                string message = string.Empty;
                bool status = false;
                ItemSpecificationService objSpecification = new ItemSpecificationService();
                // A selected value other than 1 or 0 calls no service and returns status false
                // with an empty message; for example, selected 2 gives that result.
                if (selected == 1)
                {
                    if (objSpecification.AssignItemSpecificationToCategory(categoryID, specificationID) > 0)
                    {
                        message = "Specification has been assigned to the Category!!";
                        status = true;
                    }
                    else
                    {
                        message = "Not able to perform operation. Please try again or contact admin!!";
                        status = false;
                    }
                }
                else if (selected == 0)
                {
                    // A result above zero from DeleteCategoryItemSpecification counts as removed.
                    if (objSpecification.DeleteCategoryItemSpecification(categoryID, specificationID) > 0)
                    {
                        message = "Specification has been removed from the Category!!";
                        status = true;
                    }
                    else
                    {
                        message = "Not able to perform operation. Please try again or contact admin!!";
                        status = false;
                    }
                }
                return Json(new { status = status, message = message }, JsonRequestBehavior.AllowGet);
            }
            else
                return Json(new { status = false, message = "Category id or specification id should be greater than. Please try again!!" }, JsonRequestBehavior.AllowGet);
        }	   
    }
}
