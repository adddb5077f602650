// Stand-in for Xamarin.iOS (MonoTouch.UIKit): UIResponder, UIView, UIWindow, UIEdgeInsets, UIOffset - views keep their state; animations run at once.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using MonoTouch.CoreAnimation;
using MonoTouch.CoreGraphics;
using MonoTouch.Foundation;

namespace MonoTouch.UIKit
{
	public class UIResponder : NSObject
	{
		static UIResponder firstResponder;

		public UIResponder () { }
		public UIResponder (IntPtr handle) : base (handle) { }

		public virtual bool IsFirstResponder { get { return firstResponder == this; } }
		/// <summary>
		/// Every responder can become first responder here, unlike UIKit, where UIResponder answers
		/// false and only text inputs and classes that override it say yes.
		/// </summary>
		public virtual bool CanBecomeFirstResponder { get { return true; } }

		public virtual bool BecomeFirstResponder ()
		{
			if (!CanBecomeFirstResponder)
				return false;
			bool keyboard = TakesKeyboard (firstResponder);
			firstResponder = this;
			if (!keyboard && TakesKeyboard (this))
				UIKeyboard.Post (UIKeyboard.WillShowNotification, UIKeyboard.DidShowNotification);
			return true;
		}

		public virtual bool ResignFirstResponder ()
		{
			if (firstResponder == this) {
				firstResponder = null;
				if (TakesKeyboard (this))
					UIKeyboard.Post (UIKeyboard.WillHideNotification, UIKeyboard.DidHideNotification);
			}
			return true;
		}

		static bool TakesKeyboard (UIResponder r) { return r is UITextField || r is UITextView; }

		public virtual void TouchesBegan (NSSet touches, UIEvent evt) { }
	}

	public class UIEvent : NSObject
	{
	}

	/// <summary>The keyboard's notifications, posted as a text field or text view becomes or stops being the first responder.</summary>
	public static class UIKeyboard
	{
		public static NSString WillShowNotification { get; } = new NSString ("UIKeyboardWillShowNotification");
		public static NSString DidShowNotification { get; } = new NSString ("UIKeyboardDidShowNotification");
		public static NSString WillHideNotification { get; } = new NSString ("UIKeyboardWillHideNotification");
		public static NSString DidHideNotification { get; } = new NSString ("UIKeyboardDidHideNotification");

		internal static void Post (NSString will, NSString did)
		{
			// Both notifications are posted with no user info and straight after each other,
			// unlike iOS, whose keyboard notifications carry the keyboard's frame and animation
			// details.
			NSNotificationCenter.DefaultCenter.PostNotificationName (will, null);
			NSNotificationCenter.DefaultCenter.PostNotificationName (did, null);
		}
	}

	public class UIView : UIResponder
	{
		readonly List<UIView> subviews = new List<UIView> ();
		readonly List<UIGestureRecognizer> gestureRecognizers = new List<UIGestureRecognizer> ();
		RectangleF frame;

		public UIView () { }
		public UIView (IntPtr handle) : base (handle) { }
		public UIView (RectangleF frame) { this.frame = frame; }

		#region Geometry
		public virtual RectangleF Frame {
			get { return frame; }
			set {
				bool resized = frame.Size != value.Size;
				frame = value;
				if (layer != null)
					layer.Frame = value;
				if (resized)
					SetNeedsLayout ();
			}
		}

		public virtual RectangleF Bounds {
			get { return new RectangleF (BoundsOrigin, frame.Size); }
			set {
				BoundsOrigin = value.Location;
				Frame = new RectangleF (frame.X + (frame.Width - value.Width) / 2, frame.Y + (frame.Height - value.Height) / 2, value.Width, value.Height);
			}
		}

		PointF BoundsOrigin { get; set; }

		public virtual PointF Center {
			get { return new PointF (frame.X + frame.Width / 2, frame.Y + frame.Height / 2); }
			set { Frame = new RectangleF (value.X - frame.Width / 2, value.Y - frame.Height / 2, frame.Width, frame.Height); }
		}

		public virtual UIViewAutoresizing AutoresizingMask { get; set; }
		public virtual bool AutosizesSubviews { get; set; } = true;

		public virtual SizeF SizeThatFits (SizeF size) { return frame.Size; }
		public virtual void SizeToFit () { Frame = new RectangleF (frame.Location, SizeThatFits (frame.Size)); }

		public virtual PointF ConvertPointToView (PointF point, UIView toView) { return ToWindow (point, this, toView); }

