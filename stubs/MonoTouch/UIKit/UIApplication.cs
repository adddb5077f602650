// Stand-in for Xamarin.iOS (MonoTouch.UIKit.UIApplication): starts the app delegate and runs the main loop. Other members: UIApplication.Members.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using MonoTouch.Foundation;

namespace MonoTouch.UIKit
{
	public partial class UIApplication : NSObject
	{
		static readonly Queue<Action> pending = new Queue<Action> ();
		static readonly List<KeyValuePair<DateTime, Action>> timers = new List<KeyValuePair<DateTime, Action>> ();
		static Thread mainThread;

		public static UIApplication SharedApplication { get; } = new UIApplication ();
		public UIApplicationDelegate Delegate { get; set; }

		/// <summary>Creates the class registered under <paramref name="delegateClassName"/>, launches it and runs the main loop.</summary>
		public static void Main (string[] args, string principalClassName, string delegateClassName)
		{
			mainThread = Thread.CurrentThread;
			Type type = FindRegistered (delegateClassName) ?? throw new InvalidOperationException ("No class is registered as " + delegateClassName);
			SharedApplication.Delegate = (UIApplicationDelegate) Activator.CreateInstance (type);
			SharedApplication.Delegate.FinishedLaunching (SharedApplication, new NSDictionary ());
			RunPending ();
		}

		/// <summary>The class whose [Register] name is <paramref name="name"/>, in any loaded assembly.</summary>
		public static Type FindRegistered (string name)
		{
			return AppDomain.CurrentDomain.GetAssemblies ()
				.SelectMany (a => { try { return a.GetTypes (); } catch (ReflectionTypeLoadException e) { return e.Types.Where (t => t != null).ToArray (); } })
				.FirstOrDefault (t => t.GetCustomAttribute<RegisterAttribute> (false)?.Name == name);
		}

		internal static void InvokeOnMain (Action action)
		{
			if (mainThread == null || Thread.CurrentThread == mainThread)
				action ();
			else
				BeginInvokeOnMain (action);
		}

		internal static void BeginInvokeOnMain (Action action)
		{
			lock (pending)
				pending.Enqueue (action);
		}

		/// <summary>Runs <paramref name="action"/> on the main loop once <paramref name="delay"/> has passed (NSTimer, delayed calls).</summary>
		internal static void Schedule (Action action, TimeSpan delay)
		{
			lock (pending)
				timers.Add (new KeyValuePair<DateTime, Action> (DateTime.UtcNow + delay, action));
		}

		/// <summary>Runs the actions queued for the main thread, and the scheduled ones that are due.</summary>
		public static void RunPending ()
		{
			while (true) {
				Action next;
				lock (pending) {
					int due = timers.FindIndex (t => t.Key <= DateTime.UtcNow);
					if (due >= 0) {
						pending.Enqueue (timers[due].Value);
						timers.RemoveAt (due);
					}
					if (pending.Count == 0)
						return;
					next = pending.Dequeue ();
				}
				next ();
			}
		}
	}

	public class UIApplicationDelegate : NSObject
	{
		public virtual UIWindow Window { get; set; }
		public virtual bool FinishedLaunching (UIApplication application, NSDictionary launchOptions) { return true; }
	}
}
