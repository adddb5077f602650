/*
 * Checkout readiness states, including no slot booked and an empty basket.
 */
namespace Grocery.Common
{
	public enum ReadyForCheckoutState
	{
		Idle,
		OK,
		NoSlotBooked,
		BasketEmpty,
		Updating,
		Error
	}
}
