// Stand-in for Xamarin.iOS (MonoTouch.UIKit.UIApplication): opening URLs in other apps (kept in a list the main loop can show).
using System;
using System.Collections.Generic;
using MonoTouch.Foundation;

namespace MonoTouch.UIKit
{
	public partial class UIApplication
	{
		static readonly string[] schemes = { "http", "https", "tel", "mailto", "sms", "itms", "itms-apps" };
		readonly List<NSUrl> openedUrls = new List<NSUrl> ();

		/// <summary>The URLs handed to other apps (Safari, Phone, Mail...), in order.</summary>
		public NSUrl[] OpenedUrls { get { return openedUrls.ToArray (); } }

		/// <summary>True when an app of the phone handles the URL's scheme.</summary>
		public bool CanOpenUrl (NSUrl url)
		{
			return url != null && Array.IndexOf (schemes, (url.Scheme ?? url.AbsoluteString.Split (':')[0]).ToLowerInvariant ()) >= 0;
		}

		/// <summary>Hands <paramref name="url"/> to the app that handles it (kept in OpenedUrls).</summary>
		public bool OpenUrl (NSUrl url)
		{
			if (!CanOpenUrl (url))
				return false;
			openedUrls.Add (url);
			return true;
		}
	}
}
