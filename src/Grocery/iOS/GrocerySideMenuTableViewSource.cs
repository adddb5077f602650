/*
 * Builds the side menu's table in three sections: grocery screens, other retailer apps, and help.
 * Each row is drawn as a MenuCell, and each tap is sent through AppDelegate to a newly created
 * screen. Rows can be hidden at construction. RowsToBeSkipped turns the hidden index paths into a
 * per-row offset table and per-section counts. Cell, tap and row-count code then adds that offset
 * to the visible row to get the logical row the constants name. Taps on rows that leave the app
 * show a confirmation alert whose Tag carries the logical row, and AlertViewClicked acts on it
 * once OK is pressed.
 */
using System;
using Galtatia.iOS.UI;
using MonoTouch.UIKit;
using CCube.IOS.Core.Extensions;
using Grocery.Resources;
using MonoTouch.Dialog;
using CCube.Core.ActionVOs;
using Grocery.Common;
using System.Collections.Generic;
using MonoTouch.Foundation;
using Galtatia.Common;
using MonoTouch.CoreAnimation;
using Galtatia.iOS.Utils;

namespace Grocery.iOS
{
	public class GrocerySideMenuTableViewSource : UITableViewSource
	{
		#region constants

		/// <summary>
		/// Section indices, matched against indexPath.Section by every table callback below.
		/// </summary>
		private const int EGroceries = 0;
		private const int EGaltatiaApps = 1;
		private const int EAboutThisApp = 2;
		//groceries array index
		private const int EHome = 0;
		/// <summary>
		/// Logical row indices inside the groceries section; a visible row plus its rowDisplay
		/// offset is compared with these.
		/// </summary>
		private const int EShopAllGrocery = 1;
		private const int EFavourites = 2;
		private const int EBuyLists = 3;
		private const int ESpecialOffers = 4;
		private const int EBookASlot = 5;
		private const int EMyOrders = 6;
		//other apps array index
		private const int EAddYourClubCard = 0;
		/// <summary>
		/// Logical rows of the apps section run club card 0, store finder 1, real food 2, then
		/// clothing through books 3 to 7. With the default count of 7 rows, logical row 7 is only
		/// reached if a caller passes a larger count.
		/// </summary>
		private const int ERealFood = 2;
		private const int EStoreFinder = 1;
		private const int FFClothing = 3;
		private const int EWinebythecase = 4;
		private const int EDirect = 5;
		private const int EBlinkBoxMusic = 6;
		private const int EBlinkBoxBooks=7;
		/// <summary>
		/// The help section's row values repeat 0 and 1 from the other sections; the outer switch
		/// on the section keeps them apart.
		/// </summary>
		private const int EHelpAndSupport = 0;
		private const int EFeedback = 1;
	
		#endregion

		/// <summary>
		/// Resolved once in the constructor; answers the sign-in, amend-order and club card queries
		/// that both taps and cells depend on.
		/// </summary>
		protected IGroceryController groceryController;
		
		/// <summary>
		/// Each string serves both as the dequeue reuse identifier and as the nib name handed to
		/// LoadViewFromNib.
		/// </summary>
		private const string MenuCellHeaderIdentifier = "MenuCellHeader";
		private const string MenuCellIdentifier = "MenuCell";

		#region ICON_PATH	
		
