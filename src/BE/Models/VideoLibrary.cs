namespace ZENTEVEL.BE.Models
{
    /// <summary>
    /// A video of the video library.
    /// </summary>
    public class VideoLibrary
    {
        public int VideoLibraryID { get; set; }
        public string Title { get; set; }
        public string VideoURL { get; set; }
        public string Description { get; set; }
        public bool IsActive { get; set; }
        public int SortOrder { get; set; }
    }
}
