// Stand-in for the phone's screen and finger (the host's main loop): prints the visible screen as text and reads one touch a line.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using MonoTouch.Foundation;
using MonoTouch.ObjCRuntime;

namespace MonoTouch.UIKit
{
	/// <summary>
	/// The screen as text: the navigation bar's title and buttons, labels, buttons, text fields, table rows and alerts.
	/// Touches: <c>tap TEXT</c>, <c>type FIELD TEXT</c>, <c>enter</c>, <c>back</c>, <c>scan CODE</c>, <c>follow URL</c>, <c>screen</c>.
	/// </summary>
	public static class Screen
	{
		/// <summary>One thing on the screen: the text it shows and what a touch on it does.</summary>
		class Item
		{
			public string Text;
			public Action Touch;
			public UITextField Field;
			/// <summary>A button or field (a table row lists its controls under it), not a text.</summary>
			public bool Control;
			public bool Disabled;
			/// <summary>The texts of a table row that a touch of their own reaches (a tap recognizer).</summary>
			public List<Item> Parts;
		}

		static readonly RectangleF screenBounds = UIScreen.MainScreen.Bounds;

		/// <summary>The field last typed into: <c>enter</c> presses its return key.</summary>
		static UITextField typedInto;

		/// <summary>Prints the screen, then does each touch read from <paramref name="input"/> and prints the screen again, until the input ends.</summary>
		public static void Run (TextReader input, TextWriter output)
		{
			UIApplication.WaitIdle ();
			output.Write (Opened () + Text ());
			string line;
			while ((line = input.ReadLine ()) != null) {
				line = line.Trim ();
				if (line.Length == 0)
					continue;
				output.WriteLine ("> " + line);
				string problem = Touch (line);
				UIApplication.WaitIdle ();
				output.Write (Opened () + (problem != null ? "! " + problem + "\n" : Text ()));
			}
		}

		static int openedShown;

		/// <summary>The URLs handed to other apps since the last time, a line each.</summary>
		static string Opened ()
		{
			NSUrl[] opened = UIApplication.SharedApplication.OpenedUrls;
			string text = string.Concat (opened.Skip (openedShown).Select (u => "=> opened " + u + "\n"));
			openedShown = opened.Length;
			return text;
		}

		/// <summary>The visible screen as text, one line per thing shown.</summary>
		public static string Text ()
		{
			return string.Concat (Items ().Select (i => i.Text + "\n")) + "--\n";
		}

		/// <summary>Does one touch; returns why it could not be done, or null.</summary>
		public static string Touch (string line)
		{
			string verb = line.Split (' ')[0];
			string rest = line.Length > verb.Length ? line.Substring (verb.Length + 1).Trim () : string.Empty;
			switch (verb) {
			case "screen":
				return null;
			case "tap":
				// An alert takes every touch until it is gone.
				List<Item> items = Items ();
				if (UIAlertView.Shown.Length > 0)
					items = items.SkipWhile (i => !i.Text.StartsWith ("** ", StringComparison.Ordinal)).ToList ();
				// Buttons, fields and rows first, then the texts that a tap recognizer reaches.
				Item item = items.Where (i => i.Touch != null && Label (i.Text) == rest).OrderBy (i => i.Control || i.Parts != null ? 0 : 1).FirstOrDefault ()
					?? items.SelectMany (i => i.Parts ?? new List<Item> ()).FirstOrDefault (i => Label (i.Text) == rest);
				if (item == null)
					return "nothing shows " + rest;
				if (item.Disabled)
					return rest + " is disabled";
				item.Touch ();
				return null;
			case "type":
				Item field = Items ().Where (i => i.Field != null && rest.StartsWith (Label (i.Text) + " ", StringComparison.Ordinal))
					.OrderByDescending (i => Label (i.Text).Length).FirstOrDefault ();
				if (field == null)
					return "no field " + rest;
				field.Field.BecomeFirstResponder ();
				field.Field.Type (rest.Substring (Label (field.Text).Length + 1));
				typedInto = field.Field;
				return null;
			case "enter":
				if (typedInto == null)
					return "nothing was typed";
				typedInto.PressReturn ();
				return null;
			case "back":
				UINavigationController navigation = Controllers ().OfType<UINavigationController> ().LastOrDefault (n => n.ViewControllers.Length > 1);
				if (navigation == null)
					return "nothing to go back to";
				navigation.PopViewControllerAnimated (true);
				return null;
			case "scan":
				UIView reader = Views (UIWindow.KeyWindow).FirstOrDefault (v => v.GetType ().GetMethod ("Scan", new[] { typeof (string) }) != null);
				if (reader == null)
					return "no camera is open";
				reader.GetType ().GetMethod ("Scan", new[] { typeof (string) }).Invoke (reader, new object[] { rest });
				return null;
			case "follow":
				UIWebView web = Views (UIWindow.KeyWindow).OfType<UIWebView> ().LastOrDefault ();
				if (web == null)
					return "no web page is shown";
				web.Follow (rest);
				return null;
			default:
				return "unknown touch " + verb;
			}
		}

