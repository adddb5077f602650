// Stand-in for Xamarin.iOS (MonoTouch.UIKit.UIApplication): opening URLs in other apps (kept in a list the main loop can show), background tasks, the network activity indicator.
using System;
using System.Collections.Generic;
using MonoTouch.Foundation;

namespace MonoTouch.UIKit
{
	public partial class UIApplication
	{
		static readonly string[] schemes = { "http", "https", "tel", "mailto", "sms", "itms", "itms-apps" };
		readonly List<NSUrl> openedUrls = new List<NSUrl> ();
		readonly HashSet<int> backgroundTasks = new HashSet<int> ();
		int lastBackgroundTask;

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

		public bool NetworkActivityIndicatorVisible { get; set; }

		/// <summary>Starts background work (any thread); it runs until EndBackgroundTask. Returns its identifier.</summary>
		public int BeginBackgroundTask (NSAction backgroundTimeExpired)
		{
			lock (backgroundTasks) {
				backgroundTasks.Add (++lastBackgroundTask);
				return lastBackgroundTask;
			}
		}

		public void EndBackgroundTask (int taskId)
		{
			lock (backgroundTasks)
				backgroundTasks.Remove (taskId);
		}

		/// <summary>How many background tasks are running (the main loop waits for them before it shows the screen).</summary>
		public int BackgroundTaskCount {
			get {
				lock (backgroundTasks)
					return backgroundTasks.Count;
			}
		}
	}
}
