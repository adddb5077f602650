using System;
using CCube.Grocery;
using Galtatia.Common.PlatformServices;

namespace Grocery.Common
{
	/// <summary>
	/// What the grocery controllers ask of the application that hosts them: its platform services,
	/// its names and the screen actions they start.
	/// </summary>
	public interface IGroceryControlDelegate
	{
		INetworkService NetworkService();
		ISettingsService SettingsService();
		IResourceService ResourceService();
		FavouritesProvider ReplacementFavouritesProvider();
		string ApplicationVersionName();
		string ApplicationVersionNumber();
		string PlatformName();
		string BuyListPlatformName();
		void ShowActivityIndicatorInStatusBar(bool show);
		void InitiateCheckout();
		void ResetToHomeScreen();
		void ForceLogout(bool showAlert);
		void ClearCookies();
		void ClearImageCacheData();
		void ResetAfterLanguageSwitch();
		void ApplicationStatusUpdated(ApplicationStatus status);
	}
}
