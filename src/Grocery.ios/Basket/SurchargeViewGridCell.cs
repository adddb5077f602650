/*
 * Collection-view version of the surcharge cell. Create loads it from its nib, Initialize styles
 * it and attaches the tap handler, and UpdateSurchargeMessage sets its text; Initialize can be
 * called again on a reused cell without stacking handlers.
 */
using System;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using Galtatia.iOS.UI;

namespace Grocery.iOS
{
    public partial class SurchargeViewGridCell : UICollectionViewCell
    {
        public static readonly UINib Nib = UINib.FromName("SurchargeViewGridCell", NSBundle.MainBundle);
        public static readonly NSString Key = new NSString("SurchargeViewGridCell");
        /// <summary>
        /// Records that the tap handler is attached, so repeated Initialize calls on a recycled
        /// cell add it only once.
        /// </summary>
        private bool isEventRegistered = false;

        public SurchargeViewGridCell(IntPtr handle)
            : base(handle)
        {
        }

        public static SurchargeViewGridCell Create()
        {
            return (SurchargeViewGridCell)Nib.Instantiate(null, null)[0];
        }

        public void Initialize(UIColor backgroundColor, EventHandler handler)
        {
            surchargeMessage.Font = UIFontExtensions.HelveticaNeueMediumFont(11);
            surchargeMessage.TextColor = UIColorExtensions.GaltatiaBlue();

            iconSlingShotImage.Image = UIImage.FromBundle("Images/Basket/icon_slingshot_information.png");
            rightArrow.Image = UIImage.FromBundle("Images/Basket/arrow_right.png");

            // Only the first handler passed is ever attached; later calls that pass a different
            // handler leave the button wired to the first one.
            if (!isEventRegistered)
            {                
                surchargeInfoButton.TouchUpInside += handler;
                isEventRegistered = true;
            }

            this.BackgroundColor = backgroundColor;
            AddAccessibilityIDs();
        }

        private void AddAccessibilityIDs()
        {
            surchargeInfoButton.SetAccessibilityId("sling_shot_lay");
        }

        public void UpdateSurchargeMessage(string message)
        {
            surchargeMessage.Text = message;
        }
    }
}
