using System.Linq;
using ZENTEVEL.BE;
using ZENTEVEL.BE.ViewModel;
using ZENTEVEL.DAL;

namespace ZENTEVEL.BLL
{
    /// <summary>The admin menu of UserMenuData.UserID: the sub menus assigned to the user and their parents (all for a SuperAdmin or IsAll).</summary>
    public class UserMenu
    {
        public UserMenuData UserMenuData { get; set; } = new UserMenuData();

        private const string Assigned = "(@all OR EXISTS (SELECT 1 FROM UserMenus um WHERE um.MenuID = s.MenuID AND um.UserID = @userId))";

        private object Args => new { all = UserMenuData.IsAll || UserMenuData.IsAdminUserLoggedIn, userId = UserMenuData.UserID };

        public void GetParentMenuList()
        {
            UserMenuData.lstParentMenu = DataAccess.Query<MenuBE>(
                "SELECT m.MenuID, m.MenuName, m.Url FROM Menus m WHERE m.ParentMenuID IS NULL AND EXISTS " +
                "(SELECT 1 FROM Menus s WHERE s.ParentMenuID = m.MenuID AND " + Assigned + ") ORDER BY m.MenuID", Args);
        }

        public void GetSubMenuList()
        {
            UserMenuData.lstSubMenu = DataAccess.Query<MenuBE>(
                "SELECT s.MenuID, s.ParentMenuID, s.MenuName, s.Url FROM Menus s WHERE s.ParentMenuID IS NOT NULL AND " + Assigned +
                " ORDER BY s.MenuID", Args);
        }

        /// <summary>Count of each parent menu: how many of its sub menus the user has.</summary>
        public void GetMenuCount()
        {
            foreach (var parent in UserMenuData.lstParentMenu)
                parent.Count = UserMenuData.lstSubMenu.Count(s => s.ParentMenuID == parent.MenuID);
        }
    }
}
