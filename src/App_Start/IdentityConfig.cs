/*
 * Builds the Identity user and sign-in managers from an OWIN context. The user manager wraps the
 * ApplicationDbContext stored in that context. The sign-in manager pairs the user manager it reads
 * back from the same context with the context's authentication manager, so it depends on the user
 * manager being registered there first.
 */
using Microsoft.AspNet.Identity;
using Microsoft.AspNet.Identity.Owin;
using Microsoft.Owin;
using Microsoft.Owin.Security;
using ZENTEVEL.Models;

namespace ZENTEVEL
{
    public class ApplicationUserManager : UserManager<ApplicationUser>
    {
        public ApplicationUserManager(ApplicationDbContext context) : base(context)
        {
        }

        public static ApplicationUserManager Create(OwinContext context)
        {
            return new ApplicationUserManager(context.Get<ApplicationDbContext>());
        }
    }

    public class ApplicationSignInManager : SignInManager<ApplicationUser, string>
    {
        public ApplicationSignInManager(ApplicationUserManager userManager, AuthenticationManager authenticationManager)
            : base(userManager, authenticationManager)
        {
        }

        public static ApplicationSignInManager Create(OwinContext context)
        {
            return new ApplicationSignInManager(context.GetUserManager<ApplicationUserManager>(), context.Authentication);
        }
    }
}