		/// <summary>
		/// Icon paths are passed as the second argument of MenuCell.UpdateCell;
		/// ExternalLinkIconPath goes in the fourth slot only for rows that leave the app.
		/// </summary>
		private const string ClubCardIconPath = "Images/LHN/clubcard_icon.png";
		private const string AddClubCardIconPath = "Images/LHN/add_clubcard_icon.png";
		private const string HomeIconPath = "Images/LHN/home_icon.png";
		private const string ShopIconPath = "Images/LHN/shop_icon.png";
		private const string FavouritesIconPath = "Images/LHN/favourites_icon.png";
		private const string BookASlotIconPath = "Images/LHN/book_a_slot_icon.png";
		private const string MyOrdersIconPath = "Images/LHN/my_orders_icon.png";
		private const string SeasonalBuyListIconPath = "Images/Icons/icon_seasonal_buy_list.png";
		private const string SpecialOffersIconPath = "Images/Icons/icon_offers.png";
		private const string RealFoodIconPath = "Images/LHN/realfood_icon.png";
		private const string ExternalLinkIconPath = "Images/LHN/external_apps_link_icon.png";
		private const string StoreFinderIconPath = "Images/LHN/storefinder_icon.png";
		private const string FFIconPath = "Images/LHN/icon_ff.png";
		private const string WineByCaseIconPath = "Images/LHN/wine_by_case_icon.png";
		private const string GaltatiaDirectIconPath = "Images/LHN/direct_icon.png";
		private const string BlinkBoxMusicIconPath = "Images/LHN/blinkbox_music_icon.png";
		private const string BlinkBoxBooksIconPath = "Images/LHN/blinkbox_books_icon.png";
		private const string HelpIconPath = "Images/LHN/help_icon.png";
		private const string FeedBackIconPath = "Images/LHN/icon_feeback.png";
		#endregion

		protected int[,] rowDisplay = new int[3, 10];//represents rows skipped up to each row in each section
		/// <summary>
		/// Holds exactly three entries and rowDisplay is 3 by 10, so more than three sections, or
		/// more than ten rows in a section, would index out of range in RowsToBeSkipped.
		/// </summary>
		protected List<int> reducingFactor = new List<int> {0,0,0};//represents rows skipped In Each Section
		protected int numberOfSection = 3;
		/// <summary>
		/// Both values are overwritten by the constructor; these initialisers only match the
		/// defaults it passes.
		/// </summary>
		protected int[] defaultNumberOfRowsForSection = new []{7,7,2};
		protected int selectedSection = 0;
		
		/// <summary>
		/// Default layout: three sections of 7, 7 and 2 rows, optionally minus the given hidden
		/// rows.
		/// </summary>
		public GrocerySideMenuTableViewSource(NSIndexPath[] rowsToSkipped = null) : this (3, new []{7,7,2}, rowsToSkipped)
		{
		}
		public GrocerySideMenuTableViewSource (int sections, int[] rows, NSIndexPath[] rowsToSkipped = null)
		{
			groceryController = GroceryIOC.Resolve<IGroceryController> ();
			numberOfSection = sections;
			defaultNumberOfRowsForSection = rows;
			// Must run after numberOfSection and defaultNumberOfRowsForSection are set, since it
			// loops over them to size each section.
			RowsToBeSkipped (rowsToSkipped);
			selectedSection = 0;
		}
		
		#region RowsTobeSkipped
		/// <summary>
		/// Example: hiding (0,1) in the groceries section gives rowDisplay[0,0]=0 and
		/// rowDisplay[0,1..5]=1, with reducingFactor[0]=1. The table then shows 6 rows, and visible
		/// row 1 maps to 1+1=2, favourites.
		/// </summary>
		public void RowsToBeSkipped (NSIndexPath[] rowsToSkipped = null)
		{
			//Update The Section and Row Indexes Array
			for (int section = 0; section < numberOfSection; section++) {
				// Running count of this section's logical rows hidden so far; it is also the
				// offset stored for the next visible row.
				int numberOfRowsToBeReduced = 0;
				for (int row = 0; row < defaultNumberOfRowsForSection[section]; row++) {
					if (rowsToSkipped != null) {
						// For a non-matching path, the entry at the row's visible position gets
						// the current count; a matching path bumps the count and stops. An empty
						// array writes nothing, leaving earlier values, which are zero on the
						// first call.
						foreach (var indexPath in rowsToSkipped) {
							if (indexPath.Section == section && indexPath.Row == row) {
								++numberOfRowsToBeReduced;
								break;
							} else {
								rowDisplay [section, row - numberOfRowsToBeReduced] = numberOfRowsToBeReduced;
							}
						}
					} else {
						// Without hidden rows, every offset is zero, so visible and logical rows
						// are the same.
						rowDisplay [section, row] = numberOfRowsToBeReduced;
					}
				}
				// Read by NumberOfRowsForSection to shrink the section's row count.
				reducingFactor [section] =  numberOfRowsToBeReduced;
			}
		}
		#endregion

