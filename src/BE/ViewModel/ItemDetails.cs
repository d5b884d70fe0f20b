namespace ZENTEVEL.BE.ViewModel
{
    /// <summary>
    /// An equipment item (an inventory object) with what the pages show of it.
    /// </summary>
    public class ItemDetails
    {
        public string APMOBJECTID { get; set; }
        public string APMOBJECTDESCRIPTION { get; set; }
    }
}
