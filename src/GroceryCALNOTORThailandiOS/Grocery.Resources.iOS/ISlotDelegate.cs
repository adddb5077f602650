/*
 * Receives the day index selected in a slot view.
 */
namespace Grocery.iOS
{
	public interface ISlotDelegate
	{
		void DaySelectedWithIndex(int dayIndex);
	}
}
