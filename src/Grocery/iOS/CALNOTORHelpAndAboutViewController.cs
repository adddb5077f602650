/*
 * Runs the help and about screen. ViewDidLoad installs CALNOTORHelpAndAboutTableViewSource with
 * this controller as its selection interface, so each tap comes back to RowSelected with a row and
 * a section. RowSelected resolves the selected language, builds a per-language settings key, reads
 * the URL from ConfigManager and stores it in externalURL. A non-null URL brings up a confirmation
 * alert, and AlertViewClicked opens the stored URL when the second button is tapped. The mail
 * composer setup fills a support email with app, user and device details, and MailFinished
 * dismisses the presented controller for every result.
 */
using System;
using System.Drawing;
using MonoTouch.Foundation;
using MonoTouch.MessageUI;
using MonoTouch.UIKit;
using CCube.Grocery.Entity;
using CCube.Core.ActionVOs;

using Grocery.Common;
using Grocery.Resources;
using Galtatia.Common.Managers;
using MonoTouch;
using Galtatia.iOS.UI;



namespace Grocery.iOS
{
	[Register ("CALNOTORHelpAndAboutViewController")]
	public class CALNOTORHelpAndAboutViewController : GroceryViewController , HelpAboutTableViewSourceInterface
	{
		const string Recepient = "appsupport@grocery.example";

		const string HelpLink = "http://uknative3.usablenet.com/mt/www.shop.example/un_can_we_help?un_jtt_v_help=true?un_jtt_application_platform=iphone";

		const string ContactUsLink = "http://uknative3.usablenet.com/mt/www.shop.example/help/contact/contactus4.asp?un_jtt_application_platform=iphone";

		const string TermsAndConditionLink = "http://uknative3.usablenet.com/mt/www.shop.example/termsandconditions/termsconditionsGeneral.htm?un_jtt_application_platform=iphone";

		const string PrivacyAndCookiesLink = "http://uknative3.usablenet.com/mt/www.shop.example/termsandconditions/privacy.htm?un_jtt_application_platform=iphone";

		const string FeedBackOnthisAppLink =  "https://secure.opinionlab.com/ccc01/o.asp?id=YOUR_OPINIONLAB_ID"; 

        /// <summary>
        /// Setting key templates, one for each row that opens a page; GetUrlFromSettingsForLanguage
        /// fills the {0} with the culture name.
        /// </summary>
        const string HelpSettingKey = "Help-{0}";

        const string ContactusSettingKey = "Contactus-{0}";

        const string FeedbackSettingKey = "Feedback-{0}";

        const string TermsSettingKey = "Terms-{0}";

        const string PrivacySettingKey = "Privacy-{0}";

		private UITableView tableViewOutlet;

		/// <summary>
		/// Set by RowSelected and read by AlertViewClicked. It holds the URL from the most recent
		/// selection until the next selection replaces it.
		/// </summary>
		private NSUrl externalURL = null; 


		public CALNOTORHelpAndAboutViewController () : base ("CALNOTORHelpAndAboutViewController", null)
		{
		}

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();

			this.View.BackgroundColor = UIColorExtensions.GaltatiaGreyBackground ();
			// A clear table background lets the grey view background show through around the
			// cells.
			this.tableView.BackgroundColor = UIColor.Clear;

			// Perform any additional setup after loading the view, typically from a nib.
			this.Title = GroceryResources.LHN_Help_And_Support;
            this.View.SetAccessibilityId("help_home_accessibility_id");
            this.tableView.Source = new CALNOTORHelpAndAboutTableViewSource (this);
            // An empty zero-size footer stops the table from drawing separator lines for rows past
            // the last real one.
            this.tableView.TableFooterView = new UIView(new RectangleF(0f, 0f, 0f, 0f));
		}
         
        private string GetUrlFromSettingsForLanguage(string settingFormat, string language) {
            
			// Example: the format Terms-{0} with the language en-GB gives the key Terms-en-GB, and
			// the value stored under that key is the URL string.
			string settingKey = string.Format(settingFormat, language);
            return ConfigManager.Instance().GetCustomSettingString(settingKey);
        }

		public void RowSelected (int row , int section)
		{	
            // The language is resolved on every tap, so a language change between taps picks a
            // different setting key.
            Grocery.Common.ILanguageController languageController = GroceryIOC.Resolve<Grocery.Common.ILanguageController>();
            System.Globalization.CultureInfo currentCulture =  languageController.GetSelectedLanguageCulture();

			switch((CALNOTORHelpAndAbout)section)
        	{
                case CALNOTORHelpAndAbout.CALNOTORHelpAndSupport:
                    switch((CALNOTORHelpAndSupport)row)
                    {
                        case  CALNOTORHelpAndSupport.Help:
                            externalURL = new NSUrl (GetUrlFromSettingsForLanguage(HelpSettingKey, currentCulture.Name));
		           		    break;

                        case  CALNOTORHelpAndSupport.ContactUs:
                      	    externalURL = new NSUrl (GetUrlFromSettingsForLanguage(ContactusSettingKey, currentCulture.Name));
                            break;

                        case  CALNOTORHelpAndSupport.FeedbackOnThisApp:
                        	externalURL = new NSUrl (GetUrlFromSettingsForLanguage(FeedbackSettingKey, currentCulture.Name));
                            break;

                        // Rows outside the enum clear the URL, so no alert appears and no earlier
                        // URL is kept for them.
                        default:
                            externalURL = null;
                        break;
                    }
                break;

                case CALNOTORHelpAndAbout.CALNOTORAbout:
                    switch((CALNOTORAbout)row)
                    {
                        case CALNOTORAbout.TermsAndCondition:
                            externalURL = new NSUrl (GetUrlFromSettingsForLanguage(TermsSettingKey, currentCulture.Name));
                        break;

                        case CALNOTORAbout.PrivacyAndCookies:
                            externalURL = new NSUrl (GetUrlFromSettingsForLanguage(PrivacySettingKey, currentCulture.Name));
                        break;

                        // The version row only displays a number, so it clears the URL and no
                        // alert is shown.
                        case CALNOTORAbout.Version:
                            externalURL = null;
                        break;

                        default:
                            externalURL = null;
                        break;
                    }
                break;
        	}

            // Only rows that produced a URL ask for confirmation; the row number is passed along
            // as the alert tag.
            if (externalURL != null)
                CreateAlertView(row);
		}

