using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZENTEVEL.BE.Models;

namespace ZENTEVEL.BE
{
    /// <summary>
    /// A catalogue category of one language; its name is the first part of the public URL.
    /// </summary>
    public class CategoryBE
    {
        public int CategoryID { get; set; }
        public int LanguageID { get; set; }
        [Required]
        public string CategoryName { get; set; }
        public string Image { get; set; }
        public bool HasImage { get; set; }
        public int SortOrder { get; set; }
        public bool IsActive { get; set; } = true;
        public int SubCategoryCount { get; set; }
        public bool Checked { get; set; }
    }

    /// <summary>
    /// A sub-category of a category, with its image, logo and the names of its items' sort fields.
    /// </summary>
    public class SubCategoryBE
    {
        public int SubCategoryID { get; set; }
        public int CategoryID { get; set; }
        public string CategoryName { get; set; }
        public int LanguageID { get; set; }
        [Required]
        public string SubCategoryName { get; set; }
        public string Description { get; set; }
        public string Image { get; set; }
        public bool HasImage { get; set; }
        public string SubCategoryLogo { get; set; }
        public bool SubCategoryLogoHasImage { get; set; }
        public bool IsLogoUpdate { get; set; }
        public int SortOrder { get; set; }
        public bool IsActive { get; set; } = true;
        public int ItemCount { get; set; }
        public string SortField1 { get; set; }
        public string SortField2 { get; set; }
        public string SortField3 { get; set; }
        /// <summary>The filters that its public listing offers.</summary>
        public List<SubcategoryFilter> lstFilters { get; set; } = new List<SubcategoryFilter>();
    }
}
