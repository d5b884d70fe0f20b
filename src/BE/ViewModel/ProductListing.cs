using System.Collections.Generic;

namespace ZENTEVEL.BE.ViewModel
{
    /// <summary>A public sub-category page: the sub-category (with its filters) and its listed items.</summary>
    public class ProductListing
    {
        public SubCategoryBE objSubCategoryBE { get; set; } = new SubCategoryBE();
        public List<ItemDetails> lstItemDetails { get; set; } = new List<ItemDetails>();
    }
}
