/*
 * Drives the bar shown while an order is being amended. ViewDidLoad builds cancel and save
 * buttons, a red label, a running spinner and a hidden error image, all positioned from fixed
 * coordinates or from each other. Cancel and save each open a confirmation alert, and its Clicked
 * handler decides from the button index whether to call the resolved grocery, analytics and
 * checkout controllers. Callers later end the loading state in one of two ways.
 * UpdateMessageOnChosenSlotUpdate shows a save-by deadline, and UpdateAmendBarWithErrorState shows
 * the error image. These methods and EnableSaveButton use fields that exist only after ViewDidLoad
 * has run.
 */
namespace Grocery.iOS
{
    #region Using Directives

    using System;
    using System.Drawing;
    using System.Globalization;
    using MonoTouch.CoreAnimation;
    using MonoTouch.CoreText;
    using MonoTouch.Foundation;
    using MonoTouch.UIKit;
    using Grocery.Common;
    using Galtatia.iOS.UI;
    using Grocery.Resources;

    #endregion

    /// <summary>
	/// Amend bar view controller.
	/// </summary>
    [Register("AmendBarViewController")]
    public class AmendBarViewController : UIViewController
    {
        /// <summary>
        /// Gets or sets the background image view.
        /// </summary>
        /// <value>The background image view.</value>
        [Outlet]
        UIImageView backGroundImageView { get; set; }

        /// <summary>
        /// Gets or sets the making changes label.
        /// </summary>
        /// <value>The making changes label.</value>
        [Outlet]
        UILabel makingChangesLabel { get; set; }

        private UIButton cancelButton;
        private UIButton saveButton;

        /// <summary>
        /// Shared by both buttons. Cancel sits at x=10 and save at x=165, so 10+145=155 leaves a
        /// 10-point gap between them, and save ends at 165+145=310.
        /// </summary>
        readonly SizeF ButtonSize = new SizeF(145,30);

        /// <summary>
        /// The spinner and the error image share one centre, so one replaces the other in the same
        /// spot.
        /// </summary>
        private GaltatiaActivityView activityView;
        private UIImageView errorImageView;
        /// <summary>
        /// Created on the first slot update and reused after that, so only one deadline layer
        /// exists at a time.
        /// </summary>
        CATextLayer textLayer;
        
       /// <summary>
		/// Initializes a new instance of the <see cref="Grocery.iOS.AmendBarViewController"/> class.
		/// </summary>
		public AmendBarViewController() : base("AmendBarViewController", null)
		{       
 
        }
        
        /// <summary>
		/// DidReceiveMemoryWarning this instance.
		/// </summary>
		public override void DidReceiveMemoryWarning()
		{
			base.DidReceiveMemoryWarning();
		}
                
        /// <summary>
		/// ViewDidLoad this instance.
		/// </summary>
		public override void ViewDidLoad()
		{
            base.ViewDidLoad();

            UIImage backGroundImage = UIImage.FromBundle("Images/Amend_mode/amend_mode_1_line.png");
            // The top inset of 5 keeps the top 5 points of the artwork fixed while the rest
            // stretches to the view's size.
            backGroundImageView.Image = backGroundImage.CreateResizableImage(new UIEdgeInsets(5f, 0, 0, 0));
            
            cancelButton = GaltatiaButtonExtensions.GaltatiaGreyButton(GroceryResources.AVOCADO__AMEND_CANCEL_CHANGES,ButtonSize);
            cancelButton.Frame = new RectangleF(10,31,cancelButton.Frame.Width,cancelButton.Frame.Height); 
            cancelButton.TouchUpInside+= HandleCancelButtonPressed;
            View.AddSubview (cancelButton);
           
            saveButton = GaltatiaButtonExtensions.GaltatiaBlueButton(GroceryResources.AVOCADO__AMEND_SAVE_CHANGES,ButtonSize);
            saveButton.Frame = new RectangleF(165,31,saveButton.Frame.Width,saveButton.Frame.Height);
            saveButton.TouchUpInside+= HandleSaveButtonPressed;
            View.AddSubview (saveButton);

            makingChangesLabel.Text = GroceryResources.AVOCADO__AMEND_MAKING_CHANGES;
            makingChangesLabel.Font = UIFontExtensions.HelveticaNeueBoldFont(14);
            makingChangesLabel.TextColor = UIColorExtensions.GaltatiaRed();
            makingChangesLabel.SizeToFit();

            // The spinner is centred horizontally on the view and vertically on the label's
            // centre. Half its width is taken off both x and y, so it is only truly centred
            // vertically when its height equals its width.
            activityView = new GaltatiaActivityView(GaltatiaActivityView.GaltatiaActivitySize.small);
            var lenLoader = activityView.Frame.Size.Width/2;
            activityView.Frame = new RectangleF(View.Center.X-lenLoader,makingChangesLabel.Center.Y - lenLoader,activityView.Frame.Size.Width,activityView.Frame.Size.Height);
            View.AddSubview(activityView);

            errorImageView = new UIImageView(UIImage.FromBundle("Images/LoaderError/general_error_small.png"));
            // This must follow the spinner's frame assignment, because the image copies the
            // spinner's centre. It stays hidden until UpdateAmendBarWithErrorState.
            errorImageView.Center = activityView.Center;
            View.AddSubview(errorImageView);
            errorImageView.Hidden = true;
            AddAccessibilityIDs();
            // The spinner keeps running until either update method stops and hides it.
            activityView.StartAnimating();
		}

