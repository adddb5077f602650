/*
 * Builds the store-finder dashboard panel from its nib. ViewDidLoad styles the two title labels
 * and adds a grey store-finder button. A tap on that button sends DashboardAction.StoreFinder to
 * the IDashboardDelegate given at construction. The view's background is clear, so whatever lies
 * behind it shows through.
 */
using System;
using System.Drawing;

using MonoTouch.Dialog;
using MonoTouch.Foundation;
using MonoTouch.UIKit;

using Galtatia.iOS.UI;
using Grocery.Resources;

namespace Grocery.iOS
{
    [Register ("DashboardStoreFinderViewController")]
    public class DashboardStoreFinderViewController : UIViewController
    {
        IDashboardDelegate dashBoardDelegate;

        /// <summary>
        /// Loads the nib named after the class from the main bundle. The delegate is kept unchecked
        /// and is used on every tap.
        /// </summary>
        public DashboardStoreFinderViewController (IDashboardDelegate dashBoardDelegate) : base ("DashboardStoreFinderViewController", null) 
        {
            this.dashBoardDelegate = dashBoardDelegate;
        }

        #region Outlets

        [Outlet]
        UIImageView BackgroundImage { get; set; }

        [Outlet]
        UILabel MainTitle { get; set; }

        [Outlet]
        UIImageView StoreFinderIconImageView { get; set; }

        [Outlet]
        UILabel SubTitle { get; set; }

        #endregion

        #region View lifecycle

        public override void ViewDidLoad ()
        {
            base.ViewDidLoad ();
            SetupControls();
        }

        protected override void Dispose (bool disposing)
        {
            // Outlets are released only on explicit disposal, not on the finalizer path.
            if(disposing)
                ReleaseDesignerOutlets();

            base.Dispose(disposing);
        }

        #endregion

        #region Private methods
        private void SetupControls()
        {
            View.BackgroundColor = UIColor.Clear;

            MainTitle.Font = UIFontExtensions.GaltatiaBoldFont (18);
            MainTitle.TextColor = UIColorExtensions.GaltatiaRed ();
            SubTitle.Font = UIFontExtensions.HelveticaNeueRegularFont(13);
            var findStoreButtonSize = new System.Drawing.SizeF (111, 30);
            
            var findStoreButton = GaltatiaButtonExtensions.GaltatiaGreyBoldButton (GroceryResources.LHN_Store_finder, findStoreButtonSize);
            findStoreButton.SetAccessibilityId ("storefinder_btn");
            // The button is placed at x 101, y 55 and keeps the 111 by 30 size the factory
            // returned, so it spans x 101 to 212.
            findStoreButton.Frame = new System.Drawing.RectangleF (101, 55, findStoreButton.Frame.Width, findStoreButton.Frame.Height);
            findStoreButton.TouchUpInside += FindNearestStore;
            
            this.View.AddSubview (findStoreButton);
        }

        /// <summary>
        /// Public, unlike the guest panel's handlers, so other code can call it directly. The
        /// sender and event arguments are ignored.
        /// </summary>
        public void FindNearestStore(object sender, EventArgs e)
        {
            dashBoardDelegate.ExectuteDashboardAction (DashboardAction.StoreFinder);
        }

        /// <summary>
        /// Disposes and nulls each of the four outlets that is still set.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (BackgroundImage != null) {
                BackgroundImage.Dispose ();
                BackgroundImage = null;
            }

            if (MainTitle != null) {
                MainTitle.Dispose ();
                MainTitle = null;
            }

            if (StoreFinderIconImageView != null) {
                StoreFinderIconImageView.Dispose ();
                StoreFinderIconImageView = null;
            }

            if (SubTitle != null) {
                SubTitle.Dispose ();
                SubTitle = null;
            }
        }

        #endregion
    }
}
