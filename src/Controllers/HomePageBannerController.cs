/*
 * Renders the home page banner as the "_GetHomePageBanner" partial view, with the home page
 * management list for the default language as its model.
 */
using System.Web;
using System.Web.Mvc;
using ZENTEVEL.Utilities;
using ZENTEVEL.BLL;

namespace ZENTEVEL.Controllers
{
    public class HomePageBannerController : Controller
    {
        public ActionResult GetHomePageBanner()
        {
            // A new service is created on each call, so no state is shared between requests.
            HomePageManagementService homeservices = new HomePageManagementService();
            return PartialView("_GetHomePageBanner", homeservices.GetHomePageManagementList(Utility.DefaultLanguateID()));
        }
    }
}
