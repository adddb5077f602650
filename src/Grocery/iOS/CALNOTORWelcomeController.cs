/*
 * Builds the welcome screen in code on top of its designer outlets. It adds a background image
 * chosen for the current language, sign-in and register buttons side by side, two labels, a
 * divider, a full-width shop button and a bottom line. Each button only hands a DashboardAction to
 * the IDashboardDelegate given at construction, which decides what happens next. Dispose releases
 * the designer outlets when called with disposing true.
 */
using System;
using System.Drawing;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using MonoTouch.CoreAnimation;
using Grocery.Common;
using Grocery.Resources;
using Galtatia.iOS.UI;


namespace Grocery.iOS
{
	[Register ("CALNOTORWelcomeController")]
	public partial class CALNOTORWelcomeController : UIViewController
	{
		IDashboardDelegate dashBoardDelegate;
        private const string BackgroundImage = "Images/Dashboard/hometest.png";

		public CALNOTORWelcomeController (IDashboardDelegate dashBoardDelegate) : base ("CALNOTORWelcomeController", null)
		{
			this.dashBoardDelegate = dashBoardDelegate;
		}

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();
			this.SetupControls ();
		}

		protected override void Dispose (bool disposing)
		{
			if (disposing)
			{
					// Outlets are released only when disposing is true, following the .NET dispose
					// pattern, which avoids touching other managed objects from a finalizer.
					this.ReleaseDesignerOutlets ();
			}
			base.Dispose (disposing);
		}

		private void SetupControls ()
		{
			// ImageLocaleHelper adds a per-language folder to the path for any language other than
			// en-GB.
			this.backgroundImageView.Image = UIImage.FromBundle (ImageLocaleHelper.FilenameForLocale(BackgroundImage));
			this.View.BackgroundColor = UIColor.White;

			// The two 146 point buttons at x 12 and x 163 span 12 to 158 and 163 to 309, leaving a
			// 5 point gap; both sit at y 253 and end at y 283.
			var buttonSize = new SizeF (146, 30);

			UIButton signInButton = GaltatiaButtonExtensions.GaltatiaBlueBoldButton (GroceryResources.DASHBOARD_SIGN_IN, buttonSize);
            signInButton.SetAccessibilityId("signin_btn");
            signInButton.TitleLabel.Font = UIFontExtensions.HelveticaNeueMediumFont(14.0f);
			// RectangleF is a struct, so the frame is copied, changed and assigned back; setting
			// Frame.X directly would not compile.
			var signInButtonFrame = signInButton.Frame;
			signInButtonFrame.X = 12.0f;
			signInButtonFrame.Y = 253.0f;
			signInButton.Frame	= signInButtonFrame;
			this.View.AddSubview (signInButton);
			signInButton.TouchUpInside += new EventHandler (DoSignIn);

			UIButton registerButton = GaltatiaButtonExtensions.GaltatiaGreyBoldButton (GroceryResources.DASHBOARD_SIGN_REGISTER, buttonSize);
            registerButton.SetAccessibilityId("register_btn");
            registerButton.TitleLabel.Font = UIFontExtensions.HelveticaNeueMediumFont(14.0f);
			var registerButtonFrame = registerButton.Frame;
			registerButtonFrame.X = 163.0f;
			registerButtonFrame.Y = 253.0f;
			registerButton.Frame = registerButtonFrame;
			registerButton.TouchUpInside += new EventHandler (DoRegister);
			this.View.AddSubview (registerButton);

            this.alreadyCustomerLabel.Text = GroceryResources.AlreadyACustomerMessage;
            alreadyCustomerLabel.Font = UIFontExtensions.HelveticaNeueMediumFont(14.0f);
            this.alreadyCustomerLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();

			this.newToGaltatiaLabel.Text = GroceryResources.NewToGaltatiaMessage;
            newToGaltatiaLabel.Font = UIFontExtensions.HelveticaNeueMediumFont(14.0f);
            this.newToGaltatiaLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();



			CALayer shadowLine = new CALayer();
				// A half-point line at y 298, between the button row ending at 283 and the shop
				// button starting at 313.
				shadowLine.Frame = new RectangleF(0.0f, 298.0f, this.View.Frame.Width, 0.5f);
			shadowLine.BackgroundColor = DashboardUIColorExtensions.DashboardCellBorderColor().CGColor;
           this.View.Layer.AddSublayer(shadowLine);

			// At 296 wide from x 12, the shop button ends at 308, within a point of the register
			// button's right edge at 309.
			var groceryButtonSize = new SizeF (296, 30);
			UIButton shopNowButton = GaltatiaButtonExtensions.GaltatiaBlueBoldButton(GroceryResources.DASHBOARD_SHOP_ALL_GROCERIES, groceryButtonSize);
            shopNowButton.SetAccessibilityId("anonymous_shop_btn");
			var shopButtonFrame = shopNowButton.Frame;
			shopButtonFrame.X = 12.0f;
			shopButtonFrame.Y = 313.0f;
			shopNowButton.Frame = shopButtonFrame;
			this.View.AddSubview (shopNowButton);
			shopNowButton.TouchUpInside += new EventHandler (ShopNow);


			CALayer shadowLine2 = new CALayer();
			// Placed at the view's bottom edge, using the view height at the time SetupControls
			// runs from ViewDidLoad.
			shadowLine2.Frame = new RectangleF( 0.0f, this.View.Frame.Height, this.View.Frame.Width, 0.5f);
			shadowLine2.BackgroundColor = DashboardUIColorExtensions.DashboardCellBorderColor().CGColor;
			this.View.Layer.AddSublayer(shadowLine2);
            
		}

		private void ShopNow (object sender, EventArgs e)
		{
			// Each button handler forwards only its own action; the delegate is not null-checked.
			dashBoardDelegate.ExectuteDashboardAction(DashboardAction.ShopNow);
		}

		private void DoSignIn (object sender, EventArgs e)
		{
            dashBoardDelegate.ExectuteDashboardAction(DashboardAction.Signin);	
		}

		private void DoRegister (object sender, EventArgs e)
		{
			dashBoardDelegate.ExectuteDashboardAction(DashboardAction.Register);		
		}
	}
}
