/*
 * Callbacks for a slot booking that either continues or is aborted.
 */
namespace Grocery.iOS
{
	public interface IBookingSlotContinueDelegate
	{
		void SlotBookedContinue();
		void SlotBookingAborted();
	}
}
