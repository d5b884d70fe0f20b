using System.Collections.Generic;

namespace ZENTEVEL.BE.ViewModel
{
    /// <summary>The static page editor: the page list, the page with its banners and sections, the menus and categories to tick.</summary>
    public class StaticPageViewModel
    {
        public List<StaticPage> StaticPages { get; set; } = new List<StaticPage>();
        public StaticPage StaticPage { get; set; } = new StaticPage();
        public List<DestinationMenu> DestinationMenus { get; set; } = new List<DestinationMenu>();
        public List<CategoryBE> Categories { get; set; } = new List<CategoryBE>();
        public List<DestinationMenu> StaticPageDestinationMenus { get; set; } = new List<DestinationMenu>();
        public List<CategoryBE> StaticPageCategories { get; set; } = new List<CategoryBE>();
        public List<StaticPageBanner> PageBanners { get; set; } = new List<StaticPageBanner>();
        public List<StaticPageSection> PageSection { get; set; } = new List<StaticPageSection>();
        public string ErrorMessage { get; set; }
    }

    /// <summary>A gallery section and one of its images, as the gallery forms post them.</summary>
    public class GallerySectionViewModel
    {
        public SectionGallery GalleryDetail { get; set; } = new SectionGallery();
        public SectionGalleryImage GalleryImageDetails { get; set; } = new SectionGalleryImage();
    }
}
