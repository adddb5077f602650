/*
 * Runs a first-launch onboarding guide: a horizontally paged scroll view of two images picked by
 * screen height and OS version, a page control, and a bottom banner whose button reads Next or a
 * final label. Scroll events keep the page indicator and banner title in step and feed analytics.
 * The banner button either scrolls one page on or, on the last page, reports analytics, sets a
 * user-defaults flag and tells the delegate the guide is done. navType and pageNumberForAnalytics
 * are shared by these handlers so each page change is reported once, tagged as a tap or a swipe.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using Galtatia.iOS.UI;
using Galtatia.iOS.Utils;
using Grocery.Resources;
using Grocery.Common;

namespace Grocery.iOS
{
	[Register("QuickGuideViewController")]
	public class QuickGuideViewController : UIViewController
	{
		/// <summary>
		/// Records how the latest page change was made; it is reset to NavigationNone after each
		/// analytics send.
		/// </summary>
		public enum NavigationType { NavigationNone,NavigationTap, NavigationSwipe };
		private UIScrollView mGuideScrollView;
		private UIImageView bottomWhiteBackgroundImageview;
		private UIImageView topBackgroundImageview;
		private UIPageControl pageControl;
		private IQuickGuideDelegate quickGuideDelegate;
		private List<string> imagePathList;
		private BottomBannerView bottomBannerView;
		/// <summary>
		/// The 1-based page last reported to analytics, which is the page being left when the next
		/// report is sent.
		/// </summary>
		private int pageNumberForAnalytics = 1;
		private NavigationType navType = NavigationType.NavigationNone;

		public QuickGuideViewController(IQuickGuideDelegate guideDelegate) : base ("QuickGuideViewController", null)
		{
			this.quickGuideDelegate = guideDelegate;
		}

		public override void DidReceiveMemoryWarning ()
		{
			base.DidReceiveMemoryWarning ();
		}

		#region View lifecycle

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();
			this.View.BackgroundColor = UIColor.Clear;

			mGuideScrollView = new UIScrollView();
			mGuideScrollView.BackgroundColor = UIColor.Clear;
			topBackgroundImageview = new UIImageView();
			topBackgroundImageview.BackgroundColor = UIColor.Cyan;

			imagePathList = new List<string>();

			// Each of the four branches adds exactly two images; only the iOS 7 names are passed
			// through the locale helper.
			if(iOSUtils.UserInterfaceIsPhone5)
			{
				if(GaltatiaAppDelegate.Instance().IOSVersion >= 7.0f)
				{
					imagePathList.Add(ImageLocaleHelper.FilenameForLocale("Images/ONBOARDING/page_01iOS7.png"));
					imagePathList.Add(ImageLocaleHelper.FilenameForLocale("Images/ONBOARDING/page_02iOS7.png"));
				}
				else
				{
					imagePathList.Add("Images/ONBOARDING/page_01.png");
					imagePathList.Add("Images/ONBOARDING/page_02.png");
				}
			}
			else
			{
				if(GaltatiaAppDelegate.Instance().IOSVersion >= 7.0f)
				{
					imagePathList.Add(ImageLocaleHelper.FilenameForLocale("Images/ONBOARDING/page_01_iPhone4iOS7.png"));
					imagePathList.Add(ImageLocaleHelper.FilenameForLocale("Images/ONBOARDING/page_02_iPhone4iOS7.png"));
				}
				else
				{
					imagePathList.Add("Images/ONBOARDING/page_01_iPhone4.png");
					imagePathList.Add("Images/ONBOARDING/page_02_iPhone4.png");
				}
			}

			// INIT PAGE CONTROL RECTANGLES
			pageControl = new UIPageControl(new RectangleF(130,iOSUtils.UserInterfaceIsPhone5?463:375,60,10));
			// Page count follows the image list, so there are two dots.
			pageControl.Pages = imagePathList.Count;
			pageControl.CurrentPage = 0;
			pageControl.BackgroundColor = UIColor.Clear;
			topBackgroundImageview.Frame = new RectangleF(0,0,320,iOSUtils.UserInterfaceIsPhone5?568:460);
			mGuideScrollView.Frame = new RectangleF(0,0,320,iOSUtils.UserInterfaceIsPhone5?568:460);
			// Content width is count × 320, e.g. 640 for two images, so paging stops on one full
			// image per page.
			mGuideScrollView.ContentSize = new SizeF(imagePathList.Count*320, iOSUtils.UserInterfaceIsPhone5?568:460);
			bottomWhiteBackgroundImageview = new UIImageView (new RectangleF(0,iOSUtils.UserInterfaceIsPhone5?483:395,320,65));
			bottomWhiteBackgroundImageview.Image = UIImage.FromBundle("Images/ONBOARDING/button_background_panel.png");

			int photoStripCount = imagePathList.Count;
			for (int j = 0; j < photoStripCount; j++ )
			{
				// Image j starts at j × width, i.e. x = 0 and x = 320.
				UIImageView photoScrollImageView = new UIImageView(new RectangleF(){
				                                                             X = mGuideScrollView.Frame.Size.Width * j,
				                                                             Y = 0,
				                                                             Size = mGuideScrollView.Frame.Size
			}
				);
				photoScrollImageView.Image = UIImage.FromBundle(imagePathList[j]);

				mGuideScrollView.AddSubview(photoScrollImageView);
			}

			// Scrolled fires on every offset change, not only when dragging starts, so this
			// handler runs throughout each scroll.
			mGuideScrollView.Scrolled += HandleDraggingStarted;
			mGuideScrollView.PagingEnabled = true;

			mGuideScrollView.ShowsHorizontalScrollIndicator = false;
			pageControl.ValueChanged += PageValueChanged;
			View.AddSubview(mGuideScrollView);
			View.AddSubview(pageControl);
			// The banner is added after the scroll view so it is drawn on top.
			CreateBottomBannerView();
		}

		private void CreateBottomBannerView()
		{
			// The guard makes the banner load from its nib only once.
			if(bottomBannerView == null){
				bottomBannerView = Galtatia.iOS.UI.UIViewExtensions.LoadViewFromNib("BottomBannerView", this.View) as BottomBannerView;
				bottomBannerView.Initialise(GroceryResources.NEXT, NextButtonAction, false);
				bottomBannerView.Frame = new RectangleF(0, View.Frame.Height - bottomBannerView.Frame.Height, bottomBannerView.Frame.Width, bottomBannerView.Frame.Height);
				this.View.AddSubview(bottomBannerView);
				bottomBannerView.SetBannerButtonAccessibilityID("next_btn");
			}
		}

		private void HandleDraggingStarted(object sender, EventArgs e) 
		{
			float width = mGuideScrollView.Frame.Size.Width;
			// Rounds to the nearest page, switching at half width. With width 320, offset 150
			// gives floor(-10/320)+1 = 0, and offset 200 gives floor(40/320)+1 = 1.
			double pageValue = Math.Floor((mGuideScrollView.ContentOffset.X - width / 2) / width) + 1;
			pageControl.CurrentPage = (int)pageValue;
			// A tap sets NavigationTap before it scrolls, so those offsets report as taps; only
			// changes that start with no type recorded become swipes, and that includes changes
			// started from the page control.
			if(navType == NavigationType.NavigationNone)
			{
				navType = NavigationType.NavigationSwipe;
			}

			// The last page shows the finishing label; every other page shows Next.
			if(pageControl.CurrentPage == imagePathList.Count-1)
			{
				bottomBannerView.UpdateTitle(GroceryResources.OK_GOT_IT);
			}
			else
			{
				bottomBannerView.UpdateTitle(GroceryResources.NEXT);
			}
			SendPageActionToAnalytics();
		}

		private void NextButtonAction(Object sender, EventArgs e) 
		{
			this.navType = NavigationType.NavigationTap;
			// On the last page the tap finishes the guide instead of scrolling.
			if(pageControl.CurrentPage == imagePathList.Count-1)
			{
				GeneratePageStringAndSend();
				NSUserDefaults.StandardUserDefaults.SetBool(true, "ONBOARDING_APP_LAUNCH_FIRST_TIME");
				quickGuideDelegate.QuickGuideViewDone();
			}
			else
			{
				RectangleF scrollRect = new RectangleF();
				// The target is one width past the current page, e.g. page 0 scrolls to x = 320.
				scrollRect.X = mGuideScrollView.Frame.Size.Width * pageControl.CurrentPage + mGuideScrollView.Frame.Size.Width;
				scrollRect.Y = 0;
				scrollRect.Size = mGuideScrollView.Frame.Size;
				mGuideScrollView.ScrollRectToVisible(scrollRect, true);
			}
		}
    
		private void SendPageActionToAnalytics()
		{
			// Sends only when the page has changed since the last report and a navigation type is
			// recorded. A swipe from page 1 to 2 sends "Onboarding:Step 1" as Swipe, then stores
			// 2.
			if(pageNumberForAnalytics != pageControl.CurrentPage +1 && navType != NavigationType.NavigationNone)
			{
				GeneratePageStringAndSend();
				pageNumberForAnalytics = pageControl.CurrentPage + 1;
				navType = NavigationType.NavigationNone;
			}
		}

		/// <summary>
		/// Send the analytics for screen eg Onboarding:Step 1
		/// </summary>
		private void GeneratePageStringAndSend()
		{
			// Uses the stored page number, not the current page, so the step named is the one
			// being left.
			string screenName = "Onboarding:Step " +pageNumberForAnalytics;
			string actionType = "Tap";
			if(navType == NavigationType.NavigationSwipe)
			{
				actionType = "Swipe";
			}
			GroceryIOC.Resolve<IAnalyticsController>().TrackSwipeOrTapOfScreenName(screenName,actionType);
		}
		#endregion
		private void PageValueChanged(object sender, EventArgs e) 
		{
			RectangleF rect = new RectangleF();

			// SET THE RECTANGLE INSIDE THE IMAGE SCROLLER TO MAKE IT SCROLL ONTO THE NEXT IMAGE
			rect.X = mGuideScrollView.Frame.Size.Width * pageControl.CurrentPage;
			rect.Y = 0;
			rect.Size = mGuideScrollView.Frame.Size;
			// Scrolls to the dot the user picked; the resulting Scrolled events update the banner
			// and analytics.
			mGuideScrollView.ScrollRectToVisible(rect, true);
		}

		#region Release Designer Outlets
		private void ReleaseDesignerOutlets()
		{
		}
		#endregion

	}
}