		public MFMailComposeViewController SetupMFMailComposeViewController ()
		{
			// When the device cannot send mail, the user gets an explanatory alert and the method
			// returns null, so callers must check the result before presenting it.
			if(MFMailComposeViewController.CanSendMail)
			{
				MFMailComposeViewController mailComposeViewController = new MFMailComposeViewController();
				mailComposeViewController.SetToRecipients (new string[] { Recepient });  
				string versionNumber = NSBundle.MainBundle.ObjectForInfoDictionary("CFBundleVersion").ToString();
				mailComposeViewController.SetSubject (versionNumber);
				// Four blank lines start the body, leaving room for the user to type above the
				// details appended below.
				string messageBody =  System.Environment.NewLine + System.Environment.NewLine + System.Environment.NewLine + System.Environment.NewLine;
				 
				// The user id and email are added only for a signed-in user.
				if (groceryController.SignedIn()) 
				{ 
					string userId = groceryController.UserId();
					string email = groceryController.CurrentUser().UserEmail;
					string userName= groceryController.CurrentUser().UserName;
					messageBody = messageBody + "UserId: " + userId + System.Environment.NewLine + "Email: " + email + System.Environment.NewLine;
				}
				string deviceOSVersion =  UIDevice.CurrentDevice.SystemVersion;
				string deviceModel	   = UIDevice.CurrentDevice.Model;
				// Appends the Application version, Device OS and deviceModel lines, each ending in
				// a newline; the version is the same bundle value used as the subject.
				messageBody	= messageBody + "Application version: " + versionNumber + System.Environment.NewLine + "Device OS: " + deviceOSVersion + System.Environment.NewLine +"deviceModel: "+ deviceModel + System.Environment.NewLine;

				mailComposeViewController.SetMessageBody (messageBody, false);

	        	return mailComposeViewController;
			}
			else 
			{
				UIAlertView alertMessage = new UIAlertView (GroceryResources.SORRY, GroceryResources.HELP_AND_ABOUT_EMAIL, null, GroceryResources.OK, null);
				alertMessage.Show ();
				return null; 
			}
		}

    	public override bool ShouldShowAmendBar ()
		{
			return false;
		}

		void MailFinished (object sender, MFComposeResultEventArgs e)
		{
			// Every result (cancelled, failed, saved or sent) dismisses the presented composer the
			// same way.
			switch (e.Result)
			{
				case MFMailComposeResult.Cancelled:
					this.DismissViewController (true, null);
					break;
				case MFMailComposeResult.Failed:
					this.DismissViewController (true, null);
					break;
				case MFMailComposeResult.Saved:
					this.DismissViewController (true, null);
					break;
				case MFMailComposeResult.Sent:
					this.DismissViewController (true, null);
					break;
			}
		}

        protected virtual void AlertViewClicked( object alertView, UIButtonEventArgs b )
        {
            // Index 0 is the Cancel button and index 1 is OK, as created in CreateAlertView, so
            // only OK opens the URL stored in externalURL.
            if (b.ButtonIndex == 1) 
            {   
                    UIApplication.SharedApplication.OpenUrl(externalURL);
            }
        }
               
        protected void CreateAlertView(int row)
        {
            // Cancel is the cancel button and OK is the only other button, which fixes the indexes
            // that AlertViewClicked checks.
            UIAlertView alert = new UIAlertView (string.Empty, GroceryResources.LHN_Alert_Message_leaving_the_App, null, GroceryResources.Cancel, GroceryResources.OK);
            alert.Tag = row;
            alert.Show ();

            // The handler reads externalURL when the button is tapped, not when the alert was
            // made, so it opens whatever URL the latest selection stored.
            alert.Clicked += new EventHandler<UIButtonEventArgs> (AlertViewClicked);
        }

		/// <summary>
		/// Designer outlet backed by tableViewOutlet. ViewDidLoad styles it and attaches the
		/// source, so it must be connected by the time the view loads.
		/// </summary>
		[Outlet]
		UITableView tableView
		{
			get { return tableViewOutlet; }
			set { tableViewOutlet = value; }
		}

		/// <summary>
		/// Disposes the table and clears the outlet so it is not used after release.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (tableView != null) {
				tableView.Dispose ();
				tableView = null;
			}
		}
    }
}
