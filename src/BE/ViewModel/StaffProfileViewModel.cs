namespace ZENTEVEL.BE.ViewModel
{
    /// <summary>
    /// The text of the staff page, above the profiles.
    /// </summary>
    public class StaffProfileViewModel
    {
        public string PageTitle { get; set; }
        public string PageDescription { get; set; }
    }
}
