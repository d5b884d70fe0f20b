/*
 * Reads and writes staff profiles and the title-and-description record of the staff page, and
 * maintains the profiles' SortOrder, which both list queries sort by. The constructor makes sure
 * the configured staff image folder exists.
 */
using System.Collections.Generic;
using System.IO;
using ZENTEVEL.BE.Models;
using ZENTEVEL.BE.ViewModel;
using ZENTEVEL.DAL;
using ZENTEVEL.Utilities;

namespace ZENTEVEL.BLL
{
    /// <summary>
    /// Staff profiles, their display order and the text of the staff page.
    /// </summary>
    public class StaffProfileServices
    {
        /// <summary>
        /// The trailing space lets callers append WHERE or ORDER BY.
        /// </summary>
        private const string Columns = "SELECT StaffProfileID, Name, Designation, Email, Description, Image, IsActive, SortOrder FROM StaffProfiles ";

        public StaffProfileServices()
        {
            Directory.CreateDirectory(Utility.MapPath(Utility.GetWebConfigVar("StaffImage")));
        }

        public StaffProfileViewModel GetStaffProfilePageInformation()
        {
            // Returns an empty model when the page table has no row.
            return DataAccess.Single<StaffProfileViewModel>("SELECT PageTitle, PageDescription FROM StaffProfilePage") ?? new StaffProfileViewModel();
        }

        public void AddUpdateStaffProfilePageInformation(StaffProfileViewModel model)
        {
            // Has no WHERE, so every row of StaffProfilePage is updated; it adds no row when the
            // table is empty.
            DataAccess.Execute("UPDATE StaffProfilePage SET PageTitle = @PageTitle, PageDescription = @PageDescription", model);
        }

        public List<StaffProfile> GetStaffProfileList()
        {
            return DataAccess.Query<StaffProfile>(Columns + "ORDER BY SortOrder, StaffProfileID");
        }

        public List<StaffProfile> GetStaffProfileListForWebSite()
        {
            return DataAccess.Query<StaffProfile>(Columns + "WHERE IsActive ORDER BY SortOrder, StaffProfileID");
        }

        public StaffProfile EditStaffProfileDetails(int staffProfileID)
        {
            return DataAccess.Single<StaffProfile>(Columns + "WHERE StaffProfileID = @staffProfileID", new { staffProfileID });
        }

        /// <summary>Updates the profile of the model's id, or adds it at the end of the display order when the id is 0.</summary>
        public void AddUpdateStaffInformation(StaffProfile model)
        {
            // An update leaves SortOrder alone; an insert takes the highest SortOrder plus one,
            // for example 5 when the highest is 4, and 1 when the table is empty.
            DataAccess.Execute(model.StaffProfileID > 0
                ? "UPDATE StaffProfiles SET Name = @Name, Designation = @Designation, Email = @Email, Description = @Description, Image = @Image, IsActive = @IsActive, UpdatedOn = now() WHERE StaffProfileID = @StaffProfileID"
                : "INSERT INTO StaffProfiles (Name, Designation, Email, Description, Image, IsActive, SortOrder) SELECT @Name, @Designation, @Email, @Description, @Image, @IsActive, COALESCE(MAX(SortOrder), 0) + 1 FROM StaffProfiles", model);
        }

        public bool DeleteStaffProfileData(int staffProfileID)
        {
            return DataAccess.Execute("DELETE FROM StaffProfiles WHERE StaffProfileID = @staffProfileID", new { staffProfileID }) > 0;
        }

        /// <summary>Gives the profiles of the ids the order in which the ids come.</summary>
        public void SortStaffProfileSortOrder(string[] ids)
        {
            // For ids {"7","3"}, profile 7 gets 1 and profile 3 gets 2; profiles missing from the
            // array keep their value, and int.Parse throws on a non-numeric id after the earlier
            // rows are already updated.
            for (int i = 0; i < ids.Length; i++)
                DataAccess.Execute("UPDATE StaffProfiles SET SortOrder = @sortOrder WHERE StaffProfileID = @id", new { sortOrder = i + 1, id = int.Parse(ids[i]) });
        }
    }
}
