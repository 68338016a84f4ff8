/*
 * Holds per-product unit prices and quantity discount tiers, and computes discounted totals from
 * them. The constructor makes each new instance the one returned by Current(), so dialogs price
 * against the last one constructed. An unknown product throws KeyNotFoundException from the
 * dictionary lookups.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dialogs {
    internal class LicensePricing {
        private static LicensePricing current = null;

        private Dictionary<string, double> unitPrices = new Dictionary<string, double> ();
        /// <summary>
        /// For each product, maps a minimum quantity to a discount percent.
        /// </summary>
        private Dictionary<string, Dictionary<int, int>> discountTiers = new Dictionary<string, Dictionary<int, int>> ();

        public LicensePricing (Dictionary<string, double> unitPrices , Dictionary<string, Dictionary<int, int>> discountTiers) {
            this.unitPrices = unitPrices;
            this.discountTiers = discountTiers;

            current = this;
        }

        public string[] GetProductKeys () {
            return unitPrices.Keys.ToArray ();
        }

        public bool HasProduct (string product) {
            return unitPrices.ContainsKey ( product );
        }

        public double GetUnitPrice (string product ) {
            return unitPrices[product];
        }

        /// <summary>
        /// The loop walks the tiers in enumeration order, keeps the percent of the last threshold
        /// not above quantity, and stops at the first threshold above it, so it relies on ascending
        /// order. With tiers 10→5 and 50→10, quantity 30 gets 5% and quantity 50 gets 10%. The
        /// total is floored to a whole amount: unit price 2.5, quantity 30 and 5% give 71.25,
        /// returned as 71.
        /// </summary>
        public double GetDiscountedTotal (string product, int quantity) {
            double unitPrice = unitPrices[product];

            int discount = 0;
            var tiers = discountTiers[product];
            foreach ( int threshold in tiers.Keys ) {
                int percent = tiers[threshold];
                if ( threshold > quantity) {
                    break;
                }
                discount = percent;
            }

            return Math.Round ( Math.Floor ( unitPrice * quantity * ( 1 - ( discount / 100d ) ) ), 2, MidpointRounding.AwayFromZero);
        }

        public double GetSavings (string product, int quantity ) {
            double total = GetDiscountedTotal ( product, quantity );

            // This is the undiscounted price minus the floored total, so the savings include the
            // dropped fraction: 75 − 71 = 4 in the example above.
            return GetUnitPrice ( product ) * quantity - total;
        }

        /// <summary>
        /// Uses the same tier walk as GetDiscountedTotal and returns 0 when quantity is below every
        /// threshold.
        /// </summary>
        public int GetDiscountPercent (string product, int quantity) {
            int discount = 0;

            var tiers = discountTiers[product];
            foreach ( int threshold in tiers.Keys ) {
                int percent = tiers[threshold];
                if ( threshold > quantity) {
                    break;
                }
                discount = percent;
            }

            return discount;
        }

        public static LicensePricing Current () {
            return current;
        }
    }
}