        /// <summary>
        /// Handles the cancel button pressed.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Arguments.</param>
        void HandleCancelButtonPressed(object sender, EventArgs e)
        {
            // The cancel button, NO, gets index 0 and the only other button, YES, gets index 1,
            // which CancelConfirmation relies on.
            var alert = new UIAlertView(String.Empty, GroceryResources.AVOCADO_CANCEL_AMEND_ORDER_MESSAGE, null, GroceryResources.NO, new[]{GroceryResources.YES});
            alert.Clicked +=  CancelConfirmation;
            alert.Show();
        }

        /// <summary>
        /// Cancels the confirmation.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Arguments.</param>
        void CancelConfirmation(object sender, UIButtonEventArgs e)
        {
            // Only YES, index 1, records the cancel for analytics and asks the grocery controller
            // to cancel the amend; NO just closes the alert.
            if(e.ButtonIndex == 1)
            {
                //Cancel Amend order Action through controller
                GroceryIOC.Resolve<IAnalyticsController>().SetAmendOpertionType(AmendOpertionType.AmendCancel);
                GroceryIOC.Resolve<IGroceryController>().CancelAmendOrder();
            }
        }

        /// <summary>
        /// Enables or disables the save button.
        /// </summary>
        /// <param name="enable">If set to <c>true</c> enable.</param>
        public void EnableSaveButton(bool enable)
        {
            // saveButton is created in ViewDidLoad, so calling this earlier hits a null field.
            saveButton.Enabled = enable;
        }

        private void HandleSaveButtonPressed(object sender, EventArgs e)
        {
            var message = GroceryResources.AVOCADO_SAVE_AMEND_ORDER_MESSAGE;
            // The basket is resolved twice. The guide price goes on a new line only when a basket
            // exists; otherwise the alert shows just the base message.
            if(GroceryIOC.Resolve<IBasketController>().Basket() != null)
            {
                message += "\n" + GroceryResources.AVOCADO_SAVE_NEW_VALUE_MESSAGE + GroceryFormatter.FormatCurrency(GroceryIOC.Resolve<IBasketController>().Basket().BasketGuidePrice);
            }

            UIAlertView alert = null;
            if (GroceryIOC.Resolve<IAppOptions>().GetApplicationOption(ApplicationOption.AmendCouponsActive))
            {
                // YES is the alert's cancel button at index 0, NO is index 1 and the coupons
                // option is index 2. SaveConfirmation depends on this order.
                alert = new UIAlertView(String.Empty, message, null, GroceryResources.YES, new[] { GroceryResources.NO, GroceryResources.AmendCouponsLabel});
            }
            else
            {
                alert = new UIAlertView(String.Empty, message, null, GroceryResources.YES, new[] { GroceryResources.NO});
            }
            alert.Clicked += SaveConfirmation;
            alert.Show();
        }

        void SaveConfirmation(object sender, UIButtonEventArgs e)
        {
            var checkoutController = GroceryIOC.Resolve<ICheckoutController>();

            // The flag is reset to false on every answer, so a coupons choice from an earlier
            // alert does not carry over to a plain YES.
            checkoutController.SetAmendCoupons(false);
            if (e.ButtonIndex == 2)
            {
                checkoutController.SetAmendCoupons(true);
            }

            // Index 0 (YES) and index 2 (coupons) both record a save and start checkout; only NO,
            // index 1, does nothing more. When the option is off, index 2 cannot occur.
            if (e.ButtonIndex != 1)
            {
                
			 	//Save Amend order Action through controller
                GroceryIOC.Resolve<IAnalyticsController>().SetAmendOpertionType(AmendOpertionType.AmendSave);
                GroceryIOC.Resolve<IGroceryController>().ExecuteControlAction(GroceryControlAction.InitiateCheckout);
            }
        }

