// Stand-in for Xamarin.iOS (MonoTouch.UIKit.UIApplication): starts the app delegate and runs the main loop.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using MonoTouch.Foundation;

namespace MonoTouch.UIKit
{
	public class UIApplication : NSObject
	{
		static readonly Queue<Action> pending = new Queue<Action> ();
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

		/// <summary>Runs the actions queued for the main thread.</summary>
		public static void RunPending ()
		{
			while (true) {
				Action next;
				lock (pending) {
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
