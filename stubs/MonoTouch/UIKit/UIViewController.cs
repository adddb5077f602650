// Stand-in for Xamarin.iOS (MonoTouch.UIKit): UIViewController, UINavigationController, UINavigationItem - view loading, appearance callbacks, navigation and modal stacks.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using MonoTouch.Foundation;

namespace MonoTouch.UIKit
{
	public class UIViewController : UIResponder
	{
		readonly List<UIViewController> children = new List<UIViewController> ();
		UIView view;
		UINavigationItem navigationItem;
		bool loading;

		public UIViewController () { }
		public UIViewController (IntPtr handle) : base (handle) { }

		public UIViewController (string nibName, NSBundle bundle)
		{
			NibName = nibName;
			NibBundle = bundle;
		}

		public string NibName { get; private set; }
		public NSBundle NibBundle { get; private set; }

		#region View loading
		/// <summary>The controller's view, loaded once (from its nib or LoadView) on first use; ViewDidLoad follows.</summary>
		[Outlet ("view")]
		public virtual UIView View {
			get {
				if (view == null && !loading) {
					loading = true;
					try {
						LoadView ();
						if (view == null)
							throw new InvalidOperationException (GetType ().Name + " loaded without a view");
					} finally {
						loading = false;
					}
					ViewDidLoad ();
				}
				return view;
			}
			set {
				view = value;
				if (value != null)
					value.Controller = this;
			}
		}

		public virtual bool IsViewLoaded { get { return view != null; } }

		/// <summary>Loads the nib named by the constructor (or, when none, the nib named like the [Register]ed class, when it exists), else an empty view of the screen's size.</summary>
		public virtual void LoadView ()
		{
			string nib = NibName;
			if (nib == null) {
				string registered = GetType ().GetCustomAttribute<RegisterAttribute> (false)?.Name;
				if (registered != null && NibLoader.Exists (registered))
					nib = registered;
			}
			if (nib != null) {
				NibLoader.Load (nib, this);
				if (view == null)
					throw new InvalidOperationException ("The nib '" + nib + "' was loaded but its view outlet was not set");
			} else {
				View = new UIView (UIScreen.MainScreen.Bounds);
			}
		}

		public virtual void ViewDidLoad () { }
		public virtual void ViewDidUnload () { }
		public virtual void DidReceiveMemoryWarning () { }
		public virtual void ViewWillLayoutSubviews () { }
		public virtual void ViewDidLayoutSubviews () { }
		#endregion

		#region Appearance
		enum Appearance { Hidden, Appearing, Shown, Disappearing }
		Appearance appearance;

		/// <summary>True from ViewWillAppear to ViewWillDisappear: the controller is on the screen.</summary>
		public bool IsShown { get { return appearance == Appearance.Appearing || appearance == Appearance.Shown; } }

		public virtual void ViewWillAppear (bool animated) { }
		public virtual void ViewDidAppear (bool animated) { }
		public virtual void ViewWillDisappear (bool animated) { }
		public virtual void ViewDidDisappear (bool animated) { }

		/// <summary>The controllers shown inside this one, which appear and disappear with it.</summary>
		internal virtual IEnumerable<UIViewController> ShownChildren { get { return children.Where (c => c.IsViewLoaded && c.View.IsDescendantOfView (View)); } }

		internal void WillAppear (bool animated)
		{
			if (IsShown)
				return;
			UIView v = View;
			appearance = Appearance.Appearing;
			ViewWillAppear (animated);
			foreach (UIViewController c in ShownChildren.ToArray ())
				c.WillAppear (animated);
		}

		internal void DidAppear (bool animated)
		{
			if (appearance != Appearance.Appearing)
				return;
			appearance = Appearance.Shown;
			ViewWillLayoutSubviews ();
			View.LayoutIfNeeded ();
			ViewDidLayoutSubviews ();
			ViewDidAppear (animated);
			foreach (UIViewController c in ShownChildren.ToArray ())
				c.DidAppear (animated);
		}

		internal void WillDisappear (bool animated)
		{
			if (!IsShown)
				return;
			appearance = Appearance.Disappearing;
			ViewWillDisappear (animated);
			foreach (UIViewController c in ShownChildren.ToArray ())
				c.WillDisappear (animated);
		}

		internal void DidDisappear (bool animated)
		{
			if (appearance != Appearance.Disappearing)
				return;
			appearance = Appearance.Hidden;
			ViewDidDisappear (animated);
			foreach (UIViewController c in ShownChildren.ToArray ())
				c.DidDisappear (animated);
		}

		/// <summary>The controllers of <paramref name="view"/> and its subviews (outermost first).</summary>
		static IEnumerable<UIViewController> ControllersIn (UIView view)
		{
			if (view.Controller != null)
				yield return view.Controller;
			foreach (UIView v in view.Subviews)
				foreach (UIViewController c in ControllersIn (v))
					yield return c;
		}

