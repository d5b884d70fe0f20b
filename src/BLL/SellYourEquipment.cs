/*
 * Stores sell-your-equipment leads joined to their contacts, along with each lead's equipment
 * items and a list of reply templates. The read methods do not return the lead; they store it in
 * objSellYourEquipmentViewModel, so callers read that property afterwards. ProcessLead relies on
 * this: it reloads the lead, optionally mails the posted reply and creates an opportunity, marks
 * the lead processed and reloads it again.
 */
using System.Collections.Generic;
using System.Linq;
using ZENTEVEL.BE.ViewModel;
using ZENTEVEL.DAL;
using ZENTEVEL.Utilities;

namespace ZENTEVEL.BLL
{
    /// <summary>Sell-your-equipment leads (status 1 new, 2 processed, 3 deleted), the replies to them and the reply templates.</summary>
    public class SellYourEquipment
    {
        /// <summary>
        /// Ends with a space so each caller can append its WHERE clause; the inner join leaves out
        /// any lead whose ContactID has no contact row.
        /// </summary>
        private const string Select = @"SELECT s.*, c.FirstName, c.LastName, c.CompanyName, c.Email, c.Phone
            FROM SellYourEquipment s JOIN Contacts c ON c.ContactID = s.ContactID ";

        /// <summary>
        /// Shared result of the read methods: GetSellYourEquipmentDetails replaces it, setting it
        /// to null for an unknown id, while GetSellYourEquipmentList fills only its
        /// lstSellYourEquipment.
        /// </summary>
        public SellYourEquipmentViewModel objSellYourEquipmentViewModel { get; set; } = new SellYourEquipmentViewModel();

        public void GetSellYourEquipmentList(int status)
        {
            objSellYourEquipmentViewModel.lstSellYourEquipment = DataAccess.Query<SellYourEquipmentViewModel>(
                Select + "WHERE s.SellUsReqStatusID = @status ORDER BY s.SellYourEquipmentID DESC", new { status });
        }

        /// <summary>Sets objSellYourEquipmentViewModel to the lead with its equipment and the reply templates, or null for an unknown id.</summary>
        public void GetSellYourEquipmentDetails(int id)
        {
            var lead = DataAccess.Single<SellYourEquipmentViewModel>(Select + "WHERE s.SellYourEquipmentID = @id", new { id });
            if (lead != null)
            {
                lead.lstEquipment = DataAccess.Query<SellYourEquipmentItem>(
                    "SELECT * FROM SellYourEquipmentItems WHERE SellYourEquipmentID = @id ORDER BY SellYourEquipmentItemID", new { id });
                lead.lstSellYourEquipmentMessage = LoadDefaultList();
            }
            objSellYourEquipmentViewModel = lead;
        }

