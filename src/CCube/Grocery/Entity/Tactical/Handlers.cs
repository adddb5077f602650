using System;

namespace CCube.Grocery.Entity.Tactical
{
	/// <summary>
	/// Raised while the chosen slot is read again from the web API.
	/// </summary>
	public delegate void ChosenSlotInfoUpdatingHandler();

	/// <summary>
	/// Raised with the application's status once it has been read.
	/// </summary>
	public delegate void AppStatusUpdateHandler(ApplicationStatus status);

	/// <summary>
	/// Raised as the dashboard updates, has updated or failed to update.
	/// </summary>
	public delegate void DashboardUpdateHandler();

	/// <summary>
	/// Raised when a buy list's details or image have been updated.
	/// </summary>
	public delegate void BuyListUpdateHandler();
}
