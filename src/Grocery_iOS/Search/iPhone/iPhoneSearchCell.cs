/*
 * A search-list table cell showing a 30×30 image beside a one-line caption, over bundled
 * background images, with gray selection and a thin grey line along the bottom. UpdateCell sets
 * the content, and LayoutSubviews places the image and label at fixed offsets.
 */
using System.Drawing;
using MonoTouch.UIKit;
using MonoTouch.Foundation;
using Galtatia.iOS.UI;

namespace Grocery.iOS
{
	public class iPhoneSearchCell : UITableViewCell
	{
		private readonly UILabel headingLabel;

		private readonly UIImageView imageView;

		public iPhoneSearchCell (NSString cellId) : base (UITableViewCellStyle.Default, cellId)
		{
			SelectionStyle = UITableViewCellSelectionStyle.Gray;
			ContentView.BackgroundColor = UIColor.White;
			imageView = new UIImageView ();
			headingLabel = new UILabel {
				BackgroundColor = UIColor.Clear,
				Font = UIFontExtensions.HelveticaNeueRegularFont (16),
				TextColor = UIColorExtensions.GaltatiaTextBlue (),
				HighlightedTextColor = UIColorExtensions.GaltatiaMenuSelectedColour ()
			};
			BackgroundView = new UIImageView (UIImage.FromBundle ("Images/Search/nav_panel_default.png"));
			SelectedBackgroundView = new UIImageView (UIImage.FromBundle ("Images/ShopNavigation/shop_nav_panel_onstate.png"));

			// Sized from the content view at construction and never moved in LayoutSubviews; it is
			// 60 points wider than those bounds.
			var hiddenCellBottomLine = new UIView (new RectangleF (0, ContentView.Frame.Size.Height - 1, ContentView.Bounds.Width + 60, 1));
			hiddenCellBottomLine.BackgroundColor = UIColorExtensions.GaltatiaDisabledGrey ();

			ContentView.Add (headingLabel);
			ContentView.Add (imageView);
			ContentView.Add (hiddenCellBottomLine);
		}

		/// <summary>
		/// Replaces both the image and the caption, so a reused cell shows nothing from its
		/// previous row.
		/// </summary>
		public void UpdateCell (UIImage image, string caption)
		{
			imageView.Image = image;
			headingLabel.Text = caption;
		}

		public override void LayoutSubviews ()
		{
			base.LayoutSubviews ();

			imageView.Frame = new RectangleF (5, 7, 30, 30);
			// The label starts at x 40, after the image's 5 + 30 plus a 5 gap; a 320-wide content
			// view gives a 257 width, ending at 297.
			headingLabel.Frame = new RectangleF (40, 9, ContentView.Bounds.Width - 63, 25);
		}
	}
}
