using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using CCube.Core.ActionVOs;
using CCube.Core.Connector;
using CCube.Core.Connector.Commands.Tactical;
using CCube.Core.Database;
using CCube.Core.DataCmdResponseVOs;
using CCube.Core.Logger;
using CCube.Core.SystemProfile;
using CCube.Grocery;
using Galtatia.Common.PlatformServices;
using Galtatia.iOS.UI;
using Core.Support.iOS;
using Grocery.Common;
using Grocery.Resources;
using TinyIoC;

namespace Grocery.iOS
{
	/// <summary>
	/// The app's central class: starts the framework, the database and the controllers, builds the window with the
	/// container and its side menu, and serves the actions that the screens share (alerts, progress, navigation, basket).
	/// </summary>
	public abstract class AppDelegate : GaltatiaAppDelegate, IGroceryControlDelegate
	{
		const string PlatformNameValue = "iOS";
		const string UviKey = "UVI";
		const string UviExpiryKey = "UVI_EXPIRY";
		const string SeasonalBuyListId = "G00004704";

		GrocerySideMenuTableViewSource sideMenuSource;
		UIViewController mainViewController;
		IBookingSlotContinueDelegate bookingSlotContinueDelegate;
		readonly INetworkService networkService = new IOSNetworkService ();
		readonly ISettingsService settingsService = new SettingsService ();
		readonly IResourceService resourceService = new ResourceService ();

		#region Made by the app
		protected abstract GrocerySideMenuTableViewSource CreateGrocerySideMenu ();

		protected abstract IDBOriginator CreateDBOriginator ();

		protected abstract IGroceryFactory CreateGroceryFactory ();

		protected abstract Dictionary<string, Dictionary<string, string>> GetApplicationParameters ();

		protected abstract string OmnitureApplicationName { get; }

		protected abstract string OmnitureProp10Name { get; }

		/// <summary>
		/// The app status check's answer: up to date, expiring soon, expired or temporarily unavailable.
		/// </summary>
		public abstract void ApplicationStatusUpdated (ApplicationStatus status);
		#endregion

		public static new AppDelegate Instance ()
		{
			return UIApplication.SharedApplication.Delegate as AppDelegate;
		}

		#region Launch
		public override bool FinishedLaunching (UIApplication application, NSDictionary launchOptions)
		{
			InitialiseCCube (LogTypes.All, LogLevels.Error, new SystemProfileInfo ());
			DBManager.Initialise (CreateDBOriginator ());

			Dictionary<string, Dictionary<string, string>> parameters = GetApplicationParameters ();
			foreach (Dictionary<string, string> connectorParameters in parameters.Values)
			{
				connectorParameters["appversion"] = ApplicationVersionNumber ();
			}
			ConnectorManager.Instance ().SetParameters (parameters);

			GroceryIOC.Register (CreateGroceryFactory ());
			// What the screens resolve beside the factory's controllers: the app's options, the seasonal buy list and the shopping lists.
			TinyIoCContainer.Current.Register<IAppOptions, ApplicationOptions> (new ApplicationOptions ());
			TinyIoCContainer.Current.Register<IBuyListController, BuyListProvider> (new BuyListProvider (SeasonalBuyListId), SeasonalBuyListId);
			TinyIoCContainer.Current.Register<IShoppingListsController, ShoppingListsProvider> (new ShoppingListsProvider ());
			GroceryIOC.Initialise (this);
			GroceryIOC.Resolve<IAppOptions> ().Initialise ();
			GroceryIOC.Resolve<IAnalyticsController> ().ConfigureAppMeasurement (OmnitureApplicationName, OmnitureProp10Name);
			// The image cache is cleared once a week, as the app starts.
			GroceryManager.Instance.CheckImageCacheShouldClear ();

			ErrorPanelManager.Instance ().ErrorPanelFactory = new DefaultErrorPanelFactory ();
			sideMenuSource = CreateGrocerySideMenu ();
			InitialiseUI ();
			window.MakeKeyAndVisible ();
			return true;
		}

		protected override GaltatiaContainerViewController CreateContainerViewController ()
		{
			return new GroceryContainerViewController ();
		}

		/// <summary>
		/// The home screen.
		/// </summary>
		public override UIViewController MainViewController ()
		{
			// A screen that has left the navigation is disposed (GroceryViewController.ViewDidDisappear), and so is every screen under the top
			// when the navigation goes back home (PopToViewControllerInNavgiationController): then a new home screen is made.
			if (mainViewController == null || mainViewController.Handle == IntPtr.Zero || (mainViewController.IsViewLoaded && mainViewController.NavigationController == null))
			{
				mainViewController = new DashboardiPhoneContainerViewController ();
			}
			return mainViewController;
		}

		public override UITableViewSource SideMenuSource ()
		{
			return sideMenuSource;
		}

