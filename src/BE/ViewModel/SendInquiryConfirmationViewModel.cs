/*
 * Carries what an inquiry confirmation shows: the contact, a heading, the creation time and URL as
 * text, and the inquired items, which start as an empty list.
 */
using System.Collections.Generic;

namespace ZENTEVEL.BE.ViewModel
{
    public class SendInquiryConfirmationViewModel
    {
        public ContactInformation ContactDetail { get; set; }
        public string HeadingTitle { get; set; }
        public string CreatedOn { get; set; }
        public string Url { get; set; }
        public List<ItemDetails> ItemDetails { get; set; } = new List<ItemDetails>();
    }
}
