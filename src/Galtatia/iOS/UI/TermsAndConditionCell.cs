/*
 * A registration table cell, loaded from a nib, that shows six password-rule labels and three
 * links: terms, privacy and clubcard terms. The handle constructor does no setup.
 * InitialiseCellWithDelegate must run once the outlets are connected, because it applies the
 * fonts, colours and resource texts and wires each link button to a handler. Each handler simply
 * forwards the tap to the stored ITermsAndConditionsDelegate. LayoutSubviews then pins the content
 * view to a fixed width on every layout pass.
 */
using System;
using System.Drawing;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using Galtatia.Common.Resources;

namespace Galtatia.iOS.UI
{
	///<summary>
	/// Terms and Conditions section of the registration screen
	///</summary>
	[Register ("TermsAndConditionCell")]
	public class TermsAndConditionCell : UITableViewCell
	{
		/// <summary>
		/// Nib and Key let a table register this cell type and dequeue it under the same
		/// identifier.
		/// </summary>
		public static readonly UINib Nib = UINib.FromName ("TermsAndConditionCell", NSBundle.MainBundle);
		public static readonly NSString Key = new NSString ("TermsAndConditionCell");
		/// <summary>
		/// Fixed row height in points for this cell. The cell itself never reads it, so the table's
		/// height callback must return it.
		/// </summary>
		public static readonly int CellHeight = 217;
		
		/// <summary>
		/// Stays null until InitialiseCellWithDelegate runs. A button tap before that call would
		/// throw a NullReferenceException in the handlers below.
		/// </summary>
		private ITermsAndConditionsDelegate _termsAndConditionsDelegate;
		
		/// <summary>
		/// Called when the native cell is created from the nib, so all styling is left to
		/// InitialiseCellWithDelegate.
		/// </summary>
		public TermsAndConditionCell(IntPtr handle) : base (handle)
        {
			
		}
		
		/// <summary>
		/// Call once per cell instance. Each call adds another TouchUpInside handler, so calling it
		/// twice on a reused cell makes one tap reach the delegate twice.
		/// </summary>
		public void InitialiseCellWithDelegate(ITermsAndConditionsDelegate cellDelegate)
		{
			passwordRulesLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
			passwordRulesLabel.Font = UIFontExtensions.HelveticaNeueFont (13);
			passwordRulesLabel2.TextColor = UIColorExtensions.GaltatiaDarkGrey();
			passwordRulesLabel2.Font = UIFontExtensions.HelveticaNeueFont (13);
			passwordRulesLabel3.TextColor = UIColorExtensions.GaltatiaDarkGrey();
			passwordRulesLabel3.Font = UIFontExtensions.HelveticaNeueFont (13);
            passwordRulesLabel4.TextColor = UIColorExtensions.GaltatiaDarkGrey();
			passwordRulesLabel4.Font = UIFontExtensions.HelveticaNeueFont (13);
            passwordRulesLabel5.TextColor = UIColorExtensions.GaltatiaDarkGrey();
			passwordRulesLabel5.Font = UIFontExtensions.HelveticaNeueFont (13);
            passwordRulesLabel6.TextColor = UIColorExtensions.GaltatiaDarkGrey();
			passwordRulesLabel6.Font = UIFontExtensions.HelveticaNeueFont (13);
			passwordRulesLabel.Text = CommonResources.Registration_Password_Rules1;
			passwordRulesLabel2.Text = CommonResources.Registration_Password_Rules2;
			passwordRulesLabel3.Text = CommonResources.Registration_Password_Rules3;
            passwordRulesLabel4.Text = CommonResources.Registration_Password_Rules4;
            passwordRulesLabel5.Text = CommonResources.Registration_Password_Rules5;
            passwordRulesLabel6.Text = CommonResources.Registration_Password_Rules6;
			// The delegate is stored before the buttons are wired below, so it is already set by
			// the time any tap can arrive.
			_termsAndConditionsDelegate = cellDelegate;

			galtatiaTCLabel.Text = CommonResources.Registration_TC_Link_Label;		
			tecoPrivacyLabel.Text = CommonResources.Registration_Privacy_Link_Label;
			ccTCLabel.Text = CommonResources.registration_cct_and_c_link_label;
			
			galtatiaTCLabel.TextColor = UIColorExtensions.GaltatiaBlue();
			tecoPrivacyLabel.TextColor = UIColorExtensions.GaltatiaBlue();
			ccTCLabel.TextColor = UIColorExtensions.GaltatiaBlue();
			
			// Each button gets its own handler and an accessibility id that tests can use to find
			// it.
			galtatiaTCButton.TouchUpInside += ShowGaltatiaTermsAndConditions;
			galtatiaTCButton.SetAccessibilityId("tescoterms");
			galtatiaPrivacyButton.TouchUpInside += ShowGaltatiaPrivacy;
			galtatiaPrivacyButton.SetAccessibilityId("tescoprivacy");
			ccTCButton.TouchUpInside += ShowClubCardTermsAndConditions;
			ccTCButton.SetAccessibilityId("clubcardcond");

            // With no selection style, tapping the row gives no highlight; only the three buttons
            // react.
            SelectionStyle = UITableViewCellSelectionStyle.None ;
            BackgroundColor = UIColor.Clear;
		}
		
