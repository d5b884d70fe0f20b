using System.Web.Mvc;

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
