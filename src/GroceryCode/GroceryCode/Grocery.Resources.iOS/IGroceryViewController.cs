/*
 * View controller contract used by IGroceryNavBarView: header title, left and right button views,
 * and basket and scan press handlers.
 */
using System;
using MonoTouch.UIKit;

namespace Grocery.iOS
{
	public interface IGroceryViewController
	{
		string HeaderTitle();
		void LeftButtonView(UIView view);
		void RightButtonView(UIView view);
		void BasketButtonPressed(object sender, EventArgs e);
		void HandleScanPressed(object sender, EventArgs e);
	}
}
