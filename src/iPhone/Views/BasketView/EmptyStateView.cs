/*
 * Lays out a panel for an empty list: an image, a title, an optional description and a shop button
 * that sends the app back to the home screen. Initialise fills the designer outlets, creates and
 * adds the button, then stacks it 17 points below whichever of the description or the title is the
 * lowest visible text. Finally it shrinks or grows the view's own frame so it ends at the button's
 * bottom edge. ReleaseDesignerOutlets disposes every outlet that is set and nulls it.
 */
using System;
using MonoTouch.UIKit;
using System.Drawing;
using MonoTouch.Foundation;
using Galtatia.iOS.UI;
using Grocery.Resources;

namespace Grocery.iOS
{
	[Register("EmptyStateView")]
	public class EmptyStateView : UIView
	{
	    /// <summary>
	    /// Height limit passed when measuring the description. It is large enough that wrapped text
	    /// height is governed by the label width.
	    /// </summary>
	    const float DefaultHeight = 1000f;

		public EmptyStateView(IntPtr ptr)	: base(ptr)
		{
		}

		/// <summary>
		/// The frame is assigned first because later steps read its origin and overwrite only its
		/// height. Every outlet must already be connected before this is called.
		/// </summary>
		public void Initialise(UIImage emptyImage, string emptyTitle, string emptyMessage, bool showShop, RectangleF rect)
		{
			this.Frame = rect;
			this.emptyImageView.Image = emptyImage;
			this.emptyMessageTitle.Text = emptyTitle;
			this.emptyMessageDescription.Text = emptyMessage;

            this.shopNowButton = GaltatiaButtonExtensions.GaltatiaBlueButton(GroceryResources.Avocado_MyOrders_Shop_Button_Title, new SizeF(130, 30));
            // The x of 95 is kept, but the y of 140 is only a starting value; both branches below
            // replace it.
            this.shopNowButton.Frame = new RectangleF(95, 140, this.shopNowButton.Frame.Width, this.shopNowButton.Frame.Height);
            this.shopNowButton.TouchUpInside += this.HandleShopButtonClicked;
            this.AddSubview(this.shopNowButton);

            // A null or empty message collapses the layout onto the title. Example: with the title
            // at Y 40 and 20 high, the button moves to Y 77 and the view becomes 107 high, because
            // the button is 30 high.
            if (emptyMessage == string.Empty || emptyMessage == null)
            {
                this.emptyMessageDescription.Hidden = true;

                RectangleF shopButtonFrame = this.shopNowButton.Frame;
                shopButtonFrame.Y = this.emptyMessageTitle.Frame.Height + this.emptyMessageTitle.Frame.Y + 17;
                this.shopNowButton.Frame = shopButtonFrame;

                RectangleF originalFrame = this.Frame;
                originalFrame.Height = shopButtonFrame.Y + shopButtonFrame.Height;
                this.Frame = originalFrame;
            }
            else
            {
                // Example: with the description at Y 70 and measuring 34 high, the box becomes 35
                // high, the button moves to Y 122 and the view becomes 152 high.
                SizeF messageFrame = this.StringSize(emptyMessage, this.emptyMessageDescription.Font, new SizeF(this.emptyMessageDescription.Frame.Width, DefaultHeight));
                this.emptyMessageDescription.Hidden = false;

                RectangleF emptyBoxFrame = this.emptyMessageDescription.Frame;
                emptyBoxFrame.Height = messageFrame.Height + 1;
                this.emptyMessageDescription.Frame = emptyBoxFrame;

                RectangleF shopButtonFrame = this.shopNowButton.Frame;
                shopButtonFrame.Y = emptyBoxFrame.Height + emptyBoxFrame.Y + 17;
                this.shopNowButton.Frame = shopButtonFrame;

                RectangleF originalFrame = this.Frame;
                originalFrame.Height = shopButtonFrame.Y + shopButtonFrame.Height;
                this.Frame = originalFrame;
            }

            // Hiding the button does not shrink the frame, so the view's height still includes the
            // button's space.
            if (showShop)
            {
                this.shopNowButton.Hidden = false;
            }
            else
            {
                this.shopNowButton.Hidden = true;
            }	
            AddAccessibilityIDs();
        }

        private void AddAccessibilityIDs()
        {
            this.shopNowButton.SetAccessibilityId("shop_now_btn");
            this.emptyMessageTitle.SetAccessibilityId("basket_empty_msg");
        }

        /// <summary>
        /// Any button press resets the whole app to its home screen through the shared app
        /// delegate.
        /// </summary>
        private void HandleShopButtonClicked(object sender, EventArgs e)
        {
            AppDelegate.Instance().ResetToHomeScreen();
        }

        [Outlet]
        UIImageView emptyImageView { get; set; }

        [Outlet]
        UILabel emptyMessageDescription { get; set; }

        [Outlet]
        UILabel emptyMessageTitle { get; set; }

        [Outlet]
        UIButton shopNowButton { get; set; }

        /// <summary>
        /// Disposing and nulling each outlet makes a second call do nothing.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (emptyImageView != null)
            {
                emptyImageView.Dispose();
                emptyImageView = null;
            }

            if (emptyMessageDescription != null)
            {
                emptyMessageDescription.Dispose();
                emptyMessageDescription = null;
            }

            if (emptyMessageTitle != null)
            {
                emptyMessageTitle.Dispose();
                emptyMessageTitle = null;
            }

            if (shopNowButton != null)
            {
                shopNowButton.Dispose();
                shopNowButton = null;
            }
        }
	}
}
