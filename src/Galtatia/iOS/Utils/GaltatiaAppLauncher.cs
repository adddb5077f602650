using System.Collections.Generic;
using MonoTouch.Foundation;
using MonoTouch.UIKit;

namespace Galtatia.iOS.Utils
{
	/// <summary>
	/// Opens the Galtatia family's other apps: the app itself through its URL scheme when it is installed,
	/// else its page in the App Store.
	/// </summary>
	public static class GaltatiaAppLauncher
	{
		private class AppLinks
		{
			public AppLinks (string scheme, string storeUrl)
			{
				Scheme = scheme;
				StoreUrl = storeUrl;
			}

			public string Scheme { get; private set; }

			public string StoreUrl { get; private set; }
		}

		private static readonly Dictionary<EGaltatiaApps, AppLinks> apps = new Dictionary<EGaltatiaApps, AppLinks>
		{
			{ EGaltatiaApps.eGaltatiaOneApp, new AppLinks ("galtatiaone://", "itms-apps://itunes.apple.com/th/app/galtatia/id000000001") },
			{ EGaltatiaApps.eGaltatiaSmartlist, new AppLinks ("galtatiasmartlist://", "itms-apps://itunes.apple.com/th/app/galtatia-smartlist/id000000002") },
			{ EGaltatiaApps.eGaltatiaDigitalCoupon, new AppLinks ("galtatiaclubcard://", "itms-apps://itunes.apple.com/th/app/galtatia-clubcard/id000000003") },
			{ EGaltatiaApps.eGaltatiaBlinkBox, new AppLinks ("blinkbox://", "itms-apps://itunes.apple.com/th/app/blinkbox-music/id000000004") },
			{ EGaltatiaApps.eGaltatiaBlinkBoxMovies, new AppLinks ("blinkboxmovies://", "itms-apps://itunes.apple.com/th/app/blinkbox-movies/id000000005") },
			{ EGaltatiaApps.eGaltatiaBlinkBoxBooks, new AppLinks ("blinkboxbooks://", "itms-apps://itunes.apple.com/th/app/blinkbox-books/id000000006") },
			{ EGaltatiaApps.eTescoiPadGroceries, new AppLinks ("galtatiagroceriesipad://", "itms-apps://itunes.apple.com/th/app/calnotor-groceries-ipad/id000000007") },
		};

		/// <summary>
		/// Opens <paramref name="app"/>, or its App Store page when it is not installed.
		/// </summary>
		/// <returns>Whether the app or its page was opened.</returns>
		public static bool LaunchApp (EGaltatiaApps app)
		{
			AppLinks links;
			if (!apps.TryGetValue (app, out links))
			{
				return false;
			}
			UIApplication application = UIApplication.SharedApplication;
			NSUrl appUrl = new NSUrl (links.Scheme);
			if (application.CanOpenUrl (appUrl))
			{
				return application.OpenUrl (appUrl);
			}
			return application.OpenUrl (new NSUrl (links.StoreUrl));
		}
	}
}
