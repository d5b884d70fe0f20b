/*
 * Serves the admin dashboard page by rendering its default view, with BaseController as the base
 * class.
 */
using System;
using System.Web;
using System.Web.Mvc;
using ZENTEVEL.Controllers;

namespace ZENTEVEL.Areas.Admin.Controllers
{
    public class DashBoardController : BaseController
    {
        // GET: /Admin/DashBoard/
        public ActionResult Index()
        {
            return View();
        }
    }
}
