using System.Collections.Generic;
using System.IO;
using ZENTEVEL.BE.Models;
using ZENTEVEL.DAL;
using ZENTEVEL.Utilities;

namespace ZENTEVEL.BLL
{
    /// <summary>
    /// The home-page banners (images in the HomePageBannerImage folder) and their text per language.
    /// Deleting a banner marks it deleted.
    /// </summary>
    public class HomePageManagementService
    {
        private const string BannerSql = "SELECT b.*, t.LanguageID, t.Title, t.Description, t.LinkURL FROM HomePageImages b LEFT JOIN HomePageImageText t " +
            "ON t.HomePageImageID = b.HomePageImageID AND t.LanguageID = @languageID WHERE NOT b.IsDeleted ";

        public HomePageManagementService()
        {
            Directory.CreateDirectory(Utility.MapPath(Utility.GetWebConfigVar("HomePageBannerImage")));
        }

        /// <summary>Updates the banner of the model's id, or adds it and sets the model's id when that is 0.</summary>
        public void AddupdateHomePageImage(HomePageManagement model)
        {
            if (model.HomePageImageID > 0)
                DataAccess.Execute("UPDATE HomePageImages SET ImageName = @ImageName, IsActive = @IsActive WHERE HomePageImageID = @HomePageImageID", model);
            else
                model.HomePageImageID = DataAccess.Scalar<int>("INSERT INTO HomePageImages (ImageName, IsActive) VALUES (@ImageName, @IsActive) RETURNING HomePageImageID", model);
        }

        /// <summary>Stores the model's text for its language (the default one when none is given).</summary>
        public void AddupdateHomePageImageInformation(int homePageImageID, HomePageManagement model)
        {
            DataAccess.Execute("INSERT INTO HomePageImageText (HomePageImageID, LanguageID, Title, Description, LinkURL) VALUES (@homePageImageID, @languageID, @Title, " +
                "@Description, @LinkURL) ON CONFLICT (HomePageImageID, LanguageID) DO UPDATE SET Title = excluded.Title, Description = excluded.Description, LinkURL = excluded.LinkURL",
                new { homePageImageID, languageID = model.LanguageID > 0 ? model.LanguageID : Utility.DefaultLanguateID(), model.Title, model.Description, model.LinkURL });
        }

        /// <summary>The active banners that have text in the language, for the home page.</summary>
        public List<HomePageManagement> GetHomePageManagementList(int languageID)
        {
            return DataAccess.Query<HomePageManagement>(BannerSql + "AND b.IsActive AND t.LanguageID IS NOT NULL ORDER BY b.HomePageImageID", new { languageID });
        }

        public List<HomePageManagement> GetHomePageManagementListAdmin(int languageID)
        {
            return DataAccess.Query<HomePageManagement>(BannerSql + "ORDER BY b.HomePageImageID", new { languageID });
        }

        /// <summary>The banner with its text in the default language.</summary>
        public HomePageManagement EditHomePageManagementList(int imageID)
        {
            return DataAccess.Single<HomePageManagement>(BannerSql + "AND b.HomePageImageID = @imageID", new { languageID = Utility.DefaultLanguateID(), imageID });
        }

        public void UpdateStatusForHomePageManagement(int imageID)
        {
            DataAccess.Execute("UPDATE HomePageImages SET IsDeleted = true WHERE HomePageImageID = @imageID", new { imageID });
        }
    }
}
