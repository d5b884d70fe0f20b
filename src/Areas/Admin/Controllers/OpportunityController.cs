/*
 * Runs the admin pages for sales opportunities: a list fed by a paged, sorted and searched grid,
 * the create and edit form, and the products and notes attached to one opportunity. Actions work
 * through an Opportunity business object, calling its load or save methods and passing an entity,
 * list or view model to a view, partial or JSON result. The main form follows post-redirect-get:
 * AddUpdate stores the record, leaves its message in TempData and redirects to Create, which reads
 * that message back once. Product deletes and note adds redirect to the action that lists them
 * again, while product saves return the reset product form.
 */
#region NamespaceReferences

using ZENTEVEL.BE.ViewModel;
using ZENTEVEL.BLL;
using ZENTEVEL.DAL;
using ZENTEVEL.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

#endregion NamespaceReferences

namespace ZENTEVEL.Areas.Admin.Controllers
{
    /// <summary>
    /// Class for opportunity list page
    /// </summary>
    public class OpportunityController : Controller
    {
        /// <summary>
        /// for Filter Opportunities
        /// </summary>
        /// <returns></returns>
        public ActionResult List()
        {
            OpportunitiesViewModel objOpportunitiesViewModel = new OpportunitiesViewModel();
            Opportunity objOpportunity = new Opportunity();
            // The business call fills the new view model in place; nothing is returned from it.
            objOpportunity.GettOpportunityListDetails(objOpportunitiesViewModel);
            return View(objOpportunitiesViewModel);
        }

        /// <summary>
        /// This method is used to get opportunity details.
        /// </summary>
        /// <returns></returns>
        public ActionResult Create(int? ContactID, int? OpportunityID)
        {
            //New instance of class
            Opportunity objOpportunity = new Opportunity();

            //Method to opportunity details
            objOpportunity.GetOpportunityDetails(ContactID, OpportunityID);

            // The message comes from TempData set by AddUpdate before its redirect. Reading it
            // here uses it up, so it shows on this one request only, and a plain visit gets an
            // empty string.
            objOpportunity.objOpportunityBE.SuccessMessage = TempData["SuccessMessage"] != null ? TempData["SuccessMessage"].ToString() : string.Empty;

            return View(objOpportunity.objOpportunityBE);
        }

        /// <summary>
        /// This Method is used to Get the Create Opportunity From Sell Equipment Page of Requested Contact.
        /// </summary>
        /// <param name="ContactID">Select Contact Details Based On This Parameter </param>
        /// <param name="OpportunityID">Select Opportunity Details Based on This Parameter</param>
        /// <returns>Get The Equipment Page  And Follow-up History Details from DataBase</returns>
        public ActionResult CreateOptyFromSell(int? ContactID, int? OpportunityID)
        {
            //Create New  Instance  of BLL Class.
            Opportunity objOpportunity = new Opportunity();

            //Call Method to Get Equipment Page And Follow-Up History  Details.
            objOpportunity.GetOpportunityDetails(ContactID, OpportunityID);

            //Set Type ID=4 For Sell Equipment Form(By Default)
            objOpportunity.objOpportunityBE.OpportunityTypeID = 4;

            // Unlike Create, the type is forced to 4 after loading, so even an existing
            // opportunity is shown with that type.
            return View("CreateOptyFromSell", objOpportunity.objOpportunityBE);
        }

