using System.Collections.Generic;
using System.IO;
using ZENTEVEL.BE.Models;
using ZENTEVEL.DAL;
using ZENTEVEL.Utilities;

namespace ZENTEVEL.BLL
{
    /// <summary>
    /// The banners at the bottom of the home page (background images in the HomeBottomBannerImage folder) and their text per language.
    /// Deleting a banner marks it deleted.
    /// </summary>
    public class HomeBottomBannerService
    {
        private const string BannerSql = "SELECT b.*, t.LanguageID, t.Title, t.Description, t.LinkURL FROM HomeBottomBanners b LEFT JOIN HomeBottomBannerText t " +
            "ON t.HomeBottomBannerID = b.HomeBottomBannerID AND t.LanguageID = @languageID WHERE NOT b.IsDeleted ";

        public HomeBottomBannerService()
        {
            Directory.CreateDirectory(Utility.MapPath(Utility.GetWebConfigVar("HomeBottomBannerImage")));
        }

        /// <summary>Updates the banner of the model's id, or adds it and sets the model's id when that is 0.</summary>
        public void AddupdateHomeBottomBanner(HomeBottomBanner model)
        {
            if (model.HomeBottomBannerID > 0)
                DataAccess.Execute("UPDATE HomeBottomBanners SET BackGroundImageName = @BackGroundImageName, IsActive = @IsActive WHERE HomeBottomBannerID = @HomeBottomBannerID", model);
            else
                model.HomeBottomBannerID = DataAccess.Scalar<int>("INSERT INTO HomeBottomBanners (BackGroundImageName, IsActive) VALUES (@BackGroundImageName, @IsActive) RETURNING HomeBottomBannerID", model);
        }

        /// <summary>Stores the model's text for its language (the default one when none is given).</summary>
        public void AddUpdateHomeBottomBannerMLInformation(int homeBottomBannerID, HomeBottomBanner model)
        {
            DataAccess.Execute("INSERT INTO HomeBottomBannerText (HomeBottomBannerID, LanguageID, Title, Description, LinkURL) VALUES (@homeBottomBannerID, @languageID, @Title, " +
                "@Description, @LinkURL) ON CONFLICT (HomeBottomBannerID, LanguageID) DO UPDATE SET Title = excluded.Title, Description = excluded.Description, LinkURL = excluded.LinkURL",
                new { homeBottomBannerID, languageID = model.LanguageID > 0 ? model.LanguageID : Utility.DefaultLanguateID(), model.Title, model.Description, model.LinkURL });
        }

        public List<HomeBottomBanner> GetHomeBottomBanerListAdmin(int languageID)
        {
            return DataAccess.Query<HomeBottomBanner>(BannerSql + "ORDER BY b.HomeBottomBannerID", new { languageID });
        }

        /// <summary>The banner with its text in the default language.</summary>
        public HomeBottomBanner EditHomeBottomBanerList(int bannerID)
        {
            return DataAccess.Single<HomeBottomBanner>(BannerSql + "AND b.HomeBottomBannerID = @bannerID", new { languageID = Utility.DefaultLanguateID(), bannerID });
        }

        public void UpdateStatusForHomeBottomBaner(int bannerID)
        {
            DataAccess.Execute("UPDATE HomeBottomBanners SET IsDeleted = true WHERE HomeBottomBannerID = @bannerID", new { bannerID });
        }
    }
}
