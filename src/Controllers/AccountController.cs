using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;
using Microsoft.AspNet.Identity.Owin;
using ZENTEVEL.Models;

namespace ZENTEVEL.Controllers
{
    /// <summary>Sign-in to the admin area.</summary>
    public class AccountController : Controller
    {
        public ActionResult Login()
        {
            return View();
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> Login(LoginViewModel model)
        {
            var signInManager = HttpContext.GetOwinContext().Get<ApplicationSignInManager>();
            if (ModelState.IsValid &&
                await signInManager.PasswordSignInAsync(model.UserName, model.Password, false, false) == SignInStatus.Success)
            {
                // The user's id is kept in the session once the password check succeeds.
                Session["UserId"] = (await signInManager.UserManager.FindByNameAsync(model.UserName)).Id;
                return RedirectToAction("Index", "DashBoard", new { area = "Admin" });
            }
            // The same message serves an invalid form and a failed sign-in.
            ModelState.AddModelError("", "Invalid login attempt.");
            return View(model);
        }
    }
}
