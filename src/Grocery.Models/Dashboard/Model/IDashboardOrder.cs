using System;
using CCube.Grocery;

namespace Grocery.Dashboard.Model
{
	/// <summary>
	/// Responsible for publishing order details to the logged in user's Welcome back screen.
	/// </summary>
	public interface IDashboardOrder
	{
		/// <summary>
		/// Gets the booking time start.
		/// </summary>
		/// <value>The booking time start.</value>
		DateTime BookingTimeStart { get; }

		/// <summary>
		/// Gets the booking time end.
		/// </summary>
		/// <value>The booking time end.</value>
		DateTime BookingTimeEnd { get; }

		/// <summary>
		/// Gets the order number.
		/// </summary>
		/// <value>The order number.</value>
		string OrderNumber { get; }

		/// <summary>
		/// Gets the booking time description.
		/// </summary>
		/// <value>The booking time description.</value>
		string BookingTimeDescription { get; }

		/// <summary>
		/// Gets the delivery information description
		/// </summary>
		string DeliveryInformation { get;  }

		/// <summary>
		/// Gets the delivery nickname
		/// </summary>
		string DeliveryNickname { get; }

		/// <summary>
		/// Gets the delivery postcode
		/// </summary>
		string DeliveryPostcode { get; }

		/// <summary>
		/// Gets the slot expiry time.
		/// </summary>
		/// <value>The slot expiry time, or nil.</value>
		DateTime? SlotExpiryTime { get; }

		/// <summary>
		/// Gets the slot expiry time string.
		/// </summary>
		/// <value>The slot expiry time string if it exists, otherwise an empty string.</value>
		string SlotExpiryTimeString { get; }

		/// <summary>
		/// Gets a value indicating whether the order is checked out.
		/// </summary>
		/// <value><c>true</c> if is checked out; otherwise, <c>false</c>.</value>
		bool IsCheckedOut { get; }

		/// <summary>
		/// Gets a value indicating whether the order is in amend mode.
		/// </summary>
		/// <value><c>true</c> if it is in amend mode; otherwise, <c>false</c>.</value>
		bool IsInAmendMode { get; }

		/// <summary>
		/// Gets the slot type for this order
		/// </summary>
		/// <value>The type of slot used for the order</value>
		SlotType SlotType { get; }

		/// <summary>
		/// Gets the basket behind this order, with its total, savings, item count, loyalty points
		/// and whether it is empty.
		/// </summary>
		IDashboardBasketSummary BasketSummary { get; }
	}
}
