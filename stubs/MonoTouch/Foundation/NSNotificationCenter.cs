// Stand-in for Xamarin.iOS (MonoTouch.Foundation): notifications, timers on the main loop and the user defaults kept in a file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using MonoTouch.UIKit;

namespace MonoTouch.Foundation
{
	public class NSNotification : NSObject
	{
		public NSNotification (string name, NSObject obj) { Name = name; Object = obj; }

		public string Name { get; private set; }
		public NSObject Object { get; private set; }
	}

	public class NSNotificationCenter : NSObject
	{
		/// <summary>The token AddObserver returns: the notification name and what to run.</summary>
		class Observer : NSObject
		{
			public string Name;
			public Action<NSNotification> Notify;
		}

		readonly List<Observer> observers = new List<Observer> ();

		public static NSNotificationCenter DefaultCenter { get; } = new NSNotificationCenter ();

		/// <summary>Runs <paramref name="notify"/> for each notification named <paramref name="aName"/>; returns the observer to remove.</summary>
		public NSObject AddObserver (NSString aName, Action<NSNotification> notify)
		{
			var observer = new Observer { Name = aName, Notify = notify };
			lock (observers)
				observers.Add (observer);
			return observer;
		}

		public void RemoveObserver (NSObject observer)
		{
			lock (observers)
				observers.Remove (observer as Observer);
		}

		/// <summary>Runs, on the calling thread, every observer of <paramref name="aName"/>.</summary>
		public void PostNotificationName (string aName, NSObject anObject)
		{
			Observer[] targets;
			lock (observers)
				targets = observers.Where (o => o.Name == aName).ToArray ();
			var notification = new NSNotification (aName, anObject);
			foreach (Observer observer in targets)
				observer.Notify (notification);
		}
	}

	/// <summary>A timer that runs its action once on the main loop, unless invalidated first.</summary>
	public class NSTimer : NSObject
	{
		NSTimer () { IsValid = true; }

		public bool IsValid { get; private set; }

		public static NSTimer CreateScheduledTimer (TimeSpan when, NSAction action)
		{
			var timer = new NSTimer ();
			UIApplication.Schedule (() => {
				if (timer.IsValid) {
					timer.IsValid = false;
					action ();
				}
			}, when);
			return timer;
		}

		public void Invalidate () { IsValid = false; }
	}

	/// <summary>The app's settings, kept in UserDefaults.json in the app's documents folder (<see cref="NSBundle.DocumentsPath"/>).</summary>
	public class NSUserDefaults : NSObject
	{
		static NSUserDefaults standard;
		readonly string path;
		readonly JsonObject values;

		NSUserDefaults (string path)
		{
			this.path = path;
			values = File.Exists (path) ? JsonNode.Parse (File.ReadAllText (path)) as JsonObject : null;
			values = values ?? new JsonObject ();
		}

		/// <summary>The defaults of the current documents folder.</summary>
		public static NSUserDefaults StandardUserDefaults
		{
			get
			{
				string file = Path.Combine (NSBundle.DocumentsPath, "UserDefaults.json");
				if (standard == null || standard.path != file)
					standard = new NSUserDefaults (file);
				return standard;
			}
		}

		public void SetBool (bool value, string defaultName) { Set (defaultName, JsonValue.Create (value)); }
		public void SetString (string value, string defaultName) { Set (defaultName, value == null ? null : JsonValue.Create (value)); }

		public bool BoolForKey (string defaultName)
		{
			bool result;
			lock (values)
				return values[defaultName] is JsonValue value && value.TryGetValue (out result) && result;
		}

		public string StringForKey (string defaultName)
		{
			string result;
			lock (values)
				return values[defaultName] is JsonValue value && value.TryGetValue (out result) ? result : null;
		}

		public void RemoveObject (string defaultName)
		{
			lock (values)
				values.Remove (defaultName);
			Synchronize ();
		}

		/// <summary>Writes the values to the file.</summary>
		public bool Synchronize ()
		{
			lock (values)
				File.WriteAllText (path, values.ToJsonString ());
			return true;
		}

		void Set (string key, JsonNode value)
		{
			lock (values)
				values[key] = value;
			Synchronize ();
		}
	}
}
