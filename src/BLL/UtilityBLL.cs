/*
 * Loads countries, states and the users a request can be assigned to into public lists. Callers
 * call a Get method and then read its list, and each call replaces that list.
 */
using System.Collections.Generic;
using ZENTEVEL.BE;
using ZENTEVEL.DAL;

namespace ZENTEVEL.BLL
{
    /// <summary>
    /// Lookups shared by the admin pages.
    /// </summary>
    public class UtilityBLL
    {
        public List<Country> _countries { get; set; } = new List<Country>();
        /// <summary>
        /// Holds only the states of the country last passed to GetStateListByCountryID, so Util
        /// reads it right after each call.
        /// </summary>
        public List<State> _states { get; set; } = new List<State>();
        public List<Users> _users { get; set; } = new List<Users>();

        public void GetCountries()
        {
            _countries = DataAccess.Query<Country>("SELECT * FROM Countries ORDER BY CountryID");
        }

        public void GetStateListByCountryID(int countryID)
        {
            _states = DataAccess.Query<State>("SELECT * FROM States WHERE CountryID = @countryID ORDER BY StateName", new { countryID });
        }

        /// <summary>The users that an "Email Us" request can be assigned to.</summary>
        public void GetListOfSalesPersonForRequestForm()
        {
            var users = new User();
            users.GetUsers();
            _users = users.UserList;
        }
    }
}
