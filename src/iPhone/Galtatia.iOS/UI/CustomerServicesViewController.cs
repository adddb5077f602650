/*
 * Shows a customer services screen with two phone numbers, each drawn as a tappable button that
 * starts a call. The constructor fixes the preferred popover size. ViewDidLoad sets the title and
 * background, hooks both buttons to their tap handlers, then calls UpdateContentProperties to fill
 * every outlet from CommonResources. The tap handlers read the number back from the tapped
 * button's title, so the text shown is exactly the text dialled. ReleaseDesignerOutlets disposes
 * the outlets and clears them.
 */
using System;
using System.Drawing;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using Galtatia.Common.Resources;
using Galtatia.iOS.UI;
using Galtatia.iOS.Utils;

namespace Galtatia.iOS.UI
{
    [Register("CustomerServicesViewController")]
    public class CustomerServicesViewController : GaltatiaModalViewController
    {
        public CustomerServicesViewController() : base ("CustomerServicesViewController", null)
        {
            // Asks for a 442 by 447 point size when the controller is shown in a popover.
            this.SetPreferedPopoverSize(new SizeF(442, 447));
        }

        [Outlet]
        MonoTouch.UIKit.UILabel landlineBody { get; set; }

        [Outlet]
        MonoTouch.UIKit.UIButton landlineButton { get; set; }

        [Outlet]
        MonoTouch.UIKit.UILabel landlineHeader { get; set; }

        [Outlet]
        MonoTouch.UIKit.UILabel mainHeader { get; set; }

        [Outlet]
        MonoTouch.UIKit.UILabel mobileBody { get; set; }

        [Outlet]
        MonoTouch.UIKit.UIButton mobileButton { get; set; }

        [Outlet]
        MonoTouch.UIKit.UILabel mobileHeader { get; set; }

        public override void ViewDidLoad ()
        {
            base.ViewDidLoad ();
            this.Title = CommonResources.CustomerServices_Title;
            this.View.BackgroundColor = UIColor.White;
            // The outlets exist only once the nib has loaded, so the handlers are attached here
            // and not in the constructor.
            this.landlineButton.TouchUpInside += LandlineClicked;
            this.mobileButton.TouchUpInside += MobileClicked;
            this.UpdateContentProperties();
        }

        /// <summary>
        /// Each call replaces the texts, fonts and titles instead of appending, so calling it again
        /// to refresh is harmless. It needs the view loaded, because it dereferences every outlet.
        /// </summary>
        public void UpdateContentProperties()
        {
            // Headers
            this.mainHeader.Text = CommonResources.CustomerServices_Header_Main;
            this.mobileHeader.Text = CommonResources.CustomerServices_Header1;
            this.landlineHeader.Text = CommonResources.CustomerServices_Header2;
            this.mainHeader.Font = UIFontExtensions.HelveticaNeueFont(16);
            this.mobileHeader.Font = UIFontExtensions.HelveticaNeueFont(16);
            this.landlineHeader.Font = UIFontExtensions.HelveticaNeueFont(16);  
            //Buttons
            NSMutableAttributedString mobileNumberAttribString = new NSMutableAttributedString(CommonResources.CustomerServices_Number1, UIFontExtensions.HelveticaNeueFont(22), UIColorExtensions.GaltatiaTextBlue());
            NSMutableAttributedString landlineNumberAttribString = new NSMutableAttributedString(CommonResources.CustomerServices_Number2, UIFontExtensions.HelveticaNeueFont(22), UIColorExtensions.GaltatiaTextBlue());
            // The same attributed string serves the Normal and Highlighted states, so the title
            // keeps its look while pressed.
            this.mobileButton.SetAttributedTitle(mobileNumberAttribString, UIControlState.Normal);
            this.mobileButton.SetAttributedTitle(mobileNumberAttribString, UIControlState.Highlighted);
            this.landlineButton.SetAttributedTitle(landlineNumberAttribString, UIControlState.Normal);
            this.landlineButton.SetAttributedTitle(landlineNumberAttribString, UIControlState.Highlighted);
            // The body labels use 12 point light dark-grey text, smaller than the 16 point headers
            // set above.
            this.mobileBody.AttributedText = new NSMutableAttributedString(CommonResources.CustomerServices_Detail1, UIFontExtensions.HelveticaNeueLight(12), UIColorExtensions.GaltatiaDarkGrey());
            this.landlineBody.AttributedText = new NSMutableAttributedString(CommonResources.CustomerServices_Detail2, UIFontExtensions.HelveticaNeueLight(12), UIColorExtensions.GaltatiaDarkGrey());
        }

        private void LandlineClicked(object obj , EventArgs args)
        {
            // The number comes from the sender's visible title, not from the resource. Changing
            // CustomerServices_Number2 therefore changes both what is shown and what is called.
            UIButton button = obj as UIButton;
            iOSUtils.MakeCallToNumber(button.TitleLabel.Text);
        }

        private void MobileClicked(object obj , EventArgs args)
        {
            // Same logic as LandlineClicked. Since it reads from the sender, the two handlers
            // differ only in which button they are attached to.
            UIButton button = obj as UIButton;
            iOSUtils.MakeCallToNumber(button.TitleLabel.Text);
        }

        /// <summary>
        /// Each outlet is null-checked before disposal and set to null after, so a second call
        /// skips what is already released.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (mainHeader != null)
            {
                mainHeader.Dispose();
                mainHeader = null;
            }

            if (mobileHeader != null)
            {
                mobileHeader.Dispose();
                mobileHeader = null;
            }

            if (mobileBody != null)
            {
                mobileBody.Dispose();
                mobileBody = null;
            }

            if (mobileButton != null)
            {
                mobileButton.Dispose();
                mobileButton = null;
            }

            if (landlineHeader != null)
            {
                landlineHeader.Dispose();
                landlineHeader = null;
            }

            if (landlineBody != null)
            {
                landlineBody.Dispose();
                landlineBody = null;
            }

            if (landlineButton != null)
            {
                landlineButton.Dispose();
                landlineButton = null;
            }
        }
    }
}
