// Stand-in for Xamarin.iOS (MonoTouch.UIKit): UIWebView (keeps what it loads and its history, raises the load events; Follow asks ShouldStartLoad) and the popover types (values only).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;
using MonoTouch.Foundation;

namespace MonoTouch.UIKit
{
	public delegate bool UIWebLoaderControl (UIWebView webView, NSUrlRequest request, UIWebViewNavigationType navigationType);

	public class UIWebErrorArgs : EventArgs
	{
		public UIWebErrorArgs (NSError error) { Error = error; }
		public NSError Error { get; set; }
	}

	public class UIWebView : UIView
	{
		readonly Stack<NSUrlRequest> history = new Stack<NSUrlRequest> ();

		public UIWebView () { }
		public UIWebView (IntPtr handle) : base (handle) { }
		public UIWebView (RectangleF frame) : base (frame) { }

		public virtual NSUrlRequest Request { get; private set; }
		/// <summary>The HTML given to LoadHtmlString, while it is what is shown.</summary>
		public virtual string Html { get; private set; }
		public virtual bool IsLoading { get; private set; }
		public virtual bool ScalesPageToFit { get; set; }
		public virtual UIScrollView ScrollView { get; } = new UIScrollView ();
		public virtual bool CanGoBack { get { return history.Count > 0; } }
		public UIWebLoaderControl ShouldStartLoad { get; set; }

		public event EventHandler LoadStarted;
		public event EventHandler LoadFinished;
		public event EventHandler<UIWebErrorArgs> LoadError;

		/// <summary>Starts loading <paramref name="r"/> when ShouldStartLoad allows it: LoadStarted now, LoadFinished on the main loop (the page itself is not fetched).</summary>
		public virtual void LoadRequest (NSUrlRequest r)
		{
			Navigate (r, UIWebViewNavigationType.Other);
		}

		bool Navigate (NSUrlRequest r, UIWebViewNavigationType navigationType)
		{
			if (ShouldStartLoad != null && !ShouldStartLoad (this, r, navigationType))
				return false;
			if (Request != null)
				history.Push (Request);
			Load (r, null);
			return true;
		}

		void Load (NSUrlRequest r, string html)
		{
			Request = r;
			Html = html;
			IsLoading = true;
			LoadStarted?.Invoke (this, EventArgs.Empty);
			UIApplication.BeginInvokeOnMain (() => {
				if (Request != r || !IsLoading)
					return;
				IsLoading = false;
				LoadFinished?.Invoke (this, EventArgs.Empty);
			});
		}

		public virtual void LoadHtmlString (string htmlContent, NSUrl baseUrl)
		{
			Load (baseUrl == null ? null : new NSUrlRequest (baseUrl), htmlContent ?? "");
		}

		/// <summary>A load that cannot finish: LoadError with the error.</summary>
		public virtual void Fail (NSError error)
		{
			IsLoading = false;
			LoadError?.Invoke (this, new UIWebErrorArgs (error));
		}

		public virtual void StopLoading ()
		{
			if (IsLoading)
				Fail (new NSError (new NSString ("NSURLErrorDomain"), (int) NSUrlError.Cancelled));
		}

		public virtual void GoBack ()
		{
			if (history.Count > 0)
				Load (history.Pop (), null);
		}

		/// <summary>The user follows a link to <paramref name="url"/>: loaded when ShouldStartLoad allows it.</summary>
		public virtual bool Follow (string url)
		{
			return Navigate (new NSUrlRequest (new NSUrl (url)), UIWebViewNavigationType.LinkClicked);
		}

		/// <summary>Answers "document.title" from the HTML shown; other scripts are not run and give "".</summary>
		public virtual string EvaluateJavascript (string script)
		{
			if (script.Trim () == "document.title" && Html != null) {
				Match m = Regex.Match (Html, "<title>(.*?)</title>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
				return m.Success ? m.Groups[1].Value.Trim () : "";
			}
			return "";
		}
	}

	public class UIPopoverController : NSObject
	{
		public UIPopoverController (UIViewController viewController) { ContentViewController = viewController; }

		public virtual UIViewController ContentViewController { get; set; }
		public virtual SizeF PopoverContentSize { get; set; }
	}

	public class UIPopoverBackgroundView : UIView
	{
		public UIPopoverBackgroundView () { }
		public UIPopoverBackgroundView (IntPtr handle) : base (handle) { }
		public UIPopoverBackgroundView (RectangleF frame) : base (frame) { }

		public virtual float ArrowOffset { get; set; }
		public virtual UIPopoverArrowDirection ArrowDirection { get; set; }
	}
}