		/// <summary>Adds <paramref name="view"/> to the screen with <paramref name="insert"/>: the controllers in it that nothing else is showing appear around it (as a child's view added by a container).</summary>
		internal static void Appear (UIView view, Action insert)
		{
			UIViewController[] controllers = ControllersIn (view).Where (c => c.appearance == Appearance.Hidden).ToArray ();
			foreach (UIViewController c in controllers)
				c.WillAppear (false);
			insert ();
			foreach (UIViewController c in controllers)
				c.DidAppear (false);
		}

		/// <summary>Takes <paramref name="view"/> off the screen with <paramref name="remove"/>: the controllers shown in it disappear around it.</summary>
		internal static void Disappear (UIView view, Action remove)
		{
			UIViewController[] controllers = ControllersIn (view).Where (c => c.appearance == Appearance.Shown).ToArray ();
			foreach (UIViewController c in controllers)
				c.WillDisappear (false);
			remove ();
			foreach (UIViewController c in controllers)
				c.DidDisappear (false);
		}

		bool? transition;

		/// <summary>Starts a manual appearance change: ViewWillAppear or ViewWillDisappear.</summary>
		public virtual void BeginAppearanceTransition (bool isAppearing, bool animated)
		{
			transition = isAppearing;
			if (isAppearing)
				WillAppear (animated);
			else
				WillDisappear (animated);
		}

		/// <summary>Ends the change BeginAppearanceTransition started: ViewDidAppear or ViewDidDisappear.</summary>
		public virtual void EndAppearanceTransition ()
		{
			if (transition == true)
				DidAppear (false);
			else if (transition == false)
				DidDisappear (false);
			transition = null;
		}

		/// <summary>Puts <paramref name="incoming"/>'s view in place of <paramref name="outgoing"/>'s inside <paramref name="container"/>, with the appearance callbacks when <paramref name="shown"/>.</summary>
		internal static void Swap (UIView container, UIViewController outgoing, UIViewController incoming, bool shown, bool animated, RectangleF frame)
		{
			if (shown && outgoing != null)
				outgoing.WillDisappear (animated);
			if (incoming != null) {
				incoming.View.Frame = frame;
				if (shown) {
					incoming.WillAppear (animated);
					// Its ViewWillAppear put another screen in its place (a screen that sends the user elsewhere): that change has shown its own.
					if (incoming.appearance != Appearance.Appearing)
						return;
				}
				container.AddSubview (incoming.View);
			}
			if (outgoing != null && outgoing != incoming && outgoing.IsViewLoaded)
				outgoing.View.RemoveFromSuperview ();
			if (shown && outgoing != null)
				outgoing.DidDisappear (animated);
			if (shown && incoming != null)
				incoming.DidAppear (animated);
		}
		#endregion

		#region Children and containers
		public virtual UIViewController[] ChildViewControllers { get { return children.ToArray (); } }
		public virtual UIViewController ParentViewController { get; private set; }

		public virtual void AddChildViewController (UIViewController childController)
		{
			childController.RemoveFromParentViewController ();
			children.Add (childController);
			childController.ParentViewController = this;
			childController.WillMoveToParentViewController (this);
		}

		public virtual void RemoveFromParentViewController ()
		{
			if (ParentViewController == null)
				return;
			ParentViewController.children.Remove (this);
			ParentViewController = null;
			DidMoveToParentViewController (null);
		}

		public virtual void WillMoveToParentViewController (UIViewController parent) { }
		public virtual void DidMoveToParentViewController (UIViewController parent) { }

		public virtual UINavigationController NavigationController {
			get {
				for (UIViewController p = ParentViewController; p != null; p = p.ParentViewController)
					if (p is UINavigationController)
						return (UINavigationController) p;
				return null;
			}
		}

		public virtual UINavigationItem NavigationItem {
			get { return navigationItem ?? (navigationItem = new UINavigationItem (Title)); }
		}

		string title;
		public virtual string Title {
			get { return title; }
			set {
				title = value;
				if (navigationItem != null)
					navigationItem.Title = value;
			}
		}
		#endregion

		#region Modal presentation
		public virtual UIViewController PresentedViewController { get; private set; }
		public virtual UIViewController PresentingViewController { get; private set; }

