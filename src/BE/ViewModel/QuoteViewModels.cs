/*
 * Groups the view models around contacts and quotes. ContactViewModel is the shared contact block,
 * reused by the quote page, the website's quote and information requests, and sales orders; its
 * country and state lists feed the address drop-downs. The remaining classes combine a Quote with
 * its items, notes and people for the quote page, the filtered quote list, and the mails about
 * salesman reassignment and dealer quotes.
 */
using System;
using System.Collections.Generic;
using System.Web.Mvc;

namespace ZENTEVEL.BE.ViewModel
{
    /// <summary>A contact (Contacts) as the request forms and quotes show it; ErrorNo is 0 when it was stored.</summary>
    public class ContactViewModel
    {
        public int ContactID { get; set; }
        public int AccountID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string CompanyName { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string Address1 { get; set; }
        public string City { get; set; }
        public string Zip { get; set; }
        /// <summary>
        /// CountryID and StateID are plain ints, so an unset address reads as 0 rather than null;
        /// CountryName and StateName carry the names for display.
        /// </summary>
        public int CountryID { get; set; }
        public int StateID { get; set; }
        public string CountryName { get; set; }
        public string StateName { get; set; }
        public string Comments { get; set; }
        public string CreatedFrom { get; set; }
        public bool IgnoreFormRequest { get; set; }
        /// <summary>
        /// Both are non-nullable Guids, so an unset one is Guid.Empty.
        /// </summary>
        public Guid CreatedBy { get; set; }
        public Guid UpdatedBy { get; set; }
        public int ErrorNo { get; set; }
        public List<Country> _countries { get; set; } = new List<Country>();
        public List<State> _states { get; set; } = new List<State>();
    }

    public class QuoteViewModel
    {
        public Quote Quote { get; set; } = new Quote();
        public List<QuoteItem> QuoteItems { get; set; } = new List<QuoteItem>();
        public ContactViewModel ContactDetails { get; set; } = new ContactViewModel();
        /// <summary>
        /// SalesUserDetails and the three lookup lists below have no initializer and stay null
        /// until set, unlike the quote, items, contact and notes.
        /// </summary>
        public UserBE SalesUserDetails { get; set; }
        public List<OpportunityTypeBE> inetrestTypes { get; set; }
        public List<OpportunityFunnelStage> lstOpportunityFunnelStage { get; set; }
        public List<CRMStatus> lstStatus { get; set; }
        public List<QuoteNote> lsNotes { get; set; } = new List<QuoteNote>();
    }

    public class QuoteListViewModel
    {
        /// <summary>
        /// These are the list's current filters; QuoteFromList and QuoteStatusList hold the
        /// drop-down choices, and none of the lists here are initialized.
        /// </summary>
        public int QuoteStatusID { get; set; }
        public int QuoteFromID { get; set; }
        public bool IsEbayLead { get; set; }
        public string View { get; set; }
        public List<SelectListItem> QuoteFromList { get; set; }
        public List<SelectListItem> QuoteStatusList { get; set; }
        public List<Quote> QuoteList { get; set; }
        public List<QuoteInterestType> QuoteInterests { get; set; }
        public List<Salesman> UsersSalesQuoteDetails { get; set; }
    }

    public class SalesmanReassignmentViewModel
    {
        public ContactInformation ContactDetail { get; set; }
        public ContactInformation SalesmanDetail { get; set; }
        /// <summary>
        /// Url goes into the reassignment mail beside the contact and salesman blocks.
        /// </summary>
        public string Url { get; set; }
    }

    /// <summary>What the mail passing a dealer quote to the dealer shows.</summary>
    public class PizzaMasterQuoteEmailViewModel
    {
        /// <summary>
        /// Three ContactInformation blocks name the customer, the salesman and the dealer.
        /// </summary>
        public ContactInformation ContactDetail { get; set; }
        public ContactInformation SalesmanDetail { get; set; }
        public ContactInformation DealerDetail { get; set; }
        public List<QuoteItem> QuoteItems { get; set; }
        public List<QuoteNote> Notes { get; set; }
        public Quote Quote { get; set; }
    }

    /// <summary>The website's quote request: the contact form and the visitor's cart.</summary>
    public class RquestQuoteViewModel
    {
        public Quote Quote { get; set; } = new Quote();
        public ContactViewModel ContactDetails { get; set; } = new ContactViewModel();
        /// <summary>
        /// Holds the visitor's cart as full item records, each with its own lists.
        /// </summary>
        public List<ItemDetails> ItemDetails { get; set; } = new List<ItemDetails>();
    }

    /// <summary>The website's information request about one item.</summary>
    public class RequestInfoViewModel
    {
        public ContactViewModel ContactDetails { get; set; } = new ContactViewModel();
        public ItemDetails ItemDetails { get; set; } = new ItemDetails();
    }
}
