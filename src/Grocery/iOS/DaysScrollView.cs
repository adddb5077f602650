/*
 * Lays out a horizontally scrolling row of DayView tiles, one per DaySlots entry. It also acts as
 * each tile's delegate. A tap marks the tile selected and scrolls it into view before passing the
 * index on to the ISlotDelegate. Initialise must run first, because until then there are no tiles
 * and SetDayViewSelected does nothing.
 */
using CCube.Grocery.Entity;
using Grocery.Common;
using MonoTouch.UIKit;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;

namespace Grocery.iOS
{
	public class DaysScrollView : UIScrollView, DayView.IDayViewDelegate
    {
        #region Constants

        private static readonly SizeF DaysScrollViewSize = new SizeF(320f, 55f);
        private const float DayViewSpacing = 15f;
        /// <summary>
        /// Step between tile origins: a 36-point tile plus 15 points of spacing, so tile i starts
        /// at x = 51 * i.
        /// </summary>
        private const float DayViewOffset = 51f;

        #endregion

        #region Private Variables

        private List<DayView> dayViews;
        private ISlotDelegate slotDelegate;
        #endregion 

        #region Constructors

        public DaysScrollView(ISlotDelegate slotDelegate, PointF location) : base(new RectangleF(location, DaysScrollViewSize))
        {
            this.slotDelegate = slotDelegate;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Marks only the tile at dayIndex. An index outside the list deselects every tile and
        /// scrolls nothing.
        /// </summary>
        public void SetDayViewSelected(int dayIndex)
        {
            if (dayViews != null)
            {
				for (int i = 0; i < dayViews.Count; i++)
				{
                    dayViews[i].SetSelected(i == dayIndex);

                    if (i == dayIndex)
                    {
                        float leftTargetPos = dayIndex * DayViewOffset;
                        float rightTargetPos = leftTargetPos + DayViewOffset;

                        // Adjust offset if the right hand edge is off screen
                        bool changeOffset = false;
                        // Example with a width of 320 and offset 0: tile 6 spans 306 to 357, which
                        // passes 320, so the offset becomes 306 - (320 - 51) = 37. The tile then
                        // ends at the right edge.
                        if (rightTargetPos > (this.ContentOffset.X + this.Frame.Width))
                        {
                            changeOffset = true;
                            leftTargetPos = leftTargetPos - (this.Frame.Width - DayViewOffset);
                        }
                        else if (leftTargetPos < this.ContentOffset.X)
                        {
                            // The tile starts left of the visible area, so the unchanged left
                            // position scrolls it flush to the left edge.
                            changeOffset = true;
                        }

                        if (changeOffset)
                        {
                            this.SetContentOffset(new PointF(leftTargetPos, 0), true);
                        }
                    }
				}
            }
        }

        public void Initialise(IEnumerable<DaySlots> slots, int initialDayIndex)
        {
            // Count and ElementAt can enumerate slots again on each call in this loop.
            dayViews = new List<DayView>(slots.Count());

            for (int i = 0; i < slots.Count(); i++)
            {
                DaySlots daySlots = slots.ElementAt(i);
                float xPos = DayViewOffset * i;
                // Shows the current culture's abbreviated weekday in upper case, with the day of
                // the month as the date.
                DayView dayView = new DayView(this, i, daySlots.DayDate.ToString("ddd", CultureInfo.CurrentCulture).ToUpper(), daySlots.DayDate.Day, new PointF(xPos, 0));
                this.AddSubview(dayView);
                dayView.Initialise();
                dayViews.Add(dayView);
            }

            this.AlwaysBounceVertical = false;
            this.ShowsHorizontalScrollIndicator = false;
            // Drops the spacing after the last tile; for example, 7 days gives 7 * 51 - 15 = 342.
            this.ContentSize = new SizeF((dayViews.Count * DayViewOffset) - DayViewSpacing, this.Frame.Height);
            float targetOffset = initialDayIndex * DayViewOffset;
            // Clamps so the strip never scrolls past its end. For example, with content 342 and a
            // width of 320 the maximum is 22, so day 3's offset of 153 becomes 22.
            if (targetOffset > this.ContentSize.Width - this.Frame.Width)
            {
                targetOffset = ContentSize.Width - this.Frame.Width;
            }
            ContentOffset = new PointF(targetOffset, 0);
            SetDayViewSelected(initialDayIndex);
        }

        #endregion

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
            if (disposing)
            {
                this.slotDelegate = null;
                if (this.dayViews != null)
                {
                    // Each tile is removed and disposed, walking the list from the end.
                    for (int i = this.dayViews.Count - 1; i >= 0; i--)
                    {
                        DayView dayView = this.dayViews[i];
                        dayView.RemoveFromSuperview();
                        dayView.Dispose();
                    }
                    this.dayViews = null;
                }
            }
		}

        #region IDayDelegate

        /// <summary>
        /// Updates the highlight and scrolling before the slot delegate hears of the change.
        /// </summary>
        public void DaySelected(int dayIndex)
		{
            SetDayViewSelected(dayIndex);
            slotDelegate.DaySelectedWithIndex(dayIndex);
		}

		#endregion
	}
}