		static PointF ToWindow (PointF point, UIView from, UIView to)
		{
			for (UIView v = from; v != null; v = v.Superview)
				point = new PointF (point.X + v.frame.X - v.BoundsOrigin.X, point.Y + v.frame.Y - v.BoundsOrigin.Y);
			for (UIView v = to; v != null; v = v.Superview)
				point = new PointF (point.X - v.frame.X + v.BoundsOrigin.X, point.Y - v.frame.Y + v.BoundsOrigin.Y);
			return point;
		}
		#endregion

		#region Appearance
		CALayer layer;

		/// <summary>The view's layer; its frame follows the view's, and the layers of its subviews are its sublayers.</summary>
		public virtual CALayer Layer { get { return layer ?? (layer = new CALayer { Frame = frame }); } }

		public virtual CGAffineTransform Transform { get; set; } = CGAffineTransform.MakeIdentity ();
		public virtual bool Hidden { get; set; }
		public virtual float Alpha { get; set; } = 1;
		public virtual bool Opaque { get; set; }
		UIColor backgroundColor;

		/// <summary>The background colour; the layer's follows it.</summary>
		public virtual UIColor BackgroundColor {
			get { return backgroundColor; }
			set {
				backgroundColor = value;
				Layer.BackgroundColor = value?.CGColor;
			}
		}
		public virtual UIColor TintColor { get; set; }
		public virtual bool ClipsToBounds { get; set; }
		public virtual bool UserInteractionEnabled { get; set; } = true;
		public virtual int Tag { get; set; }
		public virtual string AccessibilityLabel { get; set; }

		bool NeedsLayout { get; set; }

		public virtual void SetNeedsLayout () { NeedsLayout = true; }

		/// <summary>Lays out this view, when it was marked, then its subviews (as the next screen update would).</summary>
		public virtual void LayoutIfNeeded ()
		{
			if (NeedsLayout) {
				NeedsLayout = false;
				LayoutSubviews ();
			}
			foreach (UIView v in Subviews)
				v.LayoutIfNeeded ();
		}

		public virtual void LayoutSubviews () { }
		public virtual void Draw (RectangleF rect) { }
		public virtual void AwakeFromNib () { }
		#endregion

		#region Hierarchy
		public virtual UIView[] Subviews { get { return subviews.ToArray (); } }
		public virtual UIView Superview { get; private set; }

		public virtual UIWindow Window {
			get {
				UIView v = this;
				while (v != null && !(v is UIWindow))
					v = v.Superview;
				return (UIWindow) v;
			}
		}

		public virtual void AddSubview (UIView view) { InsertSubview (view, subviews.Count); }
		public void Add (UIView view) { AddSubview (view); }

		public void AddSubviews (params UIView[] views)
		{
			foreach (UIView v in views)
				AddSubview (v);
		}

		/// <summary>The controller whose view this is, if any.</summary>
		internal UIViewController Controller { get; set; }

		/// <summary>Adds <paramref name="view"/> at <paramref name="atIndex"/>; when it comes onto the screen (into a window), its controllers appear.</summary>
		public virtual void InsertSubview (UIView view, int atIndex)
		{
			if (view == null)
				return;
			if (view.Superview == this && subviews.IndexOf (view) < atIndex)
				atIndex--;
			Action insert = () => {
				view.Detach ();
				subviews.Insert (Math.Max (0, Math.Min (atIndex, subviews.Count)), view);
				view.Superview = this;
				Layer.AddSublayer (view.Layer);
				SetNeedsLayout ();
			};
			if (Window != null && view.Window == null)
				UIViewController.Appear (view, insert);
			else
				insert ();
		}

		public virtual void InsertSubviewBelow (UIView view, UIView siblingSubview) { InsertSubview (view, Math.Max (0, subviews.IndexOf (siblingSubview))); }
		public virtual void InsertSubviewAbove (UIView view, UIView siblingSubview) { InsertSubview (view, subviews.IndexOf (siblingSubview) + 1); }
		public virtual void BringSubviewToFront (UIView view) { if (subviews.Contains (view)) InsertSubview (view, subviews.Count); }
		public virtual void SendSubviewToBack (UIView view) { if (subviews.Contains (view)) InsertSubview (view, 0); }

		/// <summary>Takes the view out of its superview; when it leaves the screen, its controllers disappear.</summary>
		public virtual void RemoveFromSuperview ()
		{
			if (Superview == null)
				return;
			if (Window != null)
				UIViewController.Disappear (this, Detach);
			else
				Detach ();
		}

		void Detach ()
		{
			if (Superview != null) {
				Superview.subviews.Remove (this);
				Superview.SetNeedsLayout ();
				Layer.RemoveFromSuperLayer ();
			}
			Superview = null;
		}