        /// <summary>
        /// This method is used to get funnel stage by type id. 
        /// </summary>
        /// <param name="TypeID"></param>
        /// <returns></returns>
        public ActionResult GetFunnelStageByType(string TypeID)
        {
            try
            {
                //Create New instance of BLL class
                Opportunity objOpportunity = new Opportunity();

                // A non-numeric value such as "abc" throws inside Convert.ToInt32 and ends in the
                // 500 response below. An empty value or "0" skips the lookup and returns the stage
                // list as the new entity holds it.
                if (!string.IsNullOrEmpty(TypeID) && Convert.ToInt32(TypeID) > 0)
                {
                    //Assign Type id  to Opportunity Entity.
                    objOpportunity.objOpportunityBE.OpportunityTypeID = Convert.ToInt32(TypeID);

                    //Call Method to  get funnel Stage based on type id.
                    objOpportunity.GetFunnelStageByTypeID();
                }
                return Json(objOpportunity.objOpportunityBE.lstOpportunityFunnelStage, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                // Only logged; the 500 result after the catch is reached only through this path.
                SystemMessaging.WriteToLog("Error in GetStatesByCountry() action method of ItemCartController.cs => ", ex);
            }
            return new HttpStatusCodeResult(System.Net.HttpStatusCode.InternalServerError);
        }

        /// <summary>
        /// This method is used to add/update opty data.
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult AddUpdate(OpportunityBE model)
        {
            try
            {
                if (ModelState.IsValid)
                {
                    //Creating instance of
                    Opportunity objOpportunity = new Opportunity();

                    //Add update Opty data
                    objOpportunity.ProcessOpportunityData(model);

                    // Both the message and model.OpportunityID are read after
                    // ProcessOpportunityData has run, so the redirect uses the values as they
                    // stand once processing is done.
                    TempData["SuccessMessage"] = model.SuccessMessage;

                    //For Clear Session.
                    SessionValues.sellUsEqpPageDescription = string.Empty;
                    // Both session fields are emptied only after a successful save; a refused or
                    // failed post keeps them.
                    SessionValues.sellUsEqpPageSentReply = string.Empty;

                    // Redirecting instead of rendering means a browser refresh repeats the GET,
                    // not the save.
                    return RedirectToAction("Create", new { OpportunityID = model.OpportunityID });
                }
                else
                {
                    // The form again with the contact and lists of the GET Create, keeping the posted values
                    FillFormLists(model);
                    return View("Create", model);
                }
            }
            catch (Exception ex)
            {
                SystemMessaging.WriteToLog("Error in AddUpdate() method of Opportunity Controller page. ", ex);
                // The model error appears on the re-shown form, because a view is returned here
                // rather than a redirect.
                ModelState.AddModelError("", "System Error Occurred. Please contact Administrator.");
                // The form again with the contact and lists, as for a refused value
                FillFormLists(model);
                return View("Create", model);
            }
        }

        /// <summary>Fills a re-shown Create form with the contact and lists that the GET Create loads.</summary>
        private static void FillFormLists(OpportunityBE model)
        {
            Opportunity objOpportunity = new Opportunity();
            // Loads the stored record by the posted contact and opportunity ids, then copies only
            // display data: contact name, company, email and phone, the type, rating, user and
            // product lists, the notes and the product. Every other field keeps what the user
            // posted.
            objOpportunity.GetOpportunityDetails(model.ContactID, model.OpportunityID);
            OpportunityBE stored = objOpportunity.objOpportunityBE;
            model.FirstName = stored.FirstName; model.LastName = stored.LastName; model.CompanyName = stored.CompanyName;
            model.Email = stored.Email; model.Phone = stored.Phone;
            model.lstOpportunityTypes = stored.lstOpportunityTypes; model.lstRatings = stored.lstRatings; model.lstUsers = stored.lstUsers;
            model.lstProducts = stored.lstProducts; model.lstNotes = stored.lstNotes; model.objProduct = stored.objProduct;
        }

        /// <summary>
        /// Returns the subcategories of one category as JSON. A category id of 0 or less skips the
        /// lookup and returns the list as a new ProductToOpportunity holds it, and errors are
        /// logged and answered with 500.
        /// </summary>
        public ActionResult GetSubCategoryByCategoryID(int CategoryID)
        {
            Opportunity objOpportunity = new Opportunity();
            ProductToOpportunity objProductToOpportunity = new ProductToOpportunity();
            try
            {
                if (CategoryID > 0)
                {
                    objProductToOpportunity.CategoryID = CategoryID;
                    objOpportunity.GetSubCategoryListByCategoryID(objProductToOpportunity);
                }
                return Json(objProductToOpportunity.lstSubCategories, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                SystemMessaging.WriteToLog("Error in GetSubCategoryByCategoryID() action method of Opportunity Controller.cs => ", ex);
            }

            return new HttpStatusCodeResult(System.Net.HttpStatusCode.InternalServerError);
        }

        /// <summary>
        /// This method is used for add update product related data.
        /// </summary>
        /// <param name="objProductToOpportunity"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult AddUpdateProductData(ProductToOpportunity objProductToOpportunity)
        {
            //Creating instance of
            Opportunity objOpportunity = new Opportunity();
            int ProductsToOpportunityID = 0;
            int OpportunityID = 0;
            try
            {
                if (ModelState.IsValid)
                {
                    // Both ids are saved before the call because the posted object is replaced by
                    // a fresh one below.
                    ProductsToOpportunityID = objProductToOpportunity.ProductsToOpportunityID;
                    OpportunityID = objProductToOpportunity.OpportunityID;
                    objOpportunity.AddUpdateProduct(objProductToOpportunity);
                    // A new object carrying only the opportunity id resets the product form for
                    // the next entry, with its category and subcategory lists loaded again.
                    objProductToOpportunity = new ProductToOpportunity();
                    objProductToOpportunity.OpportunityID = OpportunityID;
                    objOpportunity.GetCategoryListSubCategoryList(objProductToOpportunity);
                    // The original id picks the message: for example, 12 means an existing product
                    // was edited, and 0 means a new one was added.
                    if (ProductsToOpportunityID > 0)
                    {
                        // ModelState is cleared so the partial's HTML helpers render the fresh
                        // object's empty values rather than the values just posted.
                        ModelState.Clear();
                        objProductToOpportunity.SuccessMessage = "Product Details updated Successfully!!";
                    }
                    else
                    {
                        ModelState.Clear();
                        objProductToOpportunity.SuccessMessage = "Product Added Successfully!!";
                    }
                    return PartialView("_AdditionalData", objProductToOpportunity);
                }
                else
                {
                    // A refused post returns the posted values in the same partial, with a general
                    // error message.
                    objProductToOpportunity.ErrorMessage = "System Error Occurred. Please contact Administrator.";
                    return PartialView("_AdditionalData", objProductToOpportunity);
                }
            }
            catch (Exception ex)
            {
                SystemMessaging.WriteToLog("Error in AddUpdateProductData() method of Opportunity Controller page. ", ex);
                objProductToOpportunity.ErrorMessage = "System Error Occurred. Please contact Administrator.";
                return PartialView("_AdditionalData", objProductToOpportunity);
            }
        }

        /// <summary>
        /// Removes one product link and redirects to GetProducts, so the caller receives the
        /// refreshed product list whatever the outcome. A return of 0 from the delete counts as
        /// success; an id of 0 or less deletes nothing and sets no message.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult DeleteProduct(int ProductsToOpportunityID, int OpportunityID)
        {
            Opportunity objOpportunity = new Opportunity();

            if (ModelState.IsValid)
            {
                if (ProductsToOpportunityID > 0)
                {
                    if (objOpportunity.DeleteProduct(ProductsToOpportunityID) == 0)
                    {
                        TempData["ProductMessage"] = "Product Deleted Successfully !";
                    }
                    else
                    {
                        TempData["ProductMessage"] = "Product cannot deleted. Some system error occured, please contact administrator.";
                    }
                }

                return RedirectToAction("GetProducts", new { OpportunityID = OpportunityID, Area = "Admin" });
            }
            else
            {
                return RedirectToAction("GetProducts", new { OpportunityID = OpportunityID, Area = "Admin" });
            }
        }

        /// <summary>
        /// Renders the products of one opportunity as a partial; DeleteProduct redirects here.
        /// </summary>
        public ActionResult GetProducts(int OpportunityID)
        {
            Opportunity objOpportunity = new Opportunity();
            List<ProductToOpportunity> objProductToOpportunityList = new List<ProductToOpportunity>();
            // The empty list created above is replaced by the result of the business call.
            objProductToOpportunityList = objOpportunity.GetProductList(OpportunityID);
            return PartialView("_Products", objProductToOpportunityList);
        }

        /// <summary>
        /// Loads one product for editing into the same partial used for adding. GetProductDetails
        /// takes the object by reference and may replace it, so the category lists are loaded
        /// afterwards onto whichever object it leaves.
        /// </summary>
        public ActionResult EditProduct(int ProductsToOpportunityID)
        {
            Opportunity objOpportunity = new Opportunity();
            ProductToOpportunity objProductToOpportunity = new ProductToOpportunity();
            try
            {
                objProductToOpportunity.ProductsToOpportunityID = ProductsToOpportunityID;
                objOpportunity.GetProductDetails(ref objProductToOpportunity);
                objOpportunity.GetCategoryListSubCategoryList(objProductToOpportunity);
                return PartialView("_AdditionalData", objProductToOpportunity);
            }
            catch (Exception ex)
            {
                SystemMessaging.WriteToLog("Error in EditProduct() method of Opportunity Controller page. ", ex);
                objProductToOpportunity.ErrorMessage = "System Error Occurred. Please contact Administrator.";
                return PartialView("_AdditionalData", objProductToOpportunity);
            }
        }

        /// <summary>
        /// Stores a note and redirects to GetOpportunityNotes, and unlike the manufacturer notes
        /// action it accepts POST only. An empty note or a non-positive id skips the save but still
        /// redirects.
        /// </summary>
        [HttpPost]
        public ActionResult AddNote(string Note, int OpportunityID)
        {
            Opportunity objOpportunity = new Opportunity();
            OpportunityNotes objOpportunityNotes = new OpportunityNotes();
            try
            {
                if (!String.IsNullOrEmpty(Note) && OpportunityID > 0)
                {
                    objOpportunityNotes.OpportunityID = OpportunityID;
                    objOpportunityNotes.Notes = Note;
                    objOpportunity.AddUpdateOpportunityNote(objOpportunityNotes);

                    return RedirectToAction("GetOpportunityNotes", new { OpportunityID = OpportunityID, Area = "Admin" });
                }
                else
                {
                    return RedirectToAction("GetOpportunityNotes", new { OpportunityID = OpportunityID, Area = "Admin" });
                }
            }
            catch (Exception ex)
            {
                SystemMessaging.WriteToLog("Error in AddNote() method of Opportunity Controller page. ", ex);
                // The error text goes into TempData so the notes partial reached through the
                // redirect can show it.
                TempData["NoteMessage"] = "Some system error occured, please contact administrator.";
                return RedirectToAction("GetOpportunityNotes", new { OpportunityID = OpportunityID, Area = "Admin" });
            }
        }

        /// <summary>
        /// This method is used for getting opty notes
        /// </summary>
        /// <param name="OpportunityID">Opportunity id</param>
        /// <returns>_Notes.cshtml page</returns>
        public ActionResult GetOpportunityNotes(int OpportunityID)
        {
            Opportunity objOpportunity = new Opportunity();
            OpportunityBE objOpportunityBE = new OpportunityBE();
            try
            {
                objOpportunityBE.lstNotes = objOpportunity.GetOpportunityNotesList(OpportunityID);
            }
            catch (Exception ex)
            {
                // A failed load is logged, and the partial below gets whatever lstNotes a new
                // entity holds.
                SystemMessaging.WriteToLog("Error in GetOpportunityNotes() method of Opportunity Controller page. ", ex);
                TempData["NoteMessage"] = "Some system error occured, please contact administrator.";
            }
            return PartialView("_Notes", objOpportunityBE.lstNotes);
        }

        /// <summary>
        /// This method is used for get opportunities based on search and filters applied.
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public ActionResult GetOpportunities(DataTableParamModel param)
        {
            // Reads DataTables-style server-side fields: the echo counter, the start row and page
            // length, the search text, and the sort column and direction taken from Request.
            Opportunity objOpportunity = new Opportunity();

            string serchKword = string.Empty;

            if (!string.IsNullOrEmpty(param.sSearch))
            {
                serchKword = param.sSearch;
            }

            //IEQ Result set property name
            string orderBy = string.Empty;

            //Sorting Direction
            string sDirection = string.Empty;

            //Sorting Column Index
            int sortedColIndex = Convert.ToInt32(Request["iSortCol_0"]);

            // Sorting Direction
            sDirection = Request["sSortDir_0"];

            // The column index is mapped to a result property name. For example, iSortCol_0=3 with
            // sSortDir_0=asc sorts by EstimateRevenue ascending. A missing iSortCol_0 converts to
            // 0 and sorts by Rating, while an index outside 0 to 8 falls to CreatedOn and forces
            // descending order, ignoring the requested direction.
            switch (sortedColIndex)
            {
                case 0:
                    orderBy = "Rating";
                    break;

                case 1:
                    orderBy = "Topic";
                    break;

                case 2:
                    orderBy = "CreatedOn";
                    break;

                case 3:
                    orderBy = "EstimateRevenue";
                    break;

                case 4:
                    orderBy = "Company";
                    break;

                case 5:
                    orderBy = "CustomerName";
                    break;

                case 6:
                    orderBy = "Salesman";
                    break;

                case 7:
                    orderBy = "Description";
                    break;

                case 8:
                    orderBy = "OptyTypeName";
                    break;

                default:
                    orderBy = "CreatedOn";
                    sDirection="desc";
                    break;
            }

            // Status is always passed as an empty string; the request has no field for it.
            string status = string.Empty;

            // Overwritten by the business call through its out parameter.
            int? int_totalRecords = 0;

            //Creating Template Datatable objecct list for both query results(where clause applied and total record with out where clause)
            List<OpportunityViewModel> dataTableObj = objOpportunity.GetOpportunities(param.UserID,param.RatingID,param.iDisplayLength,
                                                                                             serchKword,param.iDisplayStart, orderBy,
                                                                            sDirection, status, out int_totalRecords);
            // The out total fills both recordsTotal and recordsFiltered, while
            // iTotalDisplayRecords is the number of rows returned for this page, for example 10
            // when ten rows come back. sEcho is returned unchanged so the grid can match the reply
            // to its request.
            return Json(new
            {
                sEcho = param.sEcho,
                recordsTotal = int_totalRecords,
                recordsFiltered = int_totalRecords,
                iTotalDisplayRecords = dataTableObj.Count(),
                aaData = dataTableObj
            },
                      JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// This method is used for get intrest data by user id
        /// </summary>
        /// <param name="UserID">User id</param>
        /// <returns>_IntrestCountFunnel.cshtml page</returns>
        public ActionResult GetIntrestDataByUserID(string UserID)
        {
            Opportunity objOpportunity = new Opportunity();
            List<IntrestType> objList = new List<IntrestType>();
            // The user id is passed on as the string received, and the returned counts are
            // rendered by the funnel partial.
            objList = objOpportunity.GetIntrestCountByUser(UserID);

            return PartialView("_IntrestCountFunnel", objList);
        }
    }
}
