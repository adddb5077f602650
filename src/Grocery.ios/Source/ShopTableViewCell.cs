/*
 * Draws a shop navigation row with blue text on a panel background and an optional chevron. Create
 * loads it from its nib, Initialise sets the chevron image, and UpdateCell sets the text, the
 * chevron's visibility and the label width that goes with it.
 */
using System;
using System.Drawing;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using Galtatia.iOS.UI;
using Galtatia.iOS.Utils;

namespace Grocery.iOS
{
    public partial class ShopTableViewCell : UITableViewCell
    {
        public static readonly UINib Nib = UINib.FromName("ShopTableViewCell", NSBundle.MainBundle);
        public static readonly NSString Key = new NSString("ShopTableViewCell");
        /// <summary>
        /// Each cell owns one background view, which UpdateCell assigns as BackgroundView on every
        /// call.
        /// </summary>
        UIImageView normalNavBackground = new UIImageView(UIImage.FromFile("Images/ShopNavigation/shop_nav_panel_default.png"));

        public ShopTableViewCell(IntPtr handle) : base (handle)
        {
        }

        /// <summary>
        /// Create this instance.
        /// </summary>
        public static ShopTableViewCell Create()
        {
            return (ShopTableViewCell)Nib.Instantiate(null, null)[0];
        }

        public void Initialise()
        {
            this.chevronImage.Image =  UIImage.FromBundle(@"Images/Dashboard/blue_arrow.png");
        }

        public void UpdateCell(string text, bool superDepartment, bool showChevron)
        {
            // The label always starts at x 25. With the chevron shown it is narrowed to leave
            // room: 230 instead of 260 on iPad, and 250 instead of 270 otherwise.
            if(showChevron)
            {
                this.chevronImage.Hidden = false;
                if(iOSUtils.IsiPad) this.textLabel.Frame = new RectangleF(25,10,230,25); else this.textLabel.Frame = new RectangleF(25,10,250,25);
            }
            else
            {
                this.chevronImage.Hidden = true;
                if(iOSUtils.IsiPad) this.textLabel.Frame = new RectangleF(25,10,260,25); else this.textLabel.Frame = new RectangleF(25,10,270,25);
            }

            
            
            this.textLabel.SetAccessibilityId("grid_item");
            this.textLabel.Text = text;

            // Colours and font are reapplied on every update rather than once in Initialise.
            this.BackgroundView = normalNavBackground;
            this.textLabel.TextColor =UIColorExtensions.GaltatiaTextBlue();
            this.textLabel.HighlightedTextColor = UIColorExtensions.GaltatiaMenuSelectedColour();
            this.textLabel.Font  = UIFontExtensions.HelveticaNeueFont(16);
            
        }
    }
}
