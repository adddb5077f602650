// Stand-in for Xamarin.iOS (MonoTouch.Foundation.NSObject): the root of every host object.
using System;
using System.Runtime.InteropServices;

namespace MonoTouch.Foundation
{
	public delegate void NSAction ();

	public class NSObject : IDisposable
	{
		IntPtr handle;
		bool disposed;

		public NSObject () { }
		public NSObject (IntPtr handle) { this.handle = handle; }

		/// <summary>The object's handle: a weak reference that <see cref="MonoTouch.ObjCRuntime.Runtime.GetNSObject"/> turns back into this object; IntPtr.Zero once it is disposed, as on iOS.</summary>
		public IntPtr Handle
		{
			get
			{
				if (handle == IntPtr.Zero && !disposed)
					handle = GCHandle.ToIntPtr (GCHandle.Alloc (this, GCHandleType.Weak));
				return handle;
			}
			protected set { handle = value; }
		}

		public void InvokeOnMainThread (NSAction action) { MonoTouch.UIKit.UIApplication.InvokeOnMain (() => action ()); }
		public void BeginInvokeOnMainThread (NSAction action) { MonoTouch.UIKit.UIApplication.BeginInvokeOnMain (() => action ()); }

		public void Dispose () { Dispose (true); disposed = true; handle = IntPtr.Zero; GC.SuppressFinalize (this); }
		protected virtual void Dispose (bool disposing) { }
	}
}
