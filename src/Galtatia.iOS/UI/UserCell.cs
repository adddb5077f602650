/*
 * A table cell that shows one of two panels: a signed-out panel with register and sign-in buttons,
 * or a signed-in panel with a greeting and a sign-out button. InitCell must run once first: it
 * keeps the user manager, styles the outlets, builds the sign-in and sign-out buttons in code and
 * routes their taps to the manager. UpdateCell then re-applies button titles, resizes the buttons
 * and picks the visible panel from LoggedIn(). UpdateCell uses the buttons and manager that
 * InitCell sets, so calling it first would fail.
 */
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using System;
using Galtatia.Common.Resources;
using System.Drawing;

using Galtatia.iOS;

namespace Galtatia.iOS.UI
{
	[Register ("UserCell")]
	public class UserCell : UITableViewCell
	{
		/// <summary>
		/// Assigned only in InitCell; UpdateCell and all three tap handlers read it.
		/// </summary>
		IUserManager _userManager;
	
		UIButton signoutButton;
		UIButton signinButton;

		/// <summary>
		/// Fixed row height in points, static and shared by every instance.
		/// </summary>
		public static int CellHeight = 44;
		
		public UserCell () : base ()
		{
		}

		public UserCell (IntPtr handle) : base (handle)
		{
		
		}

		[Outlet]
		UIView backgroundView { get; set; }

		[Outlet]
		UILabel customerName { get; set; }

		[Outlet]
		UILabel customerWelcome { get; set; }

		[Outlet]
		UIView loggedInView { get; set; }

		[Outlet]
		UIView loggedOutView { get; set; }

		[Outlet]
		UIButton registerButton { get; set; }

		public void InitCell (IUserManager userManager)
		{
			ContentView.UserInteractionEnabled = false;
			// Turns off the selection highlight so tapping the row does not mark it as selected.
			SelectionStyle = UITableViewCellSelectionStyle.None;

			_userManager = userManager;

			registerButton.SetTitle(CommonResources.Registration_Title, UIControlState.Normal);
			
			backgroundView.BackgroundColor = UIColorExtensions.GaltatiaBlue();

			customerName.Font = UIFontExtensions.HelveticaBoldFont(16);
			customerName.Hidden = true;
			customerWelcome.Font = UIFontExtensions.HelveticaNeueFont(16);

			registerButton.TitleLabel.Font = UIFontExtensions.HelveticaNeueMediumFont(14);
			registerButton.TitleLabel.TextColor = UIColor.White;

			// Width is half the signed-out panel minus 10, e.g. 150 for a 320-wide panel; centre X
			// is 10 plus half that width (85), so the left edge sits 10 points in, centred
			// vertically.
			signinButton = GaltatiaButtonExtensions.GaltatiaBlueButton(CommonResources.Signin_Title,new SizeF((loggedOutView.Frame.Width/2)-10,30));
			signinButton.Center = new PointF(10+signinButton.Frame.Width/2,loggedOutView.Frame.Height/2);
			signinButton.Font = UIFontExtensions.HelveticaNeueMediumFont (14);
			loggedOutView.AddSubview (signinButton);

			signoutButton = GaltatiaButtonExtensions.GaltatiaBlueButton(CommonResources.LHN_Sign_out,new SizeF(75,30));
			// Starts 75 wide; in a 320-wide panel centre X is 320 - 37.5 - 15 = 267.5, leaving a
			// 15-point right margin. UpdateCell later resizes it to fit its title.
			signoutButton.Center = new PointF(loggedInView.Frame.Width - signoutButton.Frame.Width / 2 - 15,loggedInView.Frame.Height / 2);
			loggedInView.AddSubview (signoutButton);

			registerButton.SetAccessibilityId("register");
			signinButton.SetAccessibilityId("sign_in");
			signoutButton.SetAccessibilityId("register");

			// The handlers read the _userManager field when tapped.
			registerButton.TouchUpInside += (object b, EventArgs e) => {
				_userManager.ShowRegistration();
			};
			
			signinButton.TouchUpInside += (object b, EventArgs e) => {
				_userManager.ShowLogin();
			};
			
			signoutButton.TouchUpInside += (object b, EventArgs e) => {
				_userManager.Logout();
			};

		}
		
