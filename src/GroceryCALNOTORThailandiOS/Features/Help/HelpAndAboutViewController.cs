/*
 * Shows the help and about screen. ViewDidLoad styles the view and installs
 * HelpAndAboutTableViewSource, passing this controller in for callbacks. RowSelected casts the row
 * and section back to the same enums and pushes a GroceryWebViewController for the matching link
 * onto the app-wide navigation controller. The version row does nothing.
 * SetupMFMailComposeViewController builds a prefilled feedback email, or shows an alert and
 * returns null when mail can't be sent.
 */
using System;
using System.Drawing;
using MonoTouch.Foundation;
using MonoTouch.MessageUI;
using MonoTouch.UIKit;
using Grocery.Resources;
using Grocery.Common;
using Galtatia.iOS.UI;

namespace Grocery.iOS
{
	[Register ("HelpAndAboutViewController")]
	public class HelpAndAboutViewController : GroceryViewController, HelpAboutTableViewSourceInterface
	{
		/// <summary>
		/// The only recipient set on the feedback email.
		/// </summary>
		const string Recepient = "app-feedback@store.example";
		/// <summary>
		/// Each page below is opened in an in-app web view by RowSelected for its matching row.
		/// </summary>
		const string HelpLink = "http://mobile.store.example/mt/www.store.example/un_can_we_help?un_jtt_v_help=true?un_jtt_application_platform=iphone";
		const string ContactUsLink = "http://mobile.store.example/mt/www.store.example/help/contact/contactus4.asp?un_jtt_application_platform=iphone";
		const string TermsAndConditionLink = "http://mobile.store.example/mt/www.store.example/termsandconditions/termsconditionsGeneral.htm?un_jtt_application_platform=iphone";
		const string PrivacyAndCookiesLink = "http://mobile.store.example/mt/www.store.example/termsandconditions/privacy.htm?un_jtt_application_platform=iphone";
		const string FeedBackOnthisAppLink = "https://secure.opinionlab.com/ccc01/o.asp?id=YOUR_OPINIONLAB_ID";

		public HelpAndAboutViewController ()
			: base ("HelpAndAboutViewController", null, false, false, false, false, false)
		{
		}

		[Outlet]
		UITableView tableView { get; set; }

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();
			View.BackgroundColor = UIColorExtensions.GaltatiaGreyBackground();
			this.tableView.BackgroundColor = UIColor.Clear;
			this.Title = "Help & about";
			View.SetAccessibilityId("help_home_accessibility_id");
			this.tableView.Source = new HelpAndAboutTableViewSource(this);
			// An empty zero-size footer view is the usual UIKit way to stop the table drawing
			// separator lines under its last row.
			this.tableView.TableFooterView = new UIView(new RectangleF(0, 0, 0, 0));
		}

