using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using ZENTEVEL.BLL;
using ZENTEVEL.Utilities;

namespace Utilities
{
    /// <summary>Quotes.QuoteStatusID.</summary>
    public enum eQuoteStatus { PENDING = 1, PROCESSED = 2, NOQUOTE = 3 }

    /// <summary>Quotes.QuoteFrom (the QuoteFrom table).</summary>
    public enum eQuoteForm { MASTERSYS = 1, WEBSITE = 2, CALL = 3, EMAIL = 4 }

    public static class QuoteUtility
    {
        public static string DefaultCreatedBy => Utility.GetWebConfigVar("CreatedBy");

        public static List<SelectListItem> GetSelectListOfQuoteFrom() => new[] { new SelectListItem { Value = "0", Text = "All" } }
            .Concat(QuoteBLL.GetQuoteFrom().Select(f => new SelectListItem { Value = f.QuoteFromID.ToString(), Text = f.QuoteFromName })).ToList();

        public static List<SelectListItem> GetSelectListOfQuoteStatus() =>
            Enum.GetValues(typeof(eQuoteStatus)).Cast<eQuoteStatus>().Select(s => new SelectListItem { Value = ((int)s).ToString(), Text = s.ToString() }).ToList();
    }
}