		public bool IsGrocerySelected()
		{
			// True when the last accepted tap was in the groceries section, or before any tap,
			// since selectedSection starts at 0.
			if (selectedSection == EGroceries) {
				return true;
			}

			return false;
		}

		public override void RowSelected (UITableView tableView, NSIndexPath indexPath)
		{
			// Cleared by branches that only show the login screen, so selectedSection keeps its
			// old value.
			bool setSelected = true;
			switch (indexPath.Section) {
				case EGroceries:
				// Converts the visible row to its logical row; every inner switch below does the
				// same.
				switch (indexPath.Row + rowDisplay [indexPath.Section, indexPath.Row]) {
					#region Groceries
					case EHome:
					// Most branches close the menu first, then show a freshly constructed screen
					// through SelectViewController.
					AppDelegate.Instance ().ToggleSideMenu ();
					AppDelegate.Instance ().SelectViewController (AppDelegate.Instance ().MainViewController ());
					break;

					case EShopAllGrocery:
					AppDelegate.Instance ().ToggleSideMenu ();
					ShowAllGroceryContainerbaseViewController showAllGroceryController = new ShowAllGroceryContainerbaseViewController ();
					AppDelegate.Instance ().SelectViewController (showAllGroceryController);
					break;

					case EFavourites:
					AppDelegate.Instance ().ToggleSideMenu ();
							if (groceryController.SignedIn ()) {
						FavouriteHubViewController favouritesHubViewController = new FavouriteHubViewController ();
						AppDelegate.Instance ().SelectViewController (favouritesHubViewController);					
					} else {
						// Signed-out users still get the favourites screen, with the login shown
						// over it, but the tap is not recorded as the selected section.
						FavouriteHubViewController favouritesHubViewController = new FavouriteHubViewController ();
						AppDelegate.Instance ().SelectViewController (favouritesHubViewController);
						GroceryIOC.Resolve<Galtatia.iOS.UI.IUserManager> ().ShowLogin ();
						setSelected = false;
					}
					break;

					case EBuyLists:
					AppDelegate.Instance ().ToggleSideMenu ();
					BuyListContainerViewController buyList = new BuyListContainerViewController ();
					AppDelegate.Instance ().SelectViewController (buyList);
					break;


					case ESpecialOffers:
					AppDelegate.Instance ().ToggleSideMenu ();
					SpecialOffersContainerViewController specialOffersViewController = new SpecialOffersContainerViewController (null);
					AppDelegate.Instance ().SelectViewController (specialOffersViewController);
					break;

					case EBookASlot:
					AppDelegate.Instance ().ToggleSideMenu ();
							if (groceryController.SignedIn ()) {
						// Booking starts before the screen is chosen; in amend-order mode the
						// delivery type step is skipped and the slot picker opens directly.
						AppDelegate.Instance ().StartBookingSlot (null);

						if (groceryController.IsInAmendOrderMode ()) {
							ChooseDeliverySlotViewController chooseDeliverySlotViewController = new ChooseDeliverySlotViewController (BookASlotActionType.None);
							AppDelegate.Instance ().SelectViewController (chooseDeliverySlotViewController);
						} else {
							ChoseDeliveryTypeViewController choseDelievryController = new ChoseDeliveryTypeViewController ();
							AppDelegate.Instance ().SelectViewController (choseDelievryController);							
						}
					} else {
						// Signed out, this tap opens no booking screen at all, only the login.
						GroceryIOC.Resolve<Galtatia.iOS.UI.IUserManager> ().ShowLogin ();
						setSelected = false;
					}
					break;

					case EMyOrders:
					AppDelegate.Instance ().ToggleSideMenu ();
					if (groceryController.SignedIn ())
					{
						MyOrdersViewController myOrders = new MyOrdersViewController ();
						AppDelegate.Instance ().SelectViewController (myOrders);
					} else {
						// Unlike favourites, setSelected stays true here, so the section is
						// recorded even though the login is shown.
						MyOrdersViewController myOrders = new MyOrdersViewController ();
						AppDelegate.Instance ().SelectViewController (myOrders);
						GroceryIOC.Resolve<Galtatia.iOS.UI.IUserManager> ().ShowLogin ();
					}
					break;
					#endregion
				}
				break;

				case EGaltatiaApps:
				switch (indexPath.Row + rowDisplay [indexPath.Section, indexPath.Row]) {
					#region OtherGaltatiaApps
					case EAddYourClubCard:
					// Only an empty string, not null, for either postcode or number sends the user
					// to registration; otherwise the points screen opens.
					if((groceryController.Clubcard().ClubcardPostcode == string.Empty) || (groceryController.Clubcard().ClubcardNumber == string.Empty))
					{
						AppDelegate.Instance ().ToggleSideMenu ();
						ClubcardRegistrationViewController clubcardRegistrationViewController = new ClubcardRegistrationViewController (null);
						AppDelegate.Instance ().SelectViewController (clubcardRegistrationViewController);
					}
					else
					{
						AppDelegate.Instance ().ToggleSideMenu ();	
						ClubcardViewController clubcardViewController = new ClubcardViewController (true);
						AppDelegate.Instance ().SelectViewController (clubcardViewController);
					}
					break;
					
					case EStoreFinder:
					AppDelegate.Instance ().ToggleSideMenu ();	
					GroceryWebViewController externalWebViewController = new GroceryWebViewController ("http://www.retailer.example/store-locator/uk/apps/iphone/", "Store locator", false);
					AppDelegate.Instance ().SelectViewController (externalWebViewController);
					break;
					

					case ERealFood:
					case FFClothing:
					case EWinebythecase:
					case EDirect:
					case EBlinkBoxMusic:
					case EBlinkBoxBooks:
						// The alert's Tag is the logical row, which AlertViewClicked switches on;
						// the menu closes after the alert is shown.
						CreateAlertView(indexPath.Row + rowDisplay [indexPath.Section, indexPath.Row]);
						AppDelegate.Instance ().ToggleSideMenu ();
					break;
					#endregion
				}
				break;

				case EAboutThisApp:
				switch (indexPath.Row + rowDisplay [indexPath.Section, indexPath.Row]) {
					//Help and About
					case EHelpAndSupport:
					AppDelegate.Instance ().ToggleSideMenu ();	
					HelpAndAboutViewController helpAndAboutViewController = new HelpAndAboutViewController();
					AppDelegate.Instance ().SelectViewController (helpAndAboutViewController);
					break;
					
					case EFeedback:
					AppDelegate.Instance ().ToggleSideMenu ();
					HelpAndAboutViewController helpAndAboutController = new HelpAndAboutViewController();
					AppDelegate.Instance ().SelectViewController (helpAndAboutController);
					// The survey page is pushed onto the navigation controller on top of the help
					// screen just selected.
					GroceryWebViewController externalWebController = new GroceryWebViewController ("https://secure.opinionlab.com/ccc01/o.asp?id=OPINIONLAB_SURVEY_ID", GroceryResources.HELP_AND_ABOUT_FEEDBACK_TITLE_NEW, false, true);
					GaltatiaAppDelegate.Instance().NavController.PushViewController(externalWebController, true);
					break;
				}
				break;

				// Reached only for sections beyond the three known ones, which falls back to the
				// home screen.
				default:
				AppDelegate.Instance ().ToggleSideMenu ();
				AppDelegate.Instance ().SelectViewController (AppDelegate.Instance ().MainViewController ());
				break;
			}

			// Recorded after the switch so that IsGrocerySelected reflects the last accepted tap.
			if(setSelected)
			{
				selectedSection = indexPath.Section;	
			}
		}
	
