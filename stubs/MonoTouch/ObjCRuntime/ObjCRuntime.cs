// Stand-in for Xamarin.iOS (MonoTouch.ObjCRuntime): selectors, handles back to objects, and sending a message to an object.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using MonoTouch.Foundation;

namespace MonoTouch.ObjCRuntime
{
	/// <summary>A message name; its handle is the same for the same name.</summary>
	public class Selector
	{
		static readonly List<string> names = new List<string> { null };

		public Selector (string name)
		{
			Name = name;
			Handle = GetHandle (name);
		}

		public string Name { get; private set; }
		public IntPtr Handle { get; private set; }

		public static IntPtr GetHandle (string name)
		{
			lock (names) {
				int index = names.IndexOf (name);
				if (index < 0) {
					names.Add (name);
					index = names.Count - 1;
				}
				return new IntPtr (index);
			}
		}

		internal static string NameOf (IntPtr handle)
		{
			lock (names)
				return names[(int) handle];
		}
	}

	public static class Runtime
	{
		/// <summary>The object whose <see cref="NSObject.Handle"/> is <paramref name="ptr"/>, or null.</summary>
		public static NSObject GetNSObject (IntPtr ptr)
		{
			return ptr == IntPtr.Zero ? null : GCHandle.FromIntPtr (ptr).Target as NSObject;
		}
	}

	public static class Messaging
	{
		static readonly ConditionalWeakTable<NSObject, Dictionary<string, object>> values = new ConditionalWeakTable<NSObject, Dictionary<string, object>> ();

		/// <summary>Sends the message <paramref name="selector"/> with one argument to <paramref name="receiver"/>.</summary>
		public static void void_objc_msgSend_IntPtr (IntPtr receiver, IntPtr selector, IntPtr arg1)
		{
			Send (Runtime.GetNSObject (receiver), Selector.NameOf (selector), Runtime.GetNSObject (arg1));
		}

		/// <summary>Runs the method exported as <paramref name="selector"/>; a setter message ("setName:") with no such method sets the property Name,
		/// or, when the class has none, keeps the value for the object (see <see cref="ValueForKey"/>).</summary>
		internal static void Send (NSObject target, string selector, NSObject arg)
		{
			if (target == null)
				return;
			const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			MethodInfo method = target.GetType ().GetMethods (all).FirstOrDefault (m => m.GetCustomAttributes<ExportAttribute> ().Any (e => e.Selector == selector));
			if (method != null) {
				ParameterInfo[] parameters = method.GetParameters ();
				method.Invoke (target, parameters.Length == 0 ? null : new[] { Convert (arg, parameters[0].ParameterType) });
				return;
			}
			if (!selector.StartsWith ("set") || !selector.EndsWith (":"))
				throw new InvalidOperationException (string.Format ("{0} does not recognise the selector {1}", target.GetType ().Name, selector));
			string key = char.ToUpperInvariant (selector[3]) + selector.Substring (4, selector.Length - 5);
			PropertyInfo property = target.GetType ().GetProperty (key, all);
			if (property != null && property.CanWrite)
				property.SetValue (target, Convert (arg, property.PropertyType));
			else
				lock (values)
					values.GetOrCreateValue (target)[key] = arg is NSString ? arg.ToString () : (object) arg;
		}

		/// <summary>The value a setter message gave <paramref name="target"/> for <paramref name="key"/> (e.g. "AccessibilityIdentifier") when its class has no such property.</summary>
		internal static object ValueForKey (NSObject target, string key)
		{
			Dictionary<string, object> stored;
			object value;
			lock (values)
				return values.TryGetValue (target, out stored) && stored.TryGetValue (key, out value) ? value : null;
		}

		static object Convert (NSObject arg, Type type)
		{
			return arg is NSString && type == typeof (string) ? arg.ToString () : arg;
		}
	}
}
