using System;
using System.Collections.Generic;

namespace ZENTEVEL.BE.ViewModel
{
    /// <summary>A sell-your-equipment lead (status 1 new, 2 processed, 3 deleted) with its sender (from Contacts), its equipment,
    /// the reply sent; the lead list, the reply templates and the reply being written.</summary>
    public class SellYourEquipmentViewModel
    {
        public int SellYourEquipmentID { get; set; }
        public int ContactID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string CompanyName { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string Description { get; set; }
        public int SellUsReqStatusID { get; set; }
        public string ReplySubject { get; set; }
        public string ReplyMessage { get; set; }
        public DateTime CreatedOn { get; set; }
        public int OpportunityID { get; set; }
        public string SuccessMessage { get; set; }
        public List<SellYourEquipmentItem> lstEquipment { get; set; } = new List<SellYourEquipmentItem>();
        public List<SellYourEquipmentViewModel> lstSellYourEquipment { get; set; } = new List<SellYourEquipmentViewModel>();
        public List<SellYourEquipmentMessage> lstSellYourEquipmentMessage { get; set; } = new List<SellYourEquipmentMessage>();
        public SellYourEquipmentMessage objSellYourEquipmentMessage { get; set; } = new SellYourEquipmentMessage();
    }

    /// <summary>A piece of equipment that the lead offers.</summary>
    public class SellYourEquipmentItem
    {
        public string Manufacturer { get; set; }
        public string ModelNo { get; set; }
        public string Age { get; set; }
        public int Quantity { get; set; }
    }

    /// <summary>A reply template (or the reply being sent) to a lead.</summary>
    public class SellYourEquipmentMessage
    {
        public int SellYourEquipmentMessageID { get; set; }
        public string Name { get; set; }
        public string Subject { get; set; }
        public string Message { get; set; }
        public string CCEmail { get; set; }
        public string BCCEmail { get; set; }
        public Guid UserID { get; set; }
    }
}
