// Stand-in for the device's in-app store (namespace Store): lists the products it sells with their prices and answers every purchase as not paid unless a test sets AnswersPaid; answers come on a later frame.
using System;
using System.Collections.Generic;
using System.Globalization;
using StandIns;
using UnityEngine;

namespace Store
{
    public class StoreProduct
    {
        public string id;
        public decimal price;
        public string priceString;
        public bool hasReceipt;
    }

    public static class InAppStore
    {
        // The store's listing of the game's products: id and price in dollars.
        private static readonly string[] _listedIds = { "solnoads", "solonecard", "solhint5", "solhint25", "solundo5", "solundo25", "solshuffle5", "solshuffle25", "solspecial" };
        private static readonly decimal[] _listedPrices = { 1.99m, 1.99m, 0.99m, 3.99m, 0.99m, 3.99m, 1.99m, 6.99m, 9.99m };

        private static readonly object _lock = new object();
        private static readonly HashSet<string> _receipts = new HashSet<string>();

        /// <summary>
        /// Whether the store answers a purchase as paid. False unless a test sets it: no game code
        /// and no setting turns it on.
        /// </summary>
        public static bool AnswersPaid { get; set; }

        /// <summary>
        /// Answers on the next frame with the listed products among ids, in the order asked; ids the
        /// store does not sell are left out.
        /// </summary>
        public static void Connect(string[] ids, Action<List<StoreProduct>> onReady)
        {
            List<StoreProduct> products = new List<StoreProduct>();

            if (ids != null)
            {
                foreach (string id in ids)
                {
                    int index = Array.IndexOf(_listedIds, id);
                    if (index < 0)
                    {
                        continue;
                    }

                    StoreProduct product = new StoreProduct();
                    product.id = id;
                    product.price = _listedPrices[index];
                    product.priceString = "$" + _listedPrices[index].ToString("0.00", CultureInfo.InvariantCulture);
                    lock (_lock)
                    {
                        product.hasReceipt = _receipts.Contains(id);
                    }

                    products.Add(product);
                }
            }

            Engine.Print(string.Format("[store] connected, {0} products", products.Count));

            if (onReady != null)
            {
                ServiceFrames.Later(1, () => onReady(products));
            }
        }

        /// <summary>
        /// Prints "[store] purchase ID -> not paid" (or "-> paid") and answers (id, paid) on the
        /// next frame. A product the store does not sell is never paid.
        /// </summary>
        public static void Purchase(string id, Action<string, bool> onAnswer)
        {
            bool listed = Array.IndexOf(_listedIds, id) >= 0;
            bool paid = listed && AnswersPaid;

            if (!listed)
            {
                Engine.Print(string.Format("[store] purchase {0} -> unknown product, not paid", id));
            }
            else
            {
                Engine.Print(string.Format("[store] purchase {0} -> {1}", id, paid ? "paid" : "not paid"));
            }

            if (paid)
            {
                lock (_lock)
                {
                    _receipts.Add(id);
                }
            }

            if (onAnswer != null)
            {
                ServiceFrames.Later(1, () => onAnswer(id, paid));
            }
        }
    }
}
