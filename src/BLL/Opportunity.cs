/*
 * Reads and writes sales opportunities and what hangs on them (products, notes, funnel stages)
 * through DataAccess. ListSql is a shared FROM/WHERE tail. GetOpportunities prefixes it with
 * count(*) for the total and with SELECT * plus ordering and paging for the page, so both queries
 * apply the same filters. GetOpportunityDetails builds objOpportunityBE together with the form's
 * lists. GetFunnelStageByTypeID reads that object's OpportunityTypeID, so objOpportunityBE must be
 * set before it is called. Inserts and updates record the signed-in user taken from SessionValues.
 */
using System.Collections.Generic;
using ZENTEVEL.BE;
using ZENTEVEL.BE.ViewModel;
using ZENTEVEL.DAL;
using ZENTEVEL.Utilities;

namespace ZENTEVEL.BLL
{
    /// <summary>
    /// Sales opportunities of a contact: type, funnel stage, rating, salesman, products and notes.
    /// </summary>
    public class Opportunity
    {
        /// <summary>
        /// The inner query flattens the joins into one row per opportunity, with display names. The
        /// LEFT JOINs keep opportunities that lack a rating, contact, salesman or type. An empty
        /// userID, a ratingID of 0 or an empty search each switches its filter off. The search is a
        /// case-insensitive substring match over the space-joined text columns; concat_ws skips
        /// nulls, so a missing company does not blank out the rest. UserID is cast to text so it
        /// compares with the string parameter.
        /// </summary>
        private const string ListSql = @"FROM (SELECT o.OpportunityID, o.UserID::text AS UserID, o.RatingID, r.RatingName AS Rating, o.Topic, o.CreatedOn,
              o.EstimateRevenue, c.CompanyName AS Company, concat_ws(' ', c.FirstName, c.LastName) AS CustomerName,
              concat_ws(' ', p.FirstName, p.LastName) AS Salesman, o.Description, t.OptyTypeName
              FROM Opportunities o LEFT JOIN OpportunityRatings r ON r.RatingID = o.RatingID LEFT JOIN Contacts c ON c.ContactID = o.ContactID
              LEFT JOIN UserProfiles p ON p.UserID = o.UserID LEFT JOIN OpportunityTypes t ON t.OpportunityTypeID = o.OpportunityTypeID) q
            WHERE (@userID = '' OR q.UserID = @userID) AND (@ratingID = 0 OR q.RatingID = @ratingID) AND (@search = '' OR
              concat_ws(' ', q.Rating, q.Topic, q.Company, q.CustomerName, q.Salesman, q.Description, q.OptyTypeName) ILIKE '%' || @search || '%')";

        /// <summary>
        /// Shared between calls: set by GetOpportunityDetails and read by GetFunnelStageByTypeID.
        /// </summary>
        public OpportunityBE objOpportunityBE { get; set; } = new OpportunityBE();

        public void GettOpportunityListDetails(OpportunitiesViewModel model)
        {
            // Fills the list page's filter drop-downs: users, and ratings in RatingID order.
            model.lstUsers = GetUsers();
            model.lstRatings = DataAccess.Query<OpportunityRating>("SELECT * FROM OpportunityRatings ORDER BY RatingID");
        }

        /// <summary>The page of the opportunity list that the filters, the order (a column of OpportunityViewModel) and paging pick.</summary>
        public List<OpportunityViewModel> GetOpportunities(string userID, int ratingID, int length, string search, int start, string orderBy,
            string direction, string status, out int? totalRecords)
        {
            // A null userID becomes "" so the SQL test @userID = '' turns that filter off. The
            // same argument object serves both the count query and the page query.
            var args = new { userID = userID ?? "", ratingID, search, length, start };
            totalRecords = DataAccess.Scalar<int>("SELECT count(*) " + ListSql, args);
            // orderBy goes into the SQL text as a column of q, so it must name a column of the
            // inner query. Any direction other than "desc" sorts ascending. Nulls come last, and
            // ties fall back to OpportunityID descending so pages don't overlap. A length of 0 or
            // less makes LIMIT NULL, which returns every row; start 20 with length 10 returns rows
            // 21 to 30.
            return DataAccess.Query<OpportunityViewModel>("SELECT * " + ListSql + " ORDER BY q." + orderBy + (direction == "desc" ? " DESC" : " ASC") +
                " NULLS LAST, q.OpportunityID DESC LIMIT CASE WHEN @length > 0 THEN @length END OFFSET @start", args);
        }

