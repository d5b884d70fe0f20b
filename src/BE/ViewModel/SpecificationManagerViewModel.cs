using System.Collections.Generic;
using ZENTEVEL.BE.Models;

namespace ZENTEVEL.BE.ViewModel
{
    /// <summary>The specification page: every specification, the categories, and for one category those assigned and not.</summary>
    public class SpecificationManagerViewModel
    {
        public int CategoryID { get; set; }
        public List<Categories> Categories { get; set; } = new List<Categories>();
        public List<ItemSpecification> ItemSpecifications { get; set; } = new List<ItemSpecification>();
        public List<ItemSpecification> AssignedItemSpecifications { get; set; } = new List<ItemSpecification>();
        public List<ItemSpecification> UnAssignedItemSpecifications { get; set; } = new List<ItemSpecification>();
    }

    /// <summary>The options of one drop-down specification.</summary>
    public class ItemSpecificationOptionViewModel
    {
        public int ItemSpecificationID { get; set; }
        public List<ItemSpecificationOption> SpecificationOptions { get; set; } = new List<ItemSpecificationOption>();
    }
}
