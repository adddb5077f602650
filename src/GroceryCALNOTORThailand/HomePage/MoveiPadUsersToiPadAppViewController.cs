/*
 * Shows a banner inviting iPad users to switch to the iPad app, loaded from a nib of the same
 * name. When the view loads it writes a user-defaults flag recording that the banner has been
 * shown, styles the outlets, and builds a download button inside the panel image. Download and
 * close taps are passed to the delegate given to the constructor, and ReleaseDesignerOutlets
 * disposes the outlets.
 */
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using Galtatia.iOS.UI;
using Grocery.Resources;
using System.Drawing;
namespace Grocery.iOS
{
    /// <summary>
    /// Banner view controller inviting iPad users to move to the iPad app.
    /// </summary>
    [Register("MoveiPadUsersToiPadAppViewController")]
    public class MoveiPadUsersToiPadAppViewController : UIViewController
    {
        /// <summary>
        /// Receives the download and close taps; left at its default when the constructor gets
        /// null.
        /// </summary>
        private IMoveiPadUsersDelegate moveiPadUsersDelegate;

        [Outlet]
        private UIImageView aNewRibbon { get; set; }

        [Outlet]
        private UIButton crossButton { get; set; }

        [Outlet]
        private UIImageView iPadAppImage { get; set; }

        [Outlet]
        private UILabel moveToiPadLabel { get; set; }

        [Outlet]
        private UILabel moveToiPadLabelLineTwo { get; set; }

        [Outlet]
        private UIImageView moveView { get; set; }

        /// <summary>
        /// Releases the designer outlets.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            // Each outlet is checked on its own, so only connected outlets are disposed, and
            // nulling them keeps a second call from disposing again.
            if(aNewRibbon != null)
            {
                aNewRibbon.Dispose();
                aNewRibbon = null;
            }
            if(crossButton != null)
            {
                crossButton.Dispose();
                crossButton = null;
            }
            if(iPadAppImage != null)
            {
                iPadAppImage.Dispose();
                iPadAppImage = null;
            }
            if(moveToiPadLabel != null)
            {
                moveToiPadLabel.Dispose();
                moveToiPadLabel = null;
            }
            if(moveToiPadLabelLineTwo != null)
            {
                moveToiPadLabelLineTwo.Dispose();
                moveToiPadLabelLineTwo = null;
            }
            if(moveView != null)
            {
                moveView.Dispose();
                moveView = null;
            }
        }

		/// <summary>
        /// Initializes a new instance of the <see cref="MoveiPadUsersToiPadAppViewController"/> class.
        /// </summary>
        /// <param name="inMoveiPadUsersDelegate">In move iPad users delegate.</param>
        public MoveiPadUsersToiPadAppViewController(IMoveiPadUsersDelegate inMoveiPadUsersDelegate) : base("MoveiPadUsersToiPadAppViewController", null)
        {
            // A null argument leaves the field unassigned.
            if(inMoveiPadUsersDelegate != null)
                moveiPadUsersDelegate = inMoveiPadUsersDelegate;
        }

		/// <summary>
		/// Dids the receive memory warning.
		/// </summary>
        public override void DidReceiveMemoryWarning()
        {
            base.DidReceiveMemoryWarning();
        }

		/// <summary>
		/// Views the did load.
		/// </summary>
        public override void ViewDidLoad ()
		{
			// The shown flag below is written as soon as the view loads, before any tap, so
			// loading the banner once counts as having shown it.
			base.ViewDidLoad ();
			//Need to set this to not show it again to users who have this banner already
			NSUserDefaults.StandardUserDefaults.SetBool(true, "iPad_Banner_Shown_Already");
            //Setup View For Controller
            iPadAppImage.Image = UIImage.FromBundle("Images/Dashboard/img_iPad.png");			
            aNewRibbon.Image = UIImage.FromBundle("Images/Dashboard/new_large_ribbon.png");
            crossButton.SetBackgroundImage(UIImage.FromBundle("Images/Dashboard/icon_close.png"), UIControlState.Normal);
			crossButton.SetAccessibilityId("close_btn");
            moveToiPadLabel.Font = UIFont.GaltatiaBoldFont(21);
           moveToiPadLabel.TextColor = UIColor.CreateColor(120f,160f,0f);
            moveToiPadLabel.Text = "Switch to the new iPad";
            moveToiPadLabel.Lines = 2;
            // Both label lines use the same font, colour and line count, so the heading reads as
            // one two-line text.
            moveToiPadLabelLineTwo.Font = UIFont.GaltatiaBoldFont(21);
			moveToiPadLabelLineTwo.TextColor = UIColor.CreateColor(120f,160f,0f);
            moveToiPadLabelLineTwo.Text = "groceries app";
            moveToiPadLabelLineTwo.Lines = 2;
            // The button keeps the size it was created with (297 by 31), and its origin is moved
            // to (7, 215) in moveView's coordinates.
            UIButton downloadButton = UIButton.GaltatiaBlueBoldButton(GroceryResources.Download_iPad_App, new SizeF(297f,31f));
            RectangleF buttonFrame = downloadButton.Frame;
            buttonFrame.X = 7;
			buttonFrame.Y = 215;
            downloadButton.Frame = buttonFrame;
			// The lambda reads the delegate field when the button is tapped, not when the handler
			// is attached.
			downloadButton.TouchUpInside += (sender, e) => moveiPadUsersDelegate.DownloadNowButtonPressed();
			downloadButton.SetAccessibilityId("download_btn");
            // Insets of 3 on every side keep the panel's edges unscaled while the middle stretches
            // to fill moveView.
            moveView.Image = UIImage.FromBundle("Images/Basket/panel_white_stretchable.png").CreateResizableImage(new UIEdgeInsets(3,3,3,3));
            View.BackgroundColor = UIColor.Clear;
           crossButton.TouchUpInside += (sender, e) => moveiPadUsersDelegate.CrossButtonPressed();
		// The download button is placed inside the panel image view rather than the root view, so
		// its frame is relative to moveView.
		moveView.AddSubview(downloadButton);
        }
    }
}