		/// <summary>Shows <paramref name="viewControllerToPresent"/> over this controller (or over the one it already presents).</summary>
		public virtual void PresentViewController (UIViewController viewControllerToPresent, bool animated, NSAction completionHandler)
		{
			UIViewController presenter = this;
			while (presenter.ParentViewController != null)
				presenter = presenter.ParentViewController;
			while (presenter.PresentedViewController != null)
				presenter = presenter.PresentedViewController;
			presenter.PresentedViewController = viewControllerToPresent;
			viewControllerToPresent.PresentingViewController = presenter;
			bool shown = presenter.IsShown;
			UIWindow window = presenter.IsViewLoaded ? presenter.View.Window : null;
			if (shown)
				presenter.WillDisappear (animated);
			UIView v = viewControllerToPresent.View;
			if (shown)
				viewControllerToPresent.WillAppear (animated);
			if (window != null) {
				v.Frame = window.Bounds;
				window.AddSubview (v);
			}
			if (shown) {
				presenter.DidDisappear (animated);
				viewControllerToPresent.DidAppear (animated);
			}
			// Runs at once, before this method returns, in this stub, unlike UIKit, which calls
			// the completion handler after the presentation has finished.
			if (completionHandler != null)
				completionHandler ();
		}

		/// <summary>Dismisses the controller this one (or its nearest container) presents, else the presented controller this one is in.</summary>
		public virtual void DismissViewController (bool animated, NSAction completionHandler)
		{
			UIViewController presented = null;
			for (UIViewController c = this; c != null && presented == null; c = c.ParentViewController)
				presented = c.PresentedViewController ?? (c.PresentingViewController != null ? c : null);
			UIViewController presenter = presented?.PresentingViewController;
			if (presenter != null) {
				if (presented.PresentedViewController != null)
					presented.DismissViewController (false, null);
				bool shown = presented.IsShown;
				if (shown)
					presented.WillDisappear (animated);
				if (shown && presenter.IsViewLoaded)
					presenter.WillAppear (animated);
				if (presented.IsViewLoaded)
					presented.View.RemoveFromSuperview ();
				presenter.PresentedViewController = null;
				presented.PresentingViewController = null;
				if (shown) {
					presented.DidDisappear (animated);
					if (presenter.IsViewLoaded)
						presenter.DidAppear (animated);
				}
			}
			// Runs at once, even when there was nothing to dismiss, in this stub, unlike UIKit,
			// which calls it after the dismissal has finished.
			if (completionHandler != null)
				completionHandler ();
		}
		#endregion

		#region Orientation and layout
		/// <summary>
		/// Always Portrait in this stub, unlike UIKit, where it reports the interface's current
		/// orientation.
		/// </summary>
		public virtual UIInterfaceOrientation InterfaceOrientation { get { return UIInterfaceOrientation.Portrait; } }
		public virtual bool ShouldAutorotateToInterfaceOrientation (UIInterfaceOrientation toInterfaceOrientation) { return toInterfaceOrientation == UIInterfaceOrientation.Portrait; }
		public virtual bool ShouldAutorotate () { return true; }
		/// <summary>
		/// Portrait only in this stub, unlike UIKit, whose default is all orientations but
		/// upside-down on iPhone and all four on iPad.
		/// </summary>
		public virtual UIInterfaceOrientationMask GetSupportedInterfaceOrientations () { return UIInterfaceOrientationMask.Portrait; }
		public virtual void WillAnimateRotation (UIInterfaceOrientation toInterfaceOrientation, double duration) { }
		public virtual void DidRotate (UIInterfaceOrientation fromInterfaceOrientation) { }
		/// <summary>
		/// Starts at the enum's zero value in this stub, unlike UIKit, where the default is all
		/// edges.
		/// </summary>
		public virtual UIRectEdge EdgesForExtendedLayout { get; set; }
		public virtual SizeF ContentSizeForViewInPopover { get; set; }
		public virtual SizeF PreferredContentSize { get; set; }
		public virtual bool Editing { get; set; }
		/// <summary>
		/// In this stub, only Editing is stored and animated is ignored, unlike UIKit, which
		/// animates the change when asked.
		/// </summary>
		public virtual void SetEditing (bool editing, bool animated) { Editing = editing; }
		#endregion
	}

	public class UINavigationController : UIViewController
	{
		readonly List<UIViewController> stack = new List<UIViewController> ();

		public UINavigationController () { }
		public UINavigationController (IntPtr handle) : base (handle) { }
		public UINavigationController (string nibName, NSBundle bundle) : base (nibName, bundle) { }
		public UINavigationController (UIViewController rootViewController) { Push (rootViewController, false); }

		/// <summary>
		/// A fixed frame 320 points wide in this stub, never resized with the view, unlike UIKit,
		/// which lays the bar out across the navigation controller's view.
		/// </summary>
		public virtual UINavigationBar NavigationBar { get; } = new UINavigationBar (new RectangleF (0, 20, 320, 44));
		/// <summary>
		/// Only stored in this stub: the bar is still added in LoadView and brought to the front
		/// after each change, unlike UIKit, which hides it.
		/// </summary>
		public virtual bool NavigationBarHidden { get; set; }
		public virtual void SetNavigationBarHidden (bool hidden, bool animated) { NavigationBarHidden = hidden; }
		public virtual UINavigationControllerDelegate Delegate { get; set; }

