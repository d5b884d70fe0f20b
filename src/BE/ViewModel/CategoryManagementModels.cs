using System.Collections.Generic;
using ZENTEVEL.BE.Models;

namespace ZENTEVEL.BE.ViewModel
{
    /// <summary>The category management page: the edited category and the list.</summary>
    public class CategoryManagementModel
    {
        public CategoryBE objCategoryBE { get; set; } = new CategoryBE();
        public List<Categories> lstCategories { get; set; } = new List<Categories>();
    }

    /// <summary>The sub-category management page: the edited sub-category, the categories and the sub-categories.</summary>
    public class SubCategoryManagementModel
    {
        public SubCategoryBE objSubCategoryBE { get; set; } = new SubCategoryBE();
        public List<Categories> lstCategories { get; set; } = new List<Categories>();
        public List<SubCategoryBE> lstSubCategories { get; set; } = new List<SubCategoryBE>();
    }
}
