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
        public List<State> _states { get; set; } = new List<State>();

        public void GetCountries()
        {
            _countries = DataAccess.Query<Country>("SELECT * FROM Countries ORDER BY CountryID");
        }

        public void GetStateListByCountryID(int countryID)
        {
            _states = DataAccess.Query<State>("SELECT * FROM States WHERE CountryID = @countryID ORDER BY StateName", new { countryID });
        }
    }
}
