/*
 * Builds the admin left-hand navigation as a partial view. It seeds the menu request with the
 * logged-in user's ID and two flags, runs three loading calls in turn on the same UserMenu object,
 * and renders that object's UserMenuData.
 */
#region Namespaces

using System;
using ZENTEVEL.Utilities;
using ZENTEVEL.BLL;
using System.Web.Mvc;
using ZENTEVEL.BE.ViewModel;

#endregion
using ZENTEVEL.Controllers;

namespace ZENTEVEL.Areas.Admin.Controllers
{
    public class UserMenuController : BaseController
    {
         public ActionResult GetLeftNavigation()
        {
            UserMenu objUserMenu = new UserMenu();
            try
            {
                #region Initialization

                objUserMenu.UserMenuData.UserID = SessionValues.LoggedInUserID;
                objUserMenu.UserMenuData.IsAll = false;
                objUserMenu.UserMenuData.IsAdminUserLoggedIn = false;
                // IsAdminUserLoggedIn starts false and is raised only for the SuperAdmin role, so
                // any other role gets the non-admin flag.
                if (this.User.IsInRole("SuperAdmin")) objUserMenu.UserMenuData.IsAdminUserLoggedIn = true;
                
                #endregion Initialization

                #region Get Data

                 objUserMenu.GetParentMenuList();
                 objUserMenu.GetSubMenuList();
                 objUserMenu.GetMenuCount();
                
                #endregion Get Data

            }
            catch (Exception ex)
            {
                // Errors are only logged. The partial view is still returned with whatever
                // UserMenuData held when the failure happened.
                SystemMessaging.WriteToLog("Error in GetLeftNavigation() method of UserMenu Controller page. ", ex);
            }

            return PartialView(objUserMenu.UserMenuData);
        }
    }
}
