/*
 * Opens one of a fixed set of companion apps from an enum value. The app's table entry gives a URL
 * scheme and a store name. The scheme is opened when the system reports it can handle it;
 * otherwise the App Store page built from the store name is opened instead.
 */
using System.Collections.Generic;
using MonoTouch.Foundation;
using MonoTouch.UIKit;

namespace Galtatia.iOS.Utils
{
    /// <summary>
    /// Opens another Galtatia app: the app itself when it is installed, its App Store page otherwise.
    /// </summary>
    public static class GaltatiaAppLauncher
    {
        /// <summary>
        /// The {0} receives the second string of an app's table entry.
        /// </summary>
        private const string AppStoreUrlFormat = "itms-apps://itunes.apple.com/app/{0}";

        /// <summary>
        /// Each app's URL scheme and its name on the App Store.
        /// </summary>
        private static readonly Dictionary<EGaltatiaApps, string[]> apps = new Dictionary<EGaltatiaApps, string[]>
        {
            { EGaltatiaApps.eGaltatiaOneApp, new [] { "galtatiaoneapp://", "galtatia" } },
            { EGaltatiaApps.eGaltatiaSmartlist, new [] { "galtatiasmartlist://", "galtatia-smartlist" } },
            { EGaltatiaApps.eGaltatiaDigitalCoupon, new [] { "galtatiacoupons://", "galtatia-digital-coupons" } },
            { EGaltatiaApps.eGaltatiaBlinkBox, new [] { "blinkbox://", "blinkbox" } },
            { EGaltatiaApps.eGaltatiaBlinkBoxMovies, new [] { "blinkboxmovies://", "blinkbox-movies" } },
            { EGaltatiaApps.eGaltatiaBlinkBoxBooks, new [] { "blinkboxbooks://", "blinkbox-books" } },
            { EGaltatiaApps.eTescoiPadGroceries, new [] { "galtatiagroceryipad://", "galtatia-groceries-ipad" } },
        };

        public static void LaunchApp(EGaltatiaApps app)
        {
            // An enum value missing from the table makes the Dictionary indexer throw
            // KeyNotFoundException before anything is opened.
            string[] appUrls = apps[app];
            NSUrl appUrl = NSUrl.FromString(appUrls[0]);
            if (UIApplication.SharedApplication.CanOpenUrl(appUrl))
            {
                UIApplication.SharedApplication.OpenUrl(appUrl);
            }
            else
            {
                // For eGaltatiaSmartlist, the format's {0} becomes galtatia-smartlist.
                UIApplication.SharedApplication.OpenUrl(NSUrl.FromString(string.Format(AppStoreUrlFormat, appUrls[1])));
            }
        }
    }
}