        /// <summary>Sets objOpportunityBE to the opportunity (or a new one of the contact, for the signed-in salesman) with the form's lists.</summary>
        public void GetOpportunityDetails(int? contactID, int? opportunityID)
        {
            // The lifted comparison null > 0 is false, so a null or 0 opportunityID skips the
            // query and leaves o null.
            var o = opportunityID > 0 ? DataAccess.Single<OpportunityBE>(@"SELECT o.*, c.CompanyName, c.FirstName, c.LastName, c.Email, c.Phone
                FROM Opportunities o LEFT JOIN Contacts c ON c.ContactID = o.ContactID WHERE o.OpportunityID = @opportunityID", new { opportunityID }) : null;
            // For an unknown or missing opportunity, a new one is prefilled from the contact, or
            // left empty when the contact is unknown too, and the salesman defaults to the
            // signed-in user.
            if (o == null)
            {
                o = DataAccess.Single<OpportunityBE>("SELECT ContactID, CompanyName, FirstName, LastName, Email, Phone FROM Contacts WHERE ContactID = @contactID",
                    new { contactID }) ?? new OpportunityBE();
                o.UserID = SessionValues.LoggedInUserID;
            }
            o.lstOpportunityTypes = DataAccess.Query<OpportunityTypeBE>("SELECT * FROM OpportunityTypes ORDER BY OpportunityTypeID");
            o.lstRatings = DataAccess.Query<OpportunityRating>("SELECT * FROM OpportunityRatings ORDER BY RatingID");
            o.lstUsers = GetUsers();
            // Products, notes and the product form are loaded only for a saved opportunity.
            // Setting objProduct.OpportunityID ties a product added from the form to this
            // opportunity.
            if (o.OpportunityID > 0)
            {
                o.lstProducts = GetProductList(o.OpportunityID);
                o.lstNotes = GetOpportunityNotesList(o.OpportunityID);
                o.objProduct.OpportunityID = o.OpportunityID;
                GetCategoryListSubCategoryList(o.objProduct);
            }
            objOpportunityBE = o;
        }

        public void GetFunnelStageByTypeID()
        {
            // Uses the OpportunityTypeID already on objOpportunityBE; stages come in their
            // SortOrder.
            objOpportunityBE.lstOpportunityFunnelStage = DataAccess.Query<OpportunityFunnelStage>(
                "SELECT OpportunityFunnelStageID, StageName FROM OpportunityFunnelStages WHERE OpportunityTypeID = @OpportunityTypeID ORDER BY SortOrder",
                new { objOpportunityBE.OpportunityTypeID });
        }

        /// <summary>Inserts or updates the opportunity; sets its OpportunityID and SuccessMessage.</summary>
        public void ProcessOpportunityData(OpportunityBE m)
        {
            // The same arguments serve both statements; by is the signed-in user and is stored as
            // UpdatedBy or CreatedBy.
            var args = new { m.OpportunityID, m.ContactID, m.OpportunityTypeID, m.OpportunityFunnelStageID, m.RatingID, m.UserID, m.Topic, m.Description,
                m.EstimateRevenue, by = SessionValues.LoggedInUserID };
            if (m.OpportunityID > 0)
            {
                // ContactID is not among the updated columns, so an opportunity keeps the contact
                // it was created with.
                DataAccess.Execute(@"UPDATE Opportunities SET OpportunityTypeID = @OpportunityTypeID, OpportunityFunnelStageID = @OpportunityFunnelStageID,
                    RatingID = @RatingID, UserID = @UserID, Topic = @Topic, Description = @Description, EstimateRevenue = @EstimateRevenue,
                    UpdatedBy = @by, UpdatedOn = now() WHERE OpportunityID = @OpportunityID", args);
                m.SuccessMessage = "Opportunity updated successfully.";
            }
            else
            {
                // NULLIF stores a ContactID of 0 as NULL, so an opportunity without a contact gets
                // no contact link. RETURNING writes the new id back into m, and the caller can
                // then add products and notes.
                m.OpportunityID = DataAccess.Scalar<int>(@"INSERT INTO Opportunities (ContactID, OpportunityTypeID, OpportunityFunnelStageID, RatingID, UserID,
                    Topic, Description, EstimateRevenue, CreatedBy) VALUES (NULLIF(@ContactID, 0), @OpportunityTypeID, @OpportunityFunnelStageID, @RatingID,
                    @UserID, @Topic, @Description, @EstimateRevenue, @by) RETURNING OpportunityID", args);
                m.SuccessMessage = "Opportunity created successfully.";
            }
        }

        /// <summary>The categories of the site's language and the sub-categories of the product's category.</summary>
        public void GetCategoryListSubCategoryList(ProductToOpportunity p)
        {
            // Categories are limited to Utility.DefaultLanguateID(). The sub-categories that
            // follow depend on p.CategoryID, which must be set before the call.
            p.lstCategories = DataAccess.Query<CategoryBE>("SELECT CategoryID, CategoryName FROM Categories WHERE LanguageID = @languageID ORDER BY SortOrder, CategoryName",
                new { languageID = Utility.DefaultLanguateID() });
            GetSubCategoryListByCategoryID(p);
        }

        public void GetSubCategoryListByCategoryID(ProductToOpportunity p)
        {
            p.lstSubCategories = DataAccess.Query<SubCategoryBE>(
                "SELECT SubCategoryID, CategoryID, SubCategoryName FROM SubCategories WHERE CategoryID = @CategoryID ORDER BY SortOrder, SubCategoryName",
                new { p.CategoryID });
        }

        public void AddUpdateProduct(ProductToOpportunity p)
        {
            // A CategoryID of 0 is stored as NULL on both paths. OpportunityID is written only on
            // insert, so an update never moves a product to another opportunity.
            DataAccess.Execute(p.ProductsToOpportunityID > 0
                ? @"UPDATE ProductsToOpportunity SET CategoryID = NULLIF(@CategoryID, 0), SubCategoryID = @SubCategoryID, Quantity = @Quantity,
                    Comments = @Comments WHERE ProductsToOpportunityID = @ProductsToOpportunityID"
                : @"INSERT INTO ProductsToOpportunity (OpportunityID, CategoryID, SubCategoryID, Quantity, Comments)
                    VALUES (@OpportunityID, NULLIF(@CategoryID, 0), @SubCategoryID, @Quantity, @Comments)",
                new { p.ProductsToOpportunityID, p.OpportunityID, p.CategoryID, p.SubCategoryID, p.Quantity, p.Comments });
        }

        /// <summary>0 when the product was deleted.</summary>
        public int DeleteProduct(int productsToOpportunityID)
        {
            // Execute's affected row count of 1 maps to 0; an unknown id gives 1.
            return DataAccess.Execute("DELETE FROM ProductsToOpportunity WHERE ProductsToOpportunityID = @productsToOpportunityID", new { productsToOpportunityID }) == 1 ? 0 : 1;
        }

        public List<ProductToOpportunity> GetProductList(int opportunityID)
        {
            return DataAccess.Query<ProductToOpportunity>(@"SELECT p.*, c.CategoryName, s.SubCategoryName FROM ProductsToOpportunity p
                LEFT JOIN Categories c ON c.CategoryID = p.CategoryID LEFT JOIN SubCategories s ON s.SubCategoryID = p.SubCategoryID
                WHERE p.OpportunityID = @opportunityID ORDER BY p.ProductsToOpportunityID", new { opportunityID });
        }

        public void GetProductDetails(ref ProductToOpportunity p)
        {
            // Through ref, the loaded row replaces the caller's object; an unknown id leaves the
            // caller's object unchanged.
            p = DataAccess.Single<ProductToOpportunity>("SELECT * FROM ProductsToOpportunity WHERE ProductsToOpportunityID = @ProductsToOpportunityID",
                new { p.ProductsToOpportunityID }) ?? p;
        }

        public void AddUpdateOpportunityNote(OpportunityNotes n)
        {
            // Always inserts a new note, with the signed-in user as CreatedBy.
            DataAccess.Execute("INSERT INTO OpportunityNotes (OpportunityID, Notes, CreatedBy) VALUES (@OpportunityID, @Notes, @by)",
                new { n.OpportunityID, n.Notes, by = SessionValues.LoggedInUserID });
        }

        public List<OpportunityNotes> GetOpportunityNotesList(int opportunityID)
        {
            // Newest first by id. CreatedByName is "" when the author has no profile, because
            // concat_ws of only nulls gives an empty string.
            return DataAccess.Query<OpportunityNotes>(@"SELECT n.OpportunityID, n.Notes, n.CreatedOn, concat_ws(' ', p.FirstName, p.LastName) AS CreatedByName
                FROM OpportunityNotes n LEFT JOIN UserProfiles p ON p.UserID = n.CreatedBy WHERE n.OpportunityID = @opportunityID
                ORDER BY n.OpportunityNoteID DESC", new { opportunityID });
        }

        /// <summary>The number of the salesman's opportunities (everyone's for an empty id) in each funnel stage of each type.</summary>
        public List<IntrestType> GetIntrestCountByUser(string userID)
        {
            // The query starts from the stages, and the user test sits in the LEFT JOIN's ON
            // clause instead of WHERE, so stages without matching opportunities still appear with
            // a count of 0. count(o.OpportunityID) counts only joined rows. For example, a stage
            // with two opportunities of other salesmen shows 0 for this one.
            return DataAccess.Query<IntrestType>(@"SELECT t.OptyTypeName, f.StageName, count(o.OpportunityID) AS OpportunityCount
                FROM OpportunityFunnelStages f JOIN OpportunityTypes t ON t.OpportunityTypeID = f.OpportunityTypeID
                LEFT JOIN Opportunities o ON o.OpportunityFunnelStageID = f.OpportunityFunnelStageID AND (@userID = '' OR o.UserID::text = @userID)
                GROUP BY t.OpportunityTypeID, t.OptyTypeName, f.OpportunityFunnelStageID ORDER BY t.OpportunityTypeID, f.SortOrder",
                new { userID = userID ?? "" });
        }

        private static List<Users> GetUsers()
        {
            // Loads every user through User.GetUsers and returns its UserList; used by both the
            // list filters and the detail form.
            var users = new User();
            users.GetUsers();
            return users.UserList;
        }
    }
}