		public virtual UIViewController[] ViewControllers {
			get { return stack.ToArray (); }
			set { SetViewControllers (value, false); }
		}

		public virtual UIViewController TopViewController { get { return stack.LastOrDefault (); } }
		public virtual UIViewController VisibleViewController { get { return TopViewController?.PresentedViewController ?? PresentedViewController ?? TopViewController; } }

		internal override IEnumerable<UIViewController> ShownChildren { get { return stack.Count == 0 ? stack : new[] { TopViewController }; } }

		public override void LoadView ()
		{
			base.LoadView ();
			View.AddSubview (NavigationBar);
			if (TopViewController != null) {
				TopViewController.View.Frame = View.Bounds;
				View.InsertSubview (TopViewController.View, 0);
			}
		}

		void Push (UIViewController viewController, bool animated)
		{
			stack.Add (viewController);
			AddChildViewController (viewController);
		}

		/// <summary>Shows <paramref name="incoming"/> in place of <paramref name="outgoing"/> (both may be null) with the appearance callbacks, when this controller's view is loaded.</summary>
		void Show (UIViewController outgoing, UIViewController incoming, bool animated)
		{
			if (outgoing == incoming || !IsViewLoaded)
				return;
			if (incoming != null)
				Delegate?.WillShowViewController (this, incoming, animated);
			if (incoming != null)
				NavigationBar.SetItems (stack.Select (c => c.NavigationItem).ToArray (), animated);
			Swap (View, outgoing, incoming, IsShown, animated, View.Bounds);
			View.BringSubviewToFront (NavigationBar);
		}

		public virtual void PushViewController (UIViewController viewController, bool animated)
		{
			UIViewController old = TopViewController;
			Push (viewController, animated);
			Show (old, viewController, animated);
			viewController.DidMoveToParentViewController (this);
		}

		public virtual UIViewController PopViewControllerAnimated (bool animated)
		{
			if (stack.Count <= 1)
				return null;
			UIViewController old = TopViewController;
			stack.RemoveAt (stack.Count - 1);
			// As UIKit does, the popped controller has left its parent by the time it disappears.
			old.RemoveFromParentViewController ();
			Show (old, TopViewController, animated);
			return old;
		}

		public virtual UIViewController[] PopToViewController (UIViewController viewController, bool animated)
		{
			int index = stack.IndexOf (viewController);
			if (index < 0)
				return new UIViewController[0];
			UIViewController old = TopViewController;
			UIViewController[] popped = stack.Skip (index + 1).ToArray ();
			stack.RemoveRange (index + 1, popped.Length);
			foreach (UIViewController c in popped)
				c.RemoveFromParentViewController ();
			Show (old, viewController, animated);
			return popped;
		}

		public virtual UIViewController[] PopToRootViewController (bool animated)
		{
			return stack.Count == 0 ? new UIViewController[0] : PopToViewController (stack[0], animated);
		}

		public virtual void SetViewControllers (UIViewController[] controllers, bool animated)
		{
			UIViewController old = TopViewController;
			foreach (UIViewController c in stack.Except (controllers).ToArray ())
				c.RemoveFromParentViewController ();
			stack.Clear ();
			foreach (UIViewController c in controllers) {
				stack.Add (c);
				if (c.ParentViewController != this)
					AddChildViewController (c);
			}
			Show (old, TopViewController, animated);
		}
	}

	public class UINavigationControllerDelegate : NSObject
	{
		public virtual void WillShowViewController (UINavigationController navigationController, UIViewController viewController, bool animated) { }
	}

	public class UINavigationItem : NSObject
	{
		public UINavigationItem () { }
		public UINavigationItem (string title) { Title = title; }

		public virtual string Title { get; set; }
		public virtual UIView TitleView { get; set; }
		public virtual bool HidesBackButton { get; set; }
		public virtual UIBarButtonItem LeftBarButtonItem { get { return LeftBarButtonItems?.FirstOrDefault (); } set { LeftBarButtonItems = value == null ? null : new[] { value }; } }
		public virtual UIBarButtonItem RightBarButtonItem { get { return RightBarButtonItems?.FirstOrDefault (); } set { RightBarButtonItems = value == null ? null : new[] { value }; } }
		public virtual UIBarButtonItem[] LeftBarButtonItems { get; set; }
		public virtual UIBarButtonItem[] RightBarButtonItems { get; set; }

		public virtual void SetRightBarButtonItem (UIBarButtonItem item, bool animated) { RightBarButtonItem = item; }
		public virtual void SetLeftBarButtonItems (UIBarButtonItem[] items, bool animated) { LeftBarButtonItems = items; }
		public virtual void SetRightBarButtonItems (UIBarButtonItem[] items, bool animated) { RightBarButtonItems = items; }
	}
}
