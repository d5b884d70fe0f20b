using System.Collections.Generic;
using System.Linq;
using ZENTEVEL.BE.ViewModel;
using ZENTEVEL.DAL;

namespace ZENTEVEL.BLL
{
    /// <summary>Contacts (Contacts) as the website's request forms store them.</summary>
    public class Contact
    {
        /// <summary>The contacts GetContactsForAccount found, and the first of them (null when none).</summary>
        public List<ContactViewModel> ContactList { get; set; } = new List<ContactViewModel>();
        public ContactViewModel contact { get; set; }

        public void GetContactsForAccount(int accountID)
        {
            ContactList = DataAccess.Query<ContactViewModel>("SELECT * FROM Contacts WHERE AccountID = @accountID ORDER BY LastName, FirstName", new { accountID });
            contact = ContactList.FirstOrDefault();
        }

        /// <summary>Inserts the contact (ContactID 0) or updates it; sets ContactID, and ErrorNo to 0 when it was stored, else 1.</summary>
        public void AddUpdateContact(ContactViewModel c)
        {
            var args = new { c.ContactID, c.AccountID, c.FirstName, c.LastName, c.CompanyName, c.Email, c.Phone, c.Address1, c.City, c.Zip, c.CountryID, c.StateID, c.CreatedBy, c.UpdatedBy };
            c.ContactID = DataAccess.Scalar<int>(c.ContactID > 0
                ? @"UPDATE Contacts SET AccountID = @AccountID, FirstName = @FirstName, LastName = @LastName, CompanyName = @CompanyName, Email = @Email, Phone = @Phone,
                    Address1 = @Address1, City = @City, Zip = @Zip, CountryID = @CountryID, StateID = @StateID, UpdatedBy = @UpdatedBy, UpdatedOn = now()
                    WHERE ContactID = @ContactID RETURNING ContactID"
                : @"INSERT INTO Contacts (AccountID, FirstName, LastName, CompanyName, Email, Phone, Address1, City, Zip, CountryID, StateID, CreatedBy, UpdatedBy)
                    VALUES (@AccountID, @FirstName, @LastName, @CompanyName, @Email, @Phone, @Address1, @City, @Zip, @CountryID, @StateID, @CreatedBy, @UpdatedBy) RETURNING ContactID", args);
            c.ErrorNo = c.ContactID > 0 ? 0 : 1;
        }

        /// <summary>Stores what the request form adds to the contact: its comments and, the first time, where it came from.</summary>
        public void AddUpdateContactFromRequestForm(ContactViewModel c)
        {
            DataAccess.Execute("UPDATE Contacts SET Comments = @Comments, CreatedFrom = coalesce(CreatedFrom, @CreatedFrom) WHERE ContactID = @ContactID AND NOT @IgnoreFormRequest",
                new { c.ContactID, c.Comments, c.CreatedFrom, c.IgnoreFormRequest });
        }
    }
}
