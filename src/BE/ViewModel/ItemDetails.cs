/*
 * Carries one equipment item between the admin item pages and the public listings: its price,
 * stage, place in the catalogue and the lists that fill the edit form's drop-downs and
 * sub-sections. Images, attachments, bullet points and internal comments link to the item through
 * the string APMOBJECTID, which is separate from the integer ItemID. Uploaded files arrive in
 * fileUpload and attachmentUpload, and the comma-separated name lists decide which of them are
 * stored.
 */
using System.Collections.Generic;
using System.Web;
using ZENTEVEL.BE.Models;

namespace ZENTEVEL.BE.ViewModel
{
    /// <summary>
    /// An equipment item (an inventory object) with what the pages show of it.
    /// </summary>
    public class ItemDetails
    {
        public string APMOBJECTID { get; set; }
        public string APMOBJECTDESCRIPTION { get; set; }
        public int ItemID { get; set; }
        public decimal? NFAARONASKINGPRICE { get; set; }
        /// <summary>
        /// Defaults to stage 1, so a new item does not start in a sold stage (3 or 4).
        /// </summary>
        public int APMOBJSTAGE { get; set; } = 1;
        public int CategoryID { get; set; }
        public int SubCategoryID { get; set; }
        public int Filter { get; set; }
        public int? CountryID { get; set; }
        public int? StateID { get; set; }
        public int LanguageID { get; set; }
        public bool IsActive { get; set; } = true;
        public int SortOrder { get; set; }
        public bool IsAddedToCart { get; set; }
        public string CategoryName { get; set; }
        public string SubCategoryName { get; set; }
        /// <summary>The values of the specifications named by the sub-category's sort fields.</summary>
        public string SortField1 { get; set; }
        public string SortField2 { get; set; }
        public string SortField3 { get; set; }
        public string ErrorMessage { get; set; }
        /// <summary>Comma-separated names of the chosen image / attachment files to store (empty: all of them).</summary>
        public string FilesToBeUploaded { get; set; }
        /// <summary>
        /// Uses the same comma-separated format as FilesToBeUploaded but applies to
        /// attachmentUpload; when it is empty, all attachments are stored.
        /// </summary>
        public string AttachmentToBeUploaded { get; set; }
        public List<HttpPostedFileBase> fileUpload { get; set; }
        public List<HttpPostedFileBase> attachmentUpload { get; set; }
        public List<Categories> lstCategories { get; set; } = new List<Categories>();
        public List<SubCategoryBE> lstSubCategories { get; set; } = new List<SubCategoryBE>();
        public List<Country> _countries { get; set; } = new List<Country>();
        public List<State> _states { get; set; } = new List<State>();
        public List<Specification> lstSpecifications { get; set; } = new List<Specification>();
        public List<ObjectImage> lstObjectImages { get; set; } = new List<ObjectImage>();
        public List<ItemAttachment> lstItemAttachment { get; set; } = new List<ItemAttachment>();
        public List<BulletPoint> lstBulletPoint { get; set; } = new List<BulletPoint>();
        /// <summary>
        /// Holds the single bullet point being added, kept apart from the stored list;
        /// objEquipmentInternalComment plays the same part for internal comments.
        /// </summary>
        public BulletPoint objBulletPoint { get; set; } = new BulletPoint();
        public List<EquipmentInternalComment> lstInternalComment { get; set; } = new List<EquipmentInternalComment>();
        public EquipmentInternalComment objEquipmentInternalComment { get; set; } = new EquipmentInternalComment();
    }
}
