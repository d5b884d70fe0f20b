using System.Collections.Generic;
using ZENTEVEL.BE.Models;
using ZENTEVEL.DAL;

namespace ZENTEVEL.BLL
{
    /// <summary>
    /// The videos of the video library and their display order.
    /// </summary>
    public class VideoLibraryService
    {
        private const string Columns = "SELECT VideoLibraryID, Title, VideoURL, Description, IsActive, SortOrder FROM VideoLibrary ";

        public List<VideoLibrary> GetVideoLibraryList()
        {
            return DataAccess.Query<VideoLibrary>(Columns + "ORDER BY SortOrder, VideoLibraryID");
        }

        public List<VideoLibrary> GetVideoLibraryListForWebsite()
        {
            return DataAccess.Query<VideoLibrary>(Columns + "WHERE IsActive ORDER BY SortOrder, VideoLibraryID");
        }

        public VideoLibrary EditVideoLibraryDetails(int videoLibraryID)
        {
            return DataAccess.Single<VideoLibrary>(Columns + "WHERE VideoLibraryID = @videoLibraryID", new { videoLibraryID });
        }

        /// <summary>Updates the video of the model's id, or adds it at the end of the display order when the id is 0.</summary>
        public void AddUpdateVideoLibraryInformation(VideoLibrary model)
        {
            DataAccess.Execute(model.VideoLibraryID > 0
                ? "UPDATE VideoLibrary SET Title = @Title, VideoURL = @VideoURL, Description = @Description, IsActive = @IsActive, UpdatedOn = now() WHERE VideoLibraryID = @VideoLibraryID"
                : "INSERT INTO VideoLibrary (Title, VideoURL, Description, IsActive, SortOrder) SELECT @Title, @VideoURL, @Description, @IsActive, COALESCE(MAX(SortOrder), 0) + 1 FROM VideoLibrary", model);
        }

        public bool DeleteVideoLibraryDetails(int videoLibraryID)
        {
            return DataAccess.Execute("DELETE FROM VideoLibrary WHERE VideoLibraryID = @videoLibraryID", new { videoLibraryID }) > 0;
        }

        /// <summary>Gives the videos of the ids the order in which the ids come.</summary>
        public void SortVideoLibraryOrder(string[] ids)
        {
            for (int i = 0; i < ids.Length; i++)
                DataAccess.Execute("UPDATE VideoLibrary SET SortOrder = @sortOrder WHERE VideoLibraryID = @id", new { sortOrder = i + 1, id = int.Parse(ids[i]) });
        }
    }
}
