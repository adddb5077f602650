/*
 * Clubcard variant of the barcode scanner that sets its own title and popover size on top of the
 * base controller's. Its lifecycle overrides only call through to the base, so starting and
 * stopping the reader view, the torch button and iPad rotation all come from
 * ScanBarcodeViewController. The outlets declare designer views that this class only releases.
 */
using MonoTouch.UIKit;
using MonoTouch.Foundation;
using ZBar;
using Galtatia.Common.General;
using Galtatia.Common.Resources;
using Galtatia.iOS.Utils;

namespace Galtatia.iOS.UI
{
    [Register("ScanClubcardViewController")]
    public class ScanClubcardViewController : ScanBarcodeViewController
    {
        /// <summary>
        /// The base constructor stores the delegate, which ViewDidLoad later wraps in the
        /// reader-view callback that receives scanned symbols.
        /// </summary>
        public ScanClubcardViewController(IDelegate scanDelegate) : base(scanDelegate)
        {
            Title = CommonResources.Registration_ScanClucard;
            SetPreferedPopoverSize(new System.Drawing.SizeF(442, 447));
        }

        #region Base

        public override void ViewDidLoad ()
        {
            base.ViewDidLoad();
        }

        public override void ViewWillAppear (bool animated)
        {
            base.ViewWillAppear(animated);
        }

        public override void ViewWillDisappear (bool animated)
        {
            base.ViewWillDisappear(animated);
        }

        #endregion

        #region Outlets

        [Outlet]
        UIImageView barcodeOverlayImageView { get; set; }

        [Outlet]
        UIView canvasView { get; set; }

        [Outlet]
        UIView hud { get; set; }

        [Outlet]
        UILabel instructionLabel { get; set; }

        /// <summary>
        /// Disposes each outlet that is set and then nulls it, so a second call finds nothing left
        /// to release.
        /// </summary>
        void ReleaseDesignerOutlets ()
        {
            if (canvasView != null) {
                canvasView.Dispose ();
                canvasView = null;
            }

            if (instructionLabel != null) {
                instructionLabel.Dispose ();
                instructionLabel = null;
            }

            if (barcodeOverlayImageView != null) {
                barcodeOverlayImageView.Dispose ();
                barcodeOverlayImageView = null;
            }

            if (hud != null) {
                hud.Dispose ();
                hud = null;
            }
        }

        #endregion
    }
}
