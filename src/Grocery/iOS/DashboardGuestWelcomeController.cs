/*
 * Builds the guest dashboard's welcome panel from a nib, styling its outlets in code and adding
 * three buttons and two hairline divider layers. ViewDidLoad runs SetupControls once the outlets
 * are connected. Each button's tap handler passes a fixed DashboardAction to the
 * IDashboardDelegate given at construction, so the controller only lays out views and reports
 * taps. Dispose releases the nib outlets when disposing is true.
 */
using System;

using MonoTouch.Dialog;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using MonoTouch.CoreAnimation;

using Galtatia.iOS.UI;
using Grocery.Resources;

namespace Grocery.iOS
{
    [Register ("DashboardGuestWelcomeController")]
    public class DashboardGuestWelcomeController : UIViewController
    {
        IDashboardDelegate dashBoardDelegate;

        /// <summary>
        /// A null bundle makes the base class load the nib of this name from the main bundle. The
        /// delegate is stored unchecked and is called on every tap.
        /// </summary>
        public DashboardGuestWelcomeController (IDashboardDelegate dashBoardDelegate) : base ("DashboardGuestWelcomeController", null) 
        {
            this.dashBoardDelegate = dashBoardDelegate;
        }

        #region Outlets

        [Outlet]
        UILabel alreadyCustomerLabel { get; set; }

        [Outlet]
        UIImageView backgroundImageView { get; set; }

        [Outlet]
        UILabel newToGaltatiaLabel { get; set; }

        [Outlet]
        UIView shadowHolderView { get; set; }

        [Outlet]
        UILabel welcomeMessage { get; set; }

        #endregion

        #region View lifecycle

        public override void ViewDidLoad ()
        {
            base.ViewDidLoad ();
            // SetupControls reads outlets such as welcomeMessage and backgroundImageView, so it
            // must run after base.ViewDidLoad has the nib's views in place.
            SetupControls();
        }

        protected override void Dispose (bool disposing)
        {
            // Outlets are released only on explicit disposal, not on the finalizer path where
            // disposing is false.
            if(disposing)
                ReleaseDesignerOutlets();

            base.Dispose(disposing);
        }

        #endregion

