/*
 * Stores sales orders made from quotes, with their item lines and their billing and shipping
 * addresses, which share the SalesOrderAddresses table and are told apart by IsShipping. Item
 * lines come from the session. AddSelectedItems looks up stock numbers through
 * QuoteBLL.AddWebsiteItems and hands them to the session's sales-order items.
 * InsertUpdateSalesOrderItem then writes those items under the order at the posted prices.
 * Addresses can be created before the order has an id and tied to it later, with SalesOrderDetails
 * carrying the ids between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZENTEVEL.BE;
using ZENTEVEL.BE.ViewModel;
using ZENTEVEL.DAL;
using ZENTEVEL.Utilities;

namespace ZENTEVEL.BLL
{
    /// <summary>
    /// Sales orders made from quotes: the order, its items and its billing and shipping addresses.
    /// </summary>
    public class SalesOrderServices
    {
        /// <summary>
        /// Used by both the UPDATE and the INSERT in SaveAddress; its order must match their
        /// parameter lists.
        /// </summary>
        private const string Columns = "FirstName, LastName, CompanyName, Email, Phone, Address1, City, StateName, Zip, CountryName";

        /// <summary>
        /// The where text is pasted into the SQL, and orders come newest first. The LEFT JOINs keep
        /// orders that have no quote or contact.
        /// </summary>
        private static List<SalesOrder> ListOrders(string where, object args) => DataAccess.Query<SalesOrder>(
            @"SELECT so.*, q.QuoteID, concat_ws(' ', c.FirstName, c.LastName) AS CustomerName, c.CompanyName FROM SalesOrders so
            LEFT JOIN Quotes q ON q.QuotationID = so.QuotationID LEFT JOIN Contacts c ON c.ContactID = so.ContactID WHERE " + where + " ORDER BY so.SalesOrderID DESC", args);

        /// <summary>
        /// Lists only orders that are not deleted and have that exact status.
        /// </summary>
        public List<SalesOrder> GetSalesOrderList(int status, string loggedInUserID) => ListOrders("so.Status = @status AND NOT so.IsDeleted", new { status });

        /// <summary>
        /// Has no IsDeleted filter, so a deleted order is still returned; an unknown id gives an
        /// empty SalesOrder.
        /// </summary>
        public SalesOrder GetSalesOrderDetails(int salesOrderID) => ListOrders("so.SalesOrderID = @salesOrderID", new { salesOrderID }).FirstOrDefault() ?? new SalesOrder();

        /// <summary>Stores a new order of the quote and contact, made by CreatedBy, and sets SalesOrder.SalesOrderID; an existing one is marked updated.</summary>
        public void AddUpdateSalesOrder(SalesOrderDetails model)
        {
            // An id above 0 takes the update path, which only touches UpdatedOn and returns the
            // same id. An insert stores a quote or contact id of 0 as null.
            model.SalesOrder.SalesOrderID = DataAccess.Scalar<int>(model.SalesOrder.SalesOrderID > 0
                ? "UPDATE SalesOrders SET UpdatedOn = now() WHERE SalesOrderID = @SalesOrderID RETURNING SalesOrderID"
                : "INSERT INTO SalesOrders (QuotationID, ContactID, CreatedBy) VALUES (NULLIF(@QuotationID, 0), NULLIF(@ContactID, 0), @CreatedBy::uuid) RETURNING SalesOrderID",
                new { model.SalesOrder.SalesOrderID, model.QuotationID, model.ContactID, model.CreatedBy });
        }

        /// <summary>Replaces the order's items by the session's sales-order items at their posted prices.</summary>
        public void InsertUpdateSalesOrderItem(SalesOrderDetails model)
        {
            var items = SessionValues.GetAdminSalesOrderItems();
            // A posted price overrides the session price of the same ItemID, e.g. session A 100
            // and B 50 with posted A 90 store A 90 and B 50.
            items.ForEach(i => i.QuotePrice = model.SalesOrderItems.FirstOrDefault(p => p.ItemID == i.ItemID)?.QuotePrice ?? i.QuotePrice);
            // The delete and the insert are a single statement. unnest pairs the three arrays by
            // position, so element k of each makes one row. An empty session list only deletes,
            // and null descriptions are sent as "".
            DataAccess.Execute(@"WITH gone AS (DELETE FROM SalesOrderItems WHERE SalesOrderID = @SalesOrderID)
                INSERT INTO SalesOrderItems (SalesOrderID, ItemID, ItemDesc, QuotePrice) SELECT @SalesOrderID, * FROM unnest(@ids, @descs, @prices)",
                new { model.SalesOrder.SalesOrderID, ids = items.Select(i => i.ItemID).ToArray(), descs = items.Select(i => i.ItemDesc ?? "").ToArray(),
                    prices = items.Select(i => i.QuotePrice).ToArray() });
        }

        public static List<QuoteItem> GetSalesOrderItemsBySalesOrderID(int salesOrderID) => DataAccess.Query<QuoteItem>(
            "SELECT * FROM SalesOrderItems WHERE SalesOrderID = @salesOrderID ORDER BY SalesOrderItemID", new { salesOrderID });

        /// <summary>Puts the available items among the stock numbers into the sales order's session items; the others are named in APMObjectIDsAfterProcess.</summary>
        public static bool AddSelectedItems(string APMObjectIDs, ref string APMObjectIDsAfterProcess, ref string availableAPMObjectIDs)
        {
            // found holds only this call's available items.
            var found = new Dictionary<string, ItemDetails>();
            bool added = QuoteBLL.AddWebsiteItems(found, APMObjectIDs, ref APMObjectIDsAfterProcess, ref availableAPMObjectIDs);
            // Each found item becomes a QuoteItem line whose price is NFAARONASKINGPRICE, or 0
            // when that is null.
            SessionValues.SetAdminSalesOrderItems(found.Values.Select(i =>
                new QuoteItem { ItemID = i.APMOBJECTID, ItemDesc = i.APMOBJECTDESCRIPTION, QuotePrice = i.NFAARONASKINGPRICE ?? 0 }).ToList());
            return added;
        }

        /// <summary>
        /// A soft delete: the row stays but no longer appears in GetSalesOrderList.
        /// </summary>
        public void UpdateIsDeletedOfSalesOrder(int salesOrderID, Guid? deletedBy) =>
            DataAccess.Execute("UPDATE SalesOrders SET IsDeleted = true, DeletedBy = @deletedBy WHERE SalesOrderID = @salesOrderID", new { salesOrderID, deletedBy });

        /// <summary>
        /// Sets Status to 2, so the order is listed by GetSalesOrderList only when 2 is asked for.
        /// </summary>
        public void UpdateStatusOfSalesOrder(int salesOrderID) =>
            DataAccess.Execute("UPDATE SalesOrders SET Status = 2 WHERE SalesOrderID = @salesOrderID", new { salesOrderID });

        /// <summary>Sets the quote's CRM status to Order Confirmed (4).</summary>
        public void UpdateCRMStatusInQuote(int quotationID) =>
            DataAccess.Execute("UPDATE Quotes SET CRMStatusID = 4 WHERE QuotationID = @quotationID", new { quotationID });

        private static T Address<T>(string by, int id) where T : class, new()
        {
            // T picks the slice of the shared table: shipping for SalesOrderShippingAddress,
            // billing for any other type.
            bool shipping = typeof(T) == typeof(SalesOrderShippingAddress);
            // AddressID is aliased to SOShippingAddressID or SOBillingAddressID to fill the id
            // member. The by column name is pasted into the SQL, rows are ordered newest first,
            // and no match gives a new T.
            return DataAccess.Single<T>("SELECT *, AddressID AS SO" + (shipping ? "Shipping" : "Billing") + "AddressID FROM SalesOrderAddresses WHERE IsShipping = @shipping AND "
                + by + " = @id ORDER BY AddressID DESC", new { shipping, id }) ?? new T();
        }

        /// <summary>Stores the address (a new one of the order, if any, when id is 0) and returns its id.</summary>
        private static int SaveAddress(SalesOrderAddress a, int id, bool shipping, int salesOrderID) => DataAccess.Scalar<int>(id > 0
            ? "UPDATE SalesOrderAddresses SET (" + Columns + ") = (@FirstName, @LastName, @CompanyName, @Email, @Phone, @Address1, @City, @StateName, @Zip, @CountryName) WHERE AddressID = @id RETURNING AddressID"
            : "INSERT INTO SalesOrderAddresses (IsShipping, SalesOrderID, " + Columns + ") VALUES (@shipping, NULLIF(@salesOrderID, 0), @FirstName, @LastName, @CompanyName, @Email, @Phone, @Address1, @City, @StateName, @Zip, @CountryName) RETURNING AddressID",
            new { id, shipping, salesOrderID, a.FirstName, a.LastName, a.CompanyName, a.Email, a.Phone, a.Address1, a.City, a.StateName, a.Zip, a.CountryName });

        public SalesOrderBillingAddress GetSalesOrderBillingAddress(int salesOrderID) => Address<SalesOrderBillingAddress>("SalesOrderID", salesOrderID);

        public SalesOrderShippingAddress GetSalesOrderShippingAddress(int salesOrderID) => Address<SalesOrderShippingAddress>("SalesOrderID", salesOrderID);

        /// <summary>
        /// The IsShipping filter still applies, so a shipping address's id asked for here gives an
        /// empty billing address.
        /// </summary>
        public SalesOrderBillingAddress GetSalesOrderBillingAddressBySOBillingAddressID(int id) => Address<SalesOrderBillingAddress>("AddressID", id);

        public SalesOrderShippingAddress GetSalesOrderShippingAddressBySalesOrderShippingAddressID(int id) => Address<SalesOrderShippingAddress>("AddressID", id);

        /// <summary>Makes the billing address from the contact (ContactDetails) and sets its id.</summary>
        public void InsertBillingAddress(SalesOrderDetails d)
        {
            var c = d.ContactDetails;
            d.SalesOrderBillingAddress = new SalesOrderBillingAddress { FirstName = c.FirstName, LastName = c.LastName, CompanyName = c.CompanyName, Email = c.Email,
                Phone = c.Phone, Address1 = c.Address1, City = c.City, StateName = c.StateName, Zip = c.Zip, CountryName = c.CountryName };
            // Saved with id 0 and order 0, so a new row is inserted with a null SalesOrderID;
            // UpdateSalesOrderIDInSalesOrderBillingAddress ties it to the order later.
            d.SalesOrderBillingAddress.SOBillingAddressID = SaveAddress(d.SalesOrderBillingAddress, 0, false, 0);
        }

        /// <summary>Makes the shipping address as a copy of the billing address and sets its id.</summary>
        public void InsertShippingAddress(SalesOrderDetails d) =>
            d.SalesOrderShippingAddress.SOShippingAddressID = SaveAddress(d.SalesOrderBillingAddress, 0, true, 0);

        /// <summary>
        /// An id of 0 inserts the address under the order; any other id updates that address and
        /// leaves its SalesOrderID unchanged.
        /// </summary>
        public void AddUpdateSalesOrderBillingAddress(SalesOrderDetails m) => m.SalesOrderBillingAddress.SOBillingAddressID =
            SaveAddress(m.SalesOrderBillingAddress, m.SalesOrderBillingAddress.SOBillingAddressID, false, m.SalesOrder.SalesOrderID);

        public void AddUpdateSalesOrderShippingAddress(SalesOrderDetails m) => m.SalesOrderShippingAddress.SOShippingAddressID =
            SaveAddress(m.SalesOrderShippingAddress, m.SalesOrderShippingAddress.SOShippingAddressID, true, m.SalesOrder.SalesOrderID);

        /// <summary>
        /// Links an address saved without an order, as InsertBillingAddress and
        /// InsertShippingAddress do, to the order.
        /// </summary>
        private static void TieAddress(int salesOrderID, int addressID) =>
            DataAccess.Execute("UPDATE SalesOrderAddresses SET SalesOrderID = @salesOrderID WHERE AddressID = @addressID", new { salesOrderID, addressID });

        public void UpdateSalesOrderIDInSalesOrderBillingAddress(int salesOrderID, int soBillingAddressID) => TieAddress(salesOrderID, soBillingAddressID);

        public void UpdateSalesOrderIDInSalesOrderShippingAddress(int salesOrderID, int soShippingAddressID) => TieAddress(salesOrderID, soShippingAddressID);
    }
}
