/*
 * Splash screen that plays a 13-frame image animation and tells the container when loading is
 * done. ViewDidLoad sets up the frames and marks loading as started. ViewDidAppear starts the
 * animation and a 2.4-second one-shot timer. When the timer fires, the loading flag is cleared and
 * the container's LoadingComplete is called.
 */
using System;
using System.Drawing;

using MonoTouch.UIKit;
using MonoTouch.Foundation;

using Galtatia.iOS.UI;
using Galtatia.iOS.Utils;

namespace Grocery.iOS
{
	[Register ("LoadingViewController")]
	public partial class LoadingViewController : UIViewController
	{
		/// <summary>
		/// True from ViewDidLoad until the timer fires. It is false before the view has loaded.
		/// </summary>
		bool isLoading;

		public LoadingViewController () : base ("LoadingViewController", null)
		{
		}

		public bool loadingInitiated ()
		{
			return isLoading;
		}

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();

			isLoading = true;

			RectangleF splashFrame = splashImageView.Frame;
			// Places the splash image 125 points from the top when UserInterfaceIsPhone5 is true,
			// and 60 points otherwise.
			splashFrame.Y = iOSUtils.UserInterfaceIsPhone5 ? 125 : 60;
			splashImageView.Frame = splashFrame;

			splashImageView.Image = UIImage.FromBundle ("Images/Splash/02_splash_intro_every.png");
			splashImageView.AnimationImages = new UIImage[] { 		UIImage.FromBundle ("Images/Splash/02_splash_intro_every.png"), 
																			UIImage.FromBundle ("Images/Splash/03_splash_intro_tomato.png"),
																			UIImage.FromBundle ("Images/Splash/04_splash_intro_sausage.png"),
																			UIImage.FromBundle ("Images/Splash/05_splash_intro_cheese.png"),
																			UIImage.FromBundle ("Images/Splash/06_splash_intro_brocoli.png"),
																			UIImage.FromBundle ("Images/Splash/07_splash_intro_peach.png"),
																			UIImage.FromBundle ("Images/Splash/08_splash_intro_corn.png"),
																			UIImage.FromBundle ("Images/Splash/09_splash_intro_chicken.png"),
																			UIImage.FromBundle ("Images/Splash/10_splash_intro_watermelon.png"),
																			UIImage.FromBundle ("Images/Splash/11_splash_intro_strawberry.png"),
																			UIImage.FromBundle ("Images/Splash/12_splash_intro_peas.png"),
																			UIImage.FromBundle ("Images/Splash/13_splash_intro_red_onion.png"),
																			UIImage.FromBundle ("Images/Splash/14_splash_intro_helps.png")};
			// A repeat count of 0 makes the image view loop the frames until it is stopped. With a
			// 2.4-second duration, each frame shows for about 0.18 seconds.
			splashImageView.AnimationRepeatCount = 0;
			splashImageView.AnimationDuration = 2.4;
		}
		
		public override void ViewDidAppear (bool animated)
		{
			base.ViewDidAppear (animated);

			splashImageView.StartAnimating();

			// The timer matches one animation cycle, so loading completes after one full pass of
			// the frames.
			NSTimer.CreateScheduledTimer(TimeSpan.FromSeconds(2.4), () => { FinishedLoading(); } );
		}

		public override void ViewWillLayoutSubviews ()
		{
			base.ViewWillLayoutSubviews ();

			// Sizes the view to the parent's bounds, so this controller must have a parent view
			// controller when layout runs.
			View.Frame = ParentViewController.View.Bounds;
		}

		void FinishedLoading ()
		{
			isLoading = false;

			AppDelegate.Instance ().GroceryContainerViewController.LoadingComplete ();   
		}

	}
}
