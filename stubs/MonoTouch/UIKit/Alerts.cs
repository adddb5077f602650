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

	public class UIAlertViewDelegate : NSObject
	{
		public virtual void Clicked (UIAlertView alertview, int buttonIndex) { }
		public virtual void Dismissed (UIAlertView alertView, int buttonIndex) { }
		public virtual void Canceled (UIAlertView alertView) { }
	}

	public class UIAlertView : UIView
	{
		static readonly List<UIAlertView> shown = new List<UIAlertView> ();
		readonly List<string> buttons = new List<string> ();

		public UIAlertView () { }
		public UIAlertView (IntPtr handle) : base (handle) { }

		public UIAlertView (string title, string message, UIAlertViewDelegate del, string cancelButtonTitle, params string[] otherButtons)
		{
			Title = title;
			Message = message;
			Delegate = del;
			CancelButtonIndex = -1;
			if (cancelButtonTitle != null)
				CancelButtonIndex = AddButton (cancelButtonTitle);
			foreach (string b in otherButtons ?? new string[0])
				if (b != null)
					AddButton (b);
		}

		/// <summary>The alerts on the screen, the last one on top.</summary>
		public static UIAlertView[] Shown { get { return shown.ToArray (); } }

		public virtual string Title { get; set; }
		public virtual string Message { get; set; }
		public virtual UIAlertViewDelegate Delegate { get; set; }
		public virtual int CancelButtonIndex { get; set; } = -1;
		public virtual int FirstOtherButtonIndex { get { return CancelButtonIndex == 0 ? 1 : 0; } }
		public virtual int ButtonCount { get { return buttons.Count; } }
		public virtual bool Visible { get { return shown.Contains (this); } }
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

		/// <summary>The user touches button <paramref name="index"/>: Clicked, then the alert goes and Dismissed is raised.</summary>
		public virtual void TouchButton (int index)
		{
			Delegate?.Clicked (this, index);
			Clicked?.Invoke (this, new UIButtonEventArgs (index));
			DismissWithClickedButtonIndex (index, true);
		}

		public virtual void DismissWithClickedButtonIndex (int index, bool animated)
		{
			shown.Remove (this);
			Delegate?.Dismissed (this, index);
			Dismissed?.Invoke (this, new UIButtonEventArgs (index));
		}
	}
}
