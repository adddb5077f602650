/*
 * A header bar with a search button and, when a camera exists, a scan button with a separator
 * beside it. Callers wire taps through one of two Initialise overloads. The one-handler overload
 * styles the label and hooks only the search button. The two-handler overload calls it, then shows
 * or hides the scan controls based on camera availability and widens the search button to fill the
 * space when they are hidden. ResizeSubView narrows the bar from a 160-point baseline and moves
 * the scan controls left by the same amount.
 */
using System;
using System.Drawing;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using Galtatia.iOS.UI;
using CCube.Common;
using CCube.Core;
using CCube.IOS.Core;
using Galtatia.iOS;
using Grocery.Common;
using Grocery.Resources;

namespace Grocery.iOS
{
    [Register("SearchHeaderBarView")]
    public class SearchHeaderBarView : UIView
    {
        public SearchHeaderBarView (IntPtr handle) : base (handle)
        {
        }

        public void Initialise(EventHandler searchButtonPressed)
        {
            searchLabel.Font = UIFontExtensions.HelveticaNeueRegularFont (14f);
            searchLabel.TextColor = UIColorExtensions.GaltatiaMediumGrey ();
            searchLabel.Text = GroceryResources.AVOCADO_HEADER_SEARCH_LABEL;

            // The handler is added with +=, so each repeated call to Initialise attaches it again
            // and one tap then fires it once per call.
            searchButton.TouchUpInside += searchButtonPressed;
        }

        public void Initialise(EventHandler searchButtonPressed, EventHandler scanButtonPressed)
        {
            Initialise (searchButtonPressed);

            // Without a camera, the search button takes the full 160 points. With a camera it is
            // 120, which leaves room for the separator at x 121 and the scan button at x 126,
            // matching ResizeSubView with zero reduction.
            if (!DeviceUtility.IsCameraAvailable ())
            {
                scanButton.Hidden = true;
                separatorBar.Hidden = true;
                searchButton.Frame = new RectangleF (searchButton.Frame.X, searchButton.Frame.Y, 160, searchButton.Frame.Height);
            }
            else
            {
                scanButton.Hidden = false;
                separatorBar.Hidden = false;
                searchButton.Frame = new RectangleF (searchButton.Frame.X, searchButton.Frame.Y, 120, searchButton.Frame.Height);
            }

            // Attached even when the button is hidden.
            scanButton.TouchUpInside += scanButtonPressed;

            AddAccessibilityIDs();
        }

        /// <summary>
        /// Example: reducedWidth 20 makes the background, search button and label 140 wide and
        /// moves the separator to x 101 and the scan button to x 106. The search button width is
        /// set to 160 minus the reduction whatever width Initialise chose.
        /// </summary>
        public void ResizeSubView(float reducedWidth)
        {
            searchHeaderBarBG.Frame = new RectangleF (searchHeaderBarBG.Frame.X, searchHeaderBarBG.Frame.Y, 160 - reducedWidth, searchHeaderBarBG.Frame.Height);
            searchButton.Frame = new RectangleF (searchButton.Frame.X, searchButton.Frame.Y, 160 - reducedWidth, searchButton.Frame.Height);
            searchLabel.Frame = new RectangleF (searchLabel.Frame.X, searchLabel.Frame.Y, 160 - reducedWidth, searchLabel.Frame.Height);
            separatorBar.Frame = new RectangleF (121 - reducedWidth, separatorBar.Frame.Y, separatorBar.Frame.Width, separatorBar.Frame.Height);
            scanButton.Frame = new RectangleF (126 - reducedWidth, scanButton.Frame.Y, scanButton.Frame.Width, scanButton.Frame.Height);
        }

        /// <summary>
        /// Gives both buttons fixed accessibility identifiers.
        /// </summary>
        private void AddAccessibilityIDs()
        {
            searchButton.SetAccessibilityId ("SearcEditText");
            scanButton.SetAccessibilityId ("scan_btn");
        }

        #region Designers

        [Outlet]
        private UIButton scanButton { get; set; }

        [Outlet]
        private UIButton searchButton { get; set; }

        [Outlet]
        private UIImageView searchHeaderBarBG { get; set; }

        [Outlet]
        private UILabel searchLabel { get; set; }

        [Outlet]
        private UIImageView separatorBar { get; set; }

        /// <summary>
        /// Disposes and clears each outlet only if it is still set.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (searchHeaderBarBG != null)
            {
                searchHeaderBarBG.Dispose ();
                searchHeaderBarBG = null;
            }

            if (scanButton != null)
            {
                scanButton.Dispose ();
                scanButton = null;
            }

            if (searchButton != null)
            {
                searchButton.Dispose ();
                searchButton = null;
            }

            if (searchLabel != null)
            {
                searchLabel.Dispose ();
                searchLabel = null;
            }

            if (separatorBar != null)
            {
                separatorBar.Dispose ();
                separatorBar = null;
            }
        }

        #endregion
    }
}
