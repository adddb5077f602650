/*
 * Builds and lays out the basket review screen: a basket summary panel at the top, an optional
 * delivery saver panel under it, a scrolling table of basket items, and a chosen-slot panel above
 * a bottom banner with a continue button. Its overrides are hooks. The set-up and create methods
 * build the panels, and the basket callbacks reload the table, toggle the continue button and
 * refresh the summary. The table's frame is worked out from the heights and edges of the panels
 * around it, so those panels must exist before ViewDidLoad, ResetTableFrame or ShowSlotDetails
 * read them. Slot booking leaves through HandleSlotButtonPressed and returns through the
 * IBookingSlotContinueDelegate methods, which pop back to this controller and redraw the slot
 * panel.
 */
using System;
using System.Drawing;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using CCube.Grocery.Entity.Tactical;
using Grocery.Common;
using Galtatia.iOS.UI;
using CCube.Core.ActionVOs;
using System.Linq;
using
 Grocery.Resources;
using MonoTouch.CoreText;
using MonoTouch.CoreGraphics;
using MonoTouch.CoreAnimation;
using TinyIoC;

namespace Grocery.iOS
{
    /// <summary>
    /// Implements IBookingSlotContinueDelegate so the slot-booking flow started from
    /// HandleSlotButtonPressed, which passes this controller along, can hand control back here.
    /// </summary>
    public class JustCheckingViewController : JustCheckingBaseViewController, IBookingSlotContinueDelegate
    {
        private BasketSummaryView basketSummaryView;
        private UIImageView deliverySaverView;
        private ChosenSlotSummaryView chosenSlotSummaryView;
        private BottomBannerView bottomBannerView;

        /// <summary>
        /// Set to true only after a basket items response with an OK status in
        /// HandleBasketItemsUpdated; nothing in this class sets it back to false.
        /// </summary>
        private bool basketItemsProductsDownloaded = false;

        /// <summary>
        /// Records whether the slot panel is lifted into view, so ShowSlotDetails shifts the panel
        /// and resizes the table only when the state really changes; without it, two show calls
        /// would lift the panel twice.
        /// </summary>
        private bool showingSlot = false;

        private bool ignoreNext = false;

        public JustCheckingViewController () : base ()
        {

        }

        /// <summary>
        /// Sizes the items table to fill the gap between the top panels and the slot and banner
        /// panels. The summary, slot and banner views must already be set, and so must the delivery
        /// saver view when a delivery saver section exists, because their frames are read here
        /// without null checks.
        /// </summary>
        public override void ViewDidLoad ()
        {			
            base.ViewDidLoad ();

            float y = 0;
            float height = 0;
                
            //if we have a delivery saver it will have been created before us so include its height as well
            if (checkoutController.HasDeliverySaverSection())
            {
                y = basketSummaryView.Frame.Height + deliverySaverView.Frame.Height;
                // A fixed 44 is removed along with every panel height. For example, a 568 view
                // with a 60 summary, 84 saver, 70 slot and 50 banner gives 568 - 44 - 60 - 84 - 70
                // - 50 = 260, with the table top at 60 + 84 = 144.
                height = View.Frame.Height - 44 - basketSummaryView.Frame.Height -
                         deliverySaverView.Frame.Height - chosenSlotSummaryView.Frame.Height - bottomBannerView.Frame.Height;
            }
            else
            {
                y = basketSummaryView.Frame.Height;
                height = View.Frame.Height - 44 - basketSummaryView.Frame.Height - 
                    chosenSlotSummaryView.Frame.Height - bottomBannerView.Frame.Height;
            }

            // Take iOS7 statusBar into account
            if (GaltatiaAppDelegate.Instance ().IOSVersion >= 7.0f) 
            {
                // On iOS 7 and later a further 20 comes off, so the example height becomes 240.
                height -= 20;
            }

            // The table starts half a point above the panel edge, at 143.5 in the example, and has
            // a fixed width of 320.
            justCheckingTableView.Frame = new RectangleF (0, y - 0.5f, 320, height);
            justCheckingTableView.SectionHeaderHeight = 33;
            justCheckingTableView.SeparatorColor = UIColor.Clear;
            justCheckingTableView.Source = new JustCheckingTableViewSource(this);
            // The identifier string registered here must match the one used when cells are
            // dequeued, or JustCheckingTableCell will not be reused.
            justCheckingTableView.RegisterClassForCellReuse(typeof(JustCheckingTableCell), new NSString("JustCheckingTableCell"));
            justCheckingTableView.BackgroundColor = UIColor.Clear;

            View.AddSubview(justCheckingTableView);

            scrollHelper = new AutoHideScrollHelper(justCheckingTableView, basketSummaryView);
        }

