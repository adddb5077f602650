// Stand-in for Xamarin.iOS (MonoTouch.UIKit): UINib and the nib loader - reads Interface Builder .xib files from the app bundle, creates their views and sets their outlets.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using MonoTouch.Foundation;

namespace MonoTouch.UIKit
{
	/// <summary>
	/// Turns a nib name into its top-level objects by parsing the bundle's .xib XML directly, where
	/// UIKit loads compiled nib files. FromName ignores its bundle argument and always looks in
	/// NibLoader.BundlePath, unlike UIKit, which searches the given bundle. Instantiate ignores
	/// optionsOrNil, so external objects passed in the options are never wired, unlike UIKit, which
	/// resolves them.
	/// </summary>
	public class UINib : NSObject
	{
		UINib (string name) { Name = name; }

		public string Name { get; private set; }

		/// <summary>The nib <paramref name="name"/>; the file is read by Instantiate.</summary>
		public static UINib FromName (string name, NSBundle bundle) { return new UINib (name); }

		/// <summary>Creates the nib's objects; returns the top-level ones.</summary>
		public virtual NSObject[] Instantiate (NSObject ownerOrNil, NSDictionary optionsOrNil) { return NibLoader.Load (Name, ownerOrNil); }
	}

	/// <summary>Loads <c>&lt;bundle&gt;/&lt;name&gt;.xib</c>: the objects, the file's owner's and the views' outlets, and their actions.</summary>
	public static class NibLoader
	{
		const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly CultureInfo inv = CultureInfo.InvariantCulture;

		/// <summary>The app bundle folder: where nibs and images are.</summary>
		public static string BundlePath { get { return NSBundle.MainBundle.BundlePath; } }

		static string PathOf (string name) { return Path.Combine (BundlePath, name + ".xib"); }

		public static bool Exists (string name) { return File.Exists (PathOf (name)); }

		/// <summary>Loads the nib <paramref name="name"/> with <paramref name="owner"/> as the file's owner; returns its top-level objects. A missing nib throws.</summary>
		public static NSObject[] Load (string name, NSObject owner)
		{
			string path = PathOf (name);
			if (!File.Exists (path))
				throw new FileNotFoundException ("Could not load NIB in bundle: '" + name + "' (no " + path + ")", path);
			XElement objects = XDocument.Load (path).Root.Element ("objects");
			var loading = new Loading ();
			var top = new List<NSObject> ();
			foreach (XElement e in objects.Elements ()) {
				if (e.Name.LocalName == "placeholder") {
					if (e.Attribute ("placeholderIdentifier")?.Value == "IBFilesOwner") {
						loading.Ids[(string) e.Attribute ("id")] = owner;
						if (owner != null)
							loading.Connect (owner, e);
					}
					continue;
				}
				NSObject o = loading.Create (e, null);
				if (o != null)
					top.Add (o);
			}
			loading.Finish ();
			return top.ToArray ();
		}

		class Loading
		{
			static readonly Dictionary<string, Type> classes = new Dictionary<string, Type> ();
			public readonly Dictionary<string, NSObject> Ids = new Dictionary<string, NSObject> ();
			readonly List<Action> connections = new List<Action> ();
			readonly List<NSObject> created = new List<NSObject> ();

			/// <summary>Creates the object of element <paramref name="e"/> (and its subviews) inside <paramref name="parent"/>.</summary>
			public NSObject Create (XElement e, UIView parent)
			{
				string kind = e.Name.LocalName;
				NSObject o;
				if (kind == "tableViewCellContentView" || kind == "collectionViewCellContentView" || (string) e.Attribute ("key") == "contentView")
					o = (NSObject) parent?.GetType ().GetProperty ("ContentView")?.GetValue (parent);
				else
					o = New (kind, (string) e.Attribute ("customClass"));
				if (o == null)
					return null;
				string id = (string) e.Attribute ("id");
				if (id != null)
					Ids[id] = o;
				created.Add (o);
				UIView view = o as UIView;
				if (view != null)
					Configure (view, e);
				if (view != null && e.Element ("subviews") != null)
					foreach (XElement s in e.Element ("subviews").Elements ()) {
						UIView sub = Create (s, view) as UIView;
						if (sub != null && sub.Superview == null)
							view.AddSubview (sub);
					}
				// Views set as a property of their parent: <view key="tableHeaderView">, <tableViewCellContentView key="contentView">.
				foreach (XElement k in e.Elements ().Where (c => c.Attribute ("key") != null && c.Attribute ("id") != null)) {
					NSObject child = Create (k, view);
					PropertyInfo p = o.GetType ().GetProperty (Capitalize ((string) k.Attribute ("key")));
					if (child != null && p != null && p.CanWrite && p.PropertyType.IsInstanceOfType (child))
						p.SetValue (o, child);
				}
				Connect (o, e);
				return o;
			}