		/// <summary>
		/// Called by the table source with the row first, then the section. A pair with no matching
		/// enum member does nothing.
		/// </summary>
		public void RowSelected(int row, int section)
		{
			switch ((HelpAndAbout)section)
			{
				case HelpAndAbout.HelpAndSupport:
					{
						switch ((HelpAndSupport)row)
						{
							case HelpAndSupport.Help:
								GroceryWebViewController helpViewController = new GroceryWebViewController(HelpLink, GroceryResources.HELP_AND_ABOUT_HELP, false);
								GaltatiaAppDelegate.Instance().NavController.PushViewController(helpViewController, true);
								break;
							case HelpAndSupport.ContactUs:
								GroceryWebViewController contactUsViewController = new GroceryWebViewController(ContactUsLink, GroceryResources.HELP_AND_ABOUT_CONTANT_US, false);
								GaltatiaAppDelegate.Instance().NavController.PushViewController(contactUsViewController, true);
								break;
							case HelpAndSupport.FeedbackOnThisApp:
								// The feedback page uses its own title resource and a longer set
								// of constructor arguments than the other pages.
								GroceryWebViewController feedbackViewController = new GroceryWebViewController(FeedBackOnthisAppLink, GroceryResources.HELP_AND_ABOUT_FEEDBACK_TITLE_NEW, false, true, false, false);
								GaltatiaAppDelegate.Instance().NavController.PushViewController(feedbackViewController, true);
								break;
						}
						break;
					}
				case HelpAndAbout.About:
					{
						switch ((About)row)
						{
							case About.TermsAndCondition:
								GroceryWebViewController termsAndConditionsViewController = new GroceryWebViewController(TermsAndConditionLink, GroceryResources.HELP_AND_ABOUT_TERMS_AND_CONDITION, false);
								GaltatiaAppDelegate.Instance().NavController.PushViewController(termsAndConditionsViewController, true);
								break;
							case About.PrivacyAndCookies:
								GroceryWebViewController privacyAndCookiesViewController = new GroceryWebViewController(PrivacyAndCookiesLink, GroceryResources.HELP_AND_ABOUT_PRIVACY_AND_COOKIES, false);
								GaltatiaAppDelegate.Instance().NavController.PushViewController(privacyAndCookiesViewController, true);
								break;
							case About.Version:
								break;
						}
						break;
					}
			}
		}

		public MFMailComposeViewController SetupMFMailComposeViewController()
		{
			//check if we can send
			if (MFMailComposeViewController.CanSendMail) 
			{
				MFMailComposeViewController mainMailController = new MFMailComposeViewController ();

                mainMailController.SetToRecipients(new[] {Recepient});

				String appVersion = NSBundle.MainBundle.ObjectForInfoDictionary("CFBundleVersion").ToString();
				// The subject is just the version string, for example "1.4".
				mainMailController.SetSubject(appVersion);

				// Four blank lines come first so the user can type above the details that follow.
				String message = Environment.NewLine + Environment.NewLine + Environment.NewLine + Environment.NewLine;

				// The user id and email are added only when someone is signed in.
				if (groceryController.SignedIn())
				{
					string userId = groceryController.UserId();
					string email = groceryController.CurrentUser().UserEmail;
					string name = groceryController.CurrentUser().UserName;

					message += "UserId: " + userId + Environment.NewLine + "Email: " + email + Environment.NewLine;
				}

				string deviceOS = UIDevice.CurrentDevice.SystemVersion;
				string deviceModel = UIDevice.CurrentDevice.Model;

				// Adds lines such as "Application version: 1.4", "Device OS: 7.1" and
				// "deviceModel: iPhone", one per line, after any user lines.
				message += "Application version: " + appVersion + Environment.NewLine + "Device OS: " + deviceOS + Environment.NewLine + "deviceModel: " + deviceModel + Environment.NewLine;

				mainMailController.SetMessageBody (message, false);
				return mainMailController;
			} 

            // The alert has only an OK button. Callers get null here and must check for it before
            // presenting the result.
            new UIAlertView(GroceryResources.SORRY, GroceryResources.HELP_AND_ABOUT_EMAIL, null, GroceryResources.OK, null).Show();
            return null;
		}

        public override bool ShouldShowAmendBar() {
            return false;
        }

		/// <summary>
		/// Every result, whether sent, saved, cancelled or failed, dismisses whatever this
		/// controller is presenting.
		/// </summary>
		private void MailFinished (object sender, MFComposeResultEventArgs e) 
		{
			switch (e.Result) 
			{
				case MFMailComposeResult.Sent:
                    DismissViewController(true, null);
					break;
				case MFMailComposeResult.Saved:
                    DismissViewController(true, null);
					break;
				case MFMailComposeResult.Cancelled:
                    DismissViewController(true, null);
					break;
				case MFMailComposeResult.Failed:
                    DismissViewController(true, null);
					break;
			}
		}

        /// <summary>
        /// Disposes the table view outlet and clears the reference so it is not used again after
        /// disposal.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (tableView != null) {
                tableView.Dispose();
                tableView = null;
            }
        }
	}
}
