/*
 * Shows a dashboard panel for special offers with a "view all" button that hands off to the
 * dashboard delegate. The delegate is supplied at construction and is called each time the button
 * is tapped. ViewDidLoad sets the stretchable background, the icon and the red title. It then
 * styles the button and measures its title text to push the arrow image past the title on the
 * right.
 */
using System;
using System.Drawing;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using Grocery.Resources;
using Galtatia.iOS.Utils;
using Galtatia.iOS.UI;

namespace Grocery.iOS
{
    [Register ("CALNOTORDashboardPromotionsViewController")]
    public class CALNOTORDashboardPromotionsViewController : UIViewController
    {
        private const string PanelWhitestretchableImage = "Images/Dashboard/panel_white_stretchable.png";
        private const string accessoryImage = "Images/Dashboard/red_arrow.png";
        /// <summary>
        /// Stored without a null check and called by HandleViewAllPressed, so it must be set for
        /// the button to work.
        /// </summary>
        private IDashboardiPhoneDelegate dashboardDelegate;
				
        public CALNOTORDashboardPromotionsViewController(IDashboardiPhoneDelegate dashboardDelegate) : base ("CALNOTORDashboardPromotionsViewController", null)
        {
            this.dashboardDelegate = dashboardDelegate;
        }

        [Outlet]
        MonoTouch.UIKit.UIImageView backgroundImageView { get; set; }

        [Outlet]
        MonoTouch.UIKit.UIImageView iconImageView { get; set; }

        [Outlet]
        MonoTouch.UIKit.UILabel titleLabel { get; set; }

        [Outlet]
        MonoTouch.UIKit.UIButton viewAllButton { get; set; }

        /// <summary>
        /// Only defers to the base class; no cached resources are released here.
        /// </summary>
        public override void DidReceiveMemoryWarning ()
        {
            base.DidReceiveMemoryWarning ();
        }
		
		public override void ViewDidLoad()
        {
            base.ViewDidLoad ();
			this.View.BackgroundColor = UIColor.Clear;
            // Caps of 3, 3, 4 and 4 points keep the panel edges fixed while the centre stretches.
            this.backgroundImageView.Image = UIImage.FromBundle(PanelWhitestretchableImage).CreateResizableImage(new UIEdgeInsets(3,3,4,4));
            this.iconImageView.Image = UIImage.FromBundle("Images/Icons/icon_offers.png");
            this.titleLabel.Text = GroceryResources.Avocado_Special_offers;
            this.titleLabel.Font = UIFontExtensions.GaltatiaBoldFont(18);
            this.titleLabel.TextColor = UIColorExtensions.GaltatiaRed();
            this.viewAllButton.SetTitle(GroceryResources.DASHBOARD_VIEW_ALL, UIControlState.Normal);
            this.viewAllButton.Font = UIFontExtensions.HelveticaNeueMediumFont(14);
            this.viewAllButton.SetTitleColor(UIColorExtensions.GaltatiaRed(), UIControlState.Normal);
			this.viewAllButton.HorizontalAlignment = UIControlContentHorizontalAlignment.Right;
            this.viewAllButton.SetImage(UIImage.FromBundle(accessoryImage), UIControlState.Normal);
			//In order to show the image, either set the title edge insets to provide the required space or move the text leftwards
			this.viewAllButton.TitleEdgeInsets = new UIEdgeInsets(0,0,0,24);
            // This handler is added once per view load.
            this.viewAllButton.TouchUpInside += HandleViewAllPressed;
			// The string measured is the same resource used as the button title, and it uses the
			// button's font, so the width matches the drawn title.
			var view = new NSString(GroceryResources.DASHBOARD_VIEW_ALL);
			UIStringAttributes attributes = new UIStringAttributes()
			{
				Font = viewAllButton.Font
			};
			// The right image inset is the negative of the rounded-up title width minus 10. For
			// example, a 60.3 point title gives ceil(50.3) = 51 and an inset of -51.
			var size = view.GetSizeUsingAttributes(attributes);
			//Move image to the left and above RHS by the size of the title
			this.viewAllButton.ImageEdgeInsets = new UIEdgeInsets(0,0,0, -(float)Math.Ceiling(size.Width - 10));
        }

        /// <summary>
        /// Forwards the tap to the delegate, which decides how all special offers are shown.
        /// </summary>
        private void HandleViewAllPressed(object sender, EventArgs e)
        {
            this.dashboardDelegate.ShowAllSpecialOffers();
        }

        void ReleaseDesignerOutlets()
        {
            if (backgroundImageView != null)
            {
                backgroundImageView.Dispose();
                backgroundImageView = null;
            }

            if (iconImageView != null)
            {
                iconImageView.Dispose();
                iconImageView = null;
            }

            if (titleLabel != null)
            {
                titleLabel.Dispose();
                titleLabel = null;
            }

            if (viewAllButton != null)
            {
                viewAllButton.Dispose();
                viewAllButton = null;
            }
        }
    }
}
