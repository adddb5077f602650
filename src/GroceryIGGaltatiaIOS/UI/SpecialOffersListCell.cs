/*
 * Table cell for one special offer menu row, loaded from the SpecialOffersListCell nib with its
 * title label and icon. InitialiseCell sets the fixed look once: colours, font and resizable
 * background images for the normal and selected states. UpdateCell sets the title and icon for
 * each row as the cell is reused.
 */
using System;
using System.Drawing;

using MonoTouch.Foundation;
using MonoTouch.UIKit;
using Galtatia.iOS.UI;
using CCube.Core.Common;
using CCube.IOS.Core.Extensions;
using SDWebImage;

using Grocery.Common;
using Galtatia.iOS.Utils;

namespace Grocery.iOS
{
    public partial class SpecialOffersListCell : UITableViewCell
    {
        /// <summary>
        /// Fixed row height returned by SpecialOffersMenuTableViewSource.GetHeightForRow.
        /// </summary>
        public static int CellHeight = 60;
        public static readonly UINib Nib = UINib.FromName("SpecialOffersListCell", NSBundle.MainBundle);
        public static readonly NSString Key = new NSString("SpecialOffersListCell");

        const string selectedCellBackgroundImagePath = "Galtatia.UI/General/subnav_background.png";
        const string defaultCellBackgroundImagePath = "Images/Backgrounds/background_selectable_white_120px.png";


        public SpecialOffersListCell(IntPtr handle) : base(handle)
        {

        }

        public static SpecialOffersListCell Create()
        {
            // Takes the first top-level object in the nib, which must be this cell.
            return (SpecialOffersListCell)Nib.Instantiate(null, null)[0];
        }

        public void InitialiseCell()
        {
            BackgroundColor = UIColorExtensions.GaltatiaGreyBackground();

            titleLabel.TextColor = UIColorExtensions.GaltatiaTextBlue();
            titleLabel.Font = UIFontExtensions.HelveticaNeueMediumFont(17);
            titleLabel.HighlightedTextColor = UIColorExtensions.GaltatiaMenuSelectedColour();

            SelectionStyle = UITableViewCellSelectionStyle.Blue;

            // A bottom cap inset of 2 keeps the bottom 2 points of each image from stretching as
            // it is resized to the cell.
            BackgroundView = new UIImageView(UIImage.FromBundle(defaultCellBackgroundImagePath).CreateResizableImage(new UIEdgeInsets(0, 0, 2, 0)));
            SelectedBackgroundView = new UIImageView(UIImage.FromBundle(selectedCellBackgroundImagePath).CreateResizableImage(new UIEdgeInsets(0, 0, 2, 0)));
        }

        public void UpdateCell(string title, string iconImageName)
        {
            titleLabel.Text = title;
            iconImageView.Image = UIImage.FromBundle(iconImageName);
        }
    }
}
