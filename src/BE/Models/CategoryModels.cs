namespace ZENTEVEL.BE.Models
{
    /// <summary>A category as the category lists hold it.</summary>
    public class Categories : CategoryBE
    {
    }

    /// <summary>A filter that the public listing of a sub-category offers; items name it in their Filter.</summary>
    public class SubcategoryFilter
    {
        public int FilterID { get; set; }
        public int SubCategoryID { get; set; }
        public string FilterName { get; set; }
    }

    /// <summary>The names of the sort fields of a sub-category's items.</summary>
    public class SortFieldNames
    {
        public string SortField1 { get; set; }
        public string SortField2 { get; set; }
        public string SortField3 { get; set; }
    }
}
