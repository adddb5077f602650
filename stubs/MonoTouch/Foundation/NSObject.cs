// Stand-in for Xamarin.iOS (MonoTouch.Foundation.NSObject): the root of every host object.
using System;

namespace MonoTouch.Foundation
{
	public delegate void NSAction ();

	public class NSObject : IDisposable
	{
		public NSObject () { }
		public NSObject (IntPtr handle) { Handle = handle; }

		public IntPtr Handle { get; protected set; }

		public void InvokeOnMainThread (NSAction action) { MonoTouch.UIKit.UIApplication.InvokeOnMain (() => action ()); }
		public void BeginInvokeOnMainThread (NSAction action) { MonoTouch.UIKit.UIApplication.BeginInvokeOnMain (() => action ()); }

		public void Dispose () { Dispose (true); GC.SuppressFinalize (this); }
		protected virtual void Dispose (bool disposing) { }
	}
}
