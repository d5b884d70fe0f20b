using System.Web;
using System.Web.SessionState;

namespace ZENTEVEL.Utilities
{
    /// <summary>
    /// Values kept in the visitor's session.
    /// </summary>
    public static class SessionValues
    {
        private static HttpSessionState Session => HttpContext.Current?.Session;
    }
}
