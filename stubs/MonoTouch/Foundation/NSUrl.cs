// Stand-in for Xamarin.iOS (MonoTouch.Foundation): URLs, requests, responses and their cache, cookies and NSError.
using System;
using System.Collections.Generic;
using System.Linq;

namespace MonoTouch.Foundation
{
	public class NSUrl : NSObject
	{
		readonly Uri uri;

		public NSUrl (string urlString)
		{
			AbsoluteString = urlString;
			Uri.TryCreate (urlString, UriKind.Absolute, out uri);
		}

		/// <summary>The URL for <paramref name="s"/>, or null when it is not a URL.</summary>
		public static NSUrl FromString (string s)
		{
			Uri parsed;
			return Uri.TryCreate (s, UriKind.Absolute, out parsed) ? new NSUrl (s) : null;
		}

		public string AbsoluteString { get; private set; }
		public string Scheme { get { return uri?.Scheme; } }
		public string Host { get { return uri?.Host; } }
		/// <summary>
		/// Percent escapes are kept here, so "/a%20b" stays as it is, whereas NSURL's path is given
		/// with them decoded, as "/a b".
		/// </summary>
		public string Path { get { return uri?.AbsolutePath; } }
		public string Query { get { return string.IsNullOrEmpty (uri?.Query) ? null : uri.Query.Substring (1); } }

		public override string ToString () { return AbsoluteString; }
	}

	public class NSUrlRequest : NSObject
	{
		public NSUrlRequest (NSUrl url) { Url = url; }

		public NSUrl Url { get; private set; }
	}

	public class NSUrlResponse : NSObject
	{
		public NSUrlResponse (NSUrl url) { Url = url; }

		public NSUrl Url { get; private set; }
	}

	public class NSHttpUrlResponse : NSUrlResponse
	{
		public NSHttpUrlResponse (NSUrl url, int statusCode) : base (url) { StatusCode = statusCode; }

		public int StatusCode { get; private set; }
	}

	public class NSCachedUrlResponse : NSObject
	{
		public NSCachedUrlResponse (NSUrlResponse response) { Response = response; }

		public NSUrlResponse Response { get; private set; }
	}

	/// <summary>The responses kept for the URLs that were loaded.</summary>
	public class NSUrlCache : NSObject
	{
		readonly Dictionary<string, NSCachedUrlResponse> responses = new Dictionary<string, NSCachedUrlResponse> ();

		public static NSUrlCache SharedCache { get; } = new NSUrlCache ();

		public void RemoveAllCachedResponses ()
		{
			lock (responses)
				responses.Clear ();
		}

		public NSCachedUrlResponse CachedResponseForRequest (NSUrlRequest request)
		{
			NSCachedUrlResponse response;
			lock (responses)
				return request?.Url != null && responses.TryGetValue (request.Url.AbsoluteString, out response) ? response : null;
		}

		public void StoreCachedResponse (NSCachedUrlResponse cachedResponse, NSUrlRequest forRequest)
		{
			lock (responses)
				responses[forRequest.Url.AbsoluteString] = cachedResponse;
		}
	}

	public enum NSHttpCookieAcceptPolicy
	{
		Always,
	}

	public class NSHttpCookie : NSObject
	{
		public NSHttpCookie (string name, string value, string path, string domain)
		{
			Name = name;
			Value = value;
			Path = path;
			Domain = domain;
		}

		public string Name { get; private set; }
		public string Value { get; private set; }
		public string Path { get; private set; }
		public string Domain { get; private set; }
	}

	/// <summary>The cookies of the app's web views, kept in memory.</summary>
	public class NSHttpCookieStorage : NSObject
	{
		readonly List<NSHttpCookie> cookies = new List<NSHttpCookie> ();

		public static NSHttpCookieStorage SharedStorage { get; } = new NSHttpCookieStorage ();

		public NSHttpCookieAcceptPolicy AcceptPolicy { get; set; }

		public NSHttpCookie[] Cookies
		{
			get { lock (cookies) return cookies.ToArray (); }
		}

		/// <summary>Stores <paramref name="cookie"/>, replacing the one with the same name, domain and path.</summary>
		public void SetCookie (NSHttpCookie cookie)
		{
			lock (cookies) {
				cookies.RemoveAll (c => c.Name == cookie.Name && c.Domain == cookie.Domain && c.Path == cookie.Path);
				cookies.Add (cookie);
			}
		}

		public void DeleteCookie (NSHttpCookie cookie)
		{
			lock (cookies)
				cookies.Remove (cookie);
		}

		/// <summary>The Cookie header for a request to <paramref name="uri"/>: the cookies held for its host and path.</summary>
		public string CookieHeader (Uri uri)
		{
			lock (cookies)
				return string.Join ("; ", cookies.Where (c => Matches (c, uri)).Select (c => c.Name + "=" + c.Value));
		}

		static bool Matches (NSHttpCookie cookie, Uri uri)
		{
			string domain = (cookie.Domain ?? "").TrimStart ('.');
			return (domain.Length == 0 || string.Equals (uri.Host, domain, StringComparison.OrdinalIgnoreCase) || uri.Host.EndsWith ("." + domain, StringComparison.OrdinalIgnoreCase))
				&& uri.AbsolutePath.StartsWith (string.IsNullOrEmpty (cookie.Path) ? "/" : cookie.Path, StringComparison.Ordinal);
		}

		/// <summary>Keeps the cookie of a Set-Cookie header <paramref name="header"/> answered by <paramref name="uri"/>; one that has expired is deleted.</summary>
		public void SetCookie (string header, Uri uri)
		{
			string[] parts = header.Split (';').Select (p => p.Trim ()).ToArray ();
			int equals = parts[0].IndexOf ('=');
			if (equals <= 0)
				return;
			string path = "/", domain = uri.Host;
			bool expired = false;
			foreach (string part in parts.Skip (1)) {
				string[] pair = part.Split (new[] { '=' }, 2);
				string name = pair[0].Trim ().ToLowerInvariant (), value = pair.Length > 1 ? pair[1].Trim () : "";
				DateTimeOffset expires;
				int maxAge;
				if (name == "path")
					path = value;
				else if (name == "domain" && value.Length > 0)
					domain = value;
				else if (name == "max-age" && int.TryParse (value, out maxAge))
					expired = maxAge <= 0;
				else if (name == "expires" && DateTimeOffset.TryParse (value, out expires))
					expired = expires <= DateTimeOffset.UtcNow;
			}
			var cookie = new NSHttpCookie (parts[0].Substring (0, equals).Trim (), parts[0].Substring (equals + 1).Trim (), path, domain);
			lock (cookies)
				cookies.RemoveAll (c => c.Name == cookie.Name && c.Domain == cookie.Domain && c.Path == cookie.Path);
			// A cookie that is kept has no expiry in this stub and stays until it is replaced or
			// deleted, whereas the iOS storage drops it once its Expires or Max-Age time passes.
			if (!expired)
				SetCookie (cookie);
		}
	}

	public enum NSUrlError
	{
		Cancelled = -999,
	}

	public class NSError : NSObject
	{
		public NSError (NSString domain, int code) { Domain = domain; Code = code; }

		public string Domain { get; private set; }
		public int Code { get; private set; }
		public string LocalizedDescription { get { return string.Format ("The operation couldn't be completed. ({0} error {1}.)", Domain, Code); } }

		public override string ToString () { return LocalizedDescription; }
	}
}
