/*
 * A barcode scanning screen that reuses its base scanner, sets itself as the base's scan callback
 * and passes the first scanned barcode on to the delegate given at construction. A closing flag is
 * shared by back-button handling and scan handling, so whichever comes first acts and every later
 * event is ignored. Going back pops past both this screen and the one beneath it when the
 * navigation stack holds more than two controllers, and otherwise pops one. ViewDidLoad styles the
 * instruction label and the navigation bar title.
 */
using System;
using MonoTouch.Dialog;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using Galtatia.iOS;
using Galtatia.iOS.UI;
using Galtatia.iOS.Utils;
using Grocery.Resources;

namespace Grocery.iOS
{
    [Register ("ScanSearchViewController")]
	public class ScanSearchViewController : ScanBarcodeViewController, ScanBarcodeViewController.IDelegate
	{
        /// <summary>
        /// Set by the back button or by the first scan and never reset, so the screen neither pops
        /// twice nor reports more than one barcode.
        /// </summary>
        private bool closing = false;

        /// <summary>
        /// Final receiver of the scanned barcode, released in Dispose.
        /// </summary>
        private ScanBarcodeViewController.IDelegate barcodeDelegate;

        public ScanSearchViewController (ScanBarcodeViewController.IDelegate scanDelegate)
		{
            barcodeDelegate = scanDelegate;
            // Scans from the base class arrive here first, so the closing guard in BarcodeScanned
            // runs before anything is forwarded.
            this.scanDelegate = this;
		}

        public override void DidReceiveMemoryWarning ()
        {
            base.DidReceiveMemoryWarning ();
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            this.Title = GroceryResources.AVOCADO_SEARCH_BARCODE_HEADER;

            instructionLabel.Text = GroceryResources.ScanInstructions;
            instructionLabel.Font = UIFontExtensions.HelveticaNeueMediumFont (16f);
            instructionLabel.TextColor = UIColor.White;

            barcodeOverlayImageView.Center = this.View.Center;

            SetTitleLabelColor();
        }

        private void SetTitleLabelColor()
        {
            var navBarLabelStyle = new UITextAttributes();
            navBarLabelStyle.TextColor = UIColorExtensions.GaltatiaTitleTextColour();
            navBarLabelStyle.TextShadowOffset = new UIOffset(0, 0);
            navBarLabelStyle.TextShadowColor = UIColor.White;
            navBarLabelStyle.Font = UIFontExtensions.GaltatiaBoldFont(23f);
            // Assumes the controller is already inside a navigation controller. The attributes are
            // set on that controller's navigation bar, which every screen on the same stack
            // shares.
            this.NavigationController.NavigationBar.SetTitleTextAttributes(navBarLabelStyle);
        }

        public override bool ShouldAllowLHNDrag()
        {
            return false;
        }

        protected override void HandleLeftBarButtonPressed (object sender, EventArgs e)
        {
            if(!closing)
            {
                closing = true;
                if (this.NavigationController != null)
                {
                    int count = NavigationController.ViewControllers.Length;
                    // Example: with the stack [A, B, this], count is 3 and index 0 is A, so this
                    // screen and B are both removed.
                    if (count > 2)
                    {
                        var parentPage = NavigationController.ViewControllers[count - 3];
                        AppDelegate.Instance().PopToViewControllerInNavgiationController(NavigationController, parentPage);
                    }
                    else
                    {
                        // With two or fewer controllers, nothing sits two below this screen, so
                        // only this screen is popped.
                        NavigationController.PopViewControllerAnimated(true);
                    }
                }
            }
        }

        protected override void Dispose (bool disposing)
        {
            // The delegate and outlets are let go only on explicit disposal, not when the
            // finalizer calls this method.
            if(disposing)
            {
                barcodeDelegate = null;
                ReleaseDesignerOutlets ();
            }
            base.Dispose (disposing);
        }

        public void BarcodeScanned (string barcode)
        {
            if(!closing)
            {
                closing = true;
                barcodeDelegate.BarcodeScanned (barcode);
            }
        }

        #region Designers

        [Outlet]
        private UIImageView barcodeOverlayImageView { get; set; }

        [Outlet]
        private UIView canvasView { get; set; }

        [Outlet]
        private UIView hud { get; set; }

        [Outlet]
        private UILabel instructionLabel { get; set; }

        /// <summary>
        /// Each outlet is null-checked, disposed and cleared, so a second call does nothing.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (barcodeOverlayImageView != null)
            {
                barcodeOverlayImageView.Dispose ();
                barcodeOverlayImageView = null;
            }

            if (hud != null)
            {
                hud.Dispose ();
                hud = null;
            }

            if (canvasView != null)
            {
                canvasView.Dispose ();
                canvasView = null;
            }

            if(instructionLabel != null)
            {
                instructionLabel.Dispose ();
                instructionLabel = null;
            }
        }

        #endregion
    }
}
