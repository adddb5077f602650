/*
 * Supplies the app-specific parts to the base AppDelegate: the side menu, database originator,
 * grocery factory, API parameters and analytics names. It also turns application status changes
 * into alerts. ApplicationStatusUpdated stores the status and shows at most one alert at a time,
 * replacing any alert already on screen. HandleClicked reads the stored status to decide whether
 * to show the alert again or open the App Store URL from settings.
 */
using MonoTouch.Foundation;
using Grocery.Common;
using Grocery.iOS;
using Grocery.CALNOTOR.Shared;
using CCube.Core.Database;
using CCube.IOS.Core;
using CCube.Grocery;
using System.Collections.Generic;
using Grocery.Resources;
using MonoTouch.UIKit;
using Galtatia.Common.Managers;

namespace Grocery.CALNOTOR.iOS
{
	[Register ("CALNOTORAppDelegate")]
	public class CALNOTORAppDelegate : AppDelegate
	{

		/// <summary>
		/// Hides rows by their fixed positions in GroceryItems: row 3 is BookSlot and row 8 is
		/// SwitchLanguage. These numbers must change if that enum is reordered.
		/// </summary>
		protected override GrocerySideMenuTableViewSource CreateGrocerySideMenu()
		{
            ILanguageController languageController =GroceryIOC.Resolve<ILanguageController>();
		    IAppOptions options = GroceryIOC.Resolve<IAppOptions>();
		    List<NSIndexPath> itemsToSkip = new List<NSIndexPath>();
            // Book a slot row in the groceries section
            if(options.GetApplicationOption(ApplicationOption.HideBookASlotInAmendMode) && GroceryController.IsInAmendOrderMode())
                itemsToSkip.Add(NSIndexPath.FromRowSection(3, 0));
			
			// Switch language row in the groceries section
			if (!  languageController.MultipleLanguagesAvailable()) 
			{
				itemsToSkip.Add(NSIndexPath.FromRowSection(8, 0));

			}
			// With nothing to hide, the side menu is built with no skip array.
			if(itemsToSkip.Count > 0)
			{
               return  new CALNOTORSideMenuTableViewSource(itemsToSkip.ToArray());
			}
			else
			{
				return  new CALNOTORSideMenuTableViewSource();
			}
		}
		
		protected override IDBOriginator CreateDBOriginator()
		{
			return new IGHSDBOriginator();
		}
		
		protected override IGroceryFactory CreateGroceryFactory()
		{
			return new CALNOTORGroceryFactory();
		}
		
		/// <summary>
		/// Returns one parameter group, "InternationalAPI", holding the app key read from the
		/// custom settings.
		/// </summary>
		protected override Dictionary<string, Dictionary<string, string>> GetApplicationParameters()
		{

			var championClustersParams = new Dictionary<string, string> 
			{ 
				{ "applicationkey",  ConfigManager.Instance().GetCustomSettingString("AppKey") }
			};
			
			return new Dictionary<string, Dictionary<string, string>> 
			{ 
				{ "InternationalAPI", championClustersParams }
			};
		}
		
		protected override string OmnitureApplicationName { get { return "Galtatia Avocado Groceries"; } }

		protected override string OmnitureProp10Name { get { return "calnotor:"; } }

        /// <summary>
        /// The most recent status, read by HandleClicked to decide what a button tap does.
        /// </summary>
        ApplicationStatus appStatus = ApplicationStatus.Unknown;

        /// <summary>
        /// The alert currently on screen, kept so that a newer status can dismiss it first.
        /// </summary>
        UIAlertView currentAlertView = null;

		public override void ApplicationStatusUpdated(ApplicationStatus status)
		{
			bool visibleMessage = true;

            appStatus = status;

            // Any alert already shown is dismissed below with button index 2. HandleClicked
            // ignores index 2, so replacing an alert neither shows it again nor opens the store.
            UIAlertView alert = null;

            // Check if a UIAlertView is already displayed
            if (currentAlertView != null)
            {
                // Dismiss the UIAlertView
                currentAlertView.DismissWithClickedButtonIndex(2,true);
                currentAlertView = null;
            }

			switch (status) 
			{
			// Built with only an upgrade button, which becomes the cancel button at index 0.
			case ApplicationStatus.Expired:
				{
					alert = new UIAlertView (GroceryResources.ApplicationUpdateTitle, 
					                         string.Format (GroceryResources.UpdateExpiredMessage, ApplicationVersionNumber ()), 
					                         null, GroceryResources.UpgradeNowButtonTitle);
				} break;
			// Cancel is index 0 and upgrade is index 1.
			case ApplicationStatus.ExpiringSoon:
				{
					alert = new UIAlertView (GroceryResources.ApplicationUpdateTitle, GroceryResources.UpdateOptionalMessage, 
					                         null, GroceryResources.Cancel, GroceryResources.UpgradeNowButtonTitle);
				} break;
			// Built with no buttons.
			case ApplicationStatus.TempUnavailable:
				{
					alert = new UIAlertView (GroceryResources.ApplicationUnavailableTitle, GroceryResources.TemporarilyUnavailableMessage, 
					                         null, null);
				} break;
			// Other statuses show nothing, but any previous alert has already been dismissed.
			default:
				{
					visibleMessage = false;
				} break;
			}

			if (visibleMessage == true)
			{
                currentAlertView = alert;
				alert.Clicked += HandleClicked;
				alert.Show ();
			}
        }

        /// <summary>
        /// Expired shows its alert again on any tap and opens the store, so that alert never stays
        /// closed. ExpiringSoon opens the store only for button 1. TempUnavailable just shows its
        /// alert again.
        /// </summary>
        private void HandleClicked(object sender, UIButtonEventArgs e)
        {
            if (e.ButtonIndex != 2)
            {
                bool goToAppStoreToUpdate = false;
                switch (appStatus)
                {
                    case ApplicationStatus.Expired:
                        ApplicationStatusUpdated(appStatus); goToAppStoreToUpdate = true;
                        break;
                    case ApplicationStatus.ExpiringSoon:
                        if (e.ButtonIndex == 1)
                        {
                            goToAppStoreToUpdate = true;
                        }
                        break;
                    case ApplicationStatus.TempUnavailable:
                        ApplicationStatusUpdated(appStatus);
                        break;
                }
                if (goToAppStoreToUpdate)
                {
                    // The store URL comes from the "AppStoreURL" custom setting.
                    UIApplication.SharedApplication.OpenUrl(new NSUrl(ConfigManager.Instance().GetCustomSettingString("AppStoreURL")));
                }

            }
        }
	}
}