		public override IUserManager UserManager ()
		{
			return GroceryIOC.Resolve<IUserManager> ();
		}

		/// <summary>
		/// The app's grocery controller (the one the factory registered).
		/// </summary>
		protected IGroceryController GroceryController
		{
			get { return GroceryIOC.Resolve<IGroceryController> (); }
		}

		public GroceryContainerViewController GroceryContainerViewController
		{
			get { return containerViewController as GroceryContainerViewController; }
		}

		/// <summary>
		/// The app's version, as the store knows it (CFBundleShortVersionString).
		/// </summary>
		public string ApplicationVersionNumber ()
		{
			return NSBundle.MainBundle.ObjectForInfoDictionary ("CFBundleShortVersionString").ToString ();
		}
		#endregion

		#region Side menu and navigation
		public void ToggleSideMenu ()
		{
			SideMenuContainerViewController.ToggleSideMenu ();
		}

		public void ResetToHomeScreen ()
		{
			GroceryContainerViewController.ResetToHomeScreen ();
		}

		public void PopToViewControllerInNavgiationController (UINavigationController navigationController, UIViewController viewController = null)
		{
			GroceryContainerViewController.PopToViewControllerInNavgiationController (navigationController, viewController);
		}

		public void PopToViewControllerOfTypeInNavgiationController (UINavigationController navigationController, Type viewControllerType)
		{
			GroceryContainerViewController.PopToViewControllerOfTypeInNavgiationController (navigationController, viewControllerType);
		}

		public void ShowViewFullScreen (UIView view)
		{
			GroceryContainerViewController.ShowViewFullScreen (view);
		}

		public void SignInRegisterCancelled ()
		{
			if (ModalNavController != null)
			{
				CloseModalViewController ();
			}
		}
		#endregion

		#region Basket, slots and checkout
		public BasketBaseViewController BasketViewController ()
		{
			return new BasketViewController ();
		}

		public bool IsBasketShown ()
		{
			return GroceryContainerViewController.IsBasketShown ();
		}

		public void ShowBasket ()
		{
			GroceryContainerViewController.ShowBasket ();
		}

		public void ShowBasket (bool show)
		{
			GroceryContainerViewController.ShowBasket (show);
		}

		public void StartBasketNavigationPan (float offset)
		{
			GroceryContainerViewController.StartBasketNavigationPan (offset);
		}

		public void ShowBasketForOffset (float offset)
		{
			GroceryContainerViewController.ShowBasketForOffset (offset);
		}

		public void HandleBasketPanning (float offset)
		{
			GroceryContainerViewController.HandleBasketPanning (offset);
		}

		public void ShowAmendOrderBar (bool show)
		{
			GroceryContainerViewController.ShowAmendOrderBar (show);
		}

		public void UpdateAmendOrderMessage ()
		{
			GroceryContainerViewController.UpdateAmendOrderMessage ();
		}

		public void SetSaveAmendState ()
		{
			GroceryContainerViewController.SetSaveAmendState ();
		}

		public void InitiateCheckout ()
		{
			GroceryContainerViewController.InitiateCheckout ();
		}

		/// <summary>
		/// Starts booking a slot; <paramref name="continueDelegate"/> (the basket or checkout) hears when a slot is booked.
		/// </summary>
		public void StartBookingSlot (IBookingSlotContinueDelegate continueDelegate = null)
		{
			bookingSlotContinueDelegate = continueDelegate;
		}

		/// <summary>
		/// A slot was booked: back to where the booking started, else home (the booking's screens are disposed, as the app's other ways home do).
		/// </summary>
		public void ContinueAfterSlotBooking ()
		{
			if (bookingSlotContinueDelegate != null)
			{
				IBookingSlotContinueDelegate continueDelegate = bookingSlotContinueDelegate;
				bookingSlotContinueDelegate = null;
				continueDelegate.SlotBookedContinue ();
			}
			else
			{
				PopToViewControllerInNavgiationController (NavController, MainViewController ());
			}
		}
		#endregion

		#region Progress and alerts
		public void ShowProgress (bool show, string title = "", string message = "")
		{
			GroceryContainerViewController.ShowProgress (show, title, message);
		}

		public void ShowActivityIndicatorInStatusBar (bool show)
		{
			UIApplication.SharedApplication.NetworkActivityIndicatorVisible = show;
		}

		/// <summary>
		/// True when the request may succeed if it is sent again (the connection failed or the service did not answer).
		/// </summary>
		public bool ReTryNeededForResponseStatusCode (int statusCode)
		{
			return statusCode == DataCmdResponse.ERR_SYSTEM_FAILURE;
		}

		public void ShowOkAlert (ActionResponse response, ApiErrorContext apiContext, ApplicationContext appContext, EventHandler<UIButtonEventArgs> handler = null)
		{
			ShowErrorAlert (response, apiContext, appContext, GroceryResources.OK, new string[0], handler);
		}