		/// <summary>
		/// Titles are re-read from the resources on each call.
		/// </summary>
		public void UpdateCell ()
		{
			registerButton.SetTitle(CommonResources.Registration_Title, UIControlState.Normal);
			signinButton.SetTitle (CommonResources.Signin_Title, UIControlState.Normal);
			signoutButton.SetTitle (CommonResources.LHN_Sign_out, UIControlState.Normal);
			
			// Set the width for resizing based on string length
			NSString nsString = new NSString (CommonResources.LHN_Sign_out);
			UIStringAttributes atrributes = new UIStringAttributes {
				Font = signoutButton.Font
			};
			// Button width is the measured title width plus 10 points of padding, e.g. a title
			// measuring 50 gives a 60-wide button.
			SizeF measuredStr = nsString.GetSizeUsingAttributes (atrributes);
			signoutButton.Frame = new RectangleF (signoutButton.Frame.X, signoutButton.Frame.Y, measuredStr.Width + 10, signoutButton.Frame.Height);
			// Recentres after the width change so the 15-point right margin from InitCell still
			// holds.
			signoutButton.Center = new PointF (loggedInView.Frame.Width - signoutButton.Frame.Width / 2 - 15, loggedInView.Frame.Height / 2);
			
			// Restores the sign-in width to half the panel minus 10, keeping its position and
			// height.
			signinButton.Frame = new RectangleF (signinButton.Frame.X, signinButton.Frame.Y, (loggedOutView.Frame.Width / 2)-10, signinButton.Frame.Height);
			if (_userManager.LoggedIn ()) {
				loggedOutView.Hidden = true;
				loggedInView.Hidden = false;

				customerName.Text = _userManager.CustomerName ();

				// The greeting text plus a trailing space in regular 16-point white; the customer
				// name is appended in bold so both share one label.
				NSMutableAttributedString hello = new NSMutableAttributedString (CommonResources.LHN_Saltation_Hello + " ", 
				                                                                 font: UIFontExtensions.HelveticaNeueFont (16), 
				                                                                 foregroundColor: UIColor.White, 
				                                                                 backgroundColor: null, strokeColor: null, 
				                                                                 paragraphStyle: null, ligatures: NSLigatureType.Default, 
				                                                                 kerning: 0, underlineStyle: NSUnderlineStyle.None, 
				                                                                 shadow: null, strokeWidth: 0, 
				                                                                 strikethroughStyle: NSUnderlineStyle.None);
				NSMutableAttributedString customerNameString = new NSMutableAttributedString (_userManager.CustomerName (), 
				                                                                              font: UIFontExtensions.HelveticaBoldFont (16), 
				                                                                              foregroundColor: UIColor.White, 
				                                                                              backgroundColor: null, 
				                                                                              strokeColor: null, 
				                                                                              paragraphStyle: null, 
				                                                                              ligatures: NSLigatureType.Default, 
				                                                                              kerning: 0, 
				                                                                              underlineStyle: NSUnderlineStyle.None, 
				                                                                              shadow: null, 
				                                                                              strokeWidth: 0, 
				                                                                              strikethroughStyle: NSUnderlineStyle.None);
				hello.Append (customerNameString);
				customerWelcome.AttributedText = hello;
				// Stretches the label so its right edge meets the sign-out button's left edge,
				// e.g. label X 15 and button X 245 give a width of 230.
				customerWelcome.Frame = new RectangleF (customerWelcome.Frame.X, customerWelcome.Frame.Y, signoutButton.Frame.X - customerWelcome.Frame.X, customerWelcome.Frame.Height);
			}
			else {
				loggedOutView.Hidden = false;
				loggedInView.Hidden = true;
			}
		}

		/// <summary>
		/// Disposes each connected outlet and sets it to null, so outlets that are already null are
		/// skipped.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (backgroundView != null) {
				backgroundView.Dispose ();
				backgroundView = null;
			}

			if (customerName != null) {
				customerName.Dispose ();
				customerName = null;
			}

			if (customerWelcome != null) {
				customerWelcome.Dispose ();
				customerWelcome = null;
			}

			if (loggedInView != null) {
				loggedInView.Dispose ();
				loggedInView = null;
			}

			if (loggedOutView != null) {
				loggedOutView.Dispose ();
				loggedOutView = null;
			}

			if (registerButton != null) {
				registerButton.Dispose ();
				registerButton = null;
			}
		}
		
	}
}
