/*
 * Basket summary states: Error, Animating or Idle.
 */
namespace Grocery.iOS
{
	public enum BasketSummaryState
	{
		Error,
		Animating,
		Idle
	}
}
