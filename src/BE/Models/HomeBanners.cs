namespace ZENTEVEL.BE.Models
{
    /// <summary>A banner of the home page: its image and, in one language, its text and link.</summary>
    public class HomePageManagement
    {
        public int HomePageImageID { get; set; }
        public string ImageName { get; set; }
        public int LanguageID { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string LinkURL { get; set; }
        public bool IsActive { get; set; } = true;
    }

    /// <summary>The banner at the bottom of the home page: its background image and, in one language, its text and link.</summary>
    public class HomeBottomBanner
    {
        public int HomeBottomBannerID { get; set; }
        public string BackGroundImageName { get; set; }
        public int LanguageID { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string LinkURL { get; set; }
        public bool IsActive { get; set; } = true;
    }
}
