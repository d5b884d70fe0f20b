#region Namespaces

using System.Web;
using System.ComponentModel.DataAnnotations;
using System.Web.Mvc;

#endregion

namespace ZENTEVEL.Areas.Admin.Models
{
    /// <summary>
    /// The property names must match the DataTables request parameter names exactly, or model
    /// binding leaves them empty. For paging, iDisplayStart 20 with iDisplayLength 10 requests
    /// records 21 to 30.
    /// </summary>
    public class jQueryDataTableParamModel
    {
        /// <summary>
        /// Request sequence number sent by DataTable,
        /// same value must be returned in response.
        /// </summary>       
        public string sEcho { get; set; }

        /// <summary>
        /// Text used for filtering.
        /// </summary>
        public string sSearch { get; set; }

        /// <summary>
        /// Number of records that should be shown in table.
        /// </summary>
        public int iDisplayLength { get; set; }

        /// <summary>
        /// First record that should be shown(used for paging).
        /// </summary>
        public int iDisplayStart { get; set; }

        /// <summary>
        /// Number of columns being displayed
        /// </summary>
        public int iColumns { get; set; }

        /// <summary>
        /// Number of columns that are used in sorting.
        /// </summary>
        public int iSortingCols { get; set; }

        /// <summary>
        /// Column names.
        /// </summary>
        public string sColumns { get; set; }

      
    }
}
