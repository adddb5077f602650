/*
 * Table cell that shows a surcharge message next to an information icon and a right arrow, loaded
 * from its nib. A caller gets an instance from Create, calls Initialize to style it, set its
 * background and attach the button's tap handler, then sets the text through
 * UpdateSurchargeMessage.
 */
using System;

using MonoTouch.Foundation;
using MonoTouch.UIKit;
using Galtatia.iOS.UI;

namespace Grocery.iOS
{
    public partial class SurchargeViewCell : UITableViewCell
    {
        public static readonly UINib Nib = UINib.FromName("SurchargeViewCell", NSBundle.MainBundle);
        public static readonly NSString Key = new NSString("SurchargeViewCell");
        const string SlingShotInformationIconPath = "Images/Basket/icon_slingshot_information.png";
        const string RightArrowIconPath = "Images/Basket/arrow_right.png";
        public SurchargeViewCell(IntPtr handle): base(handle) 
        {
        }
        
        public static SurchargeViewCell Create()
        {
            // Instantiate returns the nib's top-level objects, and the cell must be the first of
            // them.
            return (SurchargeViewCell)Nib.Instantiate(null, null)[0];
        }

        public void Initialize(UIColor backgroundColor, EventHandler handler)
        {
            surchargeMessage.Font = UIFontExtensions.HelveticaNeueMediumFont(11); 
            surchargeMessage.TextColor = UIColorExtensions.GaltatiaBlue();

            iconSlingShotImage.Image = UIImage.FromBundle(SlingShotInformationIconPath);
            rightArrow.Image = UIImage.FromBundle(RightArrowIconPath);

            this.BackgroundColor = backgroundColor;

            // Each call adds the handler again, so calling Initialize twice on one cell makes one
            // tap raise the handler twice.
            surchargeInfoButton.TouchUpInside += handler;

            AddAccessibilityIDs();
        }

        public void UpdateSurchargeMessage(string message)
        {
            surchargeMessage.Text = message;
        }

        private void AddAccessibilityIDs()
        {
            surchargeInfoButton.SetAccessibilityId("sling_shot_lay");
        }
    }
}
