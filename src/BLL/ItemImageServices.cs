using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Web;
using ZENTEVEL.DAL;

namespace ZENTEVEL.BLL
{
    /// <summary>The bulk upload of item images.</summary>
    public class ItemImageServices
    {
        /// <summary>
        /// Stores each chosen file (all when filesToBeUploaded names none) as an image of the item whose stock
        /// number its name begins with, up to the first '_' or space (ST100_2.jpg, ST100.jpg); a file that names
        /// no item is kept in bulkFolder. Returns what failed, or an empty string.
        /// </summary>
        public string UploadItemImages(List<HttpPostedFileBase> files, string bulkFolder, string itemFolder, string filesToBeUploaded)
        {
            var chosen = ProductManagement.Chosen(files, filesToBeUploaded);
            if (chosen.Count == 0)
                return "Please select at least one file to be uploaded";
            var failed = new StringBuilder();
            foreach (var file in chosen)
            {
                var name = Path.GetFileName(file.FileName);
                var stock = Path.GetFileNameWithoutExtension(name).Split('_', ' ')[0];
                var APMOBJECTID = DataAccess.Scalar<string>("SELECT APMOBJECTID FROM Items WHERE lower(APMOBJECTID) = lower(@stock)", new { stock });
                if (APMOBJECTID != null)
                {
                    new ProductManagement().UploadItemImages(APMOBJECTID, new List<HttpPostedFileBase> { file }, null, itemFolder);
                    continue;
                }
                Directory.CreateDirectory(bulkFolder);
                file.SaveAs(Path.Combine(bulkFolder, name));
                failed.Append(HttpUtility.HtmlEncode("No item with Stock # " + stock + " for " + name + ", the file was not uploaded.")).Append("<br/>");
            }
            return failed.ToString();
        }
    }
}
