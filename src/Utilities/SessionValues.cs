using System;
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

        /// <summary>The signed-in user (Session["UserId"], set at /Account/Login), or Guid.Empty.</summary>
        public static Guid LoggedInUserID
        {
            get
            {
                Guid id;
                return Guid.TryParse(Convert.ToString(Session?["UserId"]), out id) ? id : Guid.Empty;
            }
        }

        /// <summary>The description of the sell-equipment lead that an opportunity is being made from.</summary>
        public static string sellUsEqpPageDescription
        {
            get { return Convert.ToString(Session?["sellUsEqpPageDescription"]); }
            set { Session["sellUsEqpPageDescription"] = value; }
        }

        /// <summary>The reply sent to the sell-equipment lead that an opportunity is being made from.</summary>
        public static string sellUsEqpPageSentReply
        {
            get { return Convert.ToString(Session?["sellUsEqpPageSentReply"]); }
            set { Session["sellUsEqpPageSentReply"] = value; }
        }
    }
}
