// Stand-in for Xamarin.iOS (MonoTouch.Foundation): NSDictionary, NSData and NSJsonSerialization.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace MonoTouch.Foundation
{
	public class NSDictionary : NSObject
	{
		protected readonly Dictionary<NSObject, NSObject> items = new Dictionary<NSObject, NSObject> ();

		public NSObject this[NSObject key]
		{
			get { NSObject value; return key != null && items.TryGetValue (key, out value) ? value : null; }
		}

		public NSObject this[NSString key]
		{
			get { return this[(NSObject) key]; }
		}

		public NSObject this[string key]
		{
			get { return this[(NSObject) new NSString (key)]; }
		}

		public uint Count { get { return (uint) items.Count; } }
		public NSObject[] Keys { get { return items.Keys.ToArray (); } }

		internal void SetValue (string key, string value) { items[new NSString (key)] = new NSString (value); }
	}

	public class NSData : NSObject
	{
		readonly byte[] bytes;

		public NSData (byte[] bytes) { this.bytes = bytes ?? new byte[0]; }

		public static NSData FromArray (byte[] buffer) { return new NSData ((byte[]) buffer.Clone ()); }

		public uint Length { get { return (uint) bytes.Length; } }
		public byte[] ToArray () { return (byte[]) bytes.Clone (); }

		/// <summary>The bytes read as UTF-8 text.</summary>
		public override string ToString () { return Encoding.UTF8.GetString (bytes); }
	}

	[Flags]
	public enum NSJsonWritingOptions
	{
		PrettyPrinted = 1,
	}

	public static class NSJsonSerialization
	{
		/// <summary>Writes <paramref name="obj"/> (a dictionary or array of strings, dictionaries and arrays) as JSON.</summary>
		public static NSData Serialize (NSObject obj, NSJsonWritingOptions opt, out NSError error)
		{
			error = null;
			var options = new JsonSerializerOptions { WriteIndented = (opt & NSJsonWritingOptions.PrettyPrinted) != 0 };
			return new NSData (Encoding.UTF8.GetBytes (ToNode (obj)?.ToJsonString (options) ?? "null"));
		}

		static JsonNode ToNode (NSObject obj)
		{
			if (obj is NSDictionary dictionary) {
				var node = new JsonObject ();
				foreach (NSObject key in dictionary.Keys)
					node[key.ToString ()] = ToNode (dictionary[key]);
				return node;
			}
			// Anything that is not a dictionary, arrays and numbers included, is written as a JSON
			// string of its ToString text in this stub, unlike NSJSONSerialization, which writes
			// arrays as JSON arrays and numbers as JSON numbers.
			return obj == null ? null : JsonValue.Create (obj.ToString ());
		}
	}
}
