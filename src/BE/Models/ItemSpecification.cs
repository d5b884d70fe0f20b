using System.ComponentModel.DataAnnotations;

namespace ZENTEVEL.BE.Models
{
    /// <summary>A specification that items of the categories it is assigned to fill in; Type 2 is a drop-down of options, 1 plain text.</summary>
    public class ItemSpecification
    {
        public int ItemSpecificationID { get; set; }
        [Required]
        public string SpecificationName { get; set; }
        public int Type { get; set; }
        public bool IsDropDown { get; set; }
        /// <summary>1 when the specification is assigned to the listed category, else 0.</summary>
        public int IsSeleted { get; set; }
        public string Message { get; set; }
    }

    /// <summary>One choice of a drop-down specification.</summary>
    public class ItemSpecificationOption
    {
        public int ItemSpecificationOptionID { get; set; }
        public int ItemSpecificationID { get; set; }
        public string OptionName { get; set; }
    }
}
