/*
 * Exposes a pending order through the dashboard basket summary interface, taking the total text
 * straight from the order's guide price while the item count and points are fixed at zero.
 */
using CCube.Grocery.Entity.Tactical;

namespace Grocery.Dashboard
{
    public class DashboardBasketSummaryPending : IDashboardBasketSummary
    {
		private PendingOrderEntity pendingOrder;

		public DashboardBasketSummaryPending (PendingOrderEntity pendingOrder) => this.pendingOrder = pendingOrder;

		public string TotalAsString {
			get { 
				// The guide price string is returned as stored, without currency formatting.
				return pendingOrder.GuidePrice;
			}
		}

		public string SavingsAsString {
			get { 
				return "TODO";
			}
		}

		public int ItemCount {
			get {
				return 0;
			}
		}

		public int ClubcardPoints {
			get {
				return 0;
			}
		}

		public bool IsEmpty {
			get { 
				return ItemCount == 0;
			}
		}

		private static string ToCurrencyString (decimal amount)
		{
			return Grocery.Common.GroceryFormatter.FormatCurrency ((float)amount);
		}
	}
}
