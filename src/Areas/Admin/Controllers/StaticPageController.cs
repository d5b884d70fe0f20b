/*
 * Runs the admin screens for static pages: the page record, its banners, its content sections of
 * nine kinds, and the images inside gallery sections. The full-page actions (Index, Save, delete)
 * redirect back to Index and carry their outcome in TempData["Message"]. The banner, section and
 * gallery actions answer in-page requests with partial views or JSON instead. Each action creates
 * its own StaticPageService and passes language 1 wherever a language is asked for.
 * GetStaticPageViewModel builds the shared model for both Index and the details partial, and every
 * upload goes through SaveUploadedImage.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using ZENTEVEL.BE.ViewModel;
using ZENTEVEL.BE;
using ZENTEVEL.BLL;
using ZENTEVEL.Utilities;

namespace ZENTEVEL.Areas.Admin.Controllers
{
    public class StaticPageController : Controller
    {
        // GET: Admin/StaticPage
        public ActionResult Index(int? pageID)
        {
            // A null, zero or negative pageID yields a blank new-page model, while a positive one
            // loads the stored page; see GetStaticPageViewModel.
            StaticPageViewModel staticPageDetails = GetStaticPageViewModel(pageID);
            return View("index",staticPageDetails);
        }
        [HttpPost]
        [SubmitButtonSelector(Name = "action", Argument = "Delete")]
        [ValidateInput(false)]
        public ActionResult delete(StaticPageViewModel pageDetails)
        {
            StaticPageService objStaticService = new StaticPageService();

            // DeleteStaticPage returns a count, and any value above zero is treated as a
            // successful delete.
            int idel = objStaticService.DeleteStaticPage(pageDetails.StaticPage.PageID);
            if (idel > 0)
                TempData["Message"] = "Static Page Deleted!!!!";
            else
                TempData["Message"] = "Not able to delete static page. Please try again or contact Administrative!!";
            // Redirects with no route values, so the next GET gets a null pageID and shows an
            // empty new-page form.
            return RedirectToAction("Index");
        }
        [HttpPost]
        [ValidateInput(false)]
        [SubmitButtonSelector(Name = "action", Argument = "Save")]
        public ActionResult Save(StaticPageViewModel pageDetails, HttpPostedFileBase imageFile)
        {
            // Filled through ref by AddUpdateStaticPage with the id of a newly inserted page; it
            // stays 0 unless the service sets it.
            int pageID = 0;

            // Forced to 1 before validation and before the name check, so any language posted with
            // the form is overwritten.
            pageDetails.StaticPage.LanguageID = 1;

            StaticPageService objStaticService = new StaticPageService();

            // An invalid model is rendered directly rather than redirected, so the ModelState
            // errors reach the view; the page list is refilled so the view has its list of pages.
            if (!ModelState.IsValid)
            {
                pageDetails.StaticPages = objStaticService.GetStaticPageList(pageDetails.StaticPage.LanguageID, false);
                return View("index", pageDetails);
            }

            // The duplicate-name check runs before the upload, so a rejected name never leaves a
            // new icon file on disk.
            if (objStaticService.IsPageNameExist(pageDetails.StaticPage))
            {
                ModelState.Clear();
                pageDetails.StaticPages = objStaticService.GetStaticPageList(pageDetails.StaticPage.LanguageID, false);
                pageDetails.ErrorMessage = "Static page name already exists !!!";
                // TempData survives the redirect that follows, which is how the message reaches
                // the next Index request.
                TempData["Message"] = "Static page name already exists !!!";
                // Keeps the posted PageID so an existing page reopens after the error; for a new
                // page PageID 0 gives a blank form.
                return RedirectToAction("Index", new { pageID = pageDetails.StaticPage.PageID });
            }

            // With no file, or an empty one, IconImageName stays as the form posted it, so saving
            // without a new upload keeps whatever icon name was sent.
            if (imageFile != null && imageFile.ContentLength > 0)
            {
                string iconFileName = SaveUploadedImage(imageFile, "StaticPageIconimg");
                // Null means the file name's extension does not map to an image MIME type, and
                // nothing was written to disk.
                if (iconFileName == null)
                {
                    TempData["Message"] = "Please select an image file for the icon.";
                    return RedirectToAction("Index", new { pageID = pageDetails.StaticPage.PageID });
                }

                pageDetails.StaticPage.IconImageName = iconFileName;
            }

            // The service returns a bool, and on an insert it reports the new page id through
            // pageID.
            if (objStaticService.AddUpdateStaticPage(pageDetails.StaticPage, ref pageID))
            {
                // A posted PageID of 0 marks an insert. Example: posted PageID 0 and the service
                // sets pageID to 42, so IsAddNew is true, PageID becomes 42, and the calls below
                // use 42.
                pageDetails.StaticPage.IsAddNew = (pageDetails.StaticPage.PageID > 0 ? false : true);
                if (pageDetails.StaticPage.IsAddNew)
                {
                    pageDetails.StaticPage.PageID = pageID;
                }
                // The message reflects only the result of AddUpdateStaticPageML; the menu and
                // category updates that follow do not change it.
                TempData["Message"] = objStaticService.AddUpdateStaticPageML(pageDetails.StaticPage) ? "Static Page Details updated successfully!!!" : "Please try later!!!";
                // Must run after PageID is set so a new page links to its real id. Only the
                // checked menus are sent. DestinationMenus must be non-null here, because Where on
                // null throws ArgumentNullException.
                objStaticService.UpdateStaticPageDestinationMenus(pageDetails.DestinationMenus.Where(m => m.Checked == true).ToList(), pageDetails.StaticPage.PageID);
                // The assignment inside the argument also stores the checked categories on
                // StaticPageCategories before they are passed on.
                objStaticService.UpdateStaticPageCategories(pageDetails.StaticPageCategories = pageDetails.Categories.Where(m => m.Checked == true).ToList(), pageDetails.StaticPage.PageID);
            }
            else
                TempData["Message"] = "Please try later!!!";

            // For a newly inserted page this PageID is the id just assigned; if the insert failed
            // it is still 0, and a blank form opens.
            return RedirectToAction("Index", new { pageID = pageDetails.StaticPage.PageID });
        }

        public ActionResult GetStaticPageDetails(int? pageID)
        {
            // Uses the same model as Index but renders only the details partial, for refreshing
            // that part of the screen in place.
            return PartialView("_StaticPageDetailsView",GetStaticPageViewModel(pageID));
        }

        /// <summary>
        /// Always loads the category, destination menu and page lists. For a positive pageID it
        /// also loads the page, its banners, its sections and its category and menu links, then
        /// marks the matching list entries as Checked for the view. Any exception is swallowed into
        /// ErrorMessage, and the partly filled model is returned, keeping whatever loaded before
        /// the throw.
        /// </summary>
        private static StaticPageViewModel GetStaticPageViewModel(int? pageID)
        {
            StaticPageViewModel staticPageDetails = new StaticPageViewModel();
            try
            {
                StaticPageService objStaticService = new StaticPageService();
                staticPageDetails.Categories = objStaticService.GetActiveCategoryList();
                staticPageDetails.DestinationMenus = objStaticService.GetDestinationMenuList();
                staticPageDetails.StaticPages = objStaticService.GetStaticPageList(1, false);
                if (pageID.HasValue && pageID.Value > 0)
                {
                    staticPageDetails.StaticPage = objStaticService.GetStaticPageDetails(pageID.Value, 1);
                    // Uses the same 0 and 1 arguments as the GetStaticPageBannerList action, so
                    // both show the same banners.
                    staticPageDetails.PageBanners = objStaticService.GetStaticPageBannerList(pageID.Value, 0, 1);
                    //Get Page Section
                    staticPageDetails.PageSection = objStaticService.GetStaticPageSectionList(pageID.Value, 1);
                    //Get Categories and destination Menu details
                    staticPageDetails.StaticPageCategories = objStaticService.GetStaticPageToCategoryList(pageID.Value);
                    staticPageDetails.StaticPageDestinationMenus = objStaticService.GetStaticPageToDestinationMenuList(pageID.Value);

                    // Ticks each entry in the full menu list whose id appears among the page's
                    // links; link ids with no match in the full list are skipped. Find scans the
                    // list once for every link.
                    foreach (var menu in staticPageDetails.StaticPageDestinationMenus)
                    {
                        var tmpMenu = staticPageDetails.DestinationMenus.Find(m => m.DestinationMenuID == menu.DestinationMenuID);
                        if (tmpMenu != null)
                        {
                            tmpMenu.Checked = true;
                        }
                    }

                    // Same marking as the menus, applied to the active categories.
                    foreach (var category in staticPageDetails.StaticPageCategories)
                    {
                        var tmpCat = staticPageDetails.Categories.Find(m => m.CategoryID == category.CategoryID);
                        if (tmpCat != null)
                        {
                            tmpCat.Checked = true;
                        }
                    }
                }
                else
                {
                    // A new page gets empty link lists so the view can loop over them without null
                    // checks.
                    staticPageDetails.StaticPage = new StaticPage();
                    staticPageDetails.StaticPageCategories = new List<CategoryBE>();
                    staticPageDetails.StaticPageDestinationMenus = new List<DestinationMenu>();
                }
            }
            catch(Exception)
            {
                // The exception itself is discarded; only this fixed text reaches the view.
                staticPageDetails.ErrorMessage = "Some system error occured, please contact administrator.";
            }
            return staticPageDetails;
        }

        /// <summary>
        /// Saves an uploaded image under a unique name (so two uploads of one file name do not overwrite each
        /// other) in the folder of the given setting; returns that name, or null for a file that is not an image.
        /// </summary>
        private string SaveUploadedImage(HttpPostedFileBase file, string folderSetting)
        {
            // The "N" format gives 32 hex digits with no hyphens, and Path.GetFileName drops any
            // folder part the browser sent. Example: "C:\pics\logo.png" becomes "<32 hex
            // digits>_logo.png".
            string fileName = Guid.NewGuid().ToString("N") + "_" + Path.GetFileName(file.FileName);
            // MimeMapping judges by the extension only, not the file's bytes. Example: logo.png
            // maps to image/png and is kept, while notes.txt maps to text/plain and returns null.
            if (!MimeMapping.GetMimeMapping(fileName).StartsWith("image/", StringComparison.OrdinalIgnoreCase))
                return null;
            // No separator is added between the setting's value and the file name, so the
            // configured folder value must end with a slash.
            file.SaveAs(Server.MapPath("~/" + Utility.GetWebConfigVar(folderSetting) + fileName));
            return fileName;
        }

        #region "Static Page Banners"


        /// <summary>
        /// Returns JSON in both outcomes. For a bannerID of 0 or less, no service call is made and
        /// Success stays false.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult DeleteStaticPageBanner(int bannerID, int staticPageID)
        {
            bool isSuccess = false;
            if (bannerID > 0)
            {
                StaticPageService objStaticService = new StaticPageService();
                if (objStaticService.DeleteStaticPageBanner(bannerID) > 0)
                {
                    isSuccess = true;
                    TempData["Message"] = "Static Page Baneer deleted successfully!!!";
                }
                else
                {
                    TempData["Message"] = "Not able to delete the banner. Please try again!";
                }
            }
            // The message is read back out of TempData to fill the JSON reply.
            return Json(new { Success = isSuccess, Message = TempData["Message"] }, JsonRequestBehavior.AllowGet);
        }


        /// <summary>
        /// Success returns JSON, but any failure returns the banner partial with ErrorMessage set,
        /// so the caller must handle both kinds of reply.
        /// </summary>
        [HttpPost]
        public ActionResult SaveStaticPageBanner(StaticPageBanner bannerDetails, HttpPostedFileBase uploadBannerImage)
        {
            // Without an upload, the posted Image name is kept, so a banner can be updated without
            // sending its picture again.
            if (uploadBannerImage != null && uploadBannerImage.ContentLength > 0)
            {
                string bannerFileName = SaveUploadedImage(uploadBannerImage, "StaticPageBannerimg");
                // A non-image upload yields null here, which then fails the check below with
                // "Please select image to upload".
                bannerDetails.Image = bannerFileName;
            }

            StaticPageService objStaticService = new StaticPageService();
            if (!string.IsNullOrEmpty(bannerDetails.Image))
            {
                // Any count above zero from the service counts as saved.
                if (objStaticService.InsertUpdateStaticPageBanner(bannerDetails, 1) > 0)
                    return Json(new { Success = true, Message = "Image has benn uploaded successfully!!" }, JsonRequestBehavior.AllowGet);
                else
                    bannerDetails.ErrorMessage = "Not able to update the banner details. Try again or contact Administrator!!";
            }
            else
            {
                bannerDetails.ErrorMessage = "Please select image to upload";
            }

            return PartialView("_StaticPageBanner", bannerDetails);
        }

        /// <summary>
        /// A positive bannerID loads that banner for editing; otherwise it returns a blank banner
        /// bound to staticPageID, or to 0 when none is given.
        /// </summary>
        [HttpGet]
        public ActionResult GetStaticPageBanner(int? bannerID, int? staticPageID)
        {
            try
            {
                if (bannerID.HasValue && bannerID.Value > 0)
                {
                    StaticPageService objStaticService = new StaticPageService();
                    StaticPageBanner bannerDetails = objStaticService.GetStaticPageBanner(bannerID.Value, 1);
                    return PartialView("_StaticPageBanner", bannerDetails);
                }
                else
                {
                    StaticPageBanner banner = new StaticPageBanner();
                    banner.StaticPageID = (staticPageID.HasValue) ? staticPageID.Value :0;
                    return PartialView("_StaticPageBanner", banner);
                }
            }
            catch (Exception)
            {

            }
            // Reached only after an exception, which is swallowed; the returned empty banner
            // carries the error text.
            return PartialView("_StaticPageBanner", new StaticPageBanner { ErrorMessage = "Some system error occured, please contact administrator." });
        }


        /// <summary>
        /// A staticPageID of 0 or less gives an empty list partial. An exception answers 500 so the
        /// caller's error path runs instead of rendering a list.
        /// </summary>
        [HttpGet]
        public ActionResult GetStaticPageBannerList(int staticPageID)
        {
            try
            {
                if (staticPageID > 0)
                {
                    StaticPageService objStaticService = new StaticPageService();
                    List<StaticPageBanner> staticPageBannerList = objStaticService.GetStaticPageBannerList(staticPageID, 0, 1);
                    return PartialView("_StaticPageBannerList", staticPageBannerList);

                }
            }
            catch (Exception)
            {
                return new HttpStatusCodeResult(System.Net.HttpStatusCode.InternalServerError);
            }
            return PartialView("_StaticPageBannerList", new List<StaticPageBanner>());
        }

        #endregion

        #region "Static Page Sections"
        /// <summary>
        /// Same contract as GetStaticPageBannerList, applied to sections.
        /// </summary>
        [HttpGet]
        public ActionResult GetStaticPageSectionList(int staticPageID)
        {

            try
            {
                if (staticPageID > 0)
                {
                    StaticPageService objStaticService = new StaticPageService();
                    List<StaticPageSection> staticPageSectionList = objStaticService.GetStaticPageSectionList(staticPageID, 1);
                    return PartialView("_staticPageSectionList", staticPageSectionList);
                }
            }
            catch (Exception)
            {
                return new HttpStatusCodeResult(System.Net.HttpStatusCode.InternalServerError);
            }
            return PartialView("_staticPageSectionList", new List<StaticPageSection>());
        }



        /// <summary>
        /// Loads an existing section and attaches the section type list. When the id is 0, or the
        /// lookup returns null, it falls through to a new section that carries the ids passed in.
        /// Example: section id 0 with type 3 yields a new section preset to type 3.
        /// </summary>
        public ActionResult GetStaticPageSection(int staticPageID, int staticPageSectionID, int staticPageSectionTypeID)
        {
            StaticPageService objStaticService = new StaticPageService();
            if (staticPageSectionID > 0)
            {
                StaticPageSection staticPageSection = objStaticService.GetStaticPageSectionDetails(1, staticPageSectionID);
                if (staticPageSection != null)
                {
                    // The loaded section is stamped with language 1 before it is rendered.
                    staticPageSection.LanguageID = 1;
                    staticPageSection.SectionTypes = objStaticService.GetStaticPageSectionTypes(1);
                    return PartialView("_StaticPageSection", staticPageSection);
                }
            }

            StaticPageSection pageSection = new StaticPageSection();
            pageSection.StaticPageID = staticPageID;
            pageSection.StaticPageSectionID = staticPageSectionID;
            pageSection.SectionTypeID = staticPageSectionTypeID;
            // Both branches attach the type list, because the section partial needs it either way.
            pageSection.SectionTypes = objStaticService.GetStaticPageSectionTypes(1);

            return PartialView("_StaticPageSection", pageSection);
        }

        /// <summary>
        /// Each type id from 1 to 9 picks its own service getter and its own partial. Any other id
        /// returns empty content, so nothing is rendered. A new section type needs a case here and
        /// a matching Save action.
        /// </summary>
        public ActionResult GetStaticPageSectionDetails(int staticPageID, int pageSectionID, int pageSectionTypeID)
        {
            StaticPageService objStaticService = new StaticPageService();
            switch (pageSectionTypeID)
            {
                case 1:
                    return PartialView("_FullWidthTextPageSection", objStaticService.GetFullWidthTextSection(staticPageID, pageSectionID, 1));
                case 2:
                    return PartialView("_TextImageRightPageSection", objStaticService.GetTextImageRightSection(staticPageID, pageSectionID, 1));
                case 3:
                    return PartialView("_TextImageLeftPageSection", objStaticService.GetTextImageLeftSection(staticPageID, pageSectionID, 1));
                case 4:
                    return PartialView("_FullWidthImagePageSection", objStaticService.GetFullWidthImageSection(staticPageID, pageSectionID, 1));
                case 5:
                    return PartialView("_GalleryPageSection", objStaticService.GetGallerySection(staticPageID, pageSectionID, 1));
                case 6:
                    return PartialView("_TextVideoRightPageSection", objStaticService.GetTextVideoRightSection(staticPageID, pageSectionID, 1));
                case 7:
                    return PartialView("_TextVideoLeftPageSection", objStaticService.GetTextVideoLeftSection(staticPageID, pageSectionID, 1));
                case 8:
                    return PartialView("_MeetOurTeamPageSection", objStaticService.GetMeetOurTeamSection(staticPageID, pageSectionID, 1));
                case 9:
                    return PartialView("_FullWidthVideoPageSection", objStaticService.GetFullWidthVideoSection(staticPageID, pageSectionID, 1));
                default:
                    return Content("");

            }
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult DeleteStaticPageSection(int pageSectionID)
        {
            bool isSuccess = false;
            StaticPageService objStaticService = new StaticPageService();
            // Any count above zero from the service counts as deleted.
            isSuccess = (objStaticService.DeleteStaticPageSection(pageSectionID) > 0) ? true : false;
            return Json(new { Success = isSuccess, Message = isSuccess ? "Section deleted successfully!!" : "Not able to delete the page section. Please try later." }, JsonRequestBehavior.AllowGet);
        }

        #region "Full Width Text Page Section"
        /// <summary>
        /// Pattern shared by the section Save actions: success returns JSON, and anything else
        /// returns the section partial. An invalid ModelState returns the partial with no
        /// ErrorMessage, leaving only the validation messages.
        /// </summary>
        [ValidateInput(false)]
        [HttpPost]
        public ActionResult SaveFullWidthTextSection(SectionFullWidthText fullWidthTextSection)
        {
            if (ModelState.IsValid)
            {
                int status = 0;
                StaticPageService objStaticService = new StaticPageService();
                // The service reports through status; a positive status after a failed save means
                // the section name is already used.
                if (objStaticService.InsertUpdateFullWidthTextSection(fullWidthTextSection, 1, ref status) > 0)
                {
                    // The wording comes from the posted StaticPageSectionID. Example: 0 gives
                    // "Section data is added successfully!!", while 7 gives "Section data is
                    // updated successfully!!".
                    return Json(new { Success = true, Message = string.Concat("Section data is ", fullWidthTextSection.StaticPageSectionID > 0 ? "updated " : "added ", "successfully!!") });
                }
                else
                    fullWidthTextSection.ErrorMessage = status > 0 ? "Section with same name already exists. Please try different name." : "Not able to update, Please try later!";
            }
            return PartialView("_FullWidthTextPageSection", fullWidthTextSection);
        }
        #endregion

        #region "Text Image Right Page Section"
        /// <summary>
        /// Requires an image. A new upload replaces Image; otherwise the posted Image is kept. A
        /// non-image upload sets Image to null, even when an image was posted, so the save is
        /// refused with "Please select image to upload.".
        /// </summary>
        [HttpPost]
        [ValidateInput(false)]
        public ActionResult SaveTextImageRightSection(SectionTextImageRight textImageRightSection, HttpPostedFileBase textImageRigthImage)
        {
            if (ModelState.IsValid)
            {
                int status = 0;
                StaticPageService objStaticService = new StaticPageService();

                if (textImageRigthImage != null && textImageRigthImage.ContentLength > 0)
                {
                    string rightImageFileName = SaveUploadedImage(textImageRigthImage, "StaticPageSectionImages");
                    textImageRightSection.Image = rightImageFileName;
                }
                if (!string.IsNullOrEmpty(textImageRightSection.Image))
                {
                    if (objStaticService.InsertUpdateTextImageRightSection(textImageRightSection, 1, ref status) > 0)
                    {
                        return Json(new { Success = true, Message = string.Concat("Section data is ", textImageRightSection.StaticPageSectionID > 0 ? "updated " : "added ", "successfully!!") });
                    }
                    else
                        textImageRightSection.ErrorMessage = status > 0 ? "Section with same name already exists. Please try different name." : "Not able to update, Please try later!";
                }
                else
                {
                    textImageRightSection.ErrorMessage = "Please select image to upload.";
                }
            }
            return PartialView("_TextImageRightPageSection", textImageRightSection);
        }
        #endregion

        #region "Text Image Left Page Section"
        /// <summary>
        /// Same flow as the right-image section, with its own form field name and the same image
        /// folder.
        /// </summary>
        [ValidateInput(false)]
        [HttpPost]
        public ActionResult SaveTextImageLeftSection(SectionTextImageLeft textImageLeftSection, HttpPostedFileBase textImageLeftImage)
        {
            if (ModelState.IsValid)
            {
                int status = 0;
                StaticPageService objStaticService = new StaticPageService();

                if (textImageLeftImage != null && textImageLeftImage.ContentLength > 0)
                {
                    string leftImageFileName = SaveUploadedImage(textImageLeftImage, "StaticPageSectionImages");
                    textImageLeftSection.Image = leftImageFileName;
                }
                if (!string.IsNullOrEmpty(textImageLeftSection.Image))
                {
                    if (objStaticService.InsertUpdateTextImageLeftSection(textImageLeftSection, 1, ref status) > 0)
                    {
                        return Json(new { Success = true, Message = string.Concat("Section data is ", textImageLeftSection.StaticPageSectionID > 0 ? "updated " : "added ", "successfully!!") });
                    }
                    else
                        textImageLeftSection.ErrorMessage = status > 0 ? "Section with same name already exists. Please try different name." : "Not able to update, Please try later!";
                }
                else
                {
                    textImageLeftSection.ErrorMessage = "Please select image to upload.";
                }
            }
            return PartialView("_TextImageLeftPageSection", textImageLeftSection);
        }
        #endregion

        #region "FullWidthImage Page Section"
        /// <summary>
        /// Same image rule as the text-image sections, but the file name is stored in
        /// BannerImageName.
        /// </summary>
        [HttpPost]
        public ActionResult SaveFullWidthimgection(SectionFullWidthImage fullWidthImageSection, HttpPostedFileBase fullwidthImage)
        {
            if (ModelState.IsValid)
            {
                int status = 0;
                StaticPageService objStaticService = new StaticPageService();

                if (fullwidthImage != null && fullwidthImage.ContentLength > 0)
                {
                    string fullWidthFileName = SaveUploadedImage(fullwidthImage, "StaticPageSectionImages");
                    fullWidthImageSection.BannerImageName = fullWidthFileName;
                }
                if (!string.IsNullOrEmpty(fullWidthImageSection.BannerImageName))
                {
                    if (objStaticService.InsertUpdateFullWidthImageSection(fullWidthImageSection, 1, ref status) > 0)
                    {
                        return Json(new { Success = true, Message = string.Concat("Section data is ", fullWidthImageSection.StaticPageSectionID > 0 ? "updated " : "added ", "successfully!!") });
                    }
                    else
                        fullWidthImageSection.ErrorMessage = status > 0 ? "Section with same name already exists. Please try different name." : "Not able to update, Please try later!";
                }
                else
                {
                    fullWidthImageSection.ErrorMessage = "Please select image to upload.";
                }
            }
            return PartialView("_FullWidthImagePageSection", fullWidthImageSection);
        }
        #endregion

        #region "Text Video Right Page Section"
        [HttpPost]
        [ValidateInput(false)]
        public ActionResult SaveTextVideoRightSection(SectionTextVideoRight textVideoRightSection)
        {
            if (ModelState.IsValid)
            {
                int status = 0;
                StaticPageService objStaticService = new StaticPageService();

                if (objStaticService.InsertUpdateTextVideoRightSection(textVideoRightSection, 1, ref status) > 0)
                {
                    return Json(new { Success = true, Message = string.Concat("Section data is ", textVideoRightSection.StaticPageSectionID > 0 ? "updated " : "added ", "successfully!!") });
                }
                else
                    textVideoRightSection.ErrorMessage = status > 0 ? "Section with same name already exists. Please try different name." : "Not able to update, Please try later!";
            }
            return PartialView("_TextVideoRightPageSection", textVideoRightSection);
        }
        #endregion

        #region "Text Video Left Page Section"
        [HttpPost]
        [ValidateInput(false)]
        public ActionResult SaveTextVideoLeftSection(SectionTextVideoLeft textVideoLeftSection)
        {
            if (ModelState.IsValid)
            {
                int status = 0;
                StaticPageService objStaticService = new StaticPageService();

                if (objStaticService.InsertUpdateTextVideoLeftSection(textVideoLeftSection, 1, ref status) > 0)
                {
                    return Json(new { Success = true, Message = string.Concat("Section data is ", textVideoLeftSection.StaticPageSectionID > 0 ? "updated " : "added ", "successfully!!") });
                }
                else
                    textVideoLeftSection.ErrorMessage = status > 0 ? "Section with same name already exists. Please try different name." : "Not able to update, Please try later!";
            }
            return PartialView("_TextVideoLeftPageSection", textVideoLeftSection);
        }
        #endregion

        #region "FullWidth Video Page Section"
        [HttpPost]
        public ActionResult SaveFullWidthVideoSection(SectionFullWidthVideo fullWidthVideoSection)
        {
            if (ModelState.IsValid)
            {
                int status = 0;
                StaticPageService objStaticService = new StaticPageService();

                if (objStaticService.InsertUpdateFullWidthVideoSection(fullWidthVideoSection, 1, ref status) > 0)
                {
                    return Json(new { Success = true, Message = string.Concat("Section data is ", fullWidthVideoSection.StaticPageSectionID > 0 ? "updated " : "added ", "successfully!!") });
                }
                else
                    fullWidthVideoSection.ErrorMessage = status > 0 ? "Section with same name already exists. Please try different name." : "Not able to update, Please try later!";
            }
            return PartialView("_FullWidthVideoPageSection", fullWidthVideoSection);
        }
        #endregion


        #region "Gallery Page Section"
        /// <summary>
        /// Works in two modes. If the posted image details have an ID above 0, or a file arrives,
        /// it saves a gallery image. Otherwise it saves the gallery section in GalleryDetail. Both
        /// modes use GalleryDetail for the result message and errors, so it must be non-null.
        /// </summary>
        [HttpPost]
        public ActionResult SaveGallerySection(GallerySectionViewModel gallerySection, HttpPostedFileBase galleryImage)
        {
            if (ModelState.IsValid)
            {
                int status = 0;
                StaticPageService objStaticService = new StaticPageService();
                // Example: a new image form (ID 0) posted without a file fails both tests and
                // takes the gallery-section branch below.
                if ((gallerySection.GalleryImageDetails != null && gallerySection.GalleryImageDetails.ID > 0) ||
                           (galleryImage != null && galleryImage.ContentLength > 0))
                {
                    //Update Gallery Image 
                    if (galleryImage != null && galleryImage.ContentLength > 0)
                    {
                        string galleryFileName = SaveUploadedImage(galleryImage, "StaticPageSectionImages");
                        // GalleryImageDetails must be non-null when a file is uploaded, because
                        // its Image is set here.
                        gallerySection.GalleryImageDetails.Image = galleryFileName;
                    }
                    // An existing image posted with no file keeps its posted Image name; an empty
                    // name is refused.
                    if (!string.IsNullOrEmpty(gallerySection.GalleryImageDetails.Image))
                    {
                        if (objStaticService.InsertUpdateGalleryImage(gallerySection, 1, ref status) > 0)
                        {
                            return Json(new { Success = true, Message = string.Concat("Section data is ", gallerySection.GalleryDetail.StaticPageSectionID > 0 ? "updated " : "added ", "successfully!!") });
                        }
                        else
                            gallerySection.GalleryDetail.ErrorMessage = status > 0 ? "Section with same name already exists. Please try different name." : "Not able to update, Please try later!";
                    }
                    else
                    {
                        gallerySection.GalleryDetail.ErrorMessage = "Please select file to upload!!";
                    }
                }
                else
                {
                    //Update Gallery
                    if (objStaticService.InsertUpdateGallerySection(gallerySection.GalleryDetail, 1, ref status) > 0)
                    {
                        return Json(new { Success = true, Message = string.Concat("Section data is ", gallerySection.GalleryDetail.StaticPageSectionID > 0 ? "updated " : "added ", "successfully!!") });
                    }
                    else
                        gallerySection.GalleryDetail.ErrorMessage = status > 0 ? "Section with same name already exists. Please try different name." : "Not able to update, Please try later!";
                }
            }
            return PartialView("_GalleryPageSection", gallerySection);
        }


        /// <summary>
        /// Builds the model for a single image editor. A positive galleryImageID loads that image;
        /// otherwise a new image is given ID 0 and tied to sectionGalleryID.
        /// </summary>
        public ActionResult GetGalleryImageDetails(int galleryImageID, int sectionGalleryID)
        {
            GallerySectionViewModel gallerySection = new GallerySectionViewModel();
            // GalleryDetail is set to an empty SectionGallery so the partial has an object to
            // read.
            gallerySection.GalleryDetail = new SectionGallery();
            if (galleryImageID > 0)
            {
                StaticPageService objStaticService = new StaticPageService();
                gallerySection.GalleryImageDetails = objStaticService.GetGalleryImageDetails(galleryImageID, 1);
            }
            else
            {
                gallerySection.GalleryImageDetails = new SectionGalleryImage()
                {
                    ID = 0,
                    SectionGalleryID = sectionGalleryID
                };

            }
            return PartialView("_GalleryImage", gallerySection);
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult DeleteGalleryImage(int galleryImageID)
        {
            StaticPageService objStaticService = new StaticPageService();

            // Any count above zero from the service counts as deleted; JSON is returned either
            // way.
            if (objStaticService.DeleteImageFromGallerySection(galleryImageID) > 0)
                return Json(new { Success = true, Message = "Image has benn deleted successfully!!" }, JsonRequestBehavior.AllowGet);
            else
                return Json(new { Success = false, Message = "Not ale to delete image. Please try later or contact Administrator!!" }, JsonRequestBehavior.AllowGet);

        }


        public ActionResult GetGalleryimg(int sectionGalleryID)
        {
            // A sectionGalleryID of 0 or less returns empty content rather than an empty list.
            if (sectionGalleryID > 0)
            {
                StaticPageService objStaticService = new StaticPageService();
                List<SectionGalleryImage> imgList = objStaticService.GetGalleryImagesByGalleryID(sectionGalleryID, 1);
                return PartialView("_GalleryImageList", imgList);
            }
            return Content(string.Empty);
        }
        #endregion
        #endregion
    }
}
