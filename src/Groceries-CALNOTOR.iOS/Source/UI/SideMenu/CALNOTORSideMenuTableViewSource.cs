/*
 * Drives the single-section side menu. GetCell draws each item's label, icon and accessibility id,
 * and RowSelected navigates through the AppDelegate singleton. Both methods turn a visible row
 * into a menu item by adding that row's rowDisplay offset to the row index, so rows hidden through
 * the constructor still map onto the right item. The row count is the base default minus the
 * section's reducingFactor. The Clubcard item stores its external URL in a field and shows a
 * confirmation alert, and the URL is opened only when the alert's OK button is tapped.
 */
using System;
using System.Linq;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using Galtatia.iOS.UI;
using Grocery.Resources;
using CCube.IOS.Core.Extensions;
using Grocery.Common;
using Galtatia.Common.Managers;
using Grocery.iOS;

namespace Grocery.iOS
{
	public class CALNOTORSideMenuTableViewSource : GrocerySideMenuTableViewSource
	{
		/// <summary>
		/// Passes one section and a row count of Rows to the base class, together with any index
		/// paths to hide. The app delegate calls this with no argument when nothing is hidden.
		/// </summary>
		public CALNOTORSideMenuTableViewSource (NSIndexPath[] rowsToSkipped = null) : base(Sections, new int[] { Rows }, rowsToSkipped)
		{
		}
		#region Private support functions

		/// <summary>
		/// The order of these values gives each item its number, 0 to 8, which is also its row
		/// before any row is hidden. The app delegate hides rows 3 (BookSlot) and 8
		/// (SwitchLanguage) by number, so reordering these values breaks that.
		/// </summary>
		private enum GroceryItems
		{
			Home,
			BrowseAllGroceries,
			Favourites,
			BookSlot,
			MyOrders,
			SpecialOffers,
            Clubcard,
            HelpSupport,
			SwitchLanguage
		};


		private enum HeaderSections
		{
			Groceries,
		};
		private const int Sections = 1;
		/// <summary>
		/// With SwitchLanguage as item 8 this gives 9 rows. It stays correct only while
		/// SwitchLanguage remains the last value.
		/// </summary>
		private const int Rows = (int)GroceryItems.SwitchLanguage + 1; // Last item + 1, to get number of rows
		/// <summary>
		/// Formatted with the selected culture name, so culture "fr-FR" gives the setting key
		/// "Clubcard-fr-FR".
		/// </summary>
		private const string ClubcardSettingKey = "Clubcard-{0}";
		#endregion
		
		/// <summary>
		/// Set when the Clubcard row is tapped and read in AlertViewClicked. A second tap
		/// overwrites it before the alert is answered.
		/// </summary>
		private NSUrl externalURL = null;

		#region Overriden functions

		/// <summary>
		/// Builds the setting key by putting the language into the format and returns that custom
		/// setting's string value.
		/// </summary>
		private string GetUrlFromSettingsForLanguage(string settingFormat,string language)
		{

			return ConfigManager.Instance().GetCustomSettingString(String.Format(settingFormat, language));
		}

