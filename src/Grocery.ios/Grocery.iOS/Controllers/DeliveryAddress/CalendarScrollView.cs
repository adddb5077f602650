/*
 * Declares a scroll view type whose constructor takes a day count.
 */
using MonoTouch.Foundation;
using MonoTouch.UIKit;

namespace Grocery.iOS
{
	public class CalendarScrollView : UIScrollView
	{
		public CalendarScrollView (int totalDays)
		{

		}
	}
}