		/// <summary>
		/// These handlers ignore the sender and event arguments and just call the matching delegate
		/// method.
		/// </summary>
		public void ShowClubCardTermsAndConditions(object sender, EventArgs e)
		{
			_termsAndConditionsDelegate.ShowClubCardTermsAndConditions();
		}
		
		public void ShowGaltatiaPrivacy (object sender, EventArgs e)
		{
			_termsAndConditionsDelegate.ShowGaltatiaPrivacyPolicy ();
		}
		
		public void ShowGaltatiaTermsAndConditions(object sender, EventArgs e)
		{
			_termsAndConditionsDelegate.ShowTermsAndConditions();
		}
		
		public override void LayoutSubviews ()
		{
			base.LayoutSubviews ();
			// Resets the content view to x 0 and width 320 on every layout while keeping the
			// cell's height. For example, in a 540-point-wide table the content stays 320 wide at
			// the left edge.
			ContentView.Frame = new RectangleF(0f, 0f, 320, Frame.Height);
		}

		#region Outlets

		[Outlet]
		UIButton ccTCButton { get; set; }

		[Outlet]
		UILabel ccTCLabel { get; set; }

		[Outlet]
		UILabel passwordRulesLabel { get; set; }

		[Outlet]
		UILabel passwordRulesLabel2 { get; set; }

		[Outlet]
		UILabel passwordRulesLabel3 { get; set; }

		[Outlet]
		UILabel passwordRulesLabel4 { get; set; }

		[Outlet]
		UILabel passwordRulesLabel5 { get; set; }

		[Outlet]
		UILabel passwordRulesLabel6 { get; set; }

		[Outlet]
		UILabel tecoPrivacyLabel { get; set; }

		[Outlet]
		UIButton galtatiaPrivacyButton { get; set; }

		[Outlet]
		UIButton galtatiaTCButton { get; set; }

		[Outlet]
		UILabel galtatiaTCLabel { get; set; }

		/// <summary>
		/// Disposes and nulls each outlet that is set, skipping any that are already null.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (ccTCButton != null) {
				ccTCButton.Dispose ();
				ccTCButton = null;
			}

			if (ccTCLabel != null) {
				ccTCLabel.Dispose ();
				ccTCLabel = null;
			}

			if (passwordRulesLabel != null) {
				passwordRulesLabel.Dispose ();
				passwordRulesLabel = null;
			}

			if (passwordRulesLabel2 != null) {
				passwordRulesLabel2.Dispose ();
				passwordRulesLabel2 = null;
			}

			if (passwordRulesLabel3 != null) {
				passwordRulesLabel3.Dispose ();
				passwordRulesLabel3 = null;
			}

			if (passwordRulesLabel4 != null) {
				passwordRulesLabel4.Dispose ();
				passwordRulesLabel4 = null;
			}

			if (passwordRulesLabel5 != null) {
				passwordRulesLabel5.Dispose ();
				passwordRulesLabel5 = null;
			}

			if (passwordRulesLabel6 != null) {
				passwordRulesLabel6.Dispose ();
				passwordRulesLabel6 = null;
			}

			if (tecoPrivacyLabel != null) {
				tecoPrivacyLabel.Dispose ();
				tecoPrivacyLabel = null;
			}

			if (galtatiaPrivacyButton != null) {
				galtatiaPrivacyButton.Dispose ();
				galtatiaPrivacyButton = null;
			}

			if (galtatiaTCButton != null) {
				galtatiaTCButton.Dispose ();
				galtatiaTCButton = null;
			}

			if (galtatiaTCLabel != null) {
				galtatiaTCLabel.Dispose ();
				galtatiaTCLabel = null;
			}
		}

		#endregion
	}
}