			static string Capitalize (string s) { return char.ToUpperInvariant (s[0]) + s.Substring (1); }

			/// <summary>The class named <paramref name="customClass"/>: the one [Register]ed under that name, else the host class of that name (as the runtime registers an unregistered class under its own name).</summary>
			static Type ClassNamed (string customClass)
			{
				Type type;
				if (classes.TryGetValue (customClass, out type))
					return type;
				type = UIApplication.FindRegistered (customClass);
				if (type == null || !typeof (NSObject).IsAssignableFrom (type))
					type = AppDomain.CurrentDomain.GetAssemblies ()
						.SelectMany (a => { try { return a.GetTypes (); } catch (ReflectionTypeLoadException e) { return e.Types.Where (t => t != null).ToArray (); } })
						.FirstOrDefault (t => t.Name == customClass && typeof (NSObject).IsAssignableFrom (t));
				return classes[customClass] = type;
			}

			/// <summary>An instance of <paramref name="customClass"/> (when given and known), else of the UIKit class the element names (&lt;label&gt;: UILabel).</summary>
			static NSObject New (string kind, string customClass)
			{
				Type type = customClass == null ? null : ClassNamed (customClass);
				type = type ?? typeof (UIView).Assembly.GetType ("MonoTouch.UIKit.UI" + Capitalize (kind));
				if (type == null || !typeof (NSObject).IsAssignableFrom (type))
					return null;
				ConstructorInfo ctor = type.GetConstructor (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof (IntPtr) }, null);
				if (ctor != null)
					return (NSObject) ctor.Invoke (new object[] { IntPtr.Zero });
				return (NSObject) Activator.CreateInstance (type, true);
			}

			static float F (XElement e, string name) { return float.Parse ((string) e.Attribute (name) ?? "0", inv); }

			static XElement Keyed (XElement e, string element, string key)
			{
				return e.Elements (element).FirstOrDefault (c => (string) c.Attribute ("key") == key);
			}

			static UIColor Color (XElement c)
			{
				if (c == null)
					return null;
				if (c.Attribute ("white") != null)
					return new UIColor (F (c, "white"), F (c, "white"), F (c, "white"), F (c, "alpha"));
				if (c.Attribute ("red") != null)
					return new UIColor (F (c, "red"), F (c, "green"), F (c, "blue"), F (c, "alpha"));
				return null;
			}

			static UIFont Font (XElement e)
			{
				XElement f = Keyed (e, "fontDescription", "fontDescription");
				if (f == null)
					return null;
				if (f.Attribute ("name") != null)
					return UIFont.FromName ((string) f.Attribute ("name"), F (f, "pointSize"));
				return (string) f.Attribute ("type") == "boldSystem" ? UIFont.BoldSystemFontOfSize (F (f, "pointSize")) : UIFont.SystemFontOfSize (F (f, "pointSize"));
			}

			/// <summary>Sets the attributes the stand-in honours: frame, hidden, alpha, tag, colours, fonts, texts, images, titles.</summary>
			static void Configure (UIView view, XElement e)
			{
				XElement frame = Keyed (e, "rect", "frame");
				if (frame != null)
					view.Frame = new RectangleF (F (frame, "x"), F (frame, "y"), F (frame, "width"), F (frame, "height"));
				view.Hidden = (string) e.Attribute ("hidden") == "YES";
				if (e.Attribute ("alpha") != null)
					view.Alpha = F (e, "alpha");
				if (e.Attribute ("tag") != null)
					view.Tag = int.Parse ((string) e.Attribute ("tag"), inv);
				if ((string) e.Attribute ("userInteractionEnabled") == "NO")
					view.UserInteractionEnabled = false;
				view.ClipsToBounds = (string) e.Attribute ("clipsSubviews") == "YES";
				view.BackgroundColor = Color (Keyed (e, "color", "backgroundColor")) ?? view.BackgroundColor;
				string text = (string) e.Attribute ("text");
				if (view is UILabel) {
					((UILabel) view).Text = text;
					((UILabel) view).TextColor = Color (Keyed (e, "color", "textColor")) ?? ((UILabel) view).TextColor;
					((UILabel) view).Font = Font (e) ?? ((UILabel) view).Font;
					if (e.Attribute ("numberOfLines") != null)
						((UILabel) view).Lines = int.Parse ((string) e.Attribute ("numberOfLines"), inv);
				} else if (view is UITextField) {
					((UITextField) view).Text = text;
					((UITextField) view).Placeholder = (string) e.Attribute ("placeholder");
					((UITextField) view).Font = Font (e) ?? ((UITextField) view).Font;
				} else if (view is UITextView) {
					((UITextView) view).Text = text ?? "";
				} else if (view is UIImageView) {
					((UIImageView) view).Image = UIImage.FromBundle ((string) e.Attribute ("image"));
				} else if (view is UIButton) {
					UIButton button = (UIButton) view;
					button.Enabled = (string) e.Attribute ("enabled") != "NO";
					button.Selected = (string) e.Attribute ("selected") == "YES";
					button.Font = Font (e) ?? button.Font;
					foreach (XElement s in e.Elements ("state")) {
						UIControlState state = StateOf ((string) s.Attribute ("key"));
						if (s.Attribute ("title") != null)
							button.SetTitle ((string) s.Attribute ("title"), state);
						if (s.Attribute ("image") != null)
							button.SetImage (UIImage.FromBundle ((string) s.Attribute ("image")), state);
						if (s.Attribute ("backgroundImage") != null)
							button.SetBackgroundImage (UIImage.FromBundle ((string) s.Attribute ("backgroundImage")), state);
						UIColor color = Color (Keyed (s, "color", "titleColor"));
						if (color != null)
							button.SetTitleColor (color, state);
					}
				} else if (view is UISegmentedControl) {
					UISegmentedControl control = (UISegmentedControl) view;
					foreach (XElement s in e.Element ("segments")?.Elements ("segment") ?? Enumerable.Empty<XElement> ())
						control.InsertSegment ((string) s.Attribute ("title"), control.NumberOfSegments, false);
					if (e.Attribute ("selectedSegmentIndex") != null)
						control.SelectedSegment = int.Parse ((string) e.Attribute ("selectedSegmentIndex"), inv);
				}
			}

