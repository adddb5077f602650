/*
 * Navigation delegate that resizes its popover to the top controller's size each time another
 * controller is about to show, using PreferredContentSize from iOS 7 and
 * ContentSizeForViewInPopover before that.
 */
using MonoTouch.UIKit;

namespace Galtatia.iOS.UI
{
	public class GaltatiaPopoverViewController : UINavigationControllerDelegate
	{
		UIPopoverController popover;
		
		public GaltatiaPopoverViewController (UIPopoverController popover)
		{
			this.popover = popover;
		}
		
		public override void WillShowViewController (UINavigationController navigationController, UIViewController viewController, bool animated)
		{
			if(GaltatiaAppDelegate.Instance().IOSVersion >= 7f)
				popover.PopoverContentSize = navigationController.TopViewController.PreferredContentSize;
			else
				popover.PopoverContentSize = navigationController.TopViewController.ContentSizeForViewInPopover;
		}
	}
}