        public void UpdateMessageOnChosenSlotUpdate()
        {
            errorImageView.Hidden = true;
            // On later calls the existing layer is detached before being added again at the end of
            // this method, so repeated slot updates do not stack copies of the text.
            if(textLayer == null)
            {
                textLayer = new CATextLayer();
            }
            else
            {
                textLayer.RemoveFromSuperLayer();
            }
            
            // The layer begins at the label's right edge, 2 points lower, and fills the rest of a
            // 320-point width. For example, with the label ending at 150, the layer is 170 wide.
            textLayer.Frame = new RectangleF(makingChangesLabel.Frame.Right, makingChangesLabel.Frame.Top + 2, 320 - makingChangesLabel.Frame.Right, makingChangesLabel.Frame.Height);
            textLayer.ZPosition = 0;
            // Matching the screen scale makes the layer render its text at full pixel density
            // instead of blurring on high-resolution screens.
            textLayer.ContentsScale = UIScreen.MainScreen.Scale;
            var plainAttributes = new CTStringAttributes ();
            // Only the font name comes from the 13-point helper; the CTFont is created at size 14.
            // The two "other" attribute sets match the first two exactly.
            plainAttributes.Font = new CTFont(UIFontExtensions.HelveticaNeueRegularFont(13).Name, 14);            
            plainAttributes.ForegroundColor = UIColorExtensions.GaltatiaDarkGrey().CGColor;

            var boldAttributes = new CTStringAttributes ();
            boldAttributes.Font = new CTFont(UIFontExtensions.HelveticaNeueBoldFont((13)).Name, 14);
            boldAttributes.ForegroundColor = UIColorExtensions.GaltatiaDarkGrey().CGColor;

            var otherTextPlainAttributes = new CTStringAttributes ();
            otherTextPlainAttributes.Font = new CTFont(UIFontExtensions.HelveticaNeueRegularFont((13)).Name, 14);
            otherTextPlainAttributes.ForegroundColor = UIColorExtensions.GaltatiaDarkGrey().CGColor;

            var otherTextBoldAttributes = new CTStringAttributes ();
            otherTextBoldAttributes.Font = new CTFont(UIFontExtensions.HelveticaNeueBoldFont((13)).Name, 14);
            otherTextBoldAttributes.ForegroundColor = UIColorExtensions.GaltatiaDarkGrey().CGColor;

            // The finished text reads: the save-by phrase, the deadline time in bold as 24-hour
            // H:mm, the delimiter with a space on each side, then the deadline date in bold as
            // short weekday, day number and short month, all in the current culture.
            var attrString = new NSMutableAttributedString (GroceryResources.SaveBy + " ", plainAttributes);

            var time = new NSMutableAttributedString(GroceryIOC.Resolve<ISlotController>().AmendModechangeBeforeDate().ToString("H:mm",CultureInfo.CurrentCulture), boldAttributes);
            var otherPlainString =  new NSMutableAttributedString(" " + GroceryResources.OrderDeliveryInformationDelimeter + " ", otherTextPlainAttributes);
            var otheBoldString =  new NSMutableAttributedString(GroceryIOC.Resolve<ISlotController>().AmendModechangeBeforeDate().ToString("ddd d MMM",CultureInfo.CurrentCulture), otherTextBoldAttributes);

            attrString.Append (time);
            attrString.Append (otherPlainString);
            attrString.Append (otheBoldString);
            textLayer.AttributedString = attrString;
            // The text is drawn on the background image view's layer, beside the label rather than
            // inside it.
            backGroundImageView.Layer.AddSublayer(textLayer);
            // The deadline replaces the loading state. The error image was hidden at the start of
            // this method, so this also clears an earlier error.
            activityView.StopAnimating();
            activityView.Hidden = true;
        }

        public void UpdateAmendBarWithErrorState()
        {
            // This is the failure counterpart of the slot update: the spinner stops and the error
            // image appears in its place. Any deadline layer already shown is not removed.
            activityView.StopAnimating();
            activityView.Hidden = true;
            errorImageView.Hidden = false;
        }

        void AddAccessibilityIDs ()
        {
            // This runs from ViewDidLoad after both buttons exist, since it needs them.
            cancelButton.SetAccessibilityId("cancelAmend");
            saveButton.SetAccessibilityId("saveAmend");

        }

        /// <summary>
        /// Releases the designer outlets.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            // Each outlet is disposed and set to null, and the null checks make a second call
            // harmless.
            if (backGroundImageView != null) {
                backGroundImageView.Dispose ();
                backGroundImageView = null;
            }

            if (makingChangesLabel != null) {
                makingChangesLabel.Dispose();
                makingChangesLabel = null;
            }
        }
    }
}
