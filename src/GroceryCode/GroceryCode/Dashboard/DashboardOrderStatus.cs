namespace Grocery.Dashboard
{
	/// <summary>
	/// Contains the possible prospective order states.
	/// </summary>
	public enum DashboardOrderStatus
	{
		/// <summary>
		/// Information has not yet been fetched.
		/// </summary>
		NotFetched,

		/// <summary>
		/// There has been an error.
		/// </summary>
		Error,

		/// <summary>
		/// No slot has been booked.
		/// </summary>
		NoSlotBooked,

		/// <summary>
		/// A slot has been book, but the user has not checked out.
		/// </summary>
		SlotBookedPreCheckout,

		/// <summary>
		/// The order has been checked out but is still pending.
		/// </summary>
		CheckedOutPendingOrder,

		/// <summary>
		/// The order is being amended.
		/// </summary>
		AmendingOrder,
	}
}
