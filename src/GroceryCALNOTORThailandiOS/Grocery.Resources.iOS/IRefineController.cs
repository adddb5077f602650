/*
 * Refine screen handle: its view controller and a progress toggle.
 */
using MonoTouch.UIKit;

namespace Grocery.iOS
{
	public interface IRefineController
	{
		UIViewController ViewController();
		void ShowProgress (bool show);

	}
}