        public override bool ShouldAllowLHNDrag()
        {
            return false;
        }

        public override void ViewWillAppear (bool animated)
        {
            base.ViewWillAppear (animated);

            // isJustChecking is true only while this screen is appearing or shown;
            // ViewWillDisappear clears it.
            this.isJustChecking = true;
        
            if (bottomBannerView != null)
            {
                // Re-pins the banner to the bottom edge each time the screen appears, so its top
                // is the view height minus its own height: 568 - 50 = 518.
                bottomBannerView.Frame = new RectangleF (0, View.Frame.Height - bottomBannerView.Frame.Height, 
                                                 bottomBannerView.Frame.Width, bottomBannerView.Frame.Height);
            }
        }

        public override void ViewWillDisappear (bool animated)
        {
            base.ViewWillDisappear (animated);

            this.isJustChecking = false;
        }
        #region IBookingSlotContinueDelegate implementation

        /// <summary>
        /// Called when a slot has been booked. It marks the check as updated, pops the stack back
        /// to this controller and redraws the slot panel from the slot controller's current choice.
        /// </summary>
        public void SlotBookedContinue ()
        {
            this.isJustCheckingUpdated = true;

            AppDelegate.Instance ().PopToViewControllerInNavgiationController(this.NavigationController, this);

            //Back from Booking new slot
            this.chosenSlotSummaryView.UpdateSlotDetails (this.slotController.ChosenSlotDetails ());
        }

        /// <summary>
        /// The abort path pops back and redraws the slot panel in the same way, but it leaves
        /// isJustCheckingUpdated at false, the value HandleSlotButtonPressed set.
        /// </summary>
        public void SlotBookingAborted()
        {
            AppDelegate.Instance ().PopToViewControllerInNavgiationController(this.NavigationController, this);
            this.chosenSlotSummaryView.UpdateSlotDetails (this.slotController.ChosenSlotDetails ());
        }
        #endregion

        /// <summary>
        /// Clears isJustCheckingUpdated before leaving, so only a completed booking through
        /// SlotBookedContinue sets it true again. Starts the booking with this controller, then
        /// pushes whichever delivery screen ShowChooseDelivery picks.
        /// </summary>
        public override void HandleSlotButtonPressed (object sender, EventArgs e)
        {
            this.isJustCheckingUpdated = false;
            AppDelegate.Instance().StartBookingSlot(this);
            this.ShowChooseDelivery();
        }

        public override void HandleBasketItemUpdatedError (ActionResponse response)
        {
            base.HandleBasketItemUpdatedError (response);
            this.HandleSummaryError ();
        }

        public override void HandleBasketItemUpdatingWithIndex (int index)
        {
            // Disables the continue button while an item is updating. HandleBasketItemUpdated and
            // HandleBasketItemsUpdated are the calls that enable it again.
            bottomBannerView.EnableButton (false);
            justCheckingTableView.ReloadData ();
        }

        public override void HandleBasketItemUpdated (string productId)
        {
            bottomBannerView.EnableButton (true);

            // The summary's updating check runs both when an item update starts and when it ends,
            // so the summary is re-checked at each end of the update.
            if (basketSummaryView != null)
            {
                basketSummaryView.CheckUpdating();
            }
        }

        public override void HandleBasketItemUpdating (string productId)
        {
            if (basketSummaryView != null)
            {
                basketSummaryView.CheckUpdating ();
            }
        }