		/// <summary>What a line of the screen names: a button's title, a row's text, a field's name.</summary>
		static string Label (string text)
		{
			text = text.Trim ();
			if (text.EndsWith ("] (disabled)"))
				text = text.Substring (0, text.Length - " (disabled)".Length);
			if (text.StartsWith ("[") && text.EndsWith ("]"))
				return text.Substring (1, text.Length - 2);
			if (text.StartsWith ("- "))
				return text.Substring (2);
			if (text.StartsWith ("{") && text.Contains (':'))
				return text.Substring (1, text.IndexOf (':') - 1);
			return text;
		}

		static IEnumerable<UIView> Views (UIView view)
		{
			if (view == null)
				yield break;
			yield return view;
			foreach (UIView child in view.Subviews)
				foreach (UIView v in Views (child))
					yield return v;
		}

		/// <summary>Every view controller on the screen, parents before children, presented ones last.</summary>
		static IEnumerable<UIViewController> Controllers ()
		{
			var found = new List<UIViewController> ();
			Add (UIWindow.KeyWindow?.RootViewController, found);
			return found;
		}

		static void Add (UIViewController controller, List<UIViewController> found)
		{
			if (controller == null || found.Contains (controller))
				return;
			found.Add (controller);
			foreach (UIViewController child in controller.ChildViewControllers)
				Add (child, found);
			Add (controller.PresentedViewController, found);
		}

		static List<Item> Items ()
		{
			var items = new List<Item> ();
			Dictionary<UIView, UIViewController> owners = Controllers ().Where (c => c.IsViewLoaded).GroupBy (c => c.View).ToDictionary (g => g.Key, g => g.First ());
			AddView (UIWindow.KeyWindow, owners, items, "", null);
			foreach (UIAlertView alert in UIAlertView.Shown) {
				items.Add (new Item { Text = "** " + string.Join (": ", new[] { alert.Title, alert.Message }.Where (t => !string.IsNullOrEmpty (t))) });
				string[] titles = alert.ButtonTitles;
				for (int i = 0; i < titles.Length; i++) {
					int index = i;
					items.Add (new Item { Text = "   [" + titles[i] + "]", Touch = () => alert.TouchButton (index), Control = true });
				}
			}
			return items;
		}

		/// <summary>Not hidden, and on the screen, or in a scroll view's content (a finger scrolls to it).</summary>
		static bool Visible (UIView view)
		{
			if (view.Hidden || view.Alpha < 0.01f)
				return false;
			if (view.Superview == null)
				return true;
			// Anything inside a scroll view counts as visible at any scroll offset. On a real
			// screen, only the part scrolled into view shows.
			for (UIView parent = view.Superview; parent != null; parent = parent.Superview)
				if (parent is UIScrollView)
					return true;
			RectangleF frame = OnScreen (view);
			return frame.Width <= 0 || frame.Height <= 0 || frame.IntersectsWith (screenBounds);
		}

