/*
 * Builds the dashboard basket summary for a basket not yet checked out. Totals, savings, counts
 * and points are read from the basket controller on each property access, so the values follow the
 * basket without caching.
 */
using System;
using Grocery.Common;
using CCube.Grocery.Entity.Tactical;

namespace Grocery.Dashboard
{
    public class DashboardBasketSummaryPreCheckout : IDashboardBasketSummary
    {
		private IBasketController basketController;

		public DashboardBasketSummaryPreCheckout (IBasketController basketController) => this.basketController = basketController;

		private decimal Total {
			get { 
				// A missing basket counts as a zero total rather than failing.
				return basketController.Basket () == null ? 0 : (decimal)basketController.Basket ().BasketGuidePrice;
			}
		}

		public string TotalAsString {
			get { 
				return ToCurrencyString (Total);
			}
		}

		private decimal Savings {
			get { 
				return (decimal)basketController.MultiBuySavings();
			}
		}

		public string SavingsAsString {
			get { 
				return ToCurrencyString (Savings);
			}
		}

		public int ItemCount {
			get {
				return basketController.Basket () == null ? 0 : basketController.Basket ().TotalItemsCount;
			}
		}

		public int ClubcardPoints {
			get {
				return IsEmpty ? 0 : basketController.TotalClubcardPoints ();
			}
		}

		public bool IsEmpty {
			get { 
				return ItemCount == 0;
			}
		}

		/// <summary>
		/// Rounds to pence with midpoints moved away from zero, so 2.345 becomes "£2.35".
		/// </summary>
		static string ToCurrencyString (decimal amount)
		{
			return "£" + Math.Round(amount, 2, MidpointRounding.AwayFromZero).ToString("0.00");
		}
	}
}
