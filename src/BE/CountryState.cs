/*
 * Country and state lookup rows for address drop-downs. A state points to its country through
 * CountryID, and both carry a code beside the name.
 */
namespace ZENTEVEL.BE
{
    public class Country
    {
        public int CountryID { get; set; }
        public string CountryName { get; set; }
        public string CountryCode { get; set; }
    }

    public class State
    {
        public int StateID { get; set; }
        public int CountryID { get; set; }
        public string StateName { get; set; }
        public string StateCode { get; set; }
    }
}
