/*
 * Renders one basket line item as a grid tile in a collection view. Initialise does the layout and
 * title setup once per cell instance, then on every call refreshes the quantity badge, the
 * availability styling and the thumbnail. Thumbnails are fetched through SDWebImage, and an
 * activity spinner stays visible until the completion handler hides it on the main thread.
 * UpdatedImage is a second image path that reacts only when the given URI matches the cell's
 * stored image path, then shows the loaded image, greyed out for unavailable items, or a bundled
 * placeholder.
 */
using System;

using MonoTouch.Foundation;
using MonoTouch.UIKit;
using SDWebImage;
using Grocery.Common;
using CCube.Grocery.Entity.Tactical;
using MonoTouch.Dialog.Utilities;
using Galtatia.iOS.UI;
using System.Drawing;
using Galtatia.iOS.Utils;

namespace Grocery.iOS
{
	[Register("BasketGridViewCell")]
	public class BasketGridViewCell : UICollectionViewCell
	{
		/// <summary>
		/// Create returns the first top-level object of this nib, and Key is the reuse identifier
		/// for the cell.
		/// </summary>
		public static readonly UINib Nib = UINib.FromName ("BasketGridViewCell", NSBundle.MainBundle);
		public static readonly NSString Key = new NSString ("BasketGridViewCell");
		/// <summary>
		/// If LargeImagePath contains this substring anywhere, Initialise skips the download and
		/// shows the bundled unavailable image.
		/// </summary>
		private const string NoImage = "noimage";
		private UIImage productImage;
		private string itemImagePath;
		private GaltatiaActivityView groceryActivity;
		/// <summary>
		/// The cell is re-initialised each time it is reused, so this flag keeps the frame, corner
		/// and title setup to the first Initialise call.
		/// </summary>
		private bool isInitialized = false;
		private UIImageView backgroundImageView = new UIImageView ();
		/// <summary>
		/// The panels are stretched with 2-point caps on every side, so only their interior grows
		/// with the cell; white is used for available items and grey for unavailable ones.
		/// </summary>
		private UIImage panelWhiteStretchableImage = UIImage.FromBundle("Images/Basket/panel_white_stretchable.png").CreateResizableImage(new UIEdgeInsets(2,2,2,2));
		private UIImage panelGrayStretchableImage = UIImage.FromBundle("Images/Basket/panel_grey_stretchable.png").CreateResizableImage(new UIEdgeInsets(2,2,2,2));
		private UIImage basketGridCircleImage = UIImage.FromBundle("Images/Basket/basket_grid_circle.png");
		private UIImage basketGridCircleGreyImage = UIImage.FromBundle("Images/Basket/basket_grid_circle_grey.png");
		private bool itemAvailable = false;

		[Outlet]
		UIView holderView { get; set; }

		[Outlet]
		UIImageView quantityImageView { get; set; }

		[Outlet]
		UILabel quantityLabel { get; set; }

		[Outlet]
		UIImageView thumbnailImageView { get; set; }

		[Outlet]
		UIButton unavaiableText { get; set; }

		public BasketGridViewCell (IntPtr handle) : base (handle)
		{
		}
		public static BasketGridViewCell Create()
		{
			return (BasketGridViewCell)Nib.Instantiate( null, null )[0];
		}

