/*
 * Callback type taking a sender and a UIKit UIButtonEventArgs.
 */
using MonoTouch.UIKit;

namespace Grocery.iOS
{
	public delegate void ErrorHandler(object sender, UIButtonEventArgs e);
}
