// Stand-in for Xamarin.iOS (MonoTouch.UIKit): UIAlertView - shown alerts are kept in a list the main loop reads; TouchButton raises Clicked and Dismissed.
using System;
using System.Collections.Generic;
using System.Linq;
using MonoTouch.Foundation;

namespace MonoTouch.UIKit
{
	public class UIButtonEventArgs : EventArgs
	{
		public UIButtonEventArgs (int buttonIndex) { ButtonIndex = buttonIndex; }
		public int ButtonIndex { get; set; }
	}

	/// <summary>Only passed as null: the alerts raise their events instead.</summary>
	public class UIAlertViewDelegate : NSObject
	{
	}

	public class UIAlertView : UIView
	{
		static readonly List<UIAlertView> shown = new List<UIAlertView> ();
		readonly List<string> buttons = new List<string> ();

		public UIAlertView () { }
		public UIAlertView (IntPtr handle) : base (handle) { }

		/// <summary>
		/// The delegate is ignored in this stub, whereas UIKit would send it the alert's button and
		/// dismissal callbacks.
		/// </summary>
		public UIAlertView (string title, string message, UIAlertViewDelegate del, string cancelButtonTitle, params string[] otherButtons)
		{
			Title = title;
			Message = message;
			if (cancelButtonTitle != null)
				AddButton (cancelButtonTitle);
			foreach (string b in otherButtons ?? new string[0])
				if (b != null)
					AddButton (b);
		}

		/// <summary>The alerts on the screen, the last one on top.</summary>
		public static UIAlertView[] Shown { get { return shown.ToArray (); } }

		public virtual string Title { get; set; }
		public virtual string Message { get; set; }
		public string[] ButtonTitles { get { return buttons.ToArray (); } }

		public event EventHandler<UIButtonEventArgs> Clicked;
		public event EventHandler<UIButtonEventArgs> Dismissed;

		public virtual int AddButton (string title)
		{
			buttons.Add (title);
			return buttons.Count - 1;
		}

		public virtual string ButtonTitle (int index) { return buttons[index]; }

		public virtual void Show ()
		{
			shown.Remove (this);
			shown.Add (this);
		}

		/// <summary>The user touches button <paramref name="index"/>: the alert goes, then Clicked and Dismissed are raised (a handler may show it again).</summary>
		public virtual void TouchButton (int index)
		{
			shown.Remove (this);
			Clicked?.Invoke (this, new UIButtonEventArgs (index));
			Dismissed?.Invoke (this, new UIButtonEventArgs (index));
		}

		public virtual void DismissWithClickedButtonIndex (int index, bool animated)
		{
			shown.Remove (this);
			Dismissed?.Invoke (this, new UIButtonEventArgs (index));
		}
	}
}