		public void ShowOkRetryAlert (ActionResponse response, ApiErrorContext apiContext, ApplicationContext appContext, EventHandler<UIButtonEventArgs> handler = null)
		{
			ShowErrorAlert (response, apiContext, appContext, GroceryResources.OK, new string[] { GroceryResources.RETRY }, handler);
		}

		/// <summary>
		/// Shows the error of <paramref name="response"/> worded for the action and the screen, with the given buttons.
		/// </summary>
		public void ShowErrorAlert (ActionResponse response, ApiErrorContext apiContext, ApplicationContext appContext, string cancelTitle, string[] otherTitles, EventHandler<UIButtonEventArgs> handler)
		{
			int statusCode = response != null && response.ResponseVO != null ? response.ResponseVO.StatusCode : DataCmdResponse.ERR_SYSTEM_FAILURE;
			ErrorEntity error = GroceryIOC.Resolve<IGroceryController> ().GetErrorEntity (statusCode, apiContext, appContext);
			string title = string.IsNullOrEmpty (error.ContextualMessage) ? GroceryResources.Error : error.ContextualMessage;
			string message = string.IsNullOrEmpty (error.ApiErrorMessage) ? GroceryResources.Avocado_Shop_Error_Message : error.ApiErrorMessage;
			UIAlertView alert = new UIAlertView (title, message, null, cancelTitle, otherTitles);
			if (handler != null)
			{
				alert.Clicked += handler;
			}
			alert.Show ();
		}
		#endregion

		#region Session
		public void LogOut (bool showAlert)
		{
			ForceLogout (showAlert);
		}

		public void ForceLogout (bool showAlert)
		{
			GroceryIOC.Resolve<IGroceryController> ().SetUserSignedOut (null);
			// The session was the signed-out customer's: what follows is sent as a guest.
			CacheHandler.Instance ().ClearCachedData<TokenEntity> ();
			CALNOTORCommonWebHelper.ForceLogin (string.Empty);
			ClearCookies ();
			ResetToHomeScreen ();
			if (showAlert)
			{
				new UIAlertView (string.Empty, GroceryResources.LHN_Signed_out_Message, null, GroceryResources.OK).Show ();
			}
		}

		public void DoAutoLoginForOldUser ()
		{
			if (!GroceryIOC.Resolve<IGroceryController> ().SignedIn ())
			{
				GroceryIOC.Resolve<IUserManager> ().ShowLogin ();
			}
		}

		/// <summary>
		/// Removes the credentials kept for the previous shopper.
		/// </summary>
		public void ClearKeychain ()
		{
			settingsService.RemoveStringSetting (UviKey);
			settingsService.RemoveStringSetting (UviExpiryKey);
		}

		public void ClearCookies ()
		{
			NSHttpCookieStorage storage = NSHttpCookieStorage.SharedStorage;
			foreach (NSHttpCookie cookie in storage.Cookies.ToArray ())
			{
				storage.DeleteCookie (cookie);
			}
		}

		/// <summary>
		/// The unique visitor id for analytics and the store's web pages: kept for a year, then made anew.
		/// </summary>
		public string VerifyExpiryAndSendUVI ()
		{
			string uvi = settingsService.GetStringSetting (UviKey);
			DateTime expiry;
			if (string.IsNullOrEmpty (uvi) || !DateTime.TryParse (settingsService.GetStringSetting (UviExpiryKey), out expiry) || expiry < DateTime.Now)
			{
				uvi = Guid.NewGuid ().ToString ("N");
				settingsService.SetStringSetting (UviKey, uvi);
				settingsService.SetStringSetting (UviExpiryKey, DateTime.Now.AddYears (1).ToString ("o"));
			}
			return uvi;
		}
		#endregion

		#region IGroceryControlDelegate
		public INetworkService NetworkService ()
		{
			return networkService;
		}

		public ISettingsService SettingsService ()
		{
			return settingsService;
		}

		public IResourceService ResourceService ()
		{
			return resourceService;
		}

		public virtual FavouritesProvider ReplacementFavouritesProvider ()
		{
			return null;
		}

		public string ApplicationVersionName ()
		{
			return ApplicationVersionNumber ();
		}

		public string PlatformName ()
		{
			return PlatformNameValue;
		}

		public string BuyListPlatformName ()
		{
			return PlatformNameValue;
		}

		public void ClearImageCacheData ()
		{
			NSUrlCache.SharedCache.RemoveAllCachedResponses ();
		}

		public void ResetAfterLanguageSwitch ()
		{
			ShowProgress (false);
			mainViewController = null;
			SideMenuContainerViewController.ReloadSideMenuTableViewSource ();
			SelectViewController (MainViewController ());
		}
		#endregion
	}
}
