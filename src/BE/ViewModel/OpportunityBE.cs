/*
 * Shapes the data of the opportunity pages. OpportunityBE is the edit form: it holds the
 * opportunity's own fields, its contact's name and company, the lookup lists for its drop-downs,
 * and its products and notes. The type, funnel-stage and rating classes are lookup rows that the
 * form lists and that the list and count rows show by name. OpportunityViewModel is one list row
 * with names in place of IDs, and IntrestType is one cell of a count by type and stage.
 */
using System;
using System.Collections.Generic;

namespace ZENTEVEL.BE.ViewModel
{
    /// <summary>An opportunity with its contact (from Contacts), the form's lists, products and notes.</summary>
    public class OpportunityBE
    {
        public int OpportunityID { get; set; }
        public int ContactID { get; set; }
        /// <summary>
        /// Type, funnel stage, rating and salesman are nullable, so an opportunity can be stored
        /// before any of them is chosen.
        /// </summary>
        public int? OpportunityTypeID { get; set; }
        public int? OpportunityFunnelStageID { get; set; }
        public int? RatingID { get; set; }
        public Guid? UserID { get; set; }
        public string Topic { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Null when no revenue estimate was given; the list row keeps it nullable too.
        /// </summary>
        public decimal? EstimateRevenue { get; set; }
        public string CompanyName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string SuccessMessage { get; set; }
        /// <summary>
        /// These lookup lists fill the form's type, stage, rating and salesman drop-downs.
        /// </summary>
        public List<OpportunityTypeBE> lstOpportunityTypes { get; set; } = new List<OpportunityTypeBE>();
        public List<OpportunityFunnelStage> lstOpportunityFunnelStage { get; set; } = new List<OpportunityFunnelStage>();
        public List<OpportunityRating> lstRatings { get; set; } = new List<OpportunityRating>();
        public List<Users> lstUsers { get; set; } = new List<Users>();
        public List<ProductToOpportunity> lstProducts { get; set; } = new List<ProductToOpportunity>();
        public List<OpportunityNotes> lstNotes { get; set; } = new List<OpportunityNotes>();
        /// <summary>
        /// Holds the product being added, with its own category and sub-category lists, apart from
        /// the stored products in lstProducts.
        /// </summary>
        public ProductToOpportunity objProduct { get; set; } = new ProductToOpportunity();
    }

    public class OpportunityTypeBE
    {
        public int OpportunityTypeID { get; set; }
        public string OptyTypeName { get; set; }
    }

    public class OpportunityFunnelStage
    {
        public int OpportunityFunnelStageID { get; set; }
        public string StageName { get; set; }
    }

    public class OpportunityRating
    {
        public int RatingID { get; set; }
        public string RatingName { get; set; }
    }

    /// <summary>The opportunity list page's filters.</summary>
    public class OpportunitiesViewModel
    {
        public List<Users> lstUsers { get; set; } = new List<Users>();
        public List<OpportunityRating> lstRatings { get; set; } = new List<OpportunityRating>();
    }

    /// <summary>A row of the opportunity list.</summary>
    public class OpportunityViewModel
    {
        public int OpportunityID { get; set; }
        /// <summary>
        /// Holds the rating's name, not its RatingID, just as Salesman and OptyTypeName hold names
        /// for their lookups.
        /// </summary>
        public string Rating { get; set; }
        public string Topic { get; set; }
        public DateTime CreatedOn { get; set; }
        public decimal? EstimateRevenue { get; set; }
        public string Company { get; set; }
        public string CustomerName { get; set; }
        public string Salesman { get; set; }
        public string Description { get; set; }
        public string OptyTypeName { get; set; }
    }

    /// <summary>A product (category / sub-category) wanted in an opportunity; the form's lists.</summary>
    public class ProductToOpportunity
    {
        public int ProductsToOpportunityID { get; set; }
        public int OpportunityID { get; set; }
        public int CategoryID { get; set; }
        /// <summary>
        /// Nullable, so a product can name a category without any sub-category.
        /// </summary>
        public int? SubCategoryID { get; set; }
        public string CategoryName { get; set; }
        public string SubCategoryName { get; set; }
        /// <summary>
        /// Starts at 1, so a new product form shows one unit.
        /// </summary>
        public int Quantity { get; set; } = 1;
        public string Comments { get; set; }
        public string SuccessMessage { get; set; }
        public string ErrorMessage { get; set; }
        public List<CategoryBE> lstCategories { get; set; } = new List<CategoryBE>();
        public List<SubCategoryBE> lstSubCategories { get; set; } = new List<SubCategoryBE>();
    }

    public class OpportunityNotes
    {
        public int OpportunityID { get; set; }
        public string Notes { get; set; }
        /// <summary>
        /// Holds the author's display name, not a user ID.
        /// </summary>
        public string CreatedByName { get; set; }
        public DateTime CreatedOn { get; set; }
    }

    /// <summary>The number of a salesman's opportunities of one type (interest) in one funnel stage.</summary>
    public class IntrestType
    {
        public string OptyTypeName { get; set; }
        public string StageName { get; set; }
        public int OpportunityCount { get; set; }
    }
}
