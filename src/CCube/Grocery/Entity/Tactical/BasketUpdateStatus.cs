using System;

namespace CCube.Grocery.Entity.Tactical
{
	/// <summary>
	/// Whether the basket is being updated from the web API.
	/// </summary>
	public enum BasketUpdateStatus
	{
		Idle,
		Updating,
		Error
	}

	/// <summary>
	/// Whether the dashboard is being updated.
	/// </summary>
	public enum DashboardUpdateState
	{
		Idle,
		Updating,
		Error
	}
}