		public override void RowSelected (UITableView tableView, NSIndexPath indexPath)
		{
			// Cleared when a login prompt is shown instead of the page, so selectedSection is not
			// updated for that tap.
			bool selectRow = true;
			
			switch (indexPath.Section) 
			{ 
			case (int)HeaderSections.Groceries:
				// Adds the offset for this visible row, e.g. an offset of 1 at visible row 3
				// selects item 4, MyOrders. GetCell uses the same sum, so the label and the action
				// always agree.
				switch (indexPath.Row + rowDisplay[indexPath.Section, indexPath.Row]) 
				{
				case (int)GroceryItems.Home:
					AppDelegate.Instance().ToggleSideMenu();
					AppDelegate.Instance().SelectViewController(AppDelegate.Instance().MainViewController());
					break;
				case (int)GroceryItems.BrowseAllGroceries:
					AppDelegate.Instance().ToggleSideMenu();
					ShowAllGroceryContainerbaseViewController viewController  = new ShowAllGroceryContainerbaseViewController();
					AppDelegate.Instance().SelectViewController(viewController);
					break;
				case (int)GroceryItems.Favourites:
					AppDelegate.Instance().ToggleSideMenu();
					// ApplicationOptions returns true for this option, so this app goes straight
					// to the favourites list rather than the hub.
					if (GroceryIOC.Resolve<IAppOptions>().GetApplicationOption(ApplicationOption.HideFavouritesFiltersAndHub))
					{
						FavouritesViewController newFavViewController = new FavouritesViewController(groceryController.FavouritesProvider());
						AppDelegate.Instance().SelectViewController(newFavViewController);
					}
					else
					{
						FavouriteHubViewController favouriesHubViewController = new FavouriteHubViewController();
							AppDelegate.Instance().SelectViewController(favouriesHubViewController);
					}
					// The favourites screen is selected even when signed out, and the login prompt
					// is then shown over it.
					if (!groceryController.SignedIn())
					{
						GroceryIOC.Resolve<IUserManager>().ShowLogin();
						selectRow = false;
					}
					break;
				case (int)GroceryItems.SpecialOffers:
					AppDelegate.Instance().ToggleSideMenu();
					SpecialOffersContainerViewController specialOfferViewController = new SpecialOffersContainerViewController(null);
					AppDelegate.Instance().SelectViewController(specialOfferViewController);
					break;
				// Only signed-in users can book. StartBookingSlot runs first, then amend mode goes
				// straight to slot choice and otherwise to the delivery type chooser.
				case (int)GroceryItems.BookSlot:
					AppDelegate.Instance().ToggleSideMenu();
					if (groceryController.SignedIn())
					{
						AppDelegate.Instance().StartBookingSlot(null);

						if (groceryController.IsInAmendOrderMode())
						{
							ChooseDeliverySlotViewController viewC = new ChooseDeliverySlotViewController(DeliverySlotsExitPath.DeliverySlots);
							AppDelegate.Instance().SelectViewController(viewC);
						}
						else
						{	
							ChoseDeliveryTypeViewController viewC = new ChoseDeliveryTypeViewController();
							AppDelegate.Instance().SelectViewController(viewC);						
						}
						
					}
					else
					{
						GroceryIOC.Resolve<IUserManager>().ShowLogin();
						selectRow = false;
					}
					break;
				// My Orders is shown whether or not the user is signed in. Signed-out users also
				// get the login prompt, but unlike Favourites the row still counts as selected.
				case (int)GroceryItems.MyOrders:					
					AppDelegate.Instance().ToggleSideMenu();
					if (groceryController.SignedIn())
					{
						MyOrdersViewController myOrderListViewController = new MyOrdersViewController();
						AppDelegate.Instance().SelectViewController(myOrderListViewController);
					}
					else
					{
						MyOrdersViewController myOrderListViewController = new MyOrdersViewController();
						AppDelegate.Instance().SelectViewController(myOrderListViewController);
						GroceryIOC.Resolve<IUserManager>().ShowLogin();
					}
					break;
				// Unlike the other items, the menu is not toggled here. The URL is built from the
				// selected culture's name, and navigation waits for the alert answer.
				case (int)GroceryItems.Clubcard:
					ILanguageController languageController = GroceryIOC.Resolve<ILanguageController>();
					System.Globalization.CultureInfo currentCulture = languageController.GetSelectedLanguageCulture();
					//external website. Need to show a dialog that it is exited from the app
					externalURL = new NSUrl(GetUrlFromSettingsForLanguage(ClubcardSettingKey,currentCulture.Name));
					CreateAlertView(indexPath.Row);
					break;
				case (int)GroceryItems.HelpSupport:
					AppDelegate.Instance().ToggleSideMenu();
					CALNOTORHelpAndAboutViewController helpAndSupportViewController = new CALNOTORHelpAndAboutViewController();
					AppDelegate.Instance().SelectViewController(helpAndSupportViewController);
					break;
				// Shows progress, asks the language controller which language comes next and
				// passes its culture name to the grocery controller. The menu is not toggled here.
				case (int)GroceryItems.SwitchLanguage:
					AppDelegate.Instance().ShowProgress(true,string.Empty,string.Empty);
					ILanguageController languageController1 = GroceryIOC.Resolve<ILanguageController>();
					Language languageToSwitch = languageController1.LanguageToSwitch();
					groceryController.SwitchApplicationLanaguage(languageToSwitch.CultureName);
					break;
				}
				break;
			// Any section other than Groceries just returns to the main view.
			default:
				AppDelegate.Instance().ToggleSideMenu();
				AppDelegate.Instance().SelectViewController(AppDelegate.Instance().MainViewController());
				break;
			}
			if(selectRow)
			{
				// Take note of selected section
				selectedSection = indexPath.Section;
			}
			}

