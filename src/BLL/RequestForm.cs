using System;
using System.Collections.Generic;
using System.Web;
using ZENTEVEL.BE;
using ZENTEVEL.DAL;
using ZENTEVEL.Utilities;

namespace ZENTEVEL.BLL
{
    /// <summary>"Email Us" requests of the website (status 1 pending, 2 sent, 3 cancelled): their attachments (files in
    /// App_Data/EmailUsAttachments/), the sales person assigned, the reply and the quote made of them.</summary>
    public class RequestForm
    {
        private const string AttachmentFolder = "App_Data/EmailUsAttachments/";
        private const string ReplyTemplate = "App_Data/Templates/EmailUsReply.html";
        private const string Select = @"SELECT e.*, c.FirstName, c.LastName, c.CompanyName, c.Email, c.Phone,
            concat_ws(' ', p.FirstName, p.LastName) AS SalesPerson, u.Email AS SalesEmail
            FROM EmailUs e JOIN Contacts c ON c.ContactID = e.ContactID LEFT JOIN UserProfiles p ON p.UserID = e.UserID
            LEFT JOIN AspNetUsers u ON u.Id = e.UserID ";

        public List<EmailUsBE> lstEmailUsBE { get; set; } = new List<EmailUsBE>();
        public EmailUsBE objEmailUsDetails { get; set; } = new EmailUsBE();

        public void GetEmailUsList(int languageID, int status)
        {
            lstEmailUsBE = DataAccess.Query<EmailUsBE>(Select + "WHERE e.LanguageID = @languageID AND e.EmailUsStatusID = @status ORDER BY e.EmailUsID DESC",
                new { languageID, status });
        }

        /// <summary>Fills objEmailUsDetails with the request of its EmailUsID (left as it is for an unknown id).</summary>
        public void GetEmailUsDetails()
        {
            objEmailUsDetails = DataAccess.Single<EmailUsBE>(Select + "WHERE e.EmailUsID = @EmailUsID", new { objEmailUsDetails.EmailUsID }) ?? objEmailUsDetails;
        }

        public void GetEmailUsAttachment()
        {
            objEmailUsDetails.lstAttachment = DataAccess.Query<EmailUsAttachment>(
                "SELECT FileName FROM EmailUsAttachments WHERE EmailUsID = @EmailUsID ORDER BY EmailUsAttachmentID", new { objEmailUsDetails.EmailUsID });
            foreach (var a in objEmailUsDetails.lstAttachment)
                a.FilePath = Utility.MapPath(AttachmentFolder + a.FileName);
        }

        /// <summary>The reply mail's text (the reply template filled from the request of that contact and the reply); toEmail is set to
        /// the address it is sent from: the assigned sales person's, else MailFrom.</summary>
        public string LoadEmailTemplateEmailUs(int emailUsID, int contactID, string replyComment, ref string toEmail)
        {
            var e = DataAccess.Single<EmailUsBE>(Select + "WHERE e.EmailUsID = @emailUsID AND e.ContactID = @contactID", new { emailUsID, contactID });
            toEmail = string.IsNullOrEmpty(e.SalesEmail) ? Utility.GetWebConfigVar("MailFrom") : e.SalesEmail;
            SessionValues.EmailUsComments = replyComment;
            return Utility.GetTemplateText(ReplyTemplate).Replace("{Name}", HttpUtility.HtmlEncode(e.FirstName + " " + e.LastName))
                .Replace("{Reply}", HttpUtility.HtmlEncode(replyComment)).Replace("{Comments}", HttpUtility.HtmlEncode(e.Comments));
        }

        public void UpdateStatusForEmailUs(int status, int emailUsID)
        {
            DataAccess.Execute("UPDATE EmailUs SET EmailUsStatusID = @status WHERE EmailUsID = @emailUsID", new { status, emailUsID });
        }

        public void UpdateSalesman(int emailUsID, Guid userID)
        {
            DataAccess.Execute("UPDATE EmailUs SET UserID = @userID WHERE EmailUsID = @emailUsID", new { emailUsID, userID });
        }

        public void UpdateIsQuotedForEmailBelvanor(int emailUsID)
        {
            DataAccess.Execute("UPDATE EmailUs SET IsQuoted = true WHERE EmailUsID = @emailUsID", new { emailUsID });
        }

        /// <summary>Makes an empty website quote for the contact, of the chosen sales person (none when empty); returns its QuotationID (0 for an unknown contact).</summary>
        public int AddQuoteDetails(int contactID, string email, string salesmanSelected)
        {
            var quoteID = QuoteBLL.GenerateQuoteID();
            return DataAccess.Scalar<int>(@"INSERT INTO Quotes (QuoteID, ContactID, AccountID, QuoteFrom, CustomerLink, CoverLetter, LanguageID, CreatedBy, UpdatedBy)
                SELECT @quoteID, ContactID, AccountID, 2, @link, @letter, @languageID, NULLIF(@salesman, '')::uuid, @by FROM Contacts WHERE ContactID = @contactID
                RETURNING QuotationID", new { quoteID, contactID, link = QuoteBLL.GetCustomerQuoteLink(email, quoteID),
                letter = Utility.GetTemplateText(Utility.GetWebConfigVar("QuoteCoverLetter")), languageID = Utility.DefaultLanguateID(),
                salesman = salesmanSelected ?? "", by = SessionValues.LoggedInUserID });
        }
    }
}
