using CCube.Grocery.Entity.Tactical;

namespace Grocery.Common
{
	/// <summary>
	/// The dashboard: the customer's context (signed out, booked slot, amend, checkout...), the due and pending orders, and its update events.
	/// </summary>
	public interface IDashboardController
	{
		ContextState DashboardContextState();
		SlotLineData LineData();
		PendingOrderEntity PendingOrder();
		PreviousOrderEntity DueOrder();
		event DashboardUpdateHandler DashboardUpdating;
		event DashboardUpdateHandler DashboardUpdated;
		event DashboardUpdateHandler DashboardUpdateError;
		IListPendingOrdersProvider GetPendingOrders();
		void Initialise();
		void RefreshDashboardState();
		void ResetDashboard();
		void SetForceUpdate(bool forceUpdate);
		bool UserHasFavouritesAvailable();
	}
}
