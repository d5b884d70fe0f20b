/*
 * Data shapes for quotes and the lists around them: a quote with its customer, CRM tracking fields
 * and display names, its priced items and notes, the rows that name quote sources and CRM
 * statuses, and counts per salesman and per interest. The classes only hold values; none of them
 * reads or writes storage, and the one default is the pending status of a new quote.
 */
using System;
using Utilities;

namespace ZENTEVEL.BE
{
    /// <summary>A quote (Quotes): QuotationID is its key, QuoteID the number the customer sees; QuoteFrom 1 Mastersys, 2 Website.</summary>
    public class Quote
    {
        public int QuotationID { get; set; }
        /// <summary>
        /// Kept as a string, apart from the integer key; QuoteNote refers to a quote by
        /// QuotationID, not by this number.
        /// </summary>
        public string QuoteID { get; set; }
        public int ContactID { get; set; }
        public int AccountID { get; set; }
        public DateTime? EstimateCloseDate { get; set; }
        public int QuoteFrom { get; set; }
        public string CustomerComments { get; set; }
        public string CustomerLink { get; set; }
        public string CoverLetter { get; set; }
        public bool IsQuoteViewed { get; set; }
        public int LanguageID { get; set; }
        public Guid? CreatedBy { get; set; }
        /// <summary>
        /// CreatedBy may be null, but UpdatedBy is a plain Guid and reads as Guid.Empty until it is
        /// set.
        /// </summary>
        public Guid UpdatedBy { get; set; }
        public DateTime CreatedOn { get; set; }
        /// <summary>Utilities.eQuoteStatus; the interest is an OpportunityTypes row, the stage an OpportunityFunnelStages row.</summary>
        public int QuoteStatusID { get; set; } = (int)eQuoteStatus.PENDING;
        public int? CRMStatusID { get; set; }
        public int? InterestTypeID { get; set; }
        public int? OpportunityFunnelStageID { get; set; }
        public string CcList { get; set; }
        public bool IsPizzaQuote { get; set; }
        /// <summary>The contact (of a dealer's account) a dealer quote is passed to.</summary>
        public int? DealerId { get; set; }
        /// <summary>
        /// Names shown with the quote; the quote itself refers to its contact only by ContactID.
        /// </summary>
        public string CustomerName { get; set; }
        public string CompanyName { get; set; }
        public string SalesmanName { get; set; }
    }

    /// <summary>An item of a quote: ItemID is the item's stock number (APMOBJECTID).</summary>
    public class QuoteItem
    {
        public int QuoteItemID { get; set; }
        public string ItemID { get; set; }
        public string ItemDesc { get; set; }
        /// <summary>
        /// Decimal keeps the quoted price exact to the cent, with no binary rounding.
        /// </summary>
        public decimal QuotePrice { get; set; }
    }

    public class QuoteNote
    {
        public int QuotationID { get; set; }
        public string Notes { get; set; }
        /// <summary>
        /// A string here, while Quote.CreatedBy is a Guid?; CreatedByName is the name to show.
        /// </summary>
        public string CreatedBy { get; set; }
        public string CreatedByName { get; set; }
        public DateTime CreatedOn { get; set; }
    }

    public class QuoteFrom
    {
        public int QuoteFromID { get; set; }
        public string QuoteFromName { get; set; }
    }

    public class CRMStatus
    {
        public int CRMStatusID { get; set; }
        public string StatusName { get; set; }
    }

    public class Salesman
    {
        public Guid UserID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        /// <summary>
        /// Counts of this salesman's quotes, split into pending and processed.
        /// </summary>
        public int PendingQuotes { get; set; }
        public int ProcessedQuotes { get; set; }
    }

    public class QuoteInterestType
    {
        /// <summary>
        /// One count of quotes for each pair of interest name and funnel-stage name.
        /// </summary>
        public string InterestName { get; set; }
        public string StageName { get; set; }
        public int QuoteCount { get; set; }
    }
}
