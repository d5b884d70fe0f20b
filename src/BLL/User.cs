using System;
using System.Collections.Generic;
using ZENTEVEL.BE;
using ZENTEVEL.BE.ViewModel;
using ZENTEVEL.DAL;

namespace ZENTEVEL.BLL
{
    /// <summary>User profiles (UserProfiles beside the sign-in user in AspNetUsers) and the menus assigned to users.</summary>
    public class User
    {
        public UpdateUserDetails UpdateUserDetails { get; set; }
        public List<Users> UserList { get; set; }

        /// <summary>The profile of a user (empty for an unknown id): name, e-mail and phone of a sales person.</summary>
        public static UserBE GetUserDetailsObject(Guid userId)
        {
            // The left join keeps users without a profile, with null profile fields; an unknown id
            // gives an empty UserBE.
            return DataAccess.Single<UserBE>(
                @"SELECT u.Id AS UserID, u.UserName, u.Email, p.FirstName, p.LastName, p.PhoneNo, p.Image
                  FROM AspNetUsers u LEFT JOIN UserProfiles p ON p.UserID = u.Id WHERE u.Id = @userId", new { userId }) ?? new UserBE();
        }

        public void GetUsers()
        {
            // COALESCE gives "" rather than null for a missing e-mail or profile.
            UserList = DataAccess.Query<Users>(
                @"SELECT u.Id AS UserId, u.UserName, COALESCE(u.Email, '') AS Email, COALESCE(p.FirstName, '') AS FirstName,
                  COALESCE(p.LastName, '') AS LastName FROM AspNetUsers u LEFT JOIN UserProfiles p ON p.UserID = u.Id");
        }

        public void AddUpdateUser(UserBE user)
        {
            // One profile per user: saving again overwrites every profile field.
            DataAccess.Execute(
                @"INSERT INTO UserProfiles (UserID, FirstName, LastName, PhoneNo, Image) VALUES (@UserID, @FirstName, @LastName, @PhoneNo, @Image)
                  ON CONFLICT (UserID) DO UPDATE SET FirstName = EXCLUDED.FirstName, LastName = EXCLUDED.LastName,
                  PhoneNo = EXCLUDED.PhoneNo, Image = EXCLUDED.Image",
                new { user.UserID, user.FirstName, user.LastName, user.PhoneNo, user.Image });
        }

        public void DeleteUser(Guid userId)
        {
            // Removes the user's menus and profile; the AspNetUsers row remains.
            DataAccess.Execute("DELETE FROM UserMenus WHERE UserID = @userId; DELETE FROM UserProfiles WHERE UserID = @userId", new { userId });
        }

        /// <summary>Sets UpdateUserDetails to the user's profile and role, or null for an unknown id.</summary>
        public void GetUserDetails(Guid userId)
        {
            var details = DataAccess.Single<UserDetailsBE>(
                @"SELECT u.Id AS UserId, u.UserName, u.Email, p.FirstName, p.LastName, p.PhoneNo AS Phone, p.Image,
                  (SELECT r.Name FROM AspNetUserRoles ur JOIN AspNetRoles r ON r.Id = ur.RoleId WHERE ur.UserId = u.Id ORDER BY r.Name LIMIT 1) AS RoleName
                  FROM AspNetUsers u LEFT JOIN UserProfiles p ON p.UserID = u.Id WHERE u.Id = @userId", new { userId });
            UpdateUserDetails = details == null ? null : new UpdateUserDetails { objUserDetails = details };
        }

        /// <summary>Fills UpdateUserDetails with every menu, those assigned to the user checked.</summary>
        public void GetUserMenuDetails(Guid userId)
        {
            // UpdateUserDetails must already be set by GetUserDetails for a known id; otherwise
            // this throws NullReferenceException.
            UpdateUserDetails.objUserDetails.UserId = userId;
            UpdateUserDetails.lstMenu = DataAccess.Query<MenuBE>(
                @"SELECT m.MenuID, m.ParentMenuID, m.MenuName, m.Url, um.MenuID IS NOT NULL AS IsChecked
                  FROM Menus m LEFT JOIN UserMenus um ON um.MenuID = m.MenuID AND um.UserID = @userId
                  ORDER BY COALESCE(m.ParentMenuID, m.MenuID), m.ParentMenuID IS NOT NULL, m.MenuID", new { userId });
        }

        public void SaveMenuToUser(int menuId, Guid userId, bool isChecked)
        {
            // Checking a menu that is already assigned adds nothing when a key covers the pair;
            // unchecking one that is not assigned deletes nothing.
            DataAccess.Execute(isChecked
                ? "INSERT INTO UserMenus (UserID, MenuID) VALUES (@userId, @menuId) ON CONFLICT DO NOTHING"
                : "DELETE FROM UserMenus WHERE UserID = @userId AND MenuID = @menuId", new { menuId, userId });
        }
    }
}
