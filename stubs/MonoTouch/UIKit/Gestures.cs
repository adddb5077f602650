// Stand-in for Xamarin.iOS (MonoTouch.UIKit): gesture recognizers and touches - keep their targets; Fire runs them as a recognised gesture would.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using MonoTouch.Foundation;
using MonoTouch.ObjCRuntime;

namespace MonoTouch.UIKit
{
	public delegate bool UITouchEventArgs (UIGestureRecognizer recognizer, UITouch touch);

	public class UIGestureRecognizer : NSObject
	{
		readonly List<Action> targets = new List<Action> ();

		public UIGestureRecognizer () { }
		public UIGestureRecognizer (IntPtr handle) : base (handle) { }

		public virtual UIView View { get; internal set; }
		public virtual UIGestureRecognizerState State { get; set; }
		public virtual bool Enabled { get; set; } = true;
		public UITouchEventArgs ShouldReceiveTouch { get; set; }

		/// <summary>Where the gesture is, in the coordinates of its view (set by Fire).</summary>
		public PointF Location { get; private set; }

		public virtual void AddTarget (NSAction action) { targets.Add (() => action ()); }

		/// <summary>Adds the method of <paramref name="target"/> exported as <paramref name="action"/>'s selector.</summary>
		public virtual void AddTarget (NSObject target, Selector action)
		{
			for (Type t = target.GetType (); t != null; t = t.BaseType) {
				MethodInfo m = t.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault (x => x.GetCustomAttributes<ExportAttribute> (true).Any (a => a.Selector == action.Name));
				if (m != null) {
					targets.Add (() => m.Invoke (target, m.GetParameters ().Length == 0 ? null : new object[] { this }));
					return;
				}
			}
		}

		public virtual PointF LocationInView (UIView view) { return View == null ? Location : View.ConvertPointToView (Location, view); }

		/// <summary>The gesture happens at <paramref name="location"/>: when enabled and ShouldReceiveTouch allows it, each target runs with State <paramref name="state"/>.</summary>
		public virtual bool Fire (PointF location, UIGestureRecognizerState state)
		{
			if (!Enabled)
				return false;
			Location = location;
			if (ShouldReceiveTouch != null && !ShouldReceiveTouch (this, new UITouch (View, location)))
				return false;
			State = state;
			foreach (Action a in targets.ToArray ())
				a ();
			return true;
		}

		/// <summary>A recognised (Ended) gesture at the middle of the view.</summary>
		public bool Fire ()
		{
			return Fire (View == null ? PointF.Empty : new PointF (View.Bounds.Width / 2, View.Bounds.Height / 2), UIGestureRecognizerState.Ended);
		}
	}

	public class UITapGestureRecognizer : UIGestureRecognizer
	{
		public UITapGestureRecognizer () { }
		public virtual int NumberOfTapsRequired { get; set; } = 1;
	}

	public class UIPanGestureRecognizer : UIGestureRecognizer
	{
		public UIPanGestureRecognizer () { }

		public PointF Translation { get; set; }

		public virtual PointF TranslationInView (UIView view) { return Translation; }
	}

	public class UISwipeGestureRecognizer : UIGestureRecognizer
	{
		public UISwipeGestureRecognizer () { }
		public virtual UISwipeGestureRecognizerDirection Direction { get; set; } = UISwipeGestureRecognizerDirection.Right;
	}

	public class UILongPressGestureRecognizer : UIGestureRecognizer
	{
		public UILongPressGestureRecognizer () { }
	}

	public class UITouch : NSObject
	{
		readonly PointF location;

		public UITouch (UIView view, PointF location)
		{
			View = view;
			this.location = location;
		}

		public virtual UIView View { get; private set; }
		public virtual PointF LocationInView (UIView view) { return View == null ? location : View.ConvertPointToView (location, view); }
	}
}