			static UIControlState StateOf (string key)
			{
				switch (key) {
				case "highlighted": return UIControlState.Highlighted;
				case "disabled": return UIControlState.Disabled;
				case "selected": return UIControlState.Selected;
				default: return UIControlState.Normal;
				}
			}

			/// <summary>Queues the outlets and actions of element <paramref name="e"/>'s &lt;connections&gt;; they are set once every object exists.</summary>
			public void Connect (NSObject source, XElement e)
			{
				XElement c = e.Element ("connections");
				if (c == null)
					return;
				foreach (XElement outlet in c.Elements ("outlet"))
					connections.Add (() => SetOutlet (source, (string) outlet.Attribute ("property"), (string) outlet.Attribute ("destination")));
				foreach (XElement action in c.Elements ("action"))
					connections.Add (() => AddAction (source as UIControl, (string) action.Attribute ("selector"), (string) action.Attribute ("destination"), (string) action.Attribute ("eventType")));
			}

			NSObject Find (string id)
			{
				NSObject o;
				return id != null && Ids.TryGetValue (id, out o) ? o : null;
			}

			/// <summary>Sets the [Outlet] (or [Connect]) property named <paramref name="name"/> of <paramref name="target"/> (or of one of its base classes).</summary>
			void SetOutlet (NSObject target, string name, string destination)
			{
				NSObject value = Find (destination);
				if (target == null || value == null)
					return;
				for (Type t = target.GetType (); t != null; t = t.BaseType) {
					PropertyInfo p = t.GetProperties (Members).FirstOrDefault (m => IsOutlet (m, name));
					if (p != null && p.PropertyType.IsInstanceOfType (value)) {
						p.SetValue (target, value);
						return;
					}
				}
			}

			static bool IsOutlet (PropertyInfo p, string name)
			{
				ExportAttribute export = p.GetCustomAttributes<ExportAttribute> (true).FirstOrDefault (a => a is OutletAttribute || a.GetType ().Name == "ConnectAttribute");
				return export != null && (export.Selector ?? p.Name) == name;
			}

			/// <summary>Adds the method exported as <paramref name="selector"/> on the destination as the control's handler for the event.</summary>
			void AddAction (UIControl control, string selector, string destination, string eventType)
			{
				NSObject target = Find (destination);
				if (control == null || target == null)
					return;
				UIControlEvent events;
				if (!Enum.TryParse (eventType, true, out events))
					return;
				for (Type t = target.GetType (); t != null; t = t.BaseType) {
					MethodInfo m = t.GetMethods (Members).FirstOrDefault (x => x.GetCustomAttributes<ExportAttribute> (true).Any (a => a.Selector == selector));
					if (m != null) {
						control.AddTarget ((s, a) => m.Invoke (target, m.GetParameters ().Length == 0 ? null : new object[] { s }), events);
						return;
					}
				}
			}

			/// <summary>Sets the outlets and actions, then calls AwakeFromNib on each created view.</summary>
			public void Finish ()
			{
				foreach (Action a in connections)
					a ();
				// Only created objects that are UIViews get AwakeFromNib here, unlike UIKit, which
				// sends awakeFromNib to every object instantiated from the nib, view controllers
				// and other non-view objects included.
				foreach (UIView v in created.OfType<UIView> ())
					v.AwakeFromNib ();
			}
		}
	}
}
