/*
 * A table cell for one buy-list menu entry, loaded from its nib. InitialiseCell applies one-time
 * colours, fonts and background images, and UpdateCell sets the per-row title and icon.
 */
using System;
using System.Drawing;

using MonoTouch.Foundation;
using MonoTouch.UIKit;

using CCube.IOS.Core.Extensions;
using Galtatia.iOS.UI;

namespace Grocery.iOS
{
	[Register("BuyListiPadCell")]
	public class BuyListiPadCell : UITableViewCell
	{

		private const string SelectedCellBackgroundImagePath = "Images/Backgrounds/background_selectable_lblue_tapstate_120px.png";

		private const string DefaultCellBackgroundImagePath = "Images/Backgrounds/background_selectable_white_120px.png";

		/// <summary>
		/// The table source returns this height for every row.
		/// </summary>
		public static int CellHeight = 60;

		public static readonly UINib Nib = UINib.FromName ("BuyListiPadCell", NSBundle.MainBundle);

		public static readonly NSString Key = new NSString ("BuyListiPadCell");

		[Outlet]
		UIImageView backgroundImageView { get; set; }

		[Outlet]
		UIImageView iconImageView { get; set; }

		[Outlet]
		UILabel titleLabel { get; set; }

		public BuyListiPadCell (IntPtr handle) : base (handle)
		{
		}

		public static BuyListiPadCell Create()
		{
			return (BuyListiPadCell)Nib.Instantiate(null, null)[0];
		}

		#region Public methods

		/// <summary>
		/// Initialises the cell with some default constraints
		/// </summary>
		public void InitialiseCell()
		{
			BackgroundColor = UIColorExtensions.GaltatiaGreyBackground();

			titleLabel.TextColor = UIColorExtensions.GaltatiaTextBlue();
			titleLabel.Font = UIFontExtensions.HelveticaNeueMediumFont( 17f );
			// When the cell is selected the title turns red, and UIKit shows
			// SelectedBackgroundView in place of BackgroundView.
			titleLabel.HighlightedTextColor = UIColorExtensions.GaltatiaRed();

			SelectionStyle = UITableViewCellSelectionStyle.Blue;

			// Both backgrounds use a 2-point bottom cap, so the bottom 2 points of the image keep
			// their size while the rest stretches to the cell.
			this.BackgroundView = new UIImageView(UIImage.FromBundle(DefaultCellBackgroundImagePath).CreateResizableImage(new UIEdgeInsets(0, 0, 2, 0)));
			this.SelectedBackgroundView = new UIImageView(UIImage.FromBundle(SelectedCellBackgroundImagePath).CreateResizableImage(new UIEdgeInsets(0, 0, 2, 0)));
		}

		public void UpdateCell(string title, string iconImageName)
		{
			titleLabel.Text = title;
			iconImageView.Image = UIImage.FromBundle(iconImageName);
		}

		#endregion
	}
}
