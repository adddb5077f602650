// Stand-in for the phone's screen and finger (the host's main loop): prints the visible screen as text and reads one touch a line.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using MonoTouch.Foundation;

namespace MonoTouch.UIKit
{
	/// <summary>
	/// The screen as text: the navigation bar's title and buttons, labels, buttons, text fields, table rows and alerts.
	/// Touches: <c>tap TEXT</c>, <c>type FIELD TEXT</c>, <c>back</c>, <c>scan CODE</c>, <c>follow URL</c>, <c>screen</c>.
	/// </summary>
	public static class Screen
	{
		/// <summary>One thing on the screen: the text it shows and what a touch on it does.</summary>
		class Item
		{
			public string Text;
			public Action Touch;
			public UITextField Field;
		}

		static readonly RectangleF screenBounds = new RectangleF (0, 0, 320, 568);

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
				Item item = items.FirstOrDefault (i => i.Touch != null && Label (i.Text) == rest);
				if (item == null)
					return "nothing shows " + rest;
				item.Touch ();
				return null;
			case "type":
				Item field = Items ().Where (i => i.Field != null && rest.StartsWith (Label (i.Text) + " ", StringComparison.Ordinal))
					.OrderByDescending (i => Label (i.Text).Length).FirstOrDefault ();
				if (field == null)
					return "no field " + rest;
				field.Field.BecomeFirstResponder ();
				field.Field.Type (rest.Substring (Label (field.Text).Length + 1));
				if (field.Field.ShouldReturn != null)
					field.Field.ShouldReturn (field.Field);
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
			AddView (UIWindow.KeyWindow, owners, items, "");
			foreach (UIAlertView alert in UIAlertView.Shown) {
				items.Add (new Item { Text = "** " + string.Join (": ", new[] { alert.Title, alert.Message }.Where (t => !string.IsNullOrEmpty (t))) });
				string[] titles = alert.ButtonTitles;
				for (int i = 0; i < titles.Length; i++) {
					int index = i;
					UIAlertView shown = alert;
					items.Add (new Item { Text = "   [" + titles[i] + "]", Touch = () => shown.TouchButton (index) });
				}
			}
			return items;
		}

		static bool Visible (UIView view)
		{
			if (view.Hidden || view.Alpha < 0.01f)
				return false;
			if (view.Superview == null)
				return true;
			RectangleF frame = OnScreen (view);
			return frame.Width <= 0 || frame.Height <= 0 || frame.IntersectsWith (screenBounds);
		}

		static void AddView (UIView view, Dictionary<UIView, UIViewController> owners, List<Item> items, string indent)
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
			if (view is UILabel) {
				if (!string.IsNullOrEmpty (((UILabel) view).Text))
					items.Add (new Item { Text = indent + ((UILabel) view).Text });
				return;
			}
			if (view is UIButton) {
				UIButton button = (UIButton) view;
				string title = string.IsNullOrEmpty (button.CurrentTitle) ? button.AccessibilityLabel : button.CurrentTitle;
				if (!string.IsNullOrEmpty (title))
					items.Add (new Item { Text = indent + "[" + title + "]", Touch = () => button.SendActionForControlEvents (UIControlEvent.TouchUpInside) });
				return;
			}
			if (view is UITextField) {
				UITextField field = (UITextField) view;
				items.Add (new Item { Text = indent + "{" + (field.Placeholder ?? field.AccessibilityLabel ?? "field") + ": " + field.Text + "}", Field = field });
				return;
			}
			if (view is UITableView) {
				UITableView table = (UITableView) view;
				AddView (table.TableHeaderView, owners, items, indent);
				foreach (NSIndexPath path in table.IndexPaths.ToArray ()) {
					UITableViewCell cell = table.CellAt (path);
					if (cell == null || cell.Hidden)
						continue;
					var texts = new List<Item> ();
					AddView (cell.ContentView, owners, texts, "");
					string text = string.Join (" | ", texts.Where (t => t.Touch == null && t.Field == null).Select (t => t.Text.Trim ()));
					if (text.Length > 0) {
						NSIndexPath row = path;
						items.Add (new Item { Text = indent + "- " + text, Touch = () => table.TouchRow (row) });
					}
					// The row's own buttons and fields, under it.
					foreach (Item control in texts.Where (t => t.Touch != null || t.Field != null))
						items.Add (new Item { Text = indent + "    " + control.Text.Trim (), Touch = control.Touch, Field = control.Field });
				}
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
			// A screen's view that covers the whole screen hides what lies under it.
			UIView[] children = view.Subviews;
			int first = Array.FindLastIndex (children, c => owners.ContainsKey (c) && Visible (c) && Covers (c));
			foreach (UIView child in children.Skip (Math.Max (0, first)))
				AddView (child, owners, items, indent);
		}

		static bool Covers (UIView view)
		{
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
				AddView (barItem.CustomView, owners, items, indent);
			else if (!string.IsNullOrEmpty (barItem.Title))
				items.Add (new Item { Text = indent + "[" + barItem.Title + "]", Touch = barItem.Touch });
		}
	}
}