        /// <summary>Sets the lead's status and keeps the reply's subject and message when they are given.</summary>
        public void UpdateEquipmentRequestStatus(int status, int id, string subject, string message)
        {
            // NULLIF turns an empty subject or message into NULL and COALESCE then keeps the
            // stored value, so passing "" or null changes only the status; the status itself is
            // always overwritten.
            DataAccess.Execute(@"UPDATE SellYourEquipment SET SellUsReqStatusID = @status, ReplySubject = COALESCE(NULLIF(@subject, ''), ReplySubject),
                ReplyMessage = COALESCE(NULLIF(@message, ''), ReplyMessage) WHERE SellYourEquipmentID = @id", new { status, id, subject, message });
        }

        /// <summary>Mails the reply to the sender (action "SendWithOpty", "SendWithNoOpty") and/or makes an opportunity of type 4
        /// for the sender ("...WithOpty"), marks the lead processed; returns the lead again with what was done.</summary>
        public SellYourEquipmentViewModel ProcessLead(string action, SellYourEquipmentViewModel model)
        {
            // The reply is taken from the posted model; the lead's email and equipment come from
            // the database reload below, which replaces objSellYourEquipmentViewModel.
            var reply = model.objSellYourEquipmentMessage;
            GetSellYourEquipmentDetails(model.SellYourEquipmentID);
            var lead = objSellYourEquipmentViewModel;
            // For "SendWithOpty" both flags are true; for "SendWithNoOpty" only send is, since it
            // ends in "NoOpty", not "WithOpty".
            bool send = action.StartsWith("Send"), opty = action.EndsWith("WithOpty");
            // When sending was asked for and the mail fails, the method returns before any
            // opportunity or status change, so the lead stays as it was.
            if (send && !Utility.SendMail(Utility.GetWebConfigVar("MailFrom"), lead.Email, reply.CCEmail, reply.BCCEmail, reply.Subject, reply.Message, false))
            {
                lead.SuccessMessage = "The reply could not be sent.";
                return lead;
            }
            int opportunityID = 0;
            if (opty)
            {
                // Adds one line per equipment item under the lead's description; for example,
                // quantity 2, manufacturer Haas, model VF2 and age 5 give "2 x Haas VF2 5".
                var description = lead.Description + "\n" + string.Join("\n", lead.lstEquipment.Select(e => e.Quantity + " x " + e.Manufacturer + " " + e.ModelNo + " " + e.Age));
                var opportunity = new Opportunity();
                opportunity.objOpportunityBE.OpportunityTypeID = 4;
                opportunity.GetFunnelStageByTypeID();
                var o = opportunity.objOpportunityBE;
                // Takes the first stage of the list read after GetFunnelStageByTypeID for type 4,
                // or null when that list is empty.
                o.OpportunityFunnelStageID = o.lstOpportunityFunnelStage.FirstOrDefault()?.OpportunityFunnelStageID;
                o.ContactID = lead.ContactID;
                o.UserID = SessionValues.LoggedInUserID;
                o.Topic = "Sell your equipment";
                o.Description = description;
                opportunity.ProcessOpportunityData(o);
                opportunityID = o.OpportunityID;
                SessionValues.sellUsEqpPageDescription = description;
                SessionValues.sellUsEqpPageSentReply = send ? reply.Message : string.Empty;
            }
            // Without sending, the empty subject and message leave the stored reply untouched,
            // because UpdateEquipmentRequestStatus keeps the old values for empty strings.
            UpdateEquipmentRequestStatus(2, lead.SellYourEquipmentID, send ? reply.Subject : "", send ? reply.Message : "");
            // Reloaded so the returned model shows the new status and reply; OpportunityID and
            // SuccessMessage are set after it because the reload replaces the object.
            GetSellYourEquipmentDetails(lead.SellYourEquipmentID);
            objSellYourEquipmentViewModel.OpportunityID = opportunityID;
            // With both flags this reads "Reply sent to " plus the address, then ". Opportunity
            // created."; with neither flag it is an empty string.
            objSellYourEquipmentViewModel.SuccessMessage = (send ? "Reply sent to " + lead.Email + ". " : "") + (opty ? "Opportunity created." : "");
            return objSellYourEquipmentViewModel;
        }

        /// <summary>The template of the message's id, or the message itself for an unknown one.</summary>
        public SellYourEquipmentMessage GetSellEquipmentResponseMessageDetails(SellYourEquipmentMessage message)
        {
            return DataAccess.Single<SellYourEquipmentMessage>("SELECT * FROM SellYourEquipmentMessages WHERE SellYourEquipmentMessageID = @SellYourEquipmentMessageID",
                new { message.SellYourEquipmentMessageID }) ?? message;
        }

        /// <summary>Inserts the template (id 0) or updates it; sets its id.</summary>
        public void AddUpdateLeadMessage(SellYourEquipmentMessage m)
        {
            // An update returns the template's own id through RETURNING; an insert returns the new
            // id; either way the id is written back into m for the caller.
            m.SellYourEquipmentMessageID = DataAccess.Scalar<int>(m.SellYourEquipmentMessageID > 0
                ? @"UPDATE SellYourEquipmentMessages SET Name = @Name, Subject = @Subject, Message = @Message, CCEmail = @CCEmail, BCCEmail = @BCCEmail,
                    UserID = @UserID WHERE SellYourEquipmentMessageID = @SellYourEquipmentMessageID RETURNING SellYourEquipmentMessageID"
                : @"INSERT INTO SellYourEquipmentMessages (Name, Subject, Message, CCEmail, BCCEmail, UserID)
                    VALUES (@Name, @Subject, @Message, @CCEmail, @BCCEmail, @UserID) RETURNING SellYourEquipmentMessageID",
                new { m.SellYourEquipmentMessageID, m.Name, m.Subject, m.Message, m.CCEmail, m.BCCEmail, m.UserID });
        }

        public void DeleteDefaultMessageEntry(int id)
        {
            DataAccess.Execute("DELETE FROM SellYourEquipmentMessages WHERE SellYourEquipmentMessageID = @id", new { id });
        }

        public List<SellYourEquipmentMessage> LoadDefaultList()
        {
            return DataAccess.Query<SellYourEquipmentMessage>("SELECT * FROM SellYourEquipmentMessages ORDER BY Name, SellYourEquipmentMessageID");
        }
    }
}
