using Microsoft.AspNet.Identity.EntityFramework;

namespace ZENTEVEL.Models
{
    /// <summary>A user who signs in to the admin area.</summary>
    public class ApplicationUser : IdentityUser
    {
    }

    public class ApplicationDbContext : IdentityDbContext<ApplicationUser>
    {
        public ApplicationDbContext() : base("DefaultConnection", throwIfV1Schema: false)
        {
        }
    }
}
