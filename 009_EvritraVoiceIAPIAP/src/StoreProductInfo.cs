/*
 * Defines a product-kind enumeration and a class describing a product: its identifiers, text,
 * prices kept as strings, a sale end time and two ordering lists.
 */
using System;
using System.Collections.Generic;

namespace Evritra.Voice.IAP.IAP
{
    /// <summary>
    /// Each value is a distinct power of two from 1 to 16, so each takes its own bit, and no member
    /// equals zero.
    /// </summary>
    public enum ProductKind : int
    {
        Consumable = 1,
        Durable = 2,
        UnmanagedConsumable = 4,
        Application = 8,
        Game = 16,
    }
    public class StoreProductInfo
    {
        public string StoreId { get; set; }
        public string Category { get; set; }
        public string Header { get; set; }
        public string Description { get; set; }
        public string Title { get; set; }
        public bool IsDiscount { get; set; }
        public string BasePrice { get; set; }
        public string DisplayPrice { get; set; }
        /// <summary>
        /// As a struct, this defaults to DateTimeOffset.MinValue when never set.
        /// </summary>
        public DateTimeOffset SaleEndDate { get; set; }

        /// <summary>
        /// Both lists stay null until assigned, since nothing here creates them.
        /// </summary>
        public List<string> CategoryOrder { get; set; }
        public List<string> ProductOrder { get; set; }
    }
}