        /// <summary>
        /// Overlays an updating panel centred in the table area. The area is worked out as in
        /// ViewDidLoad but without the 44 and iOS 7 deductions, so it is taller than the table
        /// itself: 568 - 60 - 84 - 70 - 50 = 304 in the earlier example.
        /// </summary>
        public override void AddInlineMessage ()
        {
            float y = 0;
            float height = 0;
            
            //if we have a delivery saver it will have been created before us so include its height as well
            if (checkoutController.HasDeliverySaverSection ())
            {
                y = basketSummaryView.Frame.Height + deliverySaverView.Frame.Height;
                height = View.Frame.Height - basketSummaryView.Frame.Height -
                    deliverySaverView.Frame.Height - chosenSlotSummaryView.Frame.Height - bottomBannerView.Frame.Height;
            }
            else
            {
                y = basketSummaryView.Frame.Height;
                height = View.Frame.Height - basketSummaryView.Frame.Height - 
                    chosenSlotSummaryView.Frame.Height - bottomBannerView.Frame.Height;
            }

            RectangleF frame = new RectangleF (0, y - 0.5f, 320, height);

            //Remove the current inline message background image if it exists as we are going to recreate it in case of button botton pressed get updated.
            if (inLineMessageBGView != null)
            {
                // Any earlier panel is removed first, so repeated calls leave one message on
                // screen, not a stack of them.
                inLineMessageBGView.RemoveFromSuperview ();
                inLineMessageBGView = null;
            }
           
            inLineMessageBGView = new UIImageView (UIImage.FromBundle ("Images/BookASlot/updating_panel.png").CreateResizableImage (new UIEdgeInsets (10, 10, 10, 10)));
            // The panel is 270 by 120 and centred vertically: with y 143.5 and height 304, its top
            // is 143.5 + (304 - 120) / 2 = 235.5. If the area is shorter than 120, the offset is
            // negative and the panel rises above the area's top.
            inLineMessageBGView.Frame = new RectangleF (25, frame.Y + (frame.Height - 120)/2, 270, 120);
            inLineMessageBGView.Opaque = false;
            
            //Create title label and add to ContainerView
            UILabel titleLabel = new UILabel ();
            titleLabel.BackgroundColor = UIColor.Clear;
            titleLabel.Frame = new RectangleF (30, 25, 210, 20);
            titleLabel.TextAlignment = UITextAlignment.Center;
            titleLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
            titleLabel.Text = GroceryResources.JustCheckin_Inline_Title;
            titleLabel.Font = UIFontExtensions.HelveticaNeueMediumFont (20f);;
            inLineMessageBGView.AddSubview (titleLabel);
            
            //Create message label and add to ContainerView
            UILabel msgLbl = new UILabel ();
            msgLbl.Lines = 2;
            msgLbl.BackgroundColor = UIColor.Clear;
            msgLbl.Frame = new RectangleF (30, 45, 210, 50);
            msgLbl.TextAlignment = UITextAlignment.Center;
            msgLbl.TextColor = UIColorExtensions.GaltatiaTimeGrey();
            msgLbl.Text = GroceryResources.JustCheckin_Inline_Message;
            msgLbl.Font = UIFontExtensions.HelveticaNeueRegularFont (18f);
            inLineMessageBGView.AddSubview (msgLbl);
            
            // Added last, so it is drawn above the table and the other panels.
            View.AddSubview (inLineMessageBGView);
        }

        /// <summary>
        /// Does nothing when no message exists. Nulling the field keeps AddInlineMessage from
        /// trying to remove a view that is already gone.
        /// </summary>
        public override void RemoveInlineMessage ()
        {
            if (inLineMessageBGView != null)
            {
                inLineMessageBGView.RemoveFromSuperview ();
                inLineMessageBGView = null;
            }
        }

        /// <summary>
        /// On an OK status it reloads the table, updates the missed-promotion items and refreshes
        /// the summary with the basket, total points and multibuy savings, each read from the
        /// basket controller resolved through IoC. Any other status shows an OK alert in the
        /// change-basket context. In both cases the summary's updating state is checked afterwards.
        /// </summary>
        public override void HandleBasketUpdated(ActionResponse response)
        {
            if(response.ResponseVO.StatusCode == (int)ResponseVOStatus.RESPONSE_OK)
            {
                //Get Basket Summary
                var basket = GroceryIOC.Resolve<IBasketController> ().Basket ();

                this.justCheckingTableView.ReloadData ();

                this.UpdatePromotionMissedItems ();

                this.basketSummaryView.UpdateSummaryDetails (basket,
                                                             GroceryIOC.Resolve<IBasketController> ().TotalClubcardPoints(),
                                                             GroceryIOC.Resolve<IBasketController> ().MultiBuySavings());
            }
            else
            {
                AppDelegate.Instance ().ShowOkAlert(response, ApiErrorContext.ChangeBasket, ApplicationContext.JustChecking, null);
            }

            if (basketSummaryView != null)
            {
                basketSummaryView.CheckUpdating();
            }
        }

