using System;
using System.Collections.Generic;
using System.Web.Mvc;
using ZENTEVEL.BE.ViewModel;

namespace ZENTEVEL.BE
{
    /// <summary>A sales order (SalesOrders) made from a quote: Status 1 pending, 2 processed (its confirmation sent).</summary>
    public class SalesOrder
    {
        public int SalesOrderID { get; set; }
        public int QuotationID { get; set; }
        public string QuoteID { get; set; }
        public int ContactID { get; set; }
        public int Status { get; set; }
        public Guid? DeletedBy { get; set; }
        public DateTime CreatedOn { get; set; }
        public string CustomerName { get; set; }
        public string CompanyName { get; set; }
    }

    /// <summary>An address of a sales order (SalesOrderAddresses), first copied from the quote's contact.</summary>
    public class SalesOrderAddress
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string CompanyName { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string Address1 { get; set; }
        public string City { get; set; }
        public string StateName { get; set; }
        public string Zip { get; set; }
        public string CountryName { get; set; }
    }

    public class SalesOrderBillingAddress : SalesOrderAddress
    {
        [HiddenInput(DisplayValue = false)]
        public int SOBillingAddressID { get; set; }
    }

    public class SalesOrderShippingAddress : SalesOrderAddress
    {
        [HiddenInput(DisplayValue = false)]
        public int SOShippingAddressID { get; set; }
    }

    /// <summary>A sales order being made from a quote (QuotationID, ContactID) or edited, with its addresses and items.</summary>
    public class SalesOrderDetails
    {
        public SalesOrder SalesOrder { get; set; } = new SalesOrder();
        public SalesOrderBillingAddress SalesOrderBillingAddress { get; set; } = new SalesOrderBillingAddress();
        public SalesOrderShippingAddress SalesOrderShippingAddress { get; set; } = new SalesOrderShippingAddress();
        public List<QuoteItem> SalesOrderItems { get; set; } = new List<QuoteItem>();
        public ContactViewModel ContactDetails { get; set; } = new ContactViewModel();
        public int QuotationID { get; set; }
        public int ContactID { get; set; }
        public string CreatedBy { get; set; }
    }
}
