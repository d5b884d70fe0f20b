using System;

namespace ZENTEVEL.BE
{
    /// <summary>A quote (Quotes): QuotationID is its key, QuoteID the number the customer sees; QuoteFrom 1 Mastersys, 2 Website.</summary>
    public class Quote
    {
        public int QuotationID { get; set; }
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
        public Guid UpdatedBy { get; set; }
        public DateTime CreatedOn { get; set; }
    }

    /// <summary>An item of a quote: ItemID is the item's stock number (APMOBJECTID).</summary>
    public class QuoteItem
    {
        public int QuoteItemID { get; set; }
        public string ItemID { get; set; }
        public string ItemDesc { get; set; }
        public decimal QuotePrice { get; set; }
    }
}