        public override void HandleBasketUpdating ()
        {
            if (basketSummaryView != null)
            {
                basketSummaryView.CheckUpdating();
            }
        }

        /// <summary>
        /// Finishes a full item load. It hides progress and enables the continue button, then
        /// records success or puts the summary into its error state, and reloads the table in both
        /// cases.
        /// </summary>
        public override void HandleBasketItemsUpdated (ActionResponse response)
        {
            this.ShowProgress(false, false);

            this.bottomBannerView.EnableButton (true);

            if (response.ResponseVO.StatusCode == (int)ResponseVOStatus.RESPONSE_OK)
            {
                this.basketItemsProductsDownloaded = true;
            }
            else
            {
                this.HandleSummaryError ();
            }

            if (justCheckingTableView != null)
            {
                justCheckingTableView.ReloadData ();
            }
        }
        #region delivery saver

        /// <summary>
        /// Builds the delivery saver panel once; later calls do nothing while it exists, and
        /// RemoveDeliverySaverView nulls it so that it can be built again. The panel sits directly
        /// under the summary panel and is 84 tall, so the summary view must already exist.
        /// </summary>
        public override void SetUpDeliverySaverView()
        {
            if (this.deliverySaverView == null)
            {
                //position the view
                deliverySaverView = new UIImageView();             
                deliverySaverView.BackgroundColor = UIColorExtensions.CreateColor(224, 240, 255);
                deliverySaverView.Frame = new RectangleF(0, basketSummaryView.Frame.Y + basketSummaryView.Frame.Height, 320, 84);
                UIImage panelImage = UIImage.FromBundle("Images/PLP/delivery_saver_panel.png").CreateResizableImage(new UIEdgeInsets(3, 3, 3, 3));
                deliverySaverView.Image = panelImage;
                // UIImageView ignores touches by default, so without this line the tap recognizer
                // added below would never fire.
                deliverySaverView.UserInteractionEnabled = true;
                deliverySaverView.SetAccessibilityId("delivery_saver_txt");

                //add text
                string deliverySaverBoldText = GroceryResources.AVOCADO_JUST_LET_YOU_KNOW + " ";
                string deliverySaverSubText = checkoutController.DeliverySaverMessage() + " ";
                string deliverySaverReadMore = "Read more...";

                // A CATextLayer draws three runs with their own fonts and colours as one wrapped
                // block: a bold heading, the checkout controller's message and a blue read-more
                // tail. The trailing spaces on the first two parts keep the runs from running
                // together.
                CATextLayer label = new CATextLayer();
                label.Frame = new RectangleF(7, 4, 201, 80);
                label.ZPosition = 0;
                // Matching the layer's scale to the screen's keeps the text sharp on Retina
                // displays; at the default scale of 1 it would be drawn blurred.
                label.ContentsScale = UIScreen.MainScreen.Scale;

                CTStringAttributes attBoldString = new CTStringAttributes ();
                attBoldString.Font = new CTFont ("GaltatiaBold", 14f);
                attBoldString.ForegroundColor = UIColorExtensions.GaltatiaTextBlue().CGColor;

                CTStringAttributes attString = new CTStringAttributes ();
                attString.Font = new CTFont ("HelveticaNeue", 12f);
                attString.ForegroundColor = UIColorExtensions.GaltatiaDarkGrey().CGColor;

                CTStringAttributes attReadString = new CTStringAttributes ();
                attReadString.Font = new CTFont ("HelveticaNeue", 12f);
                attReadString.ForegroundColor = UIColorExtensions.GaltatiaTextBlue().CGColor;

                var attrBoldStr = new NSMutableAttributedString(deliverySaverBoldText, attBoldString);
                var attrString = new NSMutableAttributedString(deliverySaverSubText, attString);
                var attrReadStr = new NSMutableAttributedString(deliverySaverReadMore, attReadString);

                attrBoldStr.Append (attrString);
                attrBoldStr.Append(attrReadStr);

                label.AttributedString = attrBoldStr;
                label.Wrapped = true;

                deliverySaverView.Layer.AddSublayer(label);

                UITapGestureRecognizer tap = new UITapGestureRecognizer();
                tap.NumberOfTapsRequired = 1;
                // This selector string must match the Export name on OnTap exactly. If either one
                // is renamed without the other, taps on the panel go unhandled.
                tap.AddTarget(this, new MonoTouch.ObjCRuntime.Selector("TapSelector:"));
                deliverySaverView.AddGestureRecognizer(tap);

                this.View.AddSubview(deliverySaverView);

                // Shrinks the table right away to make room for the new panel.
                this.ResetTableFrame();

                // Logs the surcharge analytics event once each time the panel is built.
                GroceryIOC.Resolve<IAnalyticsController> ().TrackSurchargeMessage ();
            }
        }

