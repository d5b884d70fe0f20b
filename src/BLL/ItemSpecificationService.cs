/*
 * Manages item specifications, the options of drop-down ones, and which categories use which
 * specification. Each method runs one PostgreSQL statement through DataAccess, except the
 * add/update methods, which first count name clashes. Those take an id of 0 to insert and write
 * the new id back; they return 0, with existStatus above 0, when the name is taken. Update and
 * delete methods return affected rows, so 0 also means the id did not exist.
 */
using System.Collections.Generic;
using ZENTEVEL.BE.Models;
using ZENTEVEL.DAL;

namespace ZENTEVEL.BLL
{
    /// <summary>
    /// Item specifications, the options of the drop-down ones and their assignment to categories.
    /// The add/update and delete methods return a positive number on success.
    /// </summary>
    public class ItemSpecificationService
    {
        /// <summary>
        /// Type 2 marks a drop-down specification; IsDropDown is computed in SQL as a boolean. The
        /// constant has no FROM, so each caller adds its own FROM and, for categories, a join.
        /// </summary>
        private const string SpecificationSql = "SELECT s.ItemSpecificationID, s.SpecificationName, s.Type, s.Type = 2 AS IsDropDown";
        private const string OptionSql = "SELECT ItemSpecificationOptionID, ItemSpecificationID, OptionName FROM ItemSpecificationOptions ";

        /// <summary>The specification of the id, or all of them for 0.</summary>
        public List<ItemSpecification> GetItemSpecificationList(int itemSpecificationID)
        {
            // Passing 0 matches every row, because 0 is always in the IN list; passing 5 matches
            // only specification 5, assuming ids start at 1.
            return DataAccess.Query<ItemSpecification>(SpecificationSql + " FROM ItemSpecifications s WHERE @itemSpecificationID IN (0, s.ItemSpecificationID) ORDER BY s.SpecificationName",
                new { itemSpecificationID });
        }

        /// <summary>All specifications, IsSeleted 1 for those assigned to the category.</summary>
        public List<ItemSpecification> GetCategoryItemSpecificationList(int categoryID)
        {
            // The category filter sits in the ON clause, not in WHERE, so every specification is
            // returned once whether or not it is assigned; IsSeleted is 1 only where an assignment
            // row joined.
            return DataAccess.Query<ItemSpecification>(SpecificationSql + ", CASE WHEN c.CategoryID IS NULL THEN 0 ELSE 1 END AS IsSeleted FROM ItemSpecifications s " +
                "LEFT JOIN CategoryItemSpecifications c ON c.ItemSpecificationID = s.ItemSpecificationID AND c.CategoryID = @categoryID ORDER BY s.SpecificationName",
                new { categoryID });
        }

        public ItemSpecification GetItemSpecificationDetails(int itemSpecificationID)
        {
            return DataAccess.Single<ItemSpecification>(SpecificationSql + " FROM ItemSpecifications s WHERE s.ItemSpecificationID = @itemSpecificationID", new { itemSpecificationID });
        }

        /// <summary>Adds (id 0, the new id written back) or updates the specification; existStatus 1 and 0 returned when another one has its name.</summary>
        public int AddUpdateItemSpecification(ItemSpecification specification, out int existStatus)
        {
            var s = specification;
            // existStatus is the count of other specifications with this name, compared
            // case-insensitively; any count above 0 stops the save.
            existStatus = DataAccess.Scalar<int>("SELECT count(*) FROM ItemSpecifications WHERE lower(SpecificationName) = lower(@SpecificationName) AND ItemSpecificationID <> @ItemSpecificationID",
                new { s.SpecificationName, s.ItemSpecificationID });
            if (existStatus > 0)
                return 0;
            // The update returns affected rows: 1 when the id exists, 0 otherwise.
            if (s.ItemSpecificationID > 0)
                return DataAccess.Execute("UPDATE ItemSpecifications SET SpecificationName = @SpecificationName, Type = @Type WHERE ItemSpecificationID = @ItemSpecificationID",
                    new { s.SpecificationName, s.Type, s.ItemSpecificationID });
            // The insert returns the new id, which is also written into the passed object, so the
            // result is positive on success.
            return s.ItemSpecificationID = DataAccess.Scalar<int>("INSERT INTO ItemSpecifications (SpecificationName, Type) VALUES (@SpecificationName, @Type) RETURNING ItemSpecificationID",
                new { s.SpecificationName, s.Type });
        }

