using System;

namespace ZENTEVEL.BE
{
    /// <summary>A user's profile (UserProfiles) with the sign-in name and e-mail.</summary>
    public class UserBE
    {
        public Guid UserID { get; set; }
        public string UserName { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string PhoneNo { get; set; }
        public string Image { get; set; }
    }

    /// <summary>A row of the user list.</summary>
    public class Users
    {
        public Guid UserId { get; set; }
        public string UserName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
    }

    /// <summary>An admin menu entry; a parent (ParentMenuID null) heads the entries under it.</summary>
    public class MenuBE
    {
        public int MenuID { get; set; }
        public int? ParentMenuID { get; set; }
        public string MenuName { get; set; }
        public string Url { get; set; }
        public bool IsChecked { get; set; }
        public int Count { get; set; }
    }
}