        /// <summary>
        /// Reached through the Objective-C selector registered on the delivery saver panel. It
        /// opens the surcharge information screen and passes along the checkout controller's
        /// delivery saver detail.
        /// </summary>
        [Export ("TapSelector:")]
        public void OnTap (UIGestureRecognizer sender)
        {
            this.ShowSurchargeInfo (checkoutController.DeliverySaverDetail ());
        }
            
        /// <summary>
        /// Stretches the table between the bottom of the top panels and the top of the slot panel,
        /// keeping its x and width. It does nothing until the table, summary and slot views all
        /// exist. Example: summary bottom 60 and saver 84 give y 144, and a slot top of 448 gives
        /// height 304; with no saver panel, y is 60 and the height is 388. Unlike ViewDidLoad, it
        /// applies no half-point offset.
        /// </summary>
        public void ResetTableFrame()
        {
            if (justCheckingTableView != null && basketSummaryView != null && chosenSlotSummaryView != null)
            {
                float y = 0;
                float height = 0;
                
                //if we have a delivery saver it will have been created before us so include its height as well
                if (checkoutController.HasDeliverySaverSection () && deliverySaverView != null)
                {
                    y = basketSummaryView.Frame.Bottom + deliverySaverView.Frame.Height;
                    height = chosenSlotSummaryView.Frame.Top - (basketSummaryView.Frame.Bottom + deliverySaverView.Frame.Height);
                }
                else
                {
                    y = basketSummaryView.Frame.Bottom;
                    height = chosenSlotSummaryView.Frame.Top - basketSummaryView.Frame.Bottom;
                }

                justCheckingTableView.Frame = new RectangleF(justCheckingTableView.Frame.X, y, justCheckingTableView.Frame.Width, height);
            }
        }
        #endregion delivery saver

		#region basket summary
        public override void SetUpBasketSummaryView()
        {
            // Each call loads and adds a new summary view from the nib; an earlier one is not
            // removed first.
            basketSummaryView = UIViewExtensions.LoadViewFromNib("BasketSummaryView", this.View) as BasketSummaryView;
            basketSummaryView.Initialise(GroceryIOC.Resolve<IBasketController> ().Basket(), GroceryIOC.Resolve<IBasketController> ().TotalClubcardPoints(), GroceryIOC.Resolve<IBasketController> ().MultiBuySavings(), null);
           
            this.View.AddSubview(basketSummaryView);
        }
		#endregion

		#region bottom bar
        public override void CreateBottomBannerView()
        {
            if (bottomBannerView == null)
            {
                // Built only when none exists. DestroyBottomBannerView nulls the field so that the
                // next call builds a fresh banner.
                bottomBannerView = UIViewExtensions.LoadViewFromNib("BottomBannerView", this.View) as BottomBannerView;
                // The continue button is wired to HandleContinuePressed, and the banner is told
                // whether the grocery controller is in amend order mode.
                bottomBannerView.Initialise(GroceryResources.Continue_Button_Title, new EventHandler(HandleContinuePressed), groceryController.IsInAmendOrderMode());

                bottomBannerView.SetBannerButtonAccessibilityID("continue_btn");
                
                bottomBannerView.Frame = new RectangleF (0, View.Frame.Height - bottomBannerView.Frame.Height, 
                                                         bottomBannerView.Frame.Width, bottomBannerView.Frame.Height);
                
                View.AddSubview (bottomBannerView);
            }
        }

