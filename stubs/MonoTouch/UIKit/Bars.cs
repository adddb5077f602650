// Stand-in for Xamarin.iOS (MonoTouch.UIKit): UIBarItem, UIBarButtonItem, UINavigationBar, UIToolbar, UITabBarItem - keep their values; Touch raises Clicked.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using MonoTouch.Foundation;

namespace MonoTouch.UIKit
{
	public class UIBarItem : NSObject
	{
		readonly Dictionary<UIControlState, UITextAttributes> attributes = new Dictionary<UIControlState, UITextAttributes> ();

		public virtual string Title { get; set; }
		public virtual UIImage Image { get; set; }
		public virtual bool Enabled { get; set; } = true;
		public virtual int Tag { get; set; }

		public virtual void SetTitleTextAttributes (UITextAttributes attributes, UIControlState state) { this.attributes[state] = attributes; }

		public virtual UITextAttributes GetTitleTextAttributes (UIControlState state)
		{
			UITextAttributes a;
			return attributes.TryGetValue (state, out a) ? a : null;
		}
	}

	public class UIBarButtonItem : UIBarItem
	{
		readonly Dictionary<UIControlState, UIImage> backgroundImages = new Dictionary<UIControlState, UIImage> ();

		public UIBarButtonItem () { }
		public UIBarButtonItem (UIView customView) { CustomView = customView; }
		public UIBarButtonItem (UIBarButtonSystemItem systemItem) { SystemItem = systemItem; }

		public UIBarButtonItem (string title, UIBarButtonItemStyle style, EventHandler handler)
		{
			Title = title;
			Style = style;
			Clicked += handler;
		}

		public virtual UIBarButtonSystemItem? SystemItem { get; private set; }
		public virtual UIBarButtonItemStyle Style { get; set; }
		public virtual UIView CustomView { get; set; }
		public virtual float Width { get; set; }
		public virtual UIColor TintColor { get; set; }

		public event EventHandler Clicked;

		/// <summary>The user touches the item: its Clicked handlers run, or the custom view's button's TouchUpInside.</summary>
		public virtual void Touch ()
		{
			if (!Enabled)
				return;
			if (Clicked != null)
				Clicked (this, EventArgs.Empty);
			else if (CustomView is UIControl)
				((UIControl) CustomView).SendActionForControlEvents (UIControlEvent.TouchUpInside);
		}

		/// <summary>
		/// barMetrics is ignored in this stub, so only one image is kept per state, where UIKit
		/// keeps one for each pair of state and metrics.
		/// </summary>
		public virtual void SetBackgroundImage (UIImage backgroundImage, UIControlState state, UIBarMetrics barMetrics) { backgroundImages[state] = backgroundImage; }
	}

	public class UINavigationBar : UIView
	{
		UINavigationItem[] items = new UINavigationItem[0];

		public UINavigationBar () { }
		public UINavigationBar (IntPtr handle) : base (handle) { }
		public UINavigationBar (RectangleF frame) : base (frame) { }

		/// <summary>The values set on every navigation bar's appearance: a bar uses them for what it was not given itself.</summary>
		public static UINavigationBarAppearance Appearance { get; } = new UINavigationBarAppearance ();

		UIImage shadowImage;
		UITextAttributes titleTextAttributes;

		public virtual UIColor BarTintColor { get; set; }
		public virtual bool Translucent { get; set; } = true;
		public virtual UIImage ShadowImage { get { return shadowImage ?? Appearance.ShadowImage; } set { shadowImage = value; } }
		public virtual UITextAttributes TitleTextAttributes { get { return titleTextAttributes ?? Appearance.GetTitleTextAttributes (); } set { titleTextAttributes = value; } }
		public virtual UIImage BackgroundImage { get; private set; }

		/// <summary>
		/// barMetrics is ignored here, so the last image set serves every metrics, where UIKit
		/// keeps one background image per metrics.
		/// </summary>
		public virtual void SetBackgroundImage (UIImage backgroundImage, UIBarMetrics barMetrics) { BackgroundImage = backgroundImage; }
		public virtual void SetTitleTextAttributes (UITextAttributes attributes) { TitleTextAttributes = attributes; }
		public virtual UITextAttributes GetTitleTextAttributes () { return TitleTextAttributes; }

		public virtual UINavigationItem[] Items { get { return items; } set { items = value ?? new UINavigationItem[0]; } }
		public virtual void SetItems (UINavigationItem[] items, bool animated) { Items = items; }

		public class UINavigationBarAppearance
		{
			UITextAttributes titleTextAttributes;

			public virtual UIImage ShadowImage { get; set; }
			public virtual void SetTitleTextAttributes (UITextAttributes attributes) { titleTextAttributes = attributes; }
			public virtual UITextAttributes GetTitleTextAttributes () { return titleTextAttributes; }
		}
	}

	public class UIToolbar : UIView
	{
		public UIToolbar () { }
		public UIToolbar (IntPtr handle) : base (handle) { }
		public UIToolbar (RectangleF frame) : base (frame) { }

		public virtual UIBarButtonItem[] Items { get; set; }
		public virtual void SetItems (UIBarButtonItem[] items, bool animated) { Items = items; }
	}

	public class UITabBarItem : UIBarItem
	{
	}
}