		//define the app cells for each section
		public override UITableViewCell GetCell (UITableView tableView, NSIndexPath indexPath)
		{				
			if (indexPath.Section == EGroceries) {
				// A cell is reused when one is available; otherwise it is loaded from the nib and
				// initialised once.
				MenuCell cell = tableView.DequeueReusableCell (MenuCellIdentifier) as MenuCell;
				if (cell == null) {
					cell = MenuCellIdentifier.LoadViewFromNib (tableView) as MenuCell;
					cell.InitCell ();
					cell.ClipsToBounds = true;
				}
				// Generic id applied first, then replaced by the row-specific id in each case
				// below.
				cell.SetAccessibilityId ("row_list");

				switch (indexPath.Row + rowDisplay [indexPath.Section, indexPath.Row]) {
					#region Groceries
					case EHome:
					cell.UpdateCell (GroceryResources.Home, HomeIconPath, null, "");
					cell.SetAccessibilityId ("lhn_home_accessibility_id");
					break;
					
					case EShopAllGrocery:
					cell.UpdateCell (GroceryResources.Shop_All_Grocery, ShopIconPath, null, "");
					cell.SetAccessibilityId ("lhn_shopallgrocery_accessibility_id");
					break;
					
					case EFavourites:
					cell.UpdateCell (GroceryResources.Favourites_title_LHN, FavouritesIconPath, null, "");
					cell.SetAccessibilityId ("lhn_favourites_accessibility_id");
					break;

					case EBookASlot:
					cell.UpdateCell (GroceryResources.Book_a_slot, BookASlotIconPath, null, "");
					cell.SetAccessibilityId ("lhn_bookaslot_accessibility_id");
					break;

					case EMyOrders:
					cell.UpdateCell (GroceryResources.My_orders, MyOrdersIconPath, null, "");
					cell.SetAccessibilityId ("lhn_myorders_accessibility_id");
					break;

					case EBuyLists:
					string title  = string.Empty;
					// The title comes from the cached buy list for a fixed id. A missing cache
					// entry or an empty description falls back to the default title resource.
					BuyListImageCache myImageCache = BuyListCacheManager.BuyListCacheForBuyListId ("G00004704");
					if(myImageCache != null)
					{
						title  = myImageCache.BuylistDescription;
					}

					if(string.IsNullOrEmpty(title)){
						title = GroceryResources.AVOCADO_BUYLIST_DEFAULT_TITLE;
					}
					cell.UpdateCell (title, SeasonalBuyListIconPath, null, "");
					cell.SetAccessibilityId ("lhn_buylists_accessibility_id");
					break;

					case ESpecialOffers:
					cell.UpdateCell (GroceryResources.Avocado_Special_offers, SpecialOffersIconPath, null, "");
					cell.SetAccessibilityId ("lhn_specialoffers_accessibility_id");
					break;
					#endregion
				}
				return cell;
			} else if (indexPath.Section == EGaltatiaApps) {
				MenuCell cell = tableView.DequeueReusableCell (MenuCellIdentifier) as MenuCell;
				if (cell == null) {
					cell = MenuCellIdentifier.LoadViewFromNib (tableView) as MenuCell;
					cell.InitCell ();
				}

				switch (indexPath.Row + rowDisplay [indexPath.Section, indexPath.Row]) {
					#region OtherGaltatiaApps
					case EAddYourClubCard:
					// Both the title and the icon switch together on whether club card data is
					// available.
					string title = (!groceryController.Clubcard().IsClubcardDataAvailable)? GroceryResources.LHN_Add_your_Clubcard : GroceryResources.LHN_CLUBCARD_POINTS;
					string iconPath = (!groceryController.Clubcard().IsClubcardDataAvailable)? AddClubCardIconPath: ClubCardIconPath;
					cell.UpdateCell (title, iconPath, null, "");
					cell.SetAccessibilityId ("lhn_clubcard_accessibility_id");
					break;
					
					case ERealFood:
					cell.UpdateCell (GroceryResources.LHN_Real_food, RealFoodIconPath, null, ExternalLinkIconPath);
					cell.SetAccessibilityId ("lhn_realfood_accessibility_id");
					break;
					
					case EStoreFinder:
					cell.UpdateCell (GroceryResources.LHN_Store_finder, StoreFinderIconPath, null, "");
					cell.SetAccessibilityId ("lhn_storefinder_accessibility_id");
					break;
					
					case FFClothing:
					cell.UpdateCell (GroceryResources.LHN_Clothing, FFIconPath, null, ExternalLinkIconPath);
					cell.SetAccessibilityId ("lhn_clothing_accessibility_id");
					break;
					
					case EWinebythecase:
					cell.UpdateCell (GroceryResources.LHN_Wine_bythe_case, WineByCaseIconPath, null, ExternalLinkIconPath);
					cell.SetAccessibilityId ("lhn_wine_accessibility_id");
					break;
					
					case EDirect:
					cell.UpdateCell (GroceryResources.LHN_Direct, GaltatiaDirectIconPath, null, ExternalLinkIconPath);
					cell.SetAccessibilityId ("lhn_direct_accessibility_id");
					break;

					case EBlinkBoxMusic:
					cell.UpdateCell (GroceryResources.LHN_BlinkBox_Music, BlinkBoxMusicIconPath, null, ExternalLinkIconPath);
					cell.SetAccessibilityId ("lhn_blinkboxmusic_accessibility_id");
					break;
					
					case EBlinkBoxBooks:
					cell.UpdateCell (GroceryResources.LHN_BlinkBox_Books, BlinkBoxBooksIconPath, null, ExternalLinkIconPath);
					cell.SetAccessibilityId ("lhn_blinkboxbook_accessibility_id");
					break;
					#endregion
				}
				return cell;
			} else if (indexPath.Section == EAboutThisApp) {
				MenuCell cell = tableView.DequeueReusableCell (MenuCellIdentifier) as MenuCell;
				if (cell == null) {
					cell = MenuCellIdentifier.LoadViewFromNib (tableView) as MenuCell;
					cell.InitCell ();
				}

				switch (indexPath.Row + rowDisplay [indexPath.Section, indexPath.Row]) {
					#region HelpApp Info
					case EHelpAndSupport:
					cell.UpdateCell (GroceryResources.LHN_Help_And_Support, HelpIconPath, null, "");
					cell.SetAccessibilityId ("lhn_help_accessibility_id");
					break;
					
					case EFeedback:
					cell.UpdateCell (GroceryResources.HELP_AND_ABOUT_FEEDBACK_ON_THIS_APP, FeedBackIconPath, null, "");
					cell.SetAccessibilityId ("lhn_feedback_accessibility_id");
					break;
					#endregion
				}
				return cell;
			}	
			// Sections outside the three known ones get no cell.
			return null;
		}