        public override void DestroyBottomBannerView()
        {
            if (bottomBannerView != null)
            {
                bottomBannerView.RemoveFromSuperview();
                // Disposing and nulling the banner means a later CreateBottomBannerView builds a
                // new one and never reuses the released view.
                bottomBannerView.Dispose();
                bottomBannerView = null;
            }
        }
        #endregion

        #region chosen slot summary
        public override void SetUpChosenSlotSummaryView()
        {
            // Reads bottomBannerView's frame, so the banner must be created before this runs.
            chosenSlotSummaryView = UIViewExtensions.LoadViewFromNib("ChosenSlotSummaryView", this.View) as ChosenSlotSummaryView;
            chosenSlotSummaryView.Initialise(this.slotController.ChosenSlotDetails(), new EventHandler(HandleSlotButtonPressed));
            chosenSlotSummaryView.SetAccessibilityIDs("slot_info_layout");
            // The panel starts one point above the banner's top, overlapping the banner, and
            // ShowSlotDetails then lifts it by its own height. Example: a banner top of 518 and a
            // slot height of 70 give 517, then 447.
            chosenSlotSummaryView.Frame = new RectangleF (0, 
                                                          bottomBannerView.Frame.Y - 1, chosenSlotSummaryView.Frame.Width, chosenSlotSummaryView.Frame.Height);
            chosenSlotSummaryView.UpdateSlotDetails(this.slotController.ChosenSlotDetails());
            this.View.AddSubview(chosenSlotSummaryView);

            if (slotController.ChosenSlotDetails ().IsDeliverySlotAvailable) 
            {
                this.ShowSlotDetails (true);
            } 
            else 
            {
                this.ShowSlotDetails (true);
            }
        }

        /// <summary>
        /// Showing lifts the slot panel by its own height, makes it opaque and shortens the table
        /// by the same amount; hiding reverses all three steps. Thanks to showingSlot, a repeated
        /// call with the same argument does nothing. The banner is re-pinned to the bottom after
        /// either change. The table and slot frames are read without null checks, so both views
        /// must exist.
        /// </summary>
        public override void ShowSlotDetails(bool show)
        {
            RectangleF tableFrame = this.justCheckingTableView.Frame;
            RectangleF slotFrame = this.chosenSlotSummaryView.Frame;
            
            if (show)
            {
                if (!showingSlot)
                {
                    showingSlot = true;

                    chosenSlotSummaryView.Frame = new RectangleF(slotFrame.X, slotFrame.Y - chosenSlotSummaryView.Frame.Height, slotFrame.Width, slotFrame.Height);
                    this.chosenSlotSummaryView.Alpha = 1;

                    this.justCheckingTableView.Frame = new RectangleF(tableFrame.X, tableFrame.Y, tableFrame.Width, tableFrame.Height - chosenSlotSummaryView.Frame.Height);

                    if (this.bottomBannerView != null)
                    {
                        bottomBannerView.Frame = new RectangleF (0, this.View.Frame.Height - this.bottomBannerView.Frame.Height, 
                                                                 this.bottomBannerView.Frame.Width, this.bottomBannerView.Frame.Height);
                    }
                }
            }
            else
            {
                if (showingSlot)
                {
                    showingSlot = false;
                    
                    // Setting alpha to 0 hides the panel but keeps it in the view hierarchy, so
                    // showing it again only restores its alpha and position.
                    this.chosenSlotSummaryView.Alpha = 0;

                    chosenSlotSummaryView.Frame = new RectangleF(slotFrame.X, slotFrame.Y + chosenSlotSummaryView.Frame.Height, slotFrame.Width, slotFrame.Height);

                    this.justCheckingTableView.Frame = new RectangleF(tableFrame.X, tableFrame.Y, tableFrame.Width, tableFrame.Height + chosenSlotSummaryView.Frame.Height);

                    if (this.bottomBannerView != null)
                    {
                        bottomBannerView.Frame = new RectangleF (0, this.View.Frame.Height - this.bottomBannerView.Frame.Height, 
                                                                 this.bottomBannerView.Frame.Width, this.bottomBannerView.Frame.Height);
                    }
                }
            }
        }
        #endregion chosen slot summary

