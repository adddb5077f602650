/*
 * Shows a nib-loaded panel that, when tapped, asks the user to confirm leaving the app and, on OK,
 * launches another app through GaltatiaAppLauncher. The owner must call Initialise after the
 * outlets are connected. Initialise sets the stretchable background and the icon, attaches a tap
 * recogniser to the background image view and, on iPad, moves the arrow. Each tap builds a fresh
 * alert whose Clicked event goes to AlertViewClicked.
 */
using System;
using MonoTouch.UIKit;
using MonoTouch.Foundation;
using System.Drawing;
using Galtatia.iOS.UI;
using Galtatia.iOS.Utils;
using Grocery.Resources;
using Grocery.Common;

namespace Grocery.iOS
{
	[Register("ClubcardAppView")]
	public class ClubcardAppView : UIView
	{
        private const string kBGImagePath = "Images/Clubcard/white_background_strachable.png";
        private const string kIconImagePath = "Images/Clubcard/clubcard_icon.png";
       
		public ClubcardAppView (IntPtr handle) : base (handle)
		{
			
		}

        [Outlet]
        MonoTouch.UIKit.UIImageView arrowImageView { get; set; }

        [Outlet]
        MonoTouch.UIKit.UIImageView bgImageView { get; set; }

        [Outlet]
        MonoTouch.UIKit.UIImageView iconImageView { get; set; }

        public void Initialise()
        {
            //Set Background
            bgImageView.Image = UIImage.FromBundle(kBGImagePath).CreateResizableImage(new UIEdgeInsets(2.0f, 2.0f, 5.0f, 5.0f));
            this.iconImageView.Image =  UIImage.FromBundle(kIconImagePath);
            UITapGestureRecognizer tapRecogniserForCuubcardApp = new UITapGestureRecognizer();
            // The lambda captures the recogniser and passes it as the sender, though
            // CreateAlertView does not use it.
            tapRecogniserForCuubcardApp.AddTarget(() => CreateAlertView(tapRecogniserForCuubcardApp));
            
            bgImageView.AddGestureRecognizer(tapRecogniserForCuubcardApp);
            // A UIImageView ignores touches by default, so without this the tap recogniser would
            // never fire.
            bgImageView.UserInteractionEnabled = true;
            
            if(iOSUtils.IsiPad)
			{
				// Only the X position changes, to 352. The arrow keeps its nib Y, width and
				// height.
				this.arrowImageView.Frame = 
				new RectangleF(352f, this.arrowImageView.Frame.Y,this.arrowImageView.Frame.Width,this.arrowImageView.Frame.Height);
				
			}
        } 

        protected void CreateAlertView(UIGestureRecognizer sender)
        {
            // create and show
            var alert = new UIAlertView(string.Empty, GroceryResources.LHN_Alert_Message_leaving_the_App, null, GroceryResources.Cancel, new string[] { GroceryResources.OK });
            alert.Show();
            // Event listener
            alert.Clicked += new EventHandler<UIButtonEventArgs>(AlertViewClicked);
        }

        /// <summary>
        /// Cancel is button index 0 and the single OK button is index 1, so any other choice does
        /// nothing.
        /// </summary>
        protected virtual void AlertViewClicked(object alertView, UIButtonEventArgs b)
        {
            // user chooses OK
            if ( b.ButtonIndex == 1)
            {
                    GaltatiaAppLauncher.LaunchApp(EGaltatiaApps.eGaltatiaDigitalCoupon);
            }
        }

        void ReleaseDesignerOutlets()
        {
            if (arrowImageView != null)
            {
                arrowImageView.Dispose();
                arrowImageView = null;
            }

            if (bgImageView != null)
            {
                bgImageView.Dispose();
                bgImageView = null;
            }

            if (iconImageView != null)
            {
                iconImageView.Dispose();
                iconImageView = null;
            }
        }
    }
}
