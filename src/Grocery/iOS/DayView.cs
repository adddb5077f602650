/*
 * Draws a fixed-size tile with a day's short name above its date, and turns a tap into DaySelected
 * with the tile's day index. Initialise must run after construction because it creates the labels
 * and the tap button. SetSelected depends on the date label that Initialise creates. A transparent
 * button covering the whole tile is added last so it catches taps. When selected, the date turns
 * white and a red circle image is inserted behind every other subview.
 */
using CCube.Grocery.Entity;
using Grocery.Resources;
using MonoTouch.UIKit;
using System;
using System.Drawing;
using Galtatia.iOS.UI;

namespace Grocery.iOS
{
    public class DayView : UIView
    {
        #region Constants

        /// <summary>
        /// The tile's frame is always this size, and both labels span its full 36-point width.
        /// </summary>
        private static readonly SizeF DayViewSize = new System.Drawing.SizeF(36f, 55f);
        private const float DayNameFontSize = 11f;
        private const float DayDateFontSize = 19f;
        /// <summary>
        /// Top of the date label; with its 19-point height it ends at 42, inside the 55-point tile.
        /// </summary>
        private const float DayDateOffset = 23f;

        #endregion

        #region Delegate

        public interface IDayViewDelegate
        {
            void DaySelected(int dayIndex);
        }

        #endregion

        #region Private Variables

        private IDayViewDelegate dayViewDelegate;
        private string dayName;
        private int dayDate;
        private int dayIndex;
        private UIButton dayButton;
        private UILabel dayDateLabel;
        private UIImageView selectedImageView;

        #endregion

        #region Constructors

        public DayView(IDayViewDelegate dayViewDelegate, int dayIndex, string dayName, int dayDate, PointF location) : base (new RectangleF(location, DayViewSize))
        {
            this.dayViewDelegate = dayViewDelegate;
            this.dayIndex = dayIndex;
            this.dayName = dayName;
            this.dayDate = dayDate;
        }

        #endregion

		/// <summary>
		/// Removes and disposes the subviews held in fields and drops the delegate reference.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
            if (disposing)
            {
                this.dayViewDelegate = null;
                if (this.dayButton != null)
                {
                    dayButton.RemoveFromSuperview();
                    dayButton.Dispose();
                    dayButton = null;
                }
                if (this.dayDateLabel != null)
                {
                    dayDateLabel.RemoveFromSuperview();
                    dayDateLabel.Dispose();
                    dayDateLabel = null;
                }
                if (this.selectedImageView != null)
                {
                    selectedImageView.RemoveFromSuperview();
                    selectedImageView.Dispose();
                    selectedImageView = null;
                }
            }
		}

        public void Initialise()
        {
            // The label's height equals its 11-point font size.
            UILabel dayNameLabel = new UILabel(new RectangleF(0, 0, DayViewSize.Width, DayNameFontSize));
            dayNameLabel.Text = dayName;
            dayNameLabel.Font = UIFontExtensions.HelveticaNeueMediumFont(DayNameFontSize);
            dayNameLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
            dayNameLabel.TextAlignment = UITextAlignment.Center;
            this.AddSubview(dayNameLabel);

            dayDateLabel = new UILabel(new RectangleF(0, DayDateOffset, DayViewSize.Width, DayDateFontSize));
            dayDateLabel.Text = dayDate.ToString();
            dayDateLabel.Font = UIFontExtensions.HelveticaNeueRegularFont(DayDateFontSize);
            dayDateLabel.TextColor = UIColorExtensions.GaltatiaTextBlue();
            dayDateLabel.TextAlignment = UITextAlignment.Center;
            // A clear background lets the red circle, inserted behind the label, show through when
            // selected.
            dayDateLabel.BackgroundColor = UIColor.Clear;
            this.AddSubview(dayDateLabel);

            // Added last and sized to Bounds, so it sits on top of both labels and takes every tap
            // on the tile.
            dayButton = new UIButton(UIButtonType.Custom);
            dayButton.SetTitle(string.Empty, UIControlState.Normal);
            dayButton.BackgroundColor = UIColor.Clear;
            dayButton.Frame = this.Bounds;
            dayButton.TouchUpInside += HandlePressed;
            this.AddSubview(dayButton);
        }

        #region Setting Selected State

        /// <summary>
        /// Throws if called before Initialise, since dayDateLabel is still null then.
        /// </summary>
        public void SetSelected(bool selected)
        {
            if (selected)
            {
                dayDateLabel.TextColor = UIColor.White;
            }
            else
            {
                dayDateLabel.TextColor = UIColorExtensions.GaltatiaTextBlue();
            }
            ShowSelectedImageView(selected);
        }

        /// <summary>
        /// The image view is created on first show and kept while shown. Hiding it removes and
        /// drops it, so the next show loads the image again.
        /// </summary>
        private void ShowSelectedImageView(bool show)
        {
            if (show)
            {
                if (selectedImageView == null)
                {
                    selectedImageView = new UIImageView(UIImage.FromBundle("Images/BookASlot/red_circle.png"));
                }
                selectedImageView.Center = dayDateLabel.Center;
                // Index 0 places the circle behind the labels and the button. Showing it again
                // moves the same view rather than adding a second one.
                InsertSubview(selectedImageView, 0);
            }
            else
            {
                if (selectedImageView != null)
                {
                    selectedImageView.RemoveFromSuperview();
                    selectedImageView = null;
                }
            }
        }

        #endregion

        /// <summary>
        /// Forwards the index given at construction, not any position on screen.
        /// </summary>
        private void HandlePressed(object sender, EventArgs e)
        {
            dayViewDelegate.DaySelected(dayIndex);
        }
    }
}
