using System.Collections.Generic;
using System.Linq;
using ZENTEVEL.BE;

namespace ZENTEVEL.BLL.Utilities
{
    /// <summary>The countries and states that the website's forms offer, through UtilityBLL.</summary>
    public class Util
    {
        private readonly UtilityBLL _utility = new UtilityBLL();

        public List<Country> Countries
        {
            get { _utility.GetCountries(); return _utility._countries; }
        }

        /// <summary>The states of every country, country by country.</summary>
        public List<State> StatesByCountry
        {
            get { return Countries.SelectMany(c => { _utility.GetStateListByCountryID(c.CountryID); return _utility._states; }).ToList(); }
        }
    }
}
