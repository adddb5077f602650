// Stand-in for Xamarin.iOS (MonoTouch.Foundation): NSIndexPath, NSIndexSet and the collections NSArray and NSSet.
using System;
using System.Collections.Generic;
using System.Linq;

namespace MonoTouch.Foundation
{
	/// <summary>A row in a section of a table.</summary>
	public class NSIndexPath : NSObject
	{
		NSIndexPath (int row, int section) { Row = row; Section = section; }

		public static NSIndexPath FromRowSection (int row, int section) { return new NSIndexPath (row, section); }

		public int Row { get; private set; }
		public int Section { get; private set; }

		public override bool Equals (object obj) { return obj is NSIndexPath other && other.Row == Row && other.Section == Section; }
		public override int GetHashCode () { return Section * 100003 + Row; }
		/// <summary>
		/// Gives "section.row", e.g. "2.5" for row 5 of section 2, in this stub; the iOS
		/// description of an index path reads differently.
		/// </summary>
		public override string ToString () { return Section + "." + Row; }
	}

	public class NSIndexSet : NSObject
	{
		readonly SortedSet<uint> indexes = new SortedSet<uint> ();

		public static NSIndexSet FromIndex (int index)
		{
			var set = new NSIndexSet ();
			set.indexes.Add ((uint) index);
			return set;
		}

		public uint Count { get { return (uint) indexes.Count; } }
		public uint[] ToArray () { return indexes.ToArray (); }
	}

	/// <summary>An ordered list of objects; <see cref="ValueAt"/> gives an element's handle.</summary>
	public class NSArray : NSObject
	{
		readonly NSObject[] items;

		public NSArray (params NSObject[] items) { this.items = items ?? new NSObject[0]; }

		public uint Count { get { return (uint) items.Length; } }
		public IntPtr ValueAt (uint index) { return items[index] == null ? IntPtr.Zero : items[index].Handle; }
	}

	public class NSSet : NSObject
	{
		readonly HashSet<NSObject> items;

		public NSSet (params NSObject[] objs) { items = new HashSet<NSObject> (objs ?? new NSObject[0]); }

		public uint Count { get { return (uint) items.Count; } }
		public NSObject AnyObject { get { return items.FirstOrDefault (); } }
		public NSObject[] ToArray () { return items.ToArray (); }
	}
}
