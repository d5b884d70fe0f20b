/*
 * Serves the food-equipment catalogue: a sub-category listing page, the partial view that fills
 * its item list, and the detail page for one item. ProductListing resolves the sub-category from
 * its category and sub-category URL names and keeps it in session, and GetProductListing reads
 * that entry back for its partial view, so it depends on ProductListing having run earlier in the
 * same session. ProductDetails resolves the sub-category again, uses its IDs to load the item,
 * then adds specifications, images, bullet points and attachments, all keyed by APMObjectID.
 */
using ZENTEVEL.BE;
using ZENTEVEL.BE.ViewModel;
using ZENTEVEL.Utilities;
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.Mvc;

namespace ZENTEVEL.Controllers
{
    public class ProductController : Controller
    {
        [Route("food-equipment/{CatName}/{SubCatName}")]
        [HttpGet]
        public ActionResult ProductListing(string CatName,string SubCatName)
        {
            BLL.SubCategoryServices objSubCategoryServices = new BLL.SubCategoryServices();
            ProductListing objVM = new ProductListing();
            objVM.objSubCategoryBE = objSubCategoryServices.GetSubCategoryDetails(Utility.DefaultLanguateID(), CatName, SubCatName);
            // Stored in session because GetProductListing receives only the numeric sub-category
            // ID but its partial view needs the whole sub-category object.
            Session["SubCategory"] = objVM.objSubCategoryBE;
            return View("ProductListing", objVM);
        }

        public PartialViewResult GetProductListing(Int32 subCategoryID, bool inStock,Int32 filter)
        {
            BLL.ProductServices objProductServices = new BLL.ProductServices();
            ProductListing objPListing = new ProductListing();
            objPListing.lstItemDetails = objProductServices.GetProductListing(Utility.DefaultLanguateID() ,subCategoryID, inStock, filter);
            // The as cast yields null when the session entry is missing or holds another type,
            // such as a request arriving before ProductListing in a new session.
            objPListing.objSubCategoryBE = Session["SubCategory"] as SubCategoryBE;           
            return PartialView("_ProductListing", objPListing);
        }
        [Route("food-equipment/{CatName}/{SubCatName}/{APMObjectID}")]
        [HttpGet]
        public ActionResult ProductDetails(string CatName, string SubCatName,string APMObjectID)
        {
            BLL.SubCategoryServices objSubCategoryServices = new BLL.SubCategoryServices();
            BLL.ProductServices objProductServices = new BLL.ProductServices();
            ProductListing objPListing = new ProductListing();
            ItemDetails objItemDetails = new ItemDetails();

            objPListing.objSubCategoryBE = objSubCategoryServices.GetSubCategoryDetails(Utility.DefaultLanguateID(),CatName, SubCatName);
            // Category and sub-category IDs come from the name lookup above, so the item is
            // fetched within that sub-category and not by APMObjectID alone.
            objItemDetails = objProductServices.GetProductDetails(Utility.DefaultLanguateID(), objPListing.objSubCategoryBE.CategoryID,objPListing.objSubCategoryBE.SubCategoryID,APMObjectID);
            objItemDetails.lstSpecifications = objProductServices.LoadSpecificationByCategory(objPListing.objSubCategoryBE.CategoryID,APMObjectID);
            objItemDetails.lstObjectImages = objProductServices.LoadImagesByCategory(APMObjectID);

            objItemDetails.lstBulletPoint = objProductServices.LoadBulletPoint(APMObjectID);
            BLL.ProductManagement objProductManagement = new BLL.ProductManagement();
            objItemDetails.lstItemAttachment = objProductManagement.GetItemAttachment(APMObjectID);

            return View("ProductDetails", objItemDetails);
  
        }


        
    }
}
