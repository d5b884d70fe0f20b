using System;
using System.Collections.Generic;

namespace ZENTEVEL.BE
{
    /// <summary>An "Email Us" request (status 1 pending, 2 sent, 3 cancelled) with its contact, the sales person assigned
    /// (UserID, SalesPerson, SalesEmail), its attachments and the users it can be assigned to.</summary>
    public class EmailUsBE
    {
        public int EmailUsID { get; set; }
        public int ContactID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string CompanyName { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string Comments { get; set; }
        public int EmailUsStatusID { get; set; }
        public Guid? UserID { get; set; }
        public string SalesPerson { get; set; }
        public string SalesEmail { get; set; }
        public bool IsQuoted { get; set; }
        public DateTime CreatedOn { get; set; }
        public List<EmailUsAttachment> lstAttachment { get; set; } = new List<EmailUsAttachment>();
        public List<Users> userList { get; set; } = new List<Users>();
    }

    /// <summary>A file sent with a request; FilePath is where it is stored.</summary>
    public class EmailUsAttachment
    {
        public string FileName { get; set; }
        public string FilePath { get; set; }
    }
}