		public void Initialise(BasketLineItemEntity item)
		{
			// Kept in a field because UpdatedImage runs later and needs it to choose grey or white
			// styling.
			itemAvailable = item.IsAvailable;
			if (!isInitialized)
			{
				isInitialized = true;
				BackgroundView = backgroundImageView;

				holderView.Layer.CornerRadius = 1.5f;

				//Create thumbnail for product details iOS 7 workaround
				RectangleF tnFrame = thumbnailImageView.Frame;
				// These fixed values override the nib frames: the thumbnail is 98 wide, the holder
				// is 99 by 99, and the badge origin is moved to 65,65.
				RectangleF holderFrame = holderView.Frame;
				RectangleF quantityFrame = quantityImageView.Frame ;
				tnFrame.Width = 98;
				holderFrame.Width = 99;
				holderFrame.Height = 99;
				quantityFrame.X = 65;
				quantityFrame.Y = 65;
				quantityImageView.Frame = quantityFrame;
				thumbnailImageView.Frame = tnFrame;
				holderView.Frame = holderFrame;

				// This must come after the badge frame changes, so the label is centred on the
				// badge's new position.
				quantityLabel.Center = quantityImageView.Center;
				unavaiableText.Center = backgroundImageView.Center;

				unavaiableText.SetTitleColor (UIColorExtensions.GaltatiaRed(), UIControlState.Normal);
				unavaiableText.SetTitle ("Unavailable", UIControlState.Normal);
				unavaiableText.Font = UIFontExtensions.HelveticaNeueMediumFont (13f);
			}

			// The spinner is created lazily with a 20x20 frame at 40,40 in the content view and
			// starts hidden and stopped; later calls reuse it.
			if (groceryActivity == null) 
			{
				groceryActivity = new GaltatiaActivityView(GaltatiaActivityView.GaltatiaActivitySize.small);
				groceryActivity.Frame = new RectangleF(40f, 40f, 20f, 20f);
				ContentView.AddSubview (groceryActivity);
				groceryActivity.Alpha = 0f;
				groceryActivity.StopAnimating ();
			}

			quantityLabel.TextColor = UIColorExtensions.TextWhiteColor ();
			quantityLabel.Font = UIFontExtensions.HelveticaNeueMediumFont (16f);

			// The shown number is the basket quantity plus the pending update amount. For example,
			// 2 in the basket plus 1 pending shows 3, and any total of 1 or less hides both the
			// badge and the label.
			int currentQuantity = GroceryIOC.Resolve<IBasketController> ().BasketQuantityForProductWithId (item.ProductId);
			currentQuantity += GroceryIOC.Resolve<IBasketController> ().BasketItemUpdateQuantityWithId (item.ProductId);
			bool hideQuantity = (currentQuantity <= 1);
			quantityImageView.Hidden = hideQuantity;
			quantityLabel.Hidden = hideQuantity;
			quantityLabel.Text = currentQuantity.ToString ();

			if (itemAvailable)
			{
				unavaiableText.Hidden = true;
				quantityImageView.Image = basketGridCircleImage;
				backgroundImageView.Image = panelWhiteStretchableImage;
			}
			else
			{
				unavaiableText.Hidden = false;
				quantityImageView.Image = basketGridCircleGreyImage;
				backgroundImageView.Image = panelGrayStretchableImage;
			}

			// The spinner is shown only while a real image URL is being fetched; the completion
			// handler hides it again.
			if (!string.IsNullOrEmpty(item.LargeImagePath) && !item.LargeImagePath.Contains(NoImage) )
			{
				groceryActivity.Alpha = 1f;
				groceryActivity.StartAnimating ();
				 
				thumbnailImageView.SetImage (new NSUrl(item.LargeImagePath), HandleSDWebImageCompletionHandler);
			}
			else
			{
				thumbnailImageView.Image = UIImage.FromBundle("Images/Basket/image_unavailable_grid.png");
				groceryActivity.Alpha = 0f;
			}
			AddAccessibilityIDs();
		}

		/// <summary>
		/// SDWebImage calls this whether the load succeeded or failed, and it only hides the
		/// spinner; InvokeOnMainThread keeps that UI change on the main thread whatever thread the
		/// callback uses.
		/// </summary>
		private void HandleSDWebImageCompletionHandler (UIImage image, NSError error, SDImageCacheType cacheType, NSUrl imageUrl)
		{
			if (groceryActivity != null)
			{
				InvokeOnMainThread(
					() =>
					{
						groceryActivity.Alpha = 0f;
						groceryActivity.StopAnimating();
					});
			}
		}

		private void AddAccessibilityIDs()
		{	
			thumbnailImageView.SetAccessibilityId("pro_img");
		}

		public void UpdatedImage(Uri uri)
		{
			// The host prefix is stripped so the stored path can be compared with the URI's
			// AbsolutePath; a cell whose path does not match ignores the update.
			string imageUrlPath = itemImagePath.Replace("http://images.shop.example", string.Empty);
			if (imageUrlPath == uri.AbsolutePath)
			{
				groceryActivity.StopAnimating();
				groceryActivity.Alpha = 0f;

				// Handle errors from iOS
				try
				{
					// An exception from the loader is treated like a missing image, so the bundled
					// placeholder is shown instead.
					productImage = ImageLoader.DefaultRequestImage(uri, null);
				}
				catch(Exception)
				{
					productImage = null;
				}
				if (productImage == null)
				{
					thumbnailImageView.Image = UIImage.FromBundle ("Images/PLP/image_unvailable_thumbnail_small.png");
				}
				else
				{
					// Unavailable items get a greyscale image at 0.3 alpha on the grey panel. The
					// available branch resets alpha to 1 because a reused cell may still carry
					// 0.3.
					if (!itemAvailable)
					{
						thumbnailImageView.Alpha = 0.3f;
						thumbnailImageView.Image = productImage.ConvertGreyscale();
						backgroundImageView.Image = panelGrayStretchableImage;
					}
					else
					{
						thumbnailImageView.Alpha = 1f;
						thumbnailImageView.Image = productImage;
						backgroundImageView.Image = panelWhiteStretchableImage;
					}
				}
			}
		}
	}
}
