/*
 * Stores static pages in the database: a page row with name and icon, its title and text per
 * language, the menus and categories it is linked to, its banners and its sections, where a
 * gallery section also holds images. Inserts return the new id through RETURNING. Banners and
 * sections are inserted through a SELECT from StaticPages, and gallery images through one from
 * StaticPageSections, so a child whose parent id matches no row is not stored. The constructor
 * creates the three configured image folders.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZENTEVEL.BE;
using ZENTEVEL.BE.ViewModel;
using ZENTEVEL.DAL;
using ZENTEVEL.Utilities;

namespace ZENTEVEL.BLL
{
    /// <summary>
    /// Static pages: the page and its text per language, its destination menus and categories, its banners and
    /// its content sections (one row per section, whatever its kind; a gallery section holds images).
    /// Deleting a page marks it deleted. Sections, banners and gallery images are added only to an existing page or gallery.
    /// </summary>
    public class StaticPageService
    {
        /// <summary>
        /// The language sits in the join's ON clause rather than in WHERE, so a page without text
        /// in that language is still returned, with empty title and description; every query built
        /// on it must pass languageID.
        /// </summary>
        private const string PageSql = "SELECT p.PageID, p.PageName, p.IconImageName, t.LanguageID, t.PageTitle, t.PageDescription FROM StaticPages p " +
            "LEFT JOIN StaticPageText t ON t.PageID = p.PageID AND t.LanguageID = @languageID ";
        /// <summary>
        /// The inner join drops any section whose SectionTypeID has no row in
        /// StaticPageSectionTypes.
        /// </summary>
        private const string SectionSql = "SELECT s.*, t.SectionTypeName FROM StaticPageSections s JOIN StaticPageSectionTypes t ON t.SectionTypeID = s.SectionTypeID ";

        public StaticPageService()
        {
            // Directory.CreateDirectory does nothing for a folder that already exists, so this can
            // run on every construction.
            foreach (var key in new[] { "StaticPageIconimg", "StaticPageBannerimg", "StaticPageSectionImages" })
                Directory.CreateDirectory(Utility.MapPath(Utility.GetWebConfigVar(key)));
        }

        public List<StaticPage> GetStaticPageList(int languageID, bool isDeleted)
        {
            // isDeleted selects either the live pages or those marked deleted by DeleteStaticPage.
            return DataAccess.Query<StaticPage>(PageSql + "WHERE p.IsDeleted = @isDeleted ORDER BY p.PageName", new { languageID, isDeleted });
        }

        public StaticPage GetStaticPageDetails(int pageID, int languageID)
        {
            // An unknown page id yields an empty StaticPage, never null.
            return DataAccess.Single<StaticPage>(PageSql + "WHERE p.PageID = @pageID", new { pageID, languageID }) ?? new StaticPage();
        }

        public bool IsPageNameExist(StaticPage page)
        {
            // Compares names ignoring case and skips deleted pages and the page's own id, so
            // keeping a page's current name is not a clash and a deleted page's name can be used
            // again; a new page with id 0 is checked against every live page.
            return DataAccess.Scalar<int>("SELECT count(*) FROM StaticPages WHERE NOT IsDeleted AND lower(PageName) = lower(@PageName) AND PageID <> @PageID",
                new { page.PageName, page.PageID }) > 0;
        }

        /// <summary>Inserts or updates the page; pageID receives its id.</summary>
        public bool AddUpdateStaticPage(StaticPage page, ref int pageID)
        {
            var args = new { page.PageID, page.PageName, page.IconImageName };
            // An id above 0 means update: pageID is set even when no row matched, and the result
            // tells whether one did.
            if (page.PageID > 0)
            {
                pageID = page.PageID;
                return DataAccess.Execute("UPDATE StaticPages SET PageName = @PageName, IconImageName = @IconImageName WHERE PageID = @PageID", args) > 0;
            }
            // For a new page the id comes from RETURNING and is handed back through pageID.
            pageID = DataAccess.Scalar<int>("INSERT INTO StaticPages (PageName, IconImageName) VALUES (@PageName, @IconImageName) RETURNING PageID", args);
            return pageID > 0;
        }

        /// <summary>Stores the page's title and text in its language.</summary>
        public bool AddUpdateStaticPageML(StaticPage page)
        {
            // Upsert keyed on (PageID, LanguageID): the first save in a language inserts, and
            // later saves overwrite title and text from excluded, the row that was proposed.
            return DataAccess.Execute("INSERT INTO StaticPageText (PageID, LanguageID, PageTitle, PageDescription) VALUES (@PageID, @LanguageID, @PageTitle, @PageDescription) " +
                "ON CONFLICT (PageID, LanguageID) DO UPDATE SET PageTitle = excluded.PageTitle, PageDescription = excluded.PageDescription",
                new { page.PageID, page.LanguageID, page.PageTitle, page.PageDescription }) > 0;
        }

        public int DeleteStaticPage(int pageID)
        {
            // Only marks the page; rows in other tables stay. Returns 1 the first time and 0 when
            // the page is unknown or already deleted.
            return DataAccess.Execute("UPDATE StaticPages SET IsDeleted = true WHERE PageID = @pageID AND NOT IsDeleted", new { pageID });
        }

        public List<CategoryBE> GetActiveCategoryList()
        {
            // Returns categories of the default language only.
            return DataAccess.Query<CategoryBE>("SELECT CategoryID, CategoryName FROM Categories WHERE IsActive AND LanguageID = @languageID ORDER BY SortOrder, CategoryName",
                new { languageID = Utility.DefaultLanguateID() });
        }

        public List<DestinationMenu> GetDestinationMenuList()
        {
            return DataAccess.Query<DestinationMenu>("SELECT * FROM DestinationMenus ORDER BY DestinationMenuID");
        }

        public List<CategoryBE> GetStaticPageToCategoryList(int pageID)
        {
            // Only CategoryID is selected, so other fields of each CategoryBE stay at their
            // defaults.
            return DataAccess.Query<CategoryBE>("SELECT CategoryID FROM StaticPageCategories WHERE PageID = @pageID", new { pageID });
        }

        public List<DestinationMenu> GetStaticPageToDestinationMenuList(int pageID)
        {
            return DataAccess.Query<DestinationMenu>("SELECT DestinationMenuID FROM StaticPageMenus WHERE PageID = @pageID", new { pageID });
        }

        public void UpdateStaticPageDestinationMenus(List<DestinationMenu> menus, int pageID)
        {
            // Replaces the page's links in one command: all are deleted, then unnest adds one row
            // per id in the array; an empty list leaves the page with no menus.
            DataAccess.Execute("DELETE FROM StaticPageMenus WHERE PageID = @pageID; INSERT INTO StaticPageMenus (PageID, DestinationMenuID) SELECT @pageID, unnest(@ids)",
                new { pageID, ids = menus.Select(m => m.DestinationMenuID).ToArray() });
        }

        public void UpdateStaticPageCategories(List<CategoryBE> categories, int pageID)
        {
            // Same replacement for categories: delete the page's rows, then insert one per id.
            DataAccess.Execute("DELETE FROM StaticPageCategories WHERE PageID = @pageID; INSERT INTO StaticPageCategories (PageID, CategoryID) SELECT @pageID, unnest(@ids)",
                new { pageID, ids = categories.Select(c => c.CategoryID).ToArray() });
        }

        /// <summary>The page's banners of a language; bannerID 0 for all of them.</summary>
        public List<StaticPageBanner> GetStaticPageBannerList(int staticPageID, int bannerID, int languageID)
        {
            // (@bannerID = 0 OR ...) makes 0 a wildcard: staticPageID 3 with bannerID 0 returns
            // every banner of page 3 in the language, while bannerID 12 returns at most that one.
            return DataAccess.Query<StaticPageBanner>("SELECT * FROM StaticPageBanners WHERE StaticPageID = @staticPageID AND LanguageID = @languageID " +
                "AND (@bannerID = 0 OR StaticPageBannerID = @bannerID) ORDER BY StaticPageBannerID", new { staticPageID, bannerID, languageID });
        }

        public StaticPageBanner GetStaticPageBanner(int bannerID, int languageID)
        {
            // Looks up by id alone; an unknown id gives an empty banner.
            return DataAccess.Single<StaticPageBanner>("SELECT * FROM StaticPageBanners WHERE StaticPageBannerID = @bannerID", new { bannerID }) ?? new StaticPageBanner();
        }

        /// <summary>The banner's id, 0 when it was not stored.</summary>
        public int InsertUpdateStaticPageBanner(StaticPageBanner banner, int languageID)
        {
            var args = new { banner.StaticPageBannerID, banner.StaticPageID, languageID, banner.Title, banner.Image };
            // On update only title and image change; the page and language stay as first stored.
            if (banner.StaticPageBannerID > 0)
                return DataAccess.Execute("UPDATE StaticPageBanners SET Title = @Title, Image = @Image WHERE StaticPageBannerID = @StaticPageBannerID", args) > 0 ? banner.StaticPageBannerID : 0;
            // The insert selects from StaticPages, so no row is added when no page has
            // StaticPageID; the language comes from the argument, not the banner.
            return DataAccess.Scalar<int>("INSERT INTO StaticPageBanners (StaticPageID, LanguageID, Title, Image) " +
                "SELECT PageID, @languageID, @Title, @Image FROM StaticPages WHERE PageID = @StaticPageID RETURNING StaticPageBannerID", args);
        }

        public int DeleteStaticPageBanner(int bannerID)
        {
            return DataAccess.Execute("DELETE FROM StaticPageBanners WHERE StaticPageBannerID = @bannerID", new { bannerID });
        }

        public List<StaticPageSection> GetStaticPageSectionList(int staticPageID, int languageID)
        {
            // Returns the sections of one page in one language, ordered by id.
            return DataAccess.Query<StaticPageSection>(SectionSql + "WHERE s.StaticPageID = @staticPageID AND s.LanguageID = @languageID ORDER BY s.StaticPageSectionID",
                new { staticPageID, languageID });
        }

        public StaticPageSection GetStaticPageSectionDetails(int languageID, int staticPageSectionID)
        {
            return DataAccess.Single<StaticPageSection>(SectionSql + "WHERE s.StaticPageSectionID = @staticPageSectionID", new { staticPageSectionID });
        }

        public List<SectionType> GetStaticPageSectionTypes(int languageID)
        {
            return DataAccess.Query<SectionType>("SELECT * FROM StaticPageSectionTypes ORDER BY SectionTypeID");
        }

        public int DeleteStaticPageSection(int pageSectionID)
        {
            return DataAccess.Execute("DELETE FROM StaticPageSections WHERE StaticPageSectionID = @pageSectionID", new { pageSectionID });
        }

        /// <summary>The stored section, or a new one of the page; either way of the kind asked for.</summary>
        private static T GetSection<T>(int staticPageID, int sectionID, int sectionTypeID) where T : StaticPageSection, new()
        {
            // Falls back to a new T bound to the page when sectionID is 0 or unknown; the
            // section's type is then overwritten by sectionTypeID, so it is always returned as the
            // kind asked for.
            var section = DataAccess.Single<T>(SectionSql + "WHERE s.StaticPageSectionID = @sectionID", new { sectionID }) ?? new T { StaticPageID = staticPageID };
            section.SectionTypeID = sectionTypeID;
            return section;
        }

        /// <summary>Stores a section of the posted kind: its id, or 0 (status 1 when the page has another section of that name).</summary>
        private static int SaveSection(StaticPageSection s, int languageID, ref int status)
        {
            // status is written only on a name clash, so the caller's value passes through
            // unchanged on every other path.
            var args = new { s.StaticPageSectionID, s.StaticPageID, s.SectionTypeID, languageID, s.SectionName, s.Title, s.Description, s.Image, s.VideoURL };
            // Section names must be unique per page and language, ignoring case and the section
            // itself; for example, saving "Intro" on a page that already has "intro" in the same
            // language gives status 1 and returns 0.
            if (DataAccess.Scalar<int>("SELECT count(*) FROM StaticPageSections WHERE StaticPageID = @StaticPageID AND LanguageID = @languageID " +
                "AND lower(SectionName) = lower(@SectionName) AND StaticPageSectionID <> @StaticPageSectionID", args) > 0)
            {
                status = 1;
                return 0;
            }
            if (s.StaticPageSectionID > 0)
                return DataAccess.Execute("UPDATE StaticPageSections SET SectionTypeID = @SectionTypeID, SectionName = @SectionName, Title = @Title, " +
                    "Description = @Description, Image = @Image, VideoURL = @VideoURL WHERE StaticPageSectionID = @StaticPageSectionID", args) > 0 ? s.StaticPageSectionID : 0;
            // As with banners, the insert selects the page row, so nothing is added for an unknown
            // page; the new id comes from RETURNING.
            return DataAccess.Scalar<int>("INSERT INTO StaticPageSections (StaticPageID, SectionTypeID, LanguageID, SectionName, Title, Description, Image, VideoURL) " +
                "SELECT PageID, @SectionTypeID, @languageID, @SectionName, @Title, @Description, @Image, @VideoURL FROM StaticPages WHERE PageID = @StaticPageID " +
                "RETURNING StaticPageSectionID", args);
        }

        /// <summary>
        /// Each wrapper fixes the kind's SectionTypeID: 1 to 4 and 6 to 9 here, and 5 for the
        /// gallery below.
        /// </summary>
        public SectionFullWidthText GetFullWidthTextSection(int staticPageID, int sectionID, int languageID) => GetSection<SectionFullWidthText>(staticPageID, sectionID, 1);
        public SectionTextImageRight GetTextImageRightSection(int staticPageID, int sectionID, int languageID) => GetSection<SectionTextImageRight>(staticPageID, sectionID, 2);
        public SectionTextImageLeft GetTextImageLeftSection(int staticPageID, int sectionID, int languageID) => GetSection<SectionTextImageLeft>(staticPageID, sectionID, 3);
        public SectionFullWidthImage GetFullWidthImageSection(int staticPageID, int sectionID, int languageID) => GetSection<SectionFullWidthImage>(staticPageID, sectionID, 4);
        public SectionTextVideoRight GetTextVideoRightSection(int staticPageID, int sectionID, int languageID) => GetSection<SectionTextVideoRight>(staticPageID, sectionID, 6);
        public SectionTextVideoLeft GetTextVideoLeftSection(int staticPageID, int sectionID, int languageID) => GetSection<SectionTextVideoLeft>(staticPageID, sectionID, 7);
        public SectionMeetOurTeam GetMeetOurTeamSection(int staticPageID, int sectionID, int languageID) => GetSection<SectionMeetOurTeam>(staticPageID, sectionID, 8);
        public SectionFullWidthVideo GetFullWidthVideoSection(int staticPageID, int sectionID, int languageID) => GetSection<SectionFullWidthVideo>(staticPageID, sectionID, 9);

        public GallerySectionViewModel GetGallerySection(int staticPageID, int sectionID, int languageID)
        {
            // Only GalleryDetail is filled; the gallery's images are not loaded here.
            return new GallerySectionViewModel { GalleryDetail = GetSection<SectionGallery>(staticPageID, sectionID, 5) };
        }

        /// <summary>
        /// All kinds share SaveSection, which stores whatever SectionTypeID the posted section
        /// carries.
        /// </summary>
        public int InsertUpdateFullWidthTextSection(SectionFullWidthText section, int languageID, ref int status) => SaveSection(section, languageID, ref status);
        public int InsertUpdateTextImageRightSection(SectionTextImageRight section, int languageID, ref int status) => SaveSection(section, languageID, ref status);
        public int InsertUpdateTextImageLeftSection(SectionTextImageLeft section, int languageID, ref int status) => SaveSection(section, languageID, ref status);
        public int InsertUpdateFullWidthImageSection(SectionFullWidthImage section, int languageID, ref int status) => SaveSection(section, languageID, ref status);
        public int InsertUpdateTextVideoRightSection(SectionTextVideoRight section, int languageID, ref int status) => SaveSection(section, languageID, ref status);
        public int InsertUpdateTextVideoLeftSection(SectionTextVideoLeft section, int languageID, ref int status) => SaveSection(section, languageID, ref status);
        public int InsertUpdateFullWidthVideoSection(SectionFullWidthVideo section, int languageID, ref int status) => SaveSection(section, languageID, ref status);
        public int InsertUpdateGallerySection(SectionGallery section, int languageID, ref int status) => SaveSection(section, languageID, ref status);

        /// <summary>Stores GalleryImageDetails: its id, or 0.</summary>
        public int InsertUpdateGalleryImage(GallerySectionViewModel gallery, int languageID, ref int status)
        {
            var i = gallery.GalleryImageDetails;
            var args = new { i.ID, i.SectionGalleryID, i.Title, i.Image };
            // An existing image changes only title and image; it stays in its gallery.
            if (i.ID > 0)
                return DataAccess.Execute("UPDATE SectionGalleryImages SET Title = @Title, Image = @Image WHERE ID = @ID", args) > 0 ? i.ID : 0;
            // SectionGalleryID must be an existing StaticPageSectionID: the insert selects that
            // section, so an image for an unknown gallery is not stored; the section's kind is not
            // checked.
            return DataAccess.Scalar<int>("INSERT INTO SectionGalleryImages (SectionGalleryID, Title, Image) " +
                "SELECT StaticPageSectionID, @Title, @Image FROM StaticPageSections WHERE StaticPageSectionID = @SectionGalleryID RETURNING ID", args);
        }

        public SectionGalleryImage GetGalleryImageDetails(int galleryImageID, int languageID)
        {
            // An unknown id gives an empty image, never null.
            return DataAccess.Single<SectionGalleryImage>("SELECT * FROM SectionGalleryImages WHERE ID = @galleryImageID", new { galleryImageID }) ?? new SectionGalleryImage();
        }

        public List<SectionGalleryImage> GetGalleryImagesByGalleryID(int sectionGalleryID, int languageID)
        {
            return DataAccess.Query<SectionGalleryImage>("SELECT * FROM SectionGalleryImages WHERE SectionGalleryID = @sectionGalleryID ORDER BY ID", new { sectionGalleryID });
        }

        public int DeleteImageFromGallerySection(int galleryImageID)
        {
            return DataAccess.Execute("DELETE FROM SectionGalleryImages WHERE ID = @galleryImageID", new { galleryImageID });
        }
    }
}