        public override void UpdateNavigationBar()
        {
            this.Title = GroceryResources.Avocado_Basket_Title;

            //Create a dictionary of attributes to be applied to the UINavigationBar
            UITextAttributes uiAttributes = new UITextAttributes() ;
            uiAttributes.TextColor = UIColorExtensions.GaltatiaTitleTextColour();
            uiAttributes.TextShadowOffset = new UIOffset(0, 0);
            uiAttributes.TextShadowColor = UIColor.White;
            uiAttributes.Font = UIFontExtensions.GaltatiaBoldFont(23);
            // The title attributes are set on the navigation controller's bar, which is shared by
            // every controller in that stack, not only by this screen.
            this.NavigationController.NavigationBar.SetTitleTextAttributes(uiAttributes);
        }
        
        public override void ShowCheckout(bool showAmendCheckout = false)
        {
            // Logs the analytics event only when a surcharge is applied, then hands off to the
            // checkout controller resolved through IoC, passing the amend flag through.
            if (surchargeController.IsSurchargeApplied())
            {
                GroceryIOC.Resolve<IAnalyticsController> ().CheckoutWithTotalBasketValueLessThanTwentyFive ();
            }

            ICheckoutViewController viewController = GroceryIOC.Resolve<ICheckoutViewController> ();
            viewController.ShowCheckoutInNavigationController(this.NavigationController, showAmendCheckout);
        }
        
        public override void ShowChooseDelivery()
        {
            // Amend order mode goes straight to the slot chooser with AmendOrderContext.None;
            // otherwise the delivery type picker is shown first.
            if (this.groceryController.IsInAmendOrderMode())
            {
                ChooseDeliverySlotViewController viewController = new ChooseDeliverySlotViewController ((int)AmendOrderContext.None);
                NavigationController.PushViewController (viewController, true);
            }
            else
            {
                ChoseDeliveryTypeViewController viewController = new ChoseDeliveryTypeViewController ();
                NavigationController.PushViewController (viewController, true);
            }
        }

        #region RestOfShelf
        public override void ShowRestOfShelfForItem(string productID, string shelfID, string productTitle, NSIndexPath indexPath)
        {
            // The provider is built from the shelf id, and the rest-of-shelf screen is opened with
            // the product id.
            RestOfShelfProvider provider = new RestOfShelfProvider(shelfID);
            RestOfShelfViewController viewController = new RestOfShelfViewController (provider, productID);
            
            this.NavigationController.PushViewController(viewController, true);
        }
        #endregion RestOfShelf
        
        #region AmentOrder
        
        public override bool ShouldShowAmendBar()
        {
            return false;
        }
        #endregion

        #region DeliverSaver

        /// <summary>
        /// Hides, removes, disposes and nulls the panel. ResetTableFrame runs in every case, and
        /// once the panel is null the table's top moves up to the summary's bottom.
        /// </summary>
        protected override void RemoveDeliverySaverView()
        {
            if (deliverySaverView != null)
            {
                deliverySaverView.Hidden = true;
                
                deliverySaverView.RemoveFromSuperview();
                deliverySaverView.Dispose();
                deliverySaverView = null;
            }

            ResetTableFrame();
        }
        #endregion

        protected override void ShowSurchageMessageView()
        {
            // The surcharge header is flagged only when no delivery saver section exists;
            // otherwise the flags are left unchanged, and the message is shown by the delivery
            // saver panel.
            if (!checkoutController.HasDeliverySaverSection())
            {
                shouldShowSurchargeHeader = true;
                surchargeHeaderText = this.surchargeController.SurchargeMessage ();
			}
        }

        protected override void HideSurchageMessageView()
        {
            shouldShowSurchargeHeader = false;
        }
        private void ShowSurchargeInfo (string surchargeDetail)
        {
            SurchargeInformationViewController viewController = new SurchargeInformationViewController();
            this.NavigationController.PushViewController (viewController, true);
        }

        private void EmptyButtonClicked (object sender, UIButtonEventArgs e)
        {
            // Pops this screen only when the first button, index 0, was tapped; any other button
            // leaves the stack as it is.
            if (e.ButtonIndex == 0)
            {
                this.NavigationController.PopViewControllerAnimated (true);
            }
        }

        private void HandleSummaryError ()
        {
            // Puts the summary panel into its error state when it exists, and does nothing
            // otherwise.
            if (basketSummaryView != null)
            {
                basketSummaryView.HandleErrorState ();
            }
        }
    }
}