		public override int RowsInSection (UITableView tableview, int section)
		{
			return NumberOfRowsForSection(section);
		}

		/// <summary>
		/// Virtual so subclasses can change counts. The visible count is the configured count minus
		/// the hidden rows, for example 7 − 1 = 6. Sections past index 2 report 0 even if
		/// numberOfSection is larger.
		/// </summary>
		public virtual int NumberOfRowsForSection (int section)
		{
			switch (section) {
				case EGroceries:
				return defaultNumberOfRowsForSection[section] - reducingFactor[EGroceries];

				case EGaltatiaApps:
				return defaultNumberOfRowsForSection[section] - reducingFactor[EGaltatiaApps];

				case EAboutThisApp:
				return defaultNumberOfRowsForSection[section] - reducingFactor[EAboutThisApp];

				default:
				return 0;
			}
		}

		public override int NumberOfSections (UITableView tableView)
		{
			return numberOfSection;
		}

		/// <summary>
		/// A new header is loaded from the nib on every call, with no reuse.
		/// </summary>
		public override UIView GetViewForHeader (UITableView tableView, int section)
		{
			switch (section) {
				case EGroceries:
				MenuCellHeader groceryHeader = MenuCellHeaderIdentifier.LoadViewFromNib (tableView) as MenuCellHeader;
				groceryHeader.InitView (GroceryResources.LHN_GROCERIES);
				return groceryHeader;

				case EGaltatiaApps:
				MenuCellHeader galtatiaAppsHeader = MenuCellHeaderIdentifier.LoadViewFromNib (tableView) as MenuCellHeader;
				galtatiaAppsHeader.InitView (GroceryResources.LHN_OTHER_GALTATIA_APPS);
				return galtatiaAppsHeader;

				case EAboutThisApp:
				MenuCellHeader aboutAppHeader = MenuCellHeaderIdentifier.LoadViewFromNib (tableView) as MenuCellHeader;
				aboutAppHeader.InitView (GroceryResources.LHN_ABOUT_THIS_APP);
				return aboutAppHeader;

				default:
				return null;
			}
		}
		
