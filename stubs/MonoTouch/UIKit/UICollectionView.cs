// Stand-in for Xamarin.iOS (MonoTouch.UIKit): UICollectionView and its source, cells and layout - the view asks its source for items when asked.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using MonoTouch.Foundation;

namespace MonoTouch.UIKit
{
	public enum UICollectionElementKindSection { Header }

	public class UICollectionViewLayout : NSObject
	{
	}

	public class UICollectionViewFlowLayout : UICollectionViewLayout
	{
	}

	public class UICollectionReusableView : UIView
	{
		public UICollectionReusableView () { }
		public UICollectionReusableView (IntPtr handle) : base (handle) { }
		public UICollectionReusableView (RectangleF frame) : base (frame) { }

		public virtual string ReuseIdentifier { get; internal set; }
	}

	public class UICollectionViewCell : UICollectionReusableView
	{
		public UICollectionViewCell () { AddSubview (ContentView); }
		public UICollectionViewCell (IntPtr handle) : base (handle) { AddSubview (ContentView); }
		public UICollectionViewCell (RectangleF frame) : base (frame) { AddSubview (ContentView); }

		public virtual UIView ContentView { get; } = new UIView ();
		public virtual UIView BackgroundView { get; set; }
		public virtual UIView SelectedBackgroundView { get; set; }
		public virtual bool Selected { get; set; }
		public virtual bool Highlighted { get; set; }
	}

	public class UICollectionViewSource : UIScrollViewDelegate
	{
		public virtual int NumberOfSections (UICollectionView collectionView) { return 1; }
		public virtual int GetItemsCount (UICollectionView collectionView, int section) { return 0; }
		public virtual UICollectionViewCell GetCell (UICollectionView collectionView, NSIndexPath indexPath) { return null; }
		public virtual UICollectionReusableView GetViewForSupplementaryElement (UICollectionView collectionView, NSString elementKind, NSIndexPath indexPath) { return null; }
		public virtual void ItemSelected (UICollectionView collectionView, NSIndexPath indexPath) { }
	}

	/// <summary>A collection view's delegate: it hears the touched item (and scrolling).</summary>
	public class UICollectionViewDelegate : UIScrollViewDelegate
	{
		public virtual void ItemSelected (UICollectionView collectionView, NSIndexPath indexPath) { }
	}

	public class UICollectionView : UIScrollView
	{
		readonly Dictionary<string, UINib> nibs = new Dictionary<string, UINib> ();

		public UICollectionView (IntPtr handle) : base (handle) { }
		public UICollectionView (RectangleF frame, UICollectionViewLayout layout) : base (frame) { CollectionViewLayout = layout; }

		static NSString KindOf (UICollectionElementKindSection kind) { return new NSString ("UICollectionElementKindSection" + kind); }

		public virtual UICollectionViewLayout CollectionViewLayout { get; set; }
		/// <summary>The source; it is also made the delegate (a delegate set afterwards replaces it as such).</summary>
		public virtual UICollectionViewSource Source { get { return source; } set { source = value; Delegate = value; } }
		UICollectionViewSource source;
		public int ReloadCount { get; private set; }

		public virtual void SetCollectionViewLayout (UICollectionViewLayout layout, bool animated) { CollectionViewLayout = layout; }
		public virtual void ReloadData () { ReloadCount++; }

		public virtual void RegisterNibForCell (UINib nib, NSString reuseIdentifier) { nibs[reuseIdentifier.ToString ()] = nib; }
		public virtual void RegisterNibForSupplementaryView (UINib nib, UICollectionElementKindSection kind, NSString identifier) { nibs[KindOf (kind) + "/" + identifier] = nib; }

		/// <summary>A new view from the nib registered under <paramref name="key"/> (a collection view has no cell without one).</summary>
		UICollectionReusableView Create (string key, string identifier)
		{
			UINib nib;
			if (!nibs.TryGetValue (key, out nib))
				throw new InvalidOperationException ("No cell or view is registered for '" + key + "'");
			UICollectionReusableView view = nib.Instantiate (null, null).OfType<UICollectionReusableView> ().First ();
			view.ReuseIdentifier = identifier;
			return view;
		}

		/// <summary>
		/// A new view is made from the registered nib on every call, so nothing is ever reused
		/// here; UIKit instead hands back a queued view that has left the screen when one is
		/// available.
		/// </summary>
		public virtual UICollectionReusableView DequeueReusableCell (NSString reuseIdentifier, NSIndexPath indexPath)
		{
			return Create (reuseIdentifier.ToString (), reuseIdentifier.ToString ());
		}

		public virtual UICollectionReusableView DequeueReusableSupplementaryView (NSString elementKind, NSString reuseIdentifier, NSIndexPath indexPath)
		{
			return Create (elementKind + "/" + reuseIdentifier, reuseIdentifier.ToString ());
		}

		public virtual int NumberOfSections () { return Source == null ? 0 : Source.NumberOfSections (this); }
		public virtual int NumberOfItemsInSection (int section) { return Source == null ? 0 : Source.GetItemsCount (this, section); }

		/// <summary>Every item's cell, section by section, as the source gives them.</summary>
		public virtual UICollectionViewCell[] VisibleCells {
			get {
				var cells = new List<UICollectionViewCell> ();
				// Every item's cell is collected, not just the ones on screen as in UIKit, and the
				// source's GetCell is called again for each one on every read.
				for (int s = 0; s < NumberOfSections (); s++)
					for (int i = 0; i < NumberOfItemsInSection (s); i++)
						cells.Add (Source.GetCell (this, NSIndexPath.FromRowSection (i, s)));
				return cells.Where (c => c != null).ToArray ();
			}
		}

		/// <summary>The user touches item <paramref name="indexPath"/>: the delegate hears it (the source, unless a delegate was set after it).</summary>
		public virtual void TouchItem (NSIndexPath indexPath)
		{
			var itemDelegate = Delegate as UICollectionViewDelegate;
			if (itemDelegate != null)
				itemDelegate.ItemSelected (this, indexPath);
			else if (Source != null)
				Source.ItemSelected (this, indexPath);
		}
	}
}
