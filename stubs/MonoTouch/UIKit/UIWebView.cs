// Stand-in for Xamarin.iOS (MonoTouch.UIKit): UIWebView (loads its pages over HTTP with the shared cookies, keeps its history, raises the load events; Follow asks ShouldStartLoad) and the popover types (values only).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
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
		static readonly HttpClient http = new HttpClient (new HttpClientHandler { UseCookies = false, AllowAutoRedirect = false });
		readonly Stack<NSUrlRequest> history = new Stack<NSUrlRequest> ();

		public UIWebView () { }
		public UIWebView (IntPtr handle) : base (handle) { }
		public UIWebView (RectangleF frame) : base (frame) { }

		public virtual NSUrlRequest Request { get; private set; }
		/// <summary>The HTML of the page shown (loaded, or given to LoadHtmlString).</summary>
		public virtual string Html { get; private set; }
		public virtual bool IsLoading { get; private set; }
		public virtual bool ScalesPageToFit { get; set; }
		public virtual UIScrollView ScrollView { get; } = new UIScrollView ();
		public virtual bool CanGoBack { get { return history.Count > 0; } }
		public UIWebLoaderControl ShouldStartLoad { get; set; }

		public event EventHandler LoadStarted;
		public event EventHandler LoadFinished;
		public event EventHandler<UIWebErrorArgs> LoadError;

		/// <summary>Loads <paramref name="r"/> when ShouldStartLoad allows it: LoadStarted now; the page is fetched over HTTP, then LoadFinished (or LoadError) on the main loop.</summary>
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
			Load (r);
			return true;
		}

		/// <summary>Starts loading <paramref name="r"/>: the page is <paramref name="html"/> when given, else fetched.</summary>
		void Load (NSUrlRequest r, string html = null)
		{
			Request = r;
			Html = null;
			IsLoading = true;
			LoadStarted?.Invoke (this, EventArgs.Empty);
			if (html != null) {
				UIApplication.BeginInvokeOnMain (() => Finish (r, html, null));
				return;
			}
			int task = UIApplication.SharedApplication.BeginBackgroundTask (null);
			Fetch (r).ContinueWith (t => UIApplication.SharedApplication.EndBackgroundTask (task));
		}

		/// <summary>GETs the page with the cookies held for its host, keeps the cookies it sets, follows its redirects (each asked of ShouldStartLoad), and shows it.</summary>
		async Task Fetch (NSUrlRequest r)
		{
			NSUrlRequest loading = r;
			try {
				for (int redirects = 0; ; redirects++) {
					Uri uri = new Uri (loading.Url.AbsoluteString);
					if (uri.Scheme != "http" && uri.Scheme != "https") {
						Finish (r, null, new NSError (new NSString ("NSURLErrorDomain"), -1002));
						return;
					}
					var message = new HttpRequestMessage (HttpMethod.Get, uri);
					string cookies = NSHttpCookieStorage.SharedStorage.CookieHeader (uri);
					if (cookies.Length > 0)
						message.Headers.Add ("Cookie", cookies);
					HttpResponseMessage response = await Task.Run (() => http.SendAsync (message));
					string html = await Task.Run (() => response.Content.ReadAsStringAsync ());
					IEnumerable<string> setCookies;
					if (response.Headers.TryGetValues ("Set-Cookie", out setCookies))
						foreach (string setCookie in setCookies)
							NSHttpCookieStorage.SharedStorage.SetCookie (setCookie, uri);
					NSUrlCache.SharedCache.StoreCachedResponse (new NSCachedUrlResponse (new NSHttpUrlResponse (loading.Url, (int) response.StatusCode)), loading);
					if ((int) response.StatusCode / 100 == 3 && response.Headers.Location != null && redirects < 10) {
						loading = new NSUrlRequest (new NSUrl (new Uri (uri, response.Headers.Location).AbsoluteUri));
						if (Request != r)
							return;
						if (ShouldStartLoad != null && !ShouldStartLoad (this, loading, UIWebViewNavigationType.Other)) {
							Finish (r, null, new NSError (new NSString ("WebKitErrorDomain"), 102));
							return;
						}
						continue;
					}
					if (Request == r)
						Request = loading;
					Finish (loading, html, null);
					return;
				}
			} catch (HttpRequestException e) {
				Finish (r, null, new NSError (new NSString ("NSURLErrorDomain"), e.HttpRequestError == HttpRequestError.NameResolutionError ? -1003 : -1004));
			}
		}

		/// <summary>Ends the load of <paramref name="r"/>, if it is still the one shown: LoadFinished with its page, or LoadError.</summary>
		void Finish (NSUrlRequest r, string html, NSError error)
		{
			if (Request != r || !IsLoading)
				return;
			IsLoading = false;
			if (error != null) {
				LoadError?.Invoke (this, new UIWebErrorArgs (error));
				return;
			}
			Html = html;
			LoadFinished?.Invoke (this, EventArgs.Empty);
		}

		public virtual void LoadHtmlString (string htmlContent, NSUrl baseUrl)
		{
			Load (baseUrl == null ? null : new NSUrlRequest (baseUrl), htmlContent ?? "");
		}

		public virtual void StopLoading ()
		{
			if (IsLoading) {
				IsLoading = false;
				LoadError?.Invoke (this, new UIWebErrorArgs (new NSError (new NSString ("NSURLErrorDomain"), (int) NSUrlError.Cancelled)));
			}
		}

		public virtual void GoBack ()
		{
			if (history.Count > 0)
				Load (history.Pop ());
		}

		/// <summary>The user follows a link to <paramref name="url"/> (relative to the page shown): loaded when ShouldStartLoad allows it.</summary>
		public virtual bool Follow (string url)
		{
			Uri target;
			if (Request?.Url != null && Uri.TryCreate (new Uri (Request.Url.AbsoluteString), url, out target))
				url = target.AbsoluteUri;
			return Navigate (new NSUrlRequest (new NSUrl (url)), UIWebViewNavigationType.LinkClicked);
		}

		/// <summary>The page's text as the screen shows it: tags stripped, a line per block.</summary>
		public virtual string Text {
			get {
				if (Html == null)
					return "";
				string text = Regex.Replace (Html, "<(script|style|title)[^>]*>.*?</\\1>", "", RegexOptions.IgnoreCase | RegexOptions.Singleline);
				text = Regex.Replace (text, "<(br|/p|/div|/li|/h[1-6]|/tr|/form)[^>]*>", "\n", RegexOptions.IgnoreCase);
				text = WebUtility.HtmlDecode (Regex.Replace (text, "<[^>]*>", ""));
				return string.Join ("\n", text.Split ('\n').Select (l => Regex.Replace (l, "\\s+", " ").Trim ()).Where (l => l.Length > 0));
			}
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