		/// <summary>Adds what <paramref name="view"/> shows; <paramref name="tap"/> is the tap recognizer of the nearest view around it that has one.</summary>
		static void AddView (UIView view, Dictionary<UIView, UIViewController> owners, List<Item> items, string indent, UIGestureRecognizer tap)
		{
			if (view == null || !Visible (view) || view is UINavigationBar || view is UIAlertView)
				return;
			UIViewController owner;
			if (owners.TryGetValue (view, out owner) && owner is UINavigationController) {
				UIViewController top = ((UINavigationController) owner).TopViewController;
				if (top != null && !((UINavigationController) owner).NavigationBarHidden) {
					string title = top.NavigationItem.Title ?? top.Title;
					if (!string.IsNullOrEmpty (title))
						items.Add (new Item { Text = indent + "== " + title + " ==" });
					foreach (UIBarButtonItem barItem in (top.NavigationItem.LeftBarButtonItems ?? new UIBarButtonItem[0]).Concat (top.NavigationItem.RightBarButtonItems ?? new UIBarButtonItem[0]))
						AddBarItem (barItem, owners, items, indent);
				}
			}
			if (view.UserInteractionEnabled)
				tap = view.GestureRecognizers.FirstOrDefault (g => g is UITapGestureRecognizer && g.Enabled) ?? tap;
			if (view is UILabel) {
				if (!string.IsNullOrEmpty (((UILabel) view).Text)) {
					UIGestureRecognizer recognizer = tap;
					items.Add (new Item { Text = indent + ((UILabel) view).Text, Touch = recognizer == null ? null : (Action) (() => recognizer.Fire ()) });
				}
				return;
			}
			if (view is UIButton) {
				UIButton button = (UIButton) view;
				string title = string.IsNullOrEmpty (button.CurrentTitle) ? button.AccessibilityLabel : button.CurrentTitle;
				// A button showing only an image is named by the labels inside it, else by its accessibility id.
				bool named = string.IsNullOrEmpty (title);
				if (named) {
					var inside = new List<Item> ();
					foreach (UILabel label in LabelsInside (button))
						AddView (label, owners, inside, "", null);
					title = string.Join (" ", inside.Select (i => i.Text));
				}
				if (string.IsNullOrEmpty (title))
					title = Messaging.ValueForKey (button, "AccessibilityIdentifier") as string;
				if (!string.IsNullOrEmpty (title))
					items.Add (new Item { Text = indent + "[" + title + "]" + (button.Enabled ? "" : " (disabled)"), Touch = () => button.SendActionForControlEvents (UIControlEvent.TouchUpInside), Control = true, Disabled = !button.Enabled });
				// The views inside the button (a control of its own).
				foreach (UIView child in button.Subviews.Where (c => !named || !(c is UILabel)))
					AddView (child, owners, items, indent, null);
				return;
			}
			if (view is UITextView) {
				if (!string.IsNullOrEmpty (((UITextView) view).Text))
					items.Add (new Item { Text = indent + ((UITextView) view).Text });
				return;
			}
			if (view is UITextField) {
				UITextField field = (UITextField) view;
				items.Add (new Item { Text = indent + "{" + (field.Placeholder ?? field.AccessibilityLabel ?? "field") + ": " + field.Text + "}", Field = field, Control = true });
				return;
			}
			if (view is UIWebView) {
				UIWebView web = (UIWebView) view;
				if (web.Request?.Url != null)
					items.Add (new Item { Text = indent + "web: " + web.Request.Url });
				foreach (string line in web.Text.Split ('\n').Where (l => l.Length > 0))
					items.Add (new Item { Text = indent + line });
				return;
			}
			if (view is UITableView) {
				UITableView table = (UITableView) view;
				AddView (table.TableHeaderView, owners, items, indent, null);
				int section = -1;
				foreach (NSIndexPath path in table.IndexPaths.ToArray ()) {
					if (path.Section != section) {
						section = path.Section;
						string header = table.HeaderTitle (section);
						if (!string.IsNullOrEmpty (header))
							items.Add (new Item { Text = indent + header });
					}
					UITableViewCell cell = table.CellAt (path);
					if (cell == null || cell.Hidden)
						continue;
					// The row's texts, from its content view and the views added to the cell itself.
					var texts = new List<Item> ();
					foreach (UIView child in cell.Subviews)
						AddView (child, owners, texts, "", null);
					string text = string.Join (" | ", texts.Where (t => !t.Control).Select (t => t.Text.Trim ()));
					if (text.Length > 0) {
						items.Add (new Item { Text = indent + "- " + text, Touch = () => table.TouchRow (path), Parts = texts.Where (t => !t.Control && t.Touch != null).ToList () });
					}
					// The row's own buttons and fields, under it.
					foreach (Item control in texts.Where (t => t.Control))
						items.Add (new Item { Text = indent + "    " + control.Text.Trim (), Touch = control.Touch, Field = control.Field, Control = true, Disabled = control.Disabled });
				}
				return;
			}
			// A screen's view that covers the whole screen hides what lies under it.
			UIView[] children = view.Subviews;
			int first = Array.FindLastIndex (children, c => owners.ContainsKey (c) && Visible (c) && Covers (c));
			// The labels that name a button lying over them are shown as its name.
			UILabel[] naming = children.OfType<UIButton> ().Where (b => string.IsNullOrEmpty (b.CurrentTitle) && string.IsNullOrEmpty (b.AccessibilityLabel))
				.SelectMany (LabelsInside).ToArray ();
			foreach (UIView child in children.Skip (Math.Max (0, first)).Where (c => !naming.Contains (c)))
				AddView (child, owners, items, indent, tap);
		}

		/// <summary>The labels inside <paramref name="button"/>: its own, and those lying under it beside it in its superview.</summary>
		static IEnumerable<UILabel> LabelsInside (UIButton button)
		{
			IEnumerable<UIView> under = button.Superview == null || button.Frame.Width <= 0 || button.Frame.Height <= 0 ? new UIView[0]
				: button.Superview.Subviews.TakeWhile (v => v != button).Where (v => button.Frame.Contains (v.Frame));
			return button.Subviews.Concat (under).OfType<UILabel> ().Where (l => !string.IsNullOrEmpty (l.Text));
		}

		static bool Covers (UIView view)
		{
			// This is a fixed 320 by 548 area below a 20-point bar, not screenBounds. On any other
			// screen size, a full-screen view may not count as covering.
			return OnScreen (view).Contains (new RectangleF (0, 20, 320, 548));
		}

		/// <summary>The view's frame in screen coordinates.</summary>
		static RectangleF OnScreen (UIView view)
		{
			RectangleF frame = view.Frame;
			for (UIView parent = view.Superview; parent != null; parent = parent.Superview)
				frame.Offset (parent.Frame.X - parent.Bounds.X, parent.Frame.Y - parent.Bounds.Y);
			return frame;
		}

		static void AddBarItem (UIBarButtonItem barItem, Dictionary<UIView, UIViewController> owners, List<Item> items, string indent)
		{
			if (barItem.CustomView != null)
				AddView (barItem.CustomView, owners, items, indent, null);
			else if (!string.IsNullOrEmpty (barItem.Title))
				items.Add (new Item { Text = indent + "[" + barItem.Title + "]", Touch = barItem.Touch, Control = true });
		}
	}
}
