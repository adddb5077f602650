// Stand-in for the iCarousel component (I2H_ICarousel binding): a row of item views asked from its data source; a touch on an item goes to its delegate.
using System;
using System.Collections.Generic;
using System.Drawing;
using MonoTouch.Foundation;
using MonoTouch.UIKit;

namespace I2H_ICarousel
{
	public enum iCarouselType
	{
		Linear
	}

	public enum CarouselOptions
	{
		CarouselOptionWrap,
		CarouselOptionSpacing,
		CarouselOptionOffsetMultiplier
	}

	public abstract class ICarouselDataSource : NSObject
	{
		public abstract uint NumberOfItemsInCarousel (iCarousel carousel);

		/// <summary>The view for the item at <paramref name="index"/>; <paramref name="view"/> is a view to reuse, or null.</summary>
		public abstract UIView CarouselViewForItemAtIndexReusingView (iCarousel carousel, uint index, UIView view);
	}

	public class ICarouselDelegate : NSObject
	{
		public virtual void CarouselDidScroll (iCarousel carousel)
		{
		}

		public virtual float CarouselValueForOptionWithDefault (iCarousel carousel, int option, float value)
		{
			return value;
		}

		public virtual void CarouselDidSelectItemAtIndex (iCarousel carousel, int index)
		{
		}

		public virtual void CarouselCurrentItemIndexDidChange (iCarousel carousel)
		{
		}
	}

	[Register ("iCarousel")]
	public class iCarousel : UIView
	{
		readonly List<UIView> itemViews = new List<UIView> ();

		public iCarousel ()
		{
		}

		public iCarousel (IntPtr handle) : base (handle)
		{
		}

		public ICarouselDataSource DataSource { get; set; }
		public ICarouselDelegate Delegate { get; set; }
		public iCarouselType Type { get; set; }
		public bool Bounces { get; set; }
		public bool CenterItemWhenSelected { get; set; }
		public bool StopAtItemBoundary { get; set; }
		public SizeF ContentOffset { get; set; }
		public float DecelerationRate { get; set; }

		/// <summary>The item in the centre of the carousel.</summary>
		public int CurrentItemIndex { get; private set; }

		public int NumberOfItems
		{
			get { return itemViews.Count; }
		}

		public UIView CurrentItemView
		{
			get { return ItemViewAtIndex (CurrentItemIndex); }
		}

		public UIView ItemViewAtIndex (int index)
		{
			return index >= 0 && index < itemViews.Count ? itemViews[index] : null;
		}

		/// <summary>Asks the data source for the number of items and a view for each (reusing the previous view at that place), and shows them.</summary>
		public void ReloadData ()
		{
			UIView[] previous = itemViews.ToArray ();
			foreach (UIView view in previous)
				view.RemoveFromSuperview ();
			itemViews.Clear ();

			int count = DataSource == null ? 0 : (int) DataSource.NumberOfItemsInCarousel (this);
			CurrentItemIndex = Math.Max (0, Math.Min (CurrentItemIndex, count - 1));
			for (int i = 0; i < count; i++) {
				UIView view = DataSource.CarouselViewForItemAtIndexReusingView (this, (uint) i, i < previous.Length ? previous[i] : null);
				itemViews.Add (view);
				if (view != null)
					AddSubview (view);
			}
		}

		/// <summary>
		/// A touch on the item at <paramref name="index"/>: with CenterItemWhenSelected the carousel first scrolls it to the centre
		/// (the delegate hears of the scroll and of the new current item), then the delegate gets CarouselDidSelectItemAtIndex.
		/// </summary>
		public void SelectItem (int index)
		{
			if (index < 0 || index >= itemViews.Count)
				return;
			if (CenterItemWhenSelected && index != CurrentItemIndex) {
				CurrentItemIndex = index;
				if (Delegate != null) {
					Delegate.CarouselDidScroll (this);
					Delegate.CarouselCurrentItemIndexDidChange (this);
				}
			}
			if (Delegate != null)
				Delegate.CarouselDidSelectItemAtIndex (this, index);
		}
	}
}
