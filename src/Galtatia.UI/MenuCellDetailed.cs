/*
 * A table cell showing a title, a smaller detail line and an icon from outlets in the designer
 * partial. InitCell sets colours and fonts. UpdateCell fills in text and image each time the cell
 * is shown.
 */
using System;

using MonoTouch.Foundation;
using MonoTouch.UIKit;

namespace Galtatia.iOS.UI
{
	public partial class MenuCellDetailed : UITableViewCell
	{
		public static int CellHeight = 44;

		public MenuCellDetailed () : base ()
		{
		}

		public MenuCellDetailed (IntPtr handle) : base (handle)
		{
		}

		public void InitCell()
		{
            titleLabel.TextColor = UIColorExtensions.GaltatiaTextBlue();
            titleLabel.Font = UIFontExtensions.HelveticaNeueRegularFont(16);
            detailLabel.TextColor = UIColorExtensions.GaltatiaTextBlue();
            detailLabel.Font = UIFontExtensions.HelveticaNeueRegularFont(12);
		}

		public void UpdateCell(string title, string detail, string iconImage)
		{
			titleLabel.Text=title;
			detailLabel.Text=detail;
			// The icon name is looked up in the app bundle as given.
			iconImageView.Image = UIImage.FromBundle (iconImage);
		}
	}
}
