/*
 * Holds the data of the user edit page and of a user's admin menu: the user's own fields, with
 * email and password checked by data annotations, and the parent and sub menu lists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace ZENTEVEL.BE.ViewModel
{
    /// <summary>The user edit page (objUserDetails, UserRoles) and the user's menu page (lstMenu).</summary>
    public class UpdateUserDetails
    {
        /// <summary>
        /// Starts non-null so the edit page can bind its fields before any user is loaded.
        /// </summary>
        public UserDetailsBE objUserDetails { get; set; } = new UserDetailsBE();
        public string UserRoles { get; set; }
        public List<MenuBE> lstMenu { get; set; } = new List<MenuBE>();
    }

    public class UserDetailsBE
    {
        public Guid UserId { get; set; }
        public string UserName { get; set; }
        /// <summary>
        /// Model validation fails when the email is empty or is not a valid address.
        /// </summary>
        [Required, EmailAddress]
        public string Email { get; set; }
        /// <summary>
        /// Required, so validation fails whenever no password is posted; DataType only marks it for
        /// rendering as a password field.
        /// </summary>
        [Required, DataType(DataType.Password)]
        public string Password { get; set; }
        public string OldPassword { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Image { get; set; }
        public string Phone { get; set; }
        public string RoleName { get; set; }
    }

    /// <summary>The admin menu of a user: parent menus and their sub menus.</summary>
    public class UserMenuData
    {
        public Guid UserID { get; set; }
        public bool IsAll { get; set; }
        public bool IsAdminUserLoggedIn { get; set; }
        /// <summary>
        /// Both menu lists start empty rather than null.
        /// </summary>
        public List<MenuBE> lstParentMenu { get; set; } = new List<MenuBE>();
        public List<MenuBE> lstSubMenu { get; set; } = new List<MenuBE>();
    }
}
