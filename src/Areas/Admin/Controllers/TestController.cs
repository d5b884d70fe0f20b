/*
 * Admin-area test controller whose Index action renders its default view.
 */
using System.Web.Mvc;
using ZENTEVEL.Controllers;

namespace ZENTEVEL.Areas.Admin.Controllers
{
    public class TestController : BaseController
    {

        public ActionResult Index()
        {
            return View();
        }
    }
}
