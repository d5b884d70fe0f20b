namespace ZENTEVEL.BE
{
    /// <summary>
    /// A contact or sales person as a mail names them.
    /// </summary>
    public class ContactInformation
    {
        public int ContactID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string CompanyName { get; set; }
        public string EmailAddress { get; set; }
        public string Phone { get; set; }
    }
}