		/// <summary>
		/// All three sections share MenuCell.CellHeight; any other section is given zero height.
		/// </summary>
		public override float GetHeightForRow (UITableView tableView, NSIndexPath indexPath)
		{
			if (indexPath.Section == EGroceries) {
				return MenuCell.CellHeight;
			} else if (indexPath.Section == EGaltatiaApps) {
				return MenuCell.CellHeight;
			} else if (indexPath.Section == EAboutThisApp) {
				return MenuCell.CellHeight;
			}
			return 0f;
		}

		public override float GetHeightForHeader (UITableView tableView, int sectionIdx)
		{
			switch (sectionIdx) {
				case EGroceries:
				case EGaltatiaApps:
				case EAboutThisApp:
				return MenuCellHeader.CellHeight;

				default:
				return 0;
			}
		}

		/// <summary>
		/// Marks the user as signed out with the response before the app is reset to the home
		/// screen.
		/// </summary>
		public void HandleLogoutResponse (ActionResponse response)
		{
			groceryController.SetUserSignedOut(response);
			AppDelegate.Instance().ResetToHomeScreen();
		}

		/// <summary>
		/// Receives alerts built by CreateAlertView. Button 1 is OK, because Cancel is the cancel
		/// button at index 0, so Cancel does nothing.
		/// </summary>
		protected virtual void AlertViewClicked (Object alertView, UIButtonEventArgs b) 
		{
			var alert = (alertView as UIAlertView);
			// The Tag holds the logical row in the apps section, so the same row constants pick
			// the link or app to open.
			if (b.ButtonIndex == 1) {
				switch(alert.Tag){
					case ERealFood:
						UIApplication.SharedApplication.OpenUrl (new NSUrl ("http://realfood.retailer.example"));
					break;
					case FFClothing:
						UIApplication.SharedApplication.OpenUrl (new NSUrl ("http://www.clothing-retailer.example/?utm_source=retailer_mobile_app&utm_medium=mobile_app&utm_campaign=Grocery_button"));
					break;
					case EWinebythecase:
						UIApplication.SharedApplication.OpenUrl (new NSUrl("http://m.retailer.example/mt/www.retailer.example/wine/"));
					break;
					case EDirect:
						UIApplication.SharedApplication.OpenUrl (new NSUrl("http://m.retailer.example/mt/www.retailer.example/direct?icid=Avocado_Direct_Homepage_LeftNav"));
					break;
					case EBlinkBoxMusic:
						GaltatiaAppLauncher.LaunchApp (Galtatia.iOS.Utils.EGaltatiaApps.eGaltatiaBlinkBox);
					break;
					case EBlinkBoxBooks:
						GaltatiaAppLauncher.LaunchApp (Galtatia.iOS.Utils.EGaltatiaApps.eGaltatiaBlinkBoxBooks);
					break;
					default:
					break;
				}
			}
		}
		
		/// <summary>
		/// Builds a Cancel/OK alert warning that the user is leaving the app, tagged with the
		/// logical row of the tapped apps-section item.
		/// </summary>
		protected void CreateAlertView(int tag) 
		{
			var alert = new UIAlertView(string.Empty,
			                            GroceryResources.LHN_Alert_Message_leaving_the_App,
			                            null,
			                            GroceryResources.Cancel,
			                            GroceryResources.OK);
			// The tag is the only link between the alert and the row that raised it, so
			// AlertViewClicked depends on it matching a row constant.
			alert.Tag = tag;
			alert.Show ();
			alert.Clicked += AlertViewClicked;
		}
	}
}
