// Stands in for OWIN: Owin (AppBuilder, CreatePerOwinContext), Microsoft.Owin (the per-request OwinContext),
// Microsoft.Owin.Security (the sign-in cookie) and Microsoft.Owin.Host.SystemWeb (HttpContextBase.GetOwinContext()).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Web;
using System.Web.Security;
using Microsoft.Owin;
using Microsoft.Owin.Security;

namespace Owin
{
    /// <summary>Collects the factories that OwinContext.Get uses, once at application start.</summary>
    public class AppBuilder
    {
        internal static readonly Dictionary<Type, Func<OwinContext, object>> Factories = new Dictionary<Type, Func<OwinContext, object>>();

        public AppBuilder CreatePerOwinContext<T>(Func<OwinContext, T> createCallback) where T : class
        {
            Factories[typeof(T)] = createCallback;
            return this;
        }
    }
}

namespace Microsoft.Owin
{
    /// <summary>The request's environment: one instance of each registered type per request.</summary>
    public class OwinContext
    {
        private readonly HttpContextBase http;

        public OwinContext(HttpContextBase http) { this.http = http; }

        public AuthenticationManager Authentication => new AuthenticationManager(http);

        public T Get<T>() where T : class
        {
            var key = "owin:" + typeof(T).FullName;
            if (http.Items[key] == null)
                http.Items[key] = global::Owin.AppBuilder.Factories[typeof(T)](this);
            return (T)http.Items[key];
        }
    }
}

namespace Microsoft.Owin.Security
{
    /// <summary>The application cookie: an encrypted ticket holding the user's id, name and roles.</summary>
    public class AuthenticationManager
    {
        private const string CookieName = ".AspNet.ApplicationCookie";
        private readonly HttpContextBase http;

        public AuthenticationManager(HttpContextBase http) { this.http = http; }

        public void SignIn(string userId, string userName, IEnumerable<string> roles, bool isPersistent)
        {
            var ticket = new FormsAuthenticationTicket(1, userName, DateTime.Now, DateTime.Now.AddDays(14), isPersistent,
                string.Join("|", new[] { userId }.Concat(roles)));
            var cookie = new HttpCookie(CookieName, FormsAuthentication.Encrypt(ticket)) { HttpOnly = true, Path = "/" };
            if (isPersistent)
                cookie.Expires = ticket.Expiration;
            http.Response.Cookies.Set(cookie);
        }

        /// <summary>Run on every request: a valid cookie makes the request's principal, with the user's roles as claims.</summary>
        public static void Authenticate(HttpContext http)
        {
            FormsAuthenticationTicket ticket = null;
            try { ticket = FormsAuthentication.Decrypt(http.Request.Cookies[CookieName]?.Value ?? ""); }
            catch (Exception) { }
            if (ticket == null || ticket.Expired)
                return;
            var data = ticket.UserData.Split('|');
            var identity = new ClaimsIdentity("ApplicationCookie");
            identity.AddClaim(new Claim(ClaimTypes.NameIdentifier, data[0]));
            identity.AddClaim(new Claim(ClaimTypes.Name, ticket.Name));
            identity.AddClaim(new Claim("http://schemas.microsoft.com/accesscontrolservice/2010/07/claims/identityprovider", "ASP.NET Identity"));
            foreach (var role in data.Skip(1))
                identity.AddClaim(new Claim(ClaimTypes.Role, role));
            http.User = new ClaimsPrincipal(identity);
        }
    }
}

namespace System.Web
{
    public static class HttpContextBaseExtensions
    {
        public static OwinContext GetOwinContext(this HttpContextBase context) => new OwinContext(context);
    }
}
