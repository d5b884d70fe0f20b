/*
 * Data shapes for static content pages: a page in one language, the menus it may appear in, its
 * banners, the list of section kinds, its sections and their gallery images. Each section subclass
 * adds nothing but its type, except SectionFullWidthImage, which gives Image a second name. The
 * classes hold values only, and each list starts empty rather than null.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace ZENTEVEL.BE
{
    /// <summary>A static (CMS) page: its name and icon, with its title and text in one language.</summary>
    public class StaticPage
    {
        public int PageID { get; set; }
        [Required]
        public string PageName { get; set; }
        public int LanguageID { get; set; }
        public string PageTitle { get; set; }
        public string PageDescription { get; set; }
        public string IconImageName { get; set; }
        public bool IsAddNew { get; set; }
    }

    /// <summary>A menu of the site in which static pages can be shown.</summary>
    public class DestinationMenu
    {
        public int DestinationMenuID { get; set; }
        public string MenuName { get; set; }
        /// <summary>
        /// Marks whether the menu is ticked for the page being edited.
        /// </summary>
        public bool Checked { get; set; }
    }

    public class StaticPageBanner
    {
        public int StaticPageBannerID { get; set; }
        public int StaticPageID { get; set; }
        public string Title { get; set; }
        public string Image { get; set; }
        /// <summary>
        /// A message to show with this banner on the form.
        /// </summary>
        public string ErrorMessage { get; set; }
    }

    public class SectionType
    {
        /// <summary>
        /// One row of the list of section kinds; its id matches StaticPageSection.SectionTypeID.
        /// </summary>
        public int SectionTypeID { get; set; }
        public string SectionTypeName { get; set; }
    }

    /// <summary>A content section of a static page; each kind (SectionTypeID 1-9) uses some of its fields.</summary>
    public class StaticPageSection
    {
        public int StaticPageSectionID { get; set; }
        public int StaticPageID { get; set; }
        public int SectionTypeID { get; set; }
        public string SectionTypeName { get; set; }
        public int LanguageID { get; set; }
        public string SectionName { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string Image { get; set; }
        public string VideoURL { get; set; }
        public string ErrorMessage { get; set; }
        /// <summary>
        /// The kinds offered for choosing SectionTypeID; empty unless filled.
        /// </summary>
        public List<SectionType> SectionTypes { get; set; } = new List<SectionType>();
    }

    /// <summary>
    /// These subclasses declare no members, so the type alone names the kind of section, while all
    /// fields stay those of StaticPageSection.
    /// </summary>
    public class SectionFullWidthText : StaticPageSection { }
    public class SectionTextImageRight : StaticPageSection { }
    public class SectionTextImageLeft : StaticPageSection { }
    public class SectionTextVideoRight : StaticPageSection { }
    public class SectionTextVideoLeft : StaticPageSection { }
    public class SectionFullWidthVideo : StaticPageSection { }
    public class SectionMeetOurTeam : StaticPageSection { }
    public class SectionGallery : StaticPageSection { }

    public class SectionFullWidthImage : StaticPageSection
    {
        /// <summary>
        /// Another name for Image: reading or writing either changes the same value, so a form
        /// field named BannerImageName fills Image.
        /// </summary>
        public string BannerImageName { get { return Image; } set { Image = value; } }
    }

    /// <summary>An image of a gallery section (SectionGalleryID is the section's StaticPageSectionID).</summary>
    public class SectionGalleryImage
    {
        /// <summary>
        /// The image's own key, distinct from the section id it belongs to.
        /// </summary>
        public int ID { get; set; }
        public int SectionGalleryID { get; set; }
        public string Title { get; set; }
        public string Image { get; set; }
    }
}
