/*
 * Modal screen offering one choice for the whole basket: substitute all items or substitute none.
 * ViewDidLoad builds a three-part styled help message and adds two buttons. Either button shows a
 * progress overlay, sends SubstituteAll with the matching option and records an analytics event.
 * The overlay is hidden and the modal closed when the basket controller raises BasketItemsUpdated,
 * which is subscribed in ViewDidAppear and unsubscribed in ViewWillDisappear.
 */
using System;
using System.Linq;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using CCube.Grocery.Entity.Tactical;
using System.Drawing;
using Grocery.Common;
using Grocery.Resources;
using CCube.Core.ActionVOs;
using Galtatia.iOS.UI;
using CCube.Grocery.DataCmdParamVOs.Tactical;
using CCube.IOS.Core.Extensions;

namespace Grocery.iOS
{
    public partial class SubstituteAllViewController : GaltatiaModalViewController
    {
        /// <summary>
        /// Both buttons are created in ViewDidLoad and wired to the two click handlers below.
        /// </summary>
        private UIButton substituteButton, notsubstituteButton;
        private GroceryProgressView progressView;
        /// <summary>
        /// Keeps ShowProgress from stacking overlays or hiding one twice.
        /// </summary>
        private bool showingProgress = false;
        public SubstituteAllViewController() : base("SubstituteAllViewController", null)
        {
         
        }

        public override void DidReceiveMemoryWarning()
        {
            // Releases the view if it doesn't have a superview.
            base.DidReceiveMemoryWarning();

            // Release any cached data, images, etc that aren't in use.
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            this.Title = GroceryResources.Substitute_View_Title;

            substituteAllTitle.Text = GroceryResources.Substitution_Title;

            // One paragraph style is shared by all three message parts, so the line spacing and
            // height stay uniform across the joined text.
            NSMutableParagraphStyle paraStyleAll = new NSMutableParagraphStyle();
            paraStyleAll.LineSpacing = 2f;
            paraStyleAll.MaximumLineHeight = 14f;

            // All three parts use 13pt dark grey with a tracking of -0.1; only the second part is
            // bold.
            NSMutableAttributedString attributeString1 = new NSMutableAttributedString(GroceryResources.Substitution_HelpMessage1, UIFontExtensions.HelveticaNeueRegularFont(13f), UIColorExtensions.GaltatiaDarkGrey(), null, null, paraStyleAll, NSLigatureType.Default, -0.1f, NSUnderlineStyle.None, null, 0f, NSUnderlineStyle.None);
            NSMutableAttributedString attributeString2 = new NSMutableAttributedString(GroceryResources.Substitution_HelpMessage2, UIFontExtensions.HelveticaNeueBoldFont(13f), UIColorExtensions.GaltatiaDarkGrey(), null, null, paraStyleAll, NSLigatureType.Default, -0.1f, NSUnderlineStyle.None, null, 0f, NSUnderlineStyle.None);
            NSMutableAttributedString attributeString3 = new NSMutableAttributedString(GroceryResources.Substitution_HelpMessage3, UIFontExtensions.HelveticaNeueRegularFont(13f), UIColorExtensions.GaltatiaDarkGrey(), null, null, paraStyleAll, NSLigatureType.Default, -0.1f, NSUnderlineStyle.None, null, 0f, NSUnderlineStyle.None);

            // The parts are appended in order, regular, bold, regular, into the first string,
            // which becomes the label's whole text.
            attributeString1.Append(attributeString2);
            attributeString1.Append(attributeString3);
            substituteAllMessage.AttributedText = attributeString1;

            this.substituteButton = GaltatiaButtonExtensions.GaltatiaGreyButton(GroceryResources.Avocado_iPad_SubstituteAll_ButtonTitle, new SizeF(160f, 29f));
            this.substituteButton.TouchUpInside += SubstituteAllClicked;
            this.substituteButton.Font = UIFontExtensions.HelveticaNeueMediumFont(14);
            // The frame overrides the 160x29 size passed at creation, giving 162x30 at x 10. The
            // second button starts at x 179, leaving a 7-point gap after 10 + 162 = 172.
            substituteButton.Frame = new RectangleF(10,166, 162,30);

            this.View.AddSubview(this.substituteButton);

            this.notsubstituteButton = GaltatiaButtonExtensions.GaltatiaGreyButton(GroceryResources.Avocado_iPad_SubstituteNone_ButtonTitle, new SizeF(160f, 29f));
            this.notsubstituteButton.TouchUpInside += DonotSubstituteClciked;
            this.notsubstituteButton.Font = UIFontExtensions.HelveticaNeueMediumFont(14);
            notsubstituteButton.Frame = new RectangleF(179,166, 131,30);

            this.View.AddSubview(this.notsubstituteButton);
        }

        public override void ViewWillDisappear(bool animated)
        {
            base.ViewWillDisappear(animated);
            GroceryIOC.Resolve<IBasketController>().BasketItemsUpdated -= HandleBasketItemsUpdated;
        }

        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);
            // Subscribed only once the view has fully appeared; the matching unsubscribe is in
            // ViewWillDisappear.
            GroceryIOC.Resolve<IBasketController>().BasketItemsUpdated += HandleBasketItemsUpdated;
        }

        public void HandleBasketItemsUpdated(ActionResponse response)
        {
            // Any basket update ends the pending request: the overlay is removed and the modal
            // closed without reading the response.
            this.ShowProgress(false);
            AppDelegate.Instance().CloseModalViewController(false);
        }

        private void DonotSubstituteClciked(Object sender, EventArgs e)
        {
            ShowProgress(true);

            // Records false in analytics, where SubstituteAllClicked records true.
            GroceryIOC.Resolve<IBasketController>().SubstituteAll(BasketSubstitutionOption.SubstituteNone);
            GroceryIOC.Resolve<IAnalyticsController>().TrackSubstituteAll(false);

        }

        private void SubstituteAllClicked(Object sender, EventArgs e)
        {
            ShowProgress(true);
            // The call does not wait for a result; completion comes back through
            // HandleBasketItemsUpdated.
            GroceryIOC.Resolve<IBasketController>().SubstituteAll(BasketSubstitutionOption.SubstituteAll);
            GroceryIOC.Resolve<IAnalyticsController>().TrackSubstituteAll(true);
        }

        public void ShowProgress(bool show)
        {
            if (show)
            {
                if (!showingProgress)
                {
                    progressView = (GroceryProgressView)ViewExtensions.LoadViewFromNib("GroceryProgressView", null);
                    // The overlay covers the view plus the navigation bar's height from y 0, which
                    // requires a NavigationController.
                    RectangleF progressFrame = new RectangleF(this.View.Frame.Left, 0, this.View.Frame.Width, this.View.Frame.Height + this.NavigationController.NavigationBar.Frame.Height);
                    progressView.Frame = progressFrame;
                    progressView.Initialise(string.Empty, string.Empty, false);
                    this.View.AddSubview(progressView);
                    progressView.ShowProgress(true);
                    showingProgress = true;
                }
            }
            else
            {
                if (showingProgress)
                {
                    progressView.ShowProgress(false);
                    progressView.RemoveFromSuperview();
                    // The overlay is released on hide; the next show loads a new one from the nib.
                    progressView.Dispose();
                    progressView = null;
                    showingProgress = false;
                }
            }
        }
	}
}
