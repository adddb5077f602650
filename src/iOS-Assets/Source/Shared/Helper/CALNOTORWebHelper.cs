/*
 * Static helpers for web views. They clear and read cookies in the shared NSHttpCookieStorage, and
 * they append the app key, a device string and a visitor id to URLs as query parameters. The
 * device string is the analytics hardware name with spaces and dots replaced.
 */
using System;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using System.Linq;
using CCube.IOS.Core.Extensions;
using CCube.IOS.Core;

using Grocery.Common;
using Grocery.iOS;
using Galtatia.Common.Managers;
using Galtatia.iOS.UI;

namespace Grocery.CALNOTOR.Shared
{
	public static class CALNOTORWebHelper
	{
		const string SessionCookie = "calnotor-sess";

		#region Common functions for any web view.
		
		/// <summary>
		/// Deletes cookies from the last index down to 0 so that removals do not shift the cookies
		/// still to be visited. Any exception is only logged, which can leave some cookies in
		/// place.
		/// </summary>
		public static void ClearCookies()
		{
			try 
			{
				var cookieJar = NSHttpCookieStorage.SharedStorage;
				for (int i = cookieJar.Cookies.Count() - 1; i >= 0; i--) 
				{
					cookieJar.DeleteCookie( NSHttpCookieStorage.SharedStorage.Cookies[i]);
				}
			}
			catch(Exception e) 
			{
				Console.WriteLine("Some issue clearing cookies : {0}", e.Message);
			}
		}

		/// <summary>
		/// Returns the value of the first cookie with the session name, or an empty string if there
		/// is none.
		/// </summary>
		public static string GetSessionCookieValue()
		{
			string sessionCookie = string.Empty;
			foreach(var cookie in NSHttpCookieStorage.SharedStorage.Cookies)
			{
				if(cookie.Name.Equals(SessionCookie))
				{
					sessionCookie = cookie.Value;
					break;
				}
			}
			return sessionCookie;
		}

		/// <summary>
		/// Parameters are joined with "&amp;", so the URL is expected to carry a query already,
		/// e.g. "x?a=1" becomes "x?a=1&amp;appkey=K&amp;dvi=D&amp;appvi=V". A null or empty URL
		/// returns an empty string.
		/// </summary>
		public static string AppendAppKeyDVIAppVI(string url)
		{
			if(!string.IsNullOrEmpty(url))
			{
				IAnalyticsController analyticsController = GroceryIOC.Resolve<IAnalyticsController>();
				string appKey = ConfigManager.Instance().GetCustomSettingString("AppKey");
				string dVI = ConvertHardwareAndVersion(analyticsController.HardwareNameAndVersion());
				string appVI = analyticsController.VisitorId();
				string additionalString = string.Format("&appkey={0}&dvi={1}&appvi={2}", appKey, dVI, appVI);
				return url + additionalString;
			}
			return string.Empty;
		}
	
		/// <summary>
		/// Replaces spaces with "_" and dots with "-", so "iPhone 6.1" becomes "iPhone_6-1". Null
		/// or empty input gives an empty string.
		/// </summary>
		private static string ConvertHardwareAndVersion(string hardwareAndVersion)
		{
			if(!string.IsNullOrEmpty(hardwareAndVersion))
			{
				hardwareAndVersion = hardwareAndVersion.Replace(' ','_');
				hardwareAndVersion = hardwareAndVersion.Replace('.','-');
				return hardwareAndVersion;
			}
			return string.Empty;
		}

		/// <summary>
		/// Works like AppendAppKeyDVIAppVI but leaves out the app key.
		/// </summary>
		public static string AppendDVIAppVI(string url)
		{
			if(!string.IsNullOrEmpty(url))
			{
				IAnalyticsController analyticsController = GroceryIOC.Resolve<IAnalyticsController>();
				string dVI = ConvertHardwareAndVersion(analyticsController.HardwareNameAndVersion());
				string appVI = analyticsController.VisitorId();
				string additionalString = string.Format("&dvi={0}&appvi={1}", dVI, appVI);
				return url + additionalString;
			}
			return string.Empty;
		}
		#endregion
	}
}
