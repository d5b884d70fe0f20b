using Owin;
using ZENTEVEL.Models;

namespace ZENTEVEL
{
    public class Startup
    {
        /// <summary>One database context, user manager and sign-in manager per request (HttpContext.GetOwinContext()).</summary>
        public void ConfigureAuth(AppBuilder app)
        {
            app.CreatePerOwinContext(context => new ApplicationDbContext());
            app.CreatePerOwinContext<ApplicationUserManager>(ApplicationUserManager.Create);
            app.CreatePerOwinContext<ApplicationSignInManager>(ApplicationSignInManager.Create);
        }
    }
}
