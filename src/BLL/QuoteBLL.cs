using ZENTEVEL.BE;
using ZENTEVEL.DAL;

namespace ZENTEVEL.BLL
{
    /// <summary>
    /// Quotes, their items, notes and contacts.
    /// </summary>
    public static class QuoteBLL
    {
        /// <summary>The contact as a mail names it, or null for an unknown id.</summary>
        public static ContactInformation GetContactInformation(int contactId)
        {
            return DataAccess.Single<ContactInformation>(
                "SELECT ContactID, FirstName, LastName, CompanyName, Email AS EmailAddress, Phone FROM Contacts WHERE ContactID = @contactId",
                new { contactId });
        }
    }
}