        /// <summary>Deletes the specification with its options and category assignments.</summary>
        public int DeleteItemSpecification(int itemSpecificationID)
        {
            return DataAccess.Execute("DELETE FROM ItemSpecifications WHERE ItemSpecificationID = @itemSpecificationID", new { itemSpecificationID });
        }

        /// <summary>
        /// Options come sorted by name.
        /// </summary>
        public List<ItemSpecificationOption> GetItemSpecificationOptionList(int itemSpecificationID)
        {
            return DataAccess.Query<ItemSpecificationOption>(OptionSql + "WHERE ItemSpecificationID = @itemSpecificationID ORDER BY OptionName", new { itemSpecificationID });
        }

        public ItemSpecificationOption GetItemSpecificationOptionDetails(int itemSpecificationOptionID)
        {
            return DataAccess.Single<ItemSpecificationOption>(OptionSql + "WHERE ItemSpecificationOptionID = @itemSpecificationOptionID", new { itemSpecificationOptionID });
        }

        /// <summary>Adds (option id 0) or updates an option of an existing specification; existStatus 1 and 0 returned when the specification has another option of that name.</summary>
        public int AddUpdateItemSpecificationOption(ItemSpecificationOption option, out int existStatus)
        {
            var o = option;
            // Option names need only be unique within their own specification.
            existStatus = DataAccess.Scalar<int>("SELECT count(*) FROM ItemSpecificationOptions WHERE ItemSpecificationID = @ItemSpecificationID AND lower(OptionName) = lower(@OptionName) AND ItemSpecificationOptionID <> @ItemSpecificationOptionID",
                new { o.ItemSpecificationID, o.OptionName, o.ItemSpecificationOptionID });
            if (existStatus > 0)
                return 0;
            // The extra ItemSpecificationID condition means an option id that belongs to another
            // specification updates nothing and returns 0.
            if (o.ItemSpecificationOptionID > 0)
                return DataAccess.Execute("UPDATE ItemSpecificationOptions SET OptionName = @OptionName WHERE ItemSpecificationOptionID = @ItemSpecificationOptionID AND ItemSpecificationID = @ItemSpecificationID",
                    new { o.OptionName, o.ItemSpecificationOptionID, o.ItemSpecificationID });
            // Selecting from ItemSpecifications makes the insert add no row when the specification
            // does not exist.
            return o.ItemSpecificationOptionID = DataAccess.Scalar<int>("INSERT INTO ItemSpecificationOptions (ItemSpecificationID, OptionName) " +
                "SELECT ItemSpecificationID, @OptionName FROM ItemSpecifications WHERE ItemSpecificationID = @ItemSpecificationID RETURNING ItemSpecificationOptionID",
                new { o.OptionName, o.ItemSpecificationID });
        }

        public int DeleteItemSpecificationOption(int itemSpecificationOptionID)
        {
            // Returns 0 when no option has the id.
            return DataAccess.Execute("DELETE FROM ItemSpecificationOptions WHERE ItemSpecificationOptionID = @itemSpecificationOptionID", new { itemSpecificationOptionID });
        }

        /// <summary>1 when the specification is (now) assigned to the category, 0 when either does not exist.</summary>
        public int AssignItemSpecificationToCategory(int categoryID, int specificationID)
        {
            // The cross join, filtered to one id on each side, yields a row only when both exist;
            // otherwise nothing is inserted and 0 is returned. On conflict, PostgreSQL counts the
            // no-op update as an affected row, so an existing assignment still returns 1. ON
            // CONFLICT needs a unique constraint on the pair.
            return DataAccess.Execute("INSERT INTO CategoryItemSpecifications (CategoryID, ItemSpecificationID) SELECT c.CategoryID, s.ItemSpecificationID " +
                "FROM Categories c, ItemSpecifications s WHERE c.CategoryID = @categoryID AND s.ItemSpecificationID = @specificationID " +
                "ON CONFLICT (CategoryID, ItemSpecificationID) DO UPDATE SET CategoryID = EXCLUDED.CategoryID", new { categoryID, specificationID });
        }

        public int DeleteCategoryItemSpecification(int categoryID, int specificationID)
        {
            // Returns 0 when the pair was not assigned.
            return DataAccess.Execute("DELETE FROM CategoryItemSpecifications WHERE CategoryID = @categoryID AND ItemSpecificationID = @specificationID", new { categoryID, specificationID });
        }
    }
}
