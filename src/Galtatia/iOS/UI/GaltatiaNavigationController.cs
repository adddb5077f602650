/*
 * Navigation controller used for each modal. It defers rotation rules to its top screen, and on
 * iPad it shrinks its view while the keyboard is up and re-centers it as the content size changes.
 * MonitorKeyboard must be called once the view is at its final frame; it saves that frame in
 * originalRect and registers keyboard observers, which ViewDidDisappear removes on iPad.
 * ViewWillLayoutSubviews keeps originalRect updated, so the frame restored when the keyboard hides
 * follows the latest size.
 */
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using System.Drawing;

namespace Galtatia.iOS.UI
{
	public class GaltatiaNavigationController : UINavigationController
	{
		private NSObject keyboardClose;
		private NSObject keyboardWillClose;
		private NSObject keyboardOpen;
		private bool keyboardVisible;
		private RectangleF originalRect;
		
		public GaltatiaNavigationController () : base()
		{
		}

		public override bool ShouldAutorotate ()
		{
			// With no top screen, rotation is allowed and only portrait is supported.
			UIViewController top = TopViewController;
			if (top != null)
			{
				return top.ShouldAutorotate();
			}
			
			return true;
		}
		
		public override UIInterfaceOrientationMask GetSupportedInterfaceOrientations ()
		{
			UIViewController top = TopViewController;
			if (top != null)
			{
				return top.GetSupportedInterfaceOrientations();
			}
			
			return UIInterfaceOrientationMask.Portrait;
		}

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();
		}
		
		public void MonitorKeyboard()
		{
			// The frame the keyboard handlers restore; while it stays empty,
			// ViewWillLayoutSubviews leaves the frame alone.
			originalRect = this.View.Frame;
			keyboardWillClose = NSNotificationCenter.DefaultCenter.AddObserver (UIKeyboard.WillHideNotification, (NSNotification obj) =>
    		{
				// Cleared as soon as the keyboard starts hiding, so the next layout pass may
				// re-center again.
				keyboardVisible = false;
			});
			
			keyboardClose = NSNotificationCenter.DefaultCenter.AddObserver (UIKeyboard.DidHideNotification, (NSNotification obj) =>
    		{
				// Animate the navigation controller's view size
				
				UIView.Animate(0.2, 0, UIViewAnimationOptions.CurveEaseInOut, () => 
		           { 
						this.View.Frame = originalRect;
		           }, 
		           () => 
		           {
						
		           });
			});
			
			keyboardOpen = NSNotificationCenter.DefaultCenter.AddObserver (UIKeyboard.WillShowNotification, (NSNotification obj) =>
    		{
				keyboardVisible = true;
				// Animate the navigation controller's view size
				
				UIView.Animate(0.2, 0, UIViewAnimationOptions.CurveEaseInOut, () => 
		           { 
						RectangleF newRect = originalRect;
						// Caps the height at 330 points and keeps position and width; for example,
						// 540 tall becomes 330 and 300 stays 300.
						if (originalRect.Height > 330)
							newRect.Height = 330;
	
						this.View.Frame = newRect;
		           }, 
		           () => 
		           {
		           });
				
			});
		}
		

        public override void ViewWillLayoutSubviews()
        {
            base.ViewWillLayoutSubviews();

            // Skipped while the keyboard is up, so the shortened frame is not overwritten.
            if (!originalRect.IsEmpty && !keyboardVisible)
            {
                // The size comes from the last screen in the stack: PreferredContentSize from iOS
                // 7, ContentSizeForViewInPopover before that.
                UIViewController presented = ViewControllers[ViewControllers.Length - 1];
                SizeF viewSize = SizeF.Empty;
                if(GaltatiaAppDelegate.Instance().IOSVersion >= 7f)
                {
                    viewSize = presented.PreferredContentSize;
                }
                else
                {
                    viewSize = presented.ContentSizeForViewInPopover;
                }
                // Centered in the parent like the container's sized modal; for example, parent
                // width 1024 and content 600 wide give x = 212.
                RectangleF rect = new RectangleF(ParentViewController.View.Bounds.Width / 2 - viewSize.Width / 2, GaltatiaContainerViewController.iPadModalY(), viewSize.Width, viewSize.Height);

                UIView.Animate(0.2, 0, UIViewAnimationOptions.CurveEaseInOut,
                   () =>
                   {
                       View.Frame = rect;
                       // Keeping originalRect in step makes the keyboard-hide animation return to
                       // this new frame.
                       originalRect = rect;
                   },
                   () =>
                   {

                   });
            }
        }

		public override void ViewDidDisappear (bool animated)
		{
			base.ViewDidDisappear (animated);
			
			// keyboardWillClose is set only by MonitorKeyboard, so modals that were never
			// monitored skip removal.
			if (Galtatia.iOS.Utils.iOSUtils.IsiPad && keyboardWillClose != null)
			{
				NSNotificationCenter.DefaultCenter.RemoveObserver (keyboardWillClose);
				NSNotificationCenter.DefaultCenter.RemoveObserver (keyboardClose);
				NSNotificationCenter.DefaultCenter.RemoveObserver (keyboardOpen);
			}
		}
		
	}
}
