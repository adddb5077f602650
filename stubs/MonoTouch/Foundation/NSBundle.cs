// Stand-in for Xamarin.iOS (MonoTouch.Foundation.NSBundle): the app bundle is the app's output folder; also the app's documents folder.
using System;
using System.IO;
using System.Reflection;
using MonoTouch.UIKit;

namespace MonoTouch.Foundation
{
	public class NSBundle : NSObject
	{
		static NSBundle mainBundle;
		NSDictionary infoDictionary;

		NSBundle (string path) { BundlePath = path; }

		public static NSBundle MainBundle
		{
			get { return mainBundle ?? (mainBundle = new NSBundle (AppContext.BaseDirectory)); }
		}

		/// <summary>The app's documents folder (what iOS apps reach through Environment.SpecialFolder.Personal):
		/// the folder named by the GROCERY_HOME environment variable, else Documents in the app's output folder. Created on first use.</summary>
		public static string DocumentsPath
		{
			get
			{
				string home = Environment.GetEnvironmentVariable ("GROCERY_HOME");
				string path = string.IsNullOrEmpty (home) ? Path.Combine (AppContext.BaseDirectory, "Documents") : home;
				Directory.CreateDirectory (path);
				return path;
			}
		}

		public string BundlePath { get; private set; }

		/// <summary>The full path of the resource <paramref name="name"/>.<paramref name="ofType"/> in the bundle, or null when there is no such file.</summary>
		public string PathForResource (string name, string ofType)
		{
			if (name == null)
				return null;
			string file = string.IsNullOrEmpty (ofType) ? name : name + "." + ofType.TrimStart ('.');
			string path = Path.Combine (BundlePath, file);
			return File.Exists (path) ? path : null;
		}

		/// <summary>Loads the nib <paramref name="nibName"/>, setting <paramref name="owner"/>'s outlets; returns its top-level objects.</summary>
		public NSArray LoadNib (string nibName, NSObject owner, NSDictionary options)
		{
			return new NSArray (NibLoader.Load (nibName, owner));
		}

		/// <summary>The app's Info.plist values, from the app assembly's name and version (the app delegate's assembly once the app runs).</summary>
		public NSDictionary InfoDictionary
		{
			get
			{
				if (infoDictionary != null)
					return infoDictionary;
				Type appDelegate = UIApplication.SharedApplication.Delegate?.GetType ();
				Assembly app = appDelegate?.Assembly ?? Assembly.GetEntryAssembly ();
				AssemblyName name = app.GetName ();
				Version version = name.Version ?? new Version (1, 0);
				var info = new NSDictionary ();
				info.SetValue ("CFBundleName", name.Name);
				info.SetValue ("CFBundleDisplayName", app.GetCustomAttribute<AssemblyProductAttribute> ()?.Product ?? name.Name);
				info.SetValue ("CFBundleShortVersionString", version.ToString (version.Build < 0 ? 2 : 3));
				info.SetValue ("CFBundleVersion", version.ToString ());
				if (appDelegate != null)
					infoDictionary = info;
				return info;
			}
		}

		public NSObject ObjectForInfoDictionary (string key)
		{
			return InfoDictionary[key];
		}
	}
}
