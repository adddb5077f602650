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
			SynchronizationContext.SetSynchronizationContext (new MainLoopContext ());
			SharedApplication.Delegate.FinishedLaunching (SharedApplication, new NSDictionary ());
			Screen.Run (Console.In, Console.Out);
		}

		/// <summary>Posts the continuations of tasks scheduled on the current synchronization context to the main loop.</summary>
		class MainLoopContext : SynchronizationContext
		{
			public override void Post (SendOrPostCallback d, object state) { BeginInvokeOnMain (() => d (state)); }
			public override void Send (SendOrPostCallback d, object state) { InvokeOnMain (() => d (state)); }
			public override SynchronizationContext CreateCopy () { return this; }
		}

		static int nextBackgroundTask;
		static readonly HashSet<int> backgroundTasks = new HashSet<int> ();

		/// <summary>Marks work that goes on after the current touch (a request in flight): the main loop waits for it before it shows the screen.</summary>
		public int BeginBackgroundTask (NSAction expirationHandler)
		{
			lock (pending) {
				backgroundTasks.Add (++nextBackgroundTask);
				return nextBackgroundTask;
			}
		}

		public void EndBackgroundTask (int taskId)
		{
			lock (pending)
				backgroundTasks.Remove (taskId);
		}

		public bool NetworkActivityIndicatorVisible { get; set; }

		/// <summary>
		/// Runs the main loop until nothing is left to do: no queued action, no background task, no timer due within a few seconds
		/// (the loop does not sit through a splash screen's delay: such timers run at once, in order), and, for up to ten seconds,
		/// no task of the app's still working on the thread pool (a delay, a search, whose continuation comes back to the main loop).
		/// </summary>
		public static void WaitIdle ()
		{
			DateTime start = DateTime.UtcNow, quietSince = start;
			while (true) {
				bool busy;
				lock (pending) {
					busy = pending.Count > 0 || backgroundTasks.Count > 0;
					if (!busy && timers.Count > 0) {
						KeyValuePair<DateTime, Action> next = timers.OrderBy (t => t.Key).First ();
						if (next.Key <= DateTime.UtcNow.AddSeconds (5)) {
							timers.Remove (next);
							pending.Enqueue (next.Value);
							busy = true;
						}
					}
				}
				if (busy) {
					RunPending ();
					quietSince = DateTime.UtcNow;
				} else if (WorkersBusy () && DateTime.UtcNow - start < TimeSpan.FromSeconds (10)) {
					quietSince = DateTime.UtcNow;
				} else if (DateTime.UtcNow - quietSince > TimeSpan.FromMilliseconds (50)) {
					return;
				}
				Thread.Sleep (5);
			}
		}

		/// <summary>True while a thread of the pool runs a work item (the app's tasks run there).</summary>
		static bool WorkersBusy ()
		{
			int max, available, io;
			ThreadPool.GetMaxThreads (out max, out io);
			ThreadPool.GetAvailableThreads (out available, out io);
			return available < max;
		}

		/// <summary>The class whose [Register] name is <paramref name="name"/>, in any loaded assembly; else the NSObject class of that name (the runtime registers those under their own name).</summary>
		public static Type FindRegistered (string name)
		{
			Type[] types = AppDomain.CurrentDomain.GetAssemblies ()
				.SelectMany (a => { try { return a.GetTypes (); } catch (ReflectionTypeLoadException e) { return e.Types.Where (t => t != null).ToArray (); } }).ToArray ();
			return types.FirstOrDefault (t => t.GetCustomAttribute<RegisterAttribute> (false)?.Name == name)
				?? types.FirstOrDefault (t => t.Name == name && typeof (NSObject).IsAssignableFrom (t) && t.GetCustomAttribute<RegisterAttribute> (false) == null);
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
