namespace ZENTEVEL.BE.Models
{
    /// <summary>
    /// A staff member as the staff page shows them.
    /// </summary>
    public class StaffProfile
    {
        public int StaffProfileID { get; set; }
        public string Name { get; set; }
        public string Designation { get; set; }
        public string Email { get; set; }
        public string Description { get; set; }
        public string Image { get; set; }
        public bool IsActive { get; set; }
        public int SortOrder { get; set; }
    }
}