		/// <summary>
		/// A cell comes from the reuse queue or, if none is available, from the "MenuCell" nib.
		/// InitCell and ClipsToBounds are applied only to freshly loaded cells, and reused cells
		/// keep those settings.
		/// </summary>
		public override UITableViewCell GetCell (UITableView tableView, NSIndexPath indexPath)
			{
				switch(indexPath.Section)
				{
				case (int)HeaderSections.Groceries:
					MenuCell menuCell = tableView.DequeueReusableCell ("MenuCell") as MenuCell;
					if (menuCell == null)
					{
						menuCell = tableView.LoadViewFromNib("MenuCell") as MenuCell;
						menuCell.InitCell ();
						
						// Stop Clear Cut PNG from impinging on our selection color
						menuCell.ClipsToBounds = true;
					}
					switch(indexPath.Row + rowDisplay[indexPath.Section, indexPath.Row])
					{
					case (int)GroceryItems.Home:
						menuCell.UpdateCell (GroceryResources.Home, "Images/LHN/home_icon.png",null,string.Empty);
						menuCell.SetAccessibilityId("lhn_home_accessibility_id");

						break;
					case (int)GroceryItems.BrowseAllGroceries:
						menuCell.UpdateCell (GroceryResources.Shop_All_Grocery, "Images/LHN/shop_icon.png",null,string.Empty);
						menuCell.SetAccessibilityId("lhn_shopallgrocery_accessibility_id");
						break;
					case (int)GroceryItems.Favourites:
						menuCell.UpdateCell (GroceryResources.Favourites_title_LHN, "Images/LHN/favourites_icon.png",null,string.Empty);
						menuCell.SetAccessibilityId("lhn_favourites_accessibility_id");
						break;
					case (int)GroceryItems.SpecialOffers:
						menuCell.UpdateCell (GroceryResources.Avocado_Special_offers, "Images/LHN/icon_offers.png",null,string.Empty);
						menuCell.SetAccessibilityId("lhn_specialoffers_accessibility_id");
						break;
					case (int)GroceryItems.BookSlot:
						menuCell.UpdateCell (GroceryResources.Book_a_slot, "Images/LHN/book_a_slot_icon.png",null,string.Empty);
						menuCell.SetAccessibilityId("lhn_bookaslot_accessibility_id");
						break;
					case (int)GroceryItems.MyOrders:
						menuCell.UpdateCell(GroceryResources.My_orders, "Images/LHN/my_orders_icon.png",null,string.Empty);
						menuCell.SetAccessibilityId("lhn_myorders_accessibility_id");
						break;
					// Only the Clubcard cell passes a fourth icon, which marks an external link.
					// The other cells pass string.Empty.
					case (int)GroceryItems.Clubcard:
						string clubcardDisplayName = GroceryResources.LHN_CLUBCARD_POINTS;
						string clubcardIconFileName = "Images/LHN/clubcard_icon.png";
					
						menuCell.UpdateCell(clubcardDisplayName, clubcardIconFileName,null, "Galtatia.UI/General/general_external_apps_link_icon.png");
						menuCell.SetAccessibilityId("lhn_clubcard_accessibility_id");
						break;
					case (int)GroceryItems.HelpSupport:
						menuCell.UpdateCell(GroceryResources.LHN_Help_And_Support, "Images/LHN/help_icon.png",null,string.Empty);
						menuCell.SetAccessibilityId("lhn_help_accessibility_id");
						break;
					// The label names the language the app will switch to, not the current one,
					// and is refreshed each time the cell is drawn.
					case (int)GroceryItems.SwitchLanguage:
						Language nextLanguage = GroceryIOC.Resolve<ILanguageController>().LanguageToSwitch();
						menuCell.UpdateCell(nextLanguage.DisplayName,"Images/LHN/translate_icon.png",null,string.Empty);
						menuCell.SetAccessibilityId("lhn_switchlanguage_accessibility_id");
						break;
					}

					return menuCell;
					// Sections other than Groceries get no cell.
					default:
					return null;
				}
			}