        #region Private methods
        private void SetupControls()
        {
            View.BackgroundColor = UIColor.White;

            var paragraphStyle = new NSMutableParagraphStyle ();
            // A maximum line height of 59 sits just under the 60-point font below, so wrapped
            // lines of the welcome message are packed tightly.
            paragraphStyle.MaximumLineHeight = 59.0f;

            // Arguments in order are the font, the text colour, no background or stroke colour,
            // the paragraph style above, default ligatures, kerning of -2.4 to tighten letters, no
            // underline, no shadow, stroke width 0 and no strikethrough.
            var str = new NSMutableAttributedString (GroceryResources.WelcomeMessage, UIFontExtensions.GaltatiaBoldFont (60), 
                UIColorExtensions.GaltatiaLightGreen (), null,
                null, paragraphStyle, NSLigatureType.Default, -2.4f, NSUnderlineStyle.None, null, 0,
                NSUnderlineStyle.None); 
                
            welcomeMessage.AttributedText = str;

            // Both buttons on the y 253 row share this 146 by 30 size. Sign-in at x 12 ends at
            // 158, and register starts at x 163, leaving a 5-point gap.
            var buttonSize = new System.Drawing.SizeF (146, 30);
            
            var signInButton = GaltatiaButtonExtensions.GaltatiaBlueBoldButton (GroceryResources.DASHBOARD_SIGN_IN, buttonSize);
            signInButton.SetAccessibilityId ("signin_btn");
            signInButton.TitleLabel.Font = UIFontExtensions.HelveticaNeueMediumFont(14);
            // Only the origin is chosen here; the width and height are kept from the frame the
            // factory returned.
            signInButton.Frame = new System.Drawing.RectangleF (12, 253, signInButton.Frame.Width, signInButton.Frame.Height);

            this.View.AddSubview (signInButton);
            signInButton.TouchUpInside += DoSignIn;

            var registerButton = GaltatiaButtonExtensions.GaltatiaGreyBoldButton (GroceryResources.DASHBOARD_SIGN_REGISTER, buttonSize);
            registerButton.SetAccessibilityId ("register_btn");
            registerButton.TitleLabel.Font = UIFontExtensions.HelveticaNeueMediumFont(14);
            registerButton.Frame = new System.Drawing.RectangleF (163, 253, registerButton.Frame.Width, registerButton.Frame.Height);
            registerButton.TouchUpInside += DoRegister;
            this.View.AddSubview (registerButton);

            alreadyCustomerLabel.Text = GroceryResources.AlreadyACustomerMessage;
            alreadyCustomerLabel.Font = UIFontExtensions.HelveticaNeueMediumFont(14);
            alreadyCustomerLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();

            newToGaltatiaLabel.Text = GroceryResources.NewToGaltatiaMessage;
            newToGaltatiaLabel.Font = UIFontExtensions.HelveticaNeueMediumFont(14);
            newToGaltatiaLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();

            var topCalayer = new CALayer ();
            // A 0.5-point full-width line at y equal to the background image's height, so it
            // divides the image from the content below.
            topCalayer.Frame = new System.Drawing.RectangleF (0, backgroundImageView.Frame.Height, View.Frame.Width, 0.5f);
			topCalayer.BackgroundColor = DashboardUIColorExtensions.DashboardCellBorderColor ().CGColor;
            View.Layer.AddSublayer(topCalayer);


            // At 296 wide from x 12 this button ends at 308, within a point of the register
            // button's right edge at 309.
            var shopNowButtonSize = new System.Drawing.SizeF (296, 30);
            
            var shopNowButton = GaltatiaButtonExtensions.GaltatiaBlueBoldButton (GroceryResources.DASHBOARD_SHOP_ALL_GROCERIES, shopNowButtonSize);
            shopNowButton.SetAccessibilityId ("anonymous_shop_btn");

            shopNowButton.Frame = new System.Drawing.RectangleF (12, 313, shopNowButton.Frame.Width, shopNowButton.Frame.Height);
            
            this.View.AddSubview (shopNowButton);
            shopNowButton.TouchUpInside += ShopNow;

            var bottomCalayer = new CALayer ();
            // Uses the view's height as it is when ViewDidLoad runs; later size changes do not
            // move this layer.
            bottomCalayer.Frame = new System.Drawing.RectangleF (0, View.Frame.Height, View.Frame.Width, 0.5f);
			bottomCalayer.BackgroundColor = DashboardUIColorExtensions.DashboardCellBorderColor ().CGColor;
            View.Layer.AddSublayer(bottomCalayer);

        }

        /// <summary>
        /// Each handler ignores its arguments and forwards one DashboardAction, leaving any
        /// response to the delegate.
        /// </summary>
        private void ShopNow(object sender, EventArgs e)
        {
            dashBoardDelegate.ExectuteDashboardAction (DashboardAction.ShopNow);
        }

        private void DoSignIn(object sender, EventArgs e)
        {
            dashBoardDelegate.ExectuteDashboardAction (DashboardAction.Signin);
        }

        private void DoRegister(object sender, EventArgs e)
        {
            dashBoardDelegate.ExectuteDashboardAction (DashboardAction.Register);
        }

        /// <summary>
        /// Disposes and nulls each outlet that is still set, so a repeated call skips ones already
        /// released.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (alreadyCustomerLabel != null) {
                alreadyCustomerLabel.Dispose ();
                alreadyCustomerLabel = null;
            }

            if (backgroundImageView != null) {
                backgroundImageView.Dispose ();
                backgroundImageView = null;
            }

            if (newToGaltatiaLabel != null) {
                newToGaltatiaLabel.Dispose ();
                newToGaltatiaLabel = null;
            }

            if (shadowHolderView != null) {
                shadowHolderView.Dispose ();
                shadowHolderView = null;
            }

            if (welcomeMessage != null) {
                welcomeMessage.Dispose ();
                welcomeMessage = null;
            }
        }

        #endregion
    }
}