		public virtual bool IsDescendantOfView (UIView view)
		{
			for (UIView v = this; v != null; v = v.Superview)
				if (v == view)
					return true;
			return false;
		}

		public virtual UIView ViewWithTag (int tag)
		{
			if (Tag == tag)
				return this;
			return subviews.Select (s => s.ViewWithTag (tag)).FirstOrDefault (v => v != null);
		}

		/// <summary>The first responder among this view and its subviews resigns.</summary>
		public virtual bool EndEditing (bool force)
		{
			if (IsFirstResponder)
				return ResignFirstResponder ();
			foreach (UIView v in subviews)
				v.EndEditing (force);
			return true;
		}
		#endregion

		#region Text sizes
		/// <summary>The size of <paramref name="text"/> on one line in <paramref name="font"/> (see NSString.StringSize).</summary>
		public SizeF StringSize (string text, UIFont font) { return new NSString (text ?? "").StringSize (font); }

		/// <summary>The size of <paramref name="text"/> wrapped to the width of <paramref name="constrainedToSize"/> (and cut at its height, when it has one).</summary>
		public SizeF StringSize (string text, UIFont font, SizeF constrainedToSize, UILineBreakMode lineBreakMode) { return StringSize (text, font, constrainedToSize); }

		public SizeF StringSize (string text, UIFont font, SizeF constrainedToSize)
		{
			SizeF line = StringSize (text, font);
			if (constrainedToSize.Width <= 0 || line.Width <= constrainedToSize.Width)
				return line;
			float height = (float) Math.Ceiling (line.Width / constrainedToSize.Width) * line.Height;
			if (constrainedToSize.Height > 0)
				height = Math.Min (height, constrainedToSize.Height);
			return new SizeF (constrainedToSize.Width, height);
		}
		#endregion

		#region Gestures
		/// <summary>The recognizers added to the view (the main loop fires them).</summary>
		public UIGestureRecognizer[] GestureRecognizers { get { return gestureRecognizers.ToArray (); } }

		public virtual void AddGestureRecognizer (UIGestureRecognizer gestureRecognizer)
		{
			gestureRecognizers.Add (gestureRecognizer);
			gestureRecognizer.View = this;
		}

		public virtual void RemoveGestureRecognizer (UIGestureRecognizer gestureRecognizer)
		{
			if (gestureRecognizers.Remove (gestureRecognizer))
				gestureRecognizer.View = null;
		}
		#endregion

		#region Animations
		public static void Animate (double duration, NSAction animation) { animation (); }

		public static void Animate (double duration, NSAction animation, NSAction completion)
		{
			// The completion runs before Animate returns, unlike UIKit, which calls it later when
			// the animation ends, so code that counts on the completion running after the caller's
			// next lines behaves differently here.
			animation ();
			if (completion != null)
				completion ();
		}

		public static void Animate (double duration, double delay, UIViewAnimationOptions options, NSAction animation, NSAction completion)
		{
			// The delay and options are ignored, so a delayed animation runs at once.
			Animate (duration, animation, completion);
		}

		public static void Transition (UIView withView, double duration, UIViewAnimationOptions options, NSAction animation, NSAction completion)
		{
			Animate (duration, animation, completion);
		}

		/// <summary>
		/// Property changes made between BeginAnimations and CommitAnimations take effect
		/// immediately, since neither call does anything here.
		/// </summary>
		public static void BeginAnimations (string animation) { }
		public static void CommitAnimations () { }
		#endregion
	}

	public class UIWindow : UIView
	{
		UIViewController rootViewController;

		public UIWindow () { }
		public UIWindow (IntPtr handle) : base (handle) { }
		public UIWindow (RectangleF frame) : base (frame) { }

		/// <summary>The window made key last: what the screen shows.</summary>
		public static UIWindow KeyWindow { get; private set; }

		public virtual UIViewController RootViewController {
			get { return rootViewController; }
			set {
				if (rootViewController == value)
					return;
				UIViewController old = rootViewController;
				rootViewController = value;
				UIViewController.Swap (this, old, value, true, false, Bounds);
			}
		}

		public virtual void MakeKeyAndVisible () { KeyWindow = this; Hidden = false; }
	}

	public struct UIEdgeInsets
	{
		public float Top, Left, Bottom, Right;

		public UIEdgeInsets (float top, float left, float bottom, float right)
		{
			Top = top;
			Left = left;
			Bottom = bottom;
			Right = right;
		}
	}

	public struct UIOffset
	{
		public float Horizontal, Vertical;

		public UIOffset (float horizontal, float vertical)
		{
			Horizontal = horizontal;
			Vertical = vertical;
		}
	}
}
