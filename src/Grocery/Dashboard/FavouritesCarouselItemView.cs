/*
 * Shows one favourite product as an item in a carousel, with the visual layout loaded from the
 * "FavouritesCarouselItemView" nib. The parameterless constructor builds the item in a fixed
 * order: load the nib, add an offer or new badge, then add a spinner that sits where the nib's
 * activity indicator was. LoadImageForItem starts an SDWebImage download into productImageView and
 * shows the spinner, and the completion handler hides it again on the main thread. ResetSize
 * switches the image and badge frames between a larger current-item size and a smaller inset size.
 * ReleaseDesignerOutlets disposes the nib outlets and sets them to null.
 */
using System;
using System.Drawing;
using System.Timers;

using MonoTouch.UIKit;
using MonoTouch.Foundation;
using MonoTouch.ObjCRuntime;
using MonoTouch.CoreAnimation;
using MonoTouch.CoreGraphics;

using CCube.Grocery.Entity.Tactical;
using Grocery.Common;

using Galtatia.iOS.UI;
using Grocery.Resources;

using SDWebImage;

namespace Grocery.Dashboard
{
	[Register("FavouritesCarouselItemView")]
	public class FavouritesCarouselItemView : UIView
	{

	#region Members

        string itemImagePath;
        UIImage productImage;

        bool isWobbling = false;

		/// <summary>
		/// Badge drawn over the top-left of the product image. It starts hidden, so callers must
		/// set its image and unhide it through OfferOrNewImageView.
		/// </summary>
		UIImageView offerOrNewImageView;
		
		/// <summary>
		/// Custom spinner that replaces the nib's own indicator. Its Alpha is toggled between 0 and
		/// 1 to hide or show it.
		/// </summary>
		GaltatiaActivityView activityView;

	#endregion
	
	#region Properties

		/// <summary>
		/// Exposes the badge so a caller can set its image and visibility. The view's frame is
		/// still managed by ResetSize.
		/// </summary>
		public UIImageView OfferOrNewImageView
		{
			get {return offerOrNewImageView;}
		}

	#endregion

	#region Outlets

		[Outlet]
		UIActivityIndicatorView imageDowloaderActivityView { get; set; }

		[Outlet]
		public UIImageView productImageView { get; set; }

		[Outlet]
		public UILabel productNameLabel { get; set; }

		[Outlet]
		public UILabel productPriceLabel { get; set; }

	#endregion

	#region Constructors

		public FavouritesCarouselItemView(IntPtr handle) : base (handle)
		{
		}
		
		public FavouritesCarouselItemView() 
		{
			// Passing this as the owner connects the nib's outlets to this instance. Those outlets
			// must be set before imageDowloaderActivityView is read further down.
			NSArray arr= NSBundle.MainBundle.LoadNib("FavouritesCarouselItemView",this,null);
			// The first top-level object of the nib is taken as the content view and is cast
			// without a check.
			UIView view = (UIView)Runtime.GetNSObject(arr.ValueAt(0));
			view.Frame = new RectangleF(0,0,Frame.Width,Frame.Height);
			this.AddSubview(view);

			//offer image view
			offerOrNewImageView = new UIImageView(new RectangleF(5, 5, 45, 45));
            offerOrNewImageView.Hidden = true;
			// The badge is added after the nib content, so it draws above the product image.
			this.AddSubview(offerOrNewImageView);

			activityView = new GaltatiaActivityView(GaltatiaActivityView.GaltatiaActivitySize.small);
			// The custom spinner copies the nib indicator's centre, and then the nib indicator is
			// hidden so only one spinner shows.
			activityView.Center = imageDowloaderActivityView.Center;
			imageDowloaderActivityView.Hidden = true;
			activityView.Alpha = 0;
			this.AddSubview(activityView);

			AddAccessibilityIDs();

		}

	#endregion
		
	#region Utility Methods		

        public void EndItemViewWobble()
        {
            // The identity transform is set inside an animation block, so any rotation or scale
            // animates back to normal instead of snapping.
            UIView.BeginAnimations("endwobble");
            this.Transform = CGAffineTransform.MakeIdentity();
            this.isWobbling = false;
            UIView.CommitAnimations();
        }
		
		public void LoadImageForItem(ProductEntity item)
		{
			// The spinner is hidden first, so an item with no image path never shows a spinner
			// left over from an earlier load.
			activityView.Alpha = 0;
			
			if(!string.IsNullOrEmpty(item.LargeImagePath))
			{
				activityView.Alpha = 1;
				activityView.StartAnimating();
				// SDWebImage loads the URL into productImageView. The completion handler runs
				// whether the load succeeds or fails.
				productImageView.SetImage(new NSUrl(item.LargeImagePath), HandleSDWebImageCompletionHandler);
			}
			else
			{
				// The image is cleared so a reused item does not keep showing the previous
				// product's picture.
				productImageView.Image = null;
			}		
			
		}


		
		/// <summary>
		/// Hides and stops the spinner whatever the outcome. The image, error, cache type and URL
		/// arguments are ignored. InvokeOnMainThread keeps the UIKit changes on the UI thread.
		/// </summary>
		void HandleSDWebImageCompletionHandler (UIImage image, NSError error, SDImageCacheType cacheType, NSUrl imageUrl)
		{
			if( null != activityView )
			{
				this.InvokeOnMainThread(delegate
				{	
					activityView.Alpha = 0;
					activityView.StopAnimating();
				});
			}
		}

		void HandleSDWebImageDownloaderProgressHandler(int receivedSize, int expectedSize) 
		{
			if( null != activityView )
			{
				this.InvokeOnMainThread(delegate
				{	
					activityView.Alpha = 1;
					activityView.StartAnimating();
				});
			}
		}

		/// <summary>
		/// When current is true, the image is 75x75 at (0,0). Otherwise it is 65x65 at (5,5). The
		/// badge stays 45x45 but shares the image's origin, so it stays pinned to the image's
		/// corner.
		/// </summary>
		public void ResetSize(bool current)
		{
			float newSize = current ? 75 : 65;
			float xy = current ? 0 : 5 ;
			RectangleF productImageFrame = new RectangleF(xy,xy,newSize,newSize);
			RectangleF offerImageFrame = new RectangleF(xy, xy, 45, 45);

			offerOrNewImageView.Frame = offerImageFrame;
			productImageView.Frame = productImageFrame;
		}
		
	#endregion
			
	#region Accessibility

		private void AddAccessibilityIDs() 
		{
			this.SetAccessibilityId("home_fvt_img");
		}

	#endregion

	#region Cleanup

		void ReleaseDesignerOutlets()
		{
			// Each outlet is disposed and then set to null, so a second call skips any outlet
			// already released.
			if (imageDowloaderActivityView != null)
			{
				imageDowloaderActivityView.Dispose();
				imageDowloaderActivityView = null;
			}

			if (productImageView != null)
			{
				productImageView.Dispose();
				productImageView = null;
			}

			if (productNameLabel != null)
			{
				productNameLabel.Dispose();
				productNameLabel = null;
			}

			if (productPriceLabel != null)
			{
				productPriceLabel.Dispose();
				productPriceLabel = null;
			}
		}

	#endregion
	}
}
