/*
 * Reserved slot button states: empty, click-and-collect or delivery.
 */
namespace Grocery.iOS
{
	public enum ReservedSlotButtonState
	{
		Empty,
		ClickAndCollect,
		Delivery
	}
}