		public override int RowsInSection (UITableView tableview, int section)
		{
			return NumberOfRowsForSection(section);
		}

		/// <summary>
		/// For the Groceries section, the base default count minus its reducing factor, e.g. a
		/// default of 9 and a factor of 1 gives 8 rows. Any other section has none.
		/// </summary>
		public virtual int NumberOfRowsForSection(int section)
		{
			// Return the number of rows for each section		
			switch(section)
			{
			case (int)HeaderSections.Groceries:	
			
				return defaultNumberOfRowsForSection[(int)HeaderSections.Groceries] - reducingFactor[(int)HeaderSections.Groceries];
			}
			return 0;
	}
		
		/// <summary>
		/// Numbers the of sections.
		/// </summary>
		/// <returns>
		/// The of sections.
		/// </returns>
		/// <param name='tableView'>
		/// Table view.
		/// </param>
		public override int NumberOfSections (UITableView tableView)
		{
			return numberOfSection;
		}

		//****************************************************************
		// Get the header view for the specified section
		//
		public override UIView GetViewForHeader (UITableView tableView, int section)
		{
			switch (section)
			{
			case (int)HeaderSections.Groceries:
				MenuCellHeader headerView = tableView.LoadViewFromNib("MenuCellHeader") as MenuCellHeader;
				headerView.InitView(GroceryResources.LHN_GROCERIES);
				return headerView;
			}
			return null;
		}
		/// <summary>
		/// Gets the height for row.
		/// </summary>
		/// <returns>
		/// The height for row.
		/// </returns>
		/// <param name='tableView'>
		/// Table view.
		/// </param>
		/// <param name='indexPath'>
		/// Index path.
		/// </param>
		public override float GetHeightForRow (UITableView tableView, NSIndexPath indexPath)
		{
			//The size of each section
			switch (indexPath.Section)
			{
			case (int)HeaderSections.Groceries:
				return MenuCell.CellHeight;
			default:
				return 0;
			}
		}
		/// <summary>
		/// Gets the height for header.
		/// </summary>
		/// <returns>
		/// The height for header.
		/// </returns>
		/// <param name='tableView'>
		/// Table view.
		/// </param>
		/// <param name='sectionIdx'>
		/// Section index.
		/// </param>
		public override float GetHeightForHeader (UITableView tableView, int sectionIdx)
		{
			// The same header height applies to every section index.
			return MenuCellHeader.CellHeight;
		}
        /// <summary>
        /// Cancel is the alert's cancel button at index 0 and OK is the other button at index 1, so
        /// only OK opens the stored URL.
        /// </summary>
        protected virtual void AlertViewClicked(object alertView, UIButtonEventArgs b)
        {
            if (b.ButtonIndex == 1)
            { //Yes has been selected
                UIApplication.SharedApplication.OpenUrl(externalURL);
            }
        }

        /// <summary>
        /// The row is kept as the alert's tag. The Clicked handler is attached after Show and still
        /// runs for the user's tap.
        /// </summary>
        protected void CreateAlertView(int row)
        {          
	        UIAlertView alertWindow = new UIAlertView(string.Empty,GroceryResources.LHN_Alert_Message_leaving_the_App,null,GroceryResources.Cancel,GroceryResources.OK);
	        alertWindow.Tag = row;
			alertWindow.Show();
			alertWindow.Clicked+= AlertViewClicked;
        }
		#endregion
	}
}
