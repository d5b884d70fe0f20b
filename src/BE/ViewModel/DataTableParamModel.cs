using ZENTEVEL.Areas.Admin.Models;

namespace ZENTEVEL.BE.ViewModel
{
    /// <summary>A DataTables request of the opportunity list, with its salesman and rating filters (empty / 0: all).</summary>
    public class DataTableParamModel : jQueryDataTableParamModel
    {
        public string UserID { get; set; }
        public int RatingID { get; set; }
    }
}
