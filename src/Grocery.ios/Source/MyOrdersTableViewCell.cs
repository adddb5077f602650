/*
 * Fills a my-orders table row from either a pending or a previous order entity, and lets the user
 * amend or cancel pending ones. Create loads the cell from its nib. Initialise must then run to
 * store the delegate, build the two buttons and size the caption labels. UpdateCell fills the
 * labels for one row and stores that row's index path, which the button handlers later pass to the
 * delegate. Cancelling goes through a yes/no alert first, and the delivery text is shortened by
 * FormatDeliveryInformation and RemoveClickCollectFormatting before it is shown.
 */
using System;
using System.Drawing;

using MonoTouch.Foundation;
using MonoTouch.UIKit;

using CCube.Grocery;
using CCube.Grocery.Entity.Tactical;
using CCube.Grocery.Entity;
using Galtatia.iOS.UI;
using Grocery.Common;
using Grocery.Resources;
using System.Windows.Input;
using MonoTouch.CoreGraphics;

namespace Grocery.iOS
{
    public partial class MyOrdersTableViewCell : UITableViewCell
    {
        /// <summary>
        /// Loaded once for the class; Create instantiates every cell from it.
        /// </summary>
        public static readonly UINib Nib = UINib.FromName("MyOrdersTableViewCell", NSBundle.MainBundle);
        public static readonly NSString Key = new NSString("MyOrdersTableViewCell");
        /// <summary>
        /// Set by Initialise and called from the amend and cancel handlers; it stays null until
        /// Initialise runs.
        /// </summary>
        IMyOrdersCellDelegate myOrdersCellDelegate;
        /// <summary>
        /// Defaults to home delivery and is overwritten only when UpdateCell shows a pending order.
        /// </summary>
        CCube.Grocery.SlotType slotType = CCube.Grocery.SlotType.HomeDelivery;

        /// <summary>
        /// Row of the last UpdateCell call; the amend and cancel handlers hand it to the delegate
        /// so it knows which order was tapped.
        /// </summary>
        private NSIndexPath indexPath = null;

        UIButton amendOrderButton;        
        UIButton cancelOrderButton;
        /// <summary>
        /// Both buttons are 144 wide and 30 high at y 95, side by side: cancel spans x 10 to 154
        /// and amend spans x 166 to 310.
        /// </summary>
        readonly RectangleF AmendButtonRect = new RectangleF(166, 95, 144, 30);
        readonly RectangleF CancelButtonRect = new RectangleF(10, 95, 144, 30);
    

        /// <summary>
        /// Used when the nib creates the native cell; no setup happens here, so Initialise does it.
        /// </summary>
        public MyOrdersTableViewCell(IntPtr handle) : base (handle)
        {
       
        }

        /// <summary>
        /// Create this instance.
        /// </summary>
        public static  MyOrdersTableViewCell Create()
        {
            // Takes the first top-level object of the nib and casts it, so the nib's first object
            // must be this cell class.
            return (MyOrdersTableViewCell)Nib.Instantiate(null, null)[0];
        }

        /// <summary>
        /// Must run before UpdateCell, since UpdateCell and the button handlers use the buttons and
        /// delegate created here.
        /// </summary>
        public void Inititalise(IMyOrdersCellDelegate myOrdersCellDelegate)
        {
            this.myOrdersCellDelegate = myOrdersCellDelegate;

            // Each button is built at its rect's size, and its frame is set from the full rect
            // afterwards, which positions it.
            amendOrderButton = GaltatiaButtonExtensions.GaltatiaBlueButton(GroceryResources.Avocado_MyOrders_Amend_Button_Title, AmendButtonRect.Size);
            cancelOrderButton = GaltatiaButtonExtensions.GaltatiaGreyButton(GroceryResources.Avocado_MyOrders_Cancel_Button_Title, CancelButtonRect.Size);

            amendOrderButton.Frame= AmendButtonRect;
            cancelOrderButton.Frame =CancelButtonRect;

            this.ContentView.AddSubview(amendOrderButton);
            this.ContentView.AddSubview(cancelOrderButton);

            // Tapping cancel only opens the confirmation alert, while amend goes straight to the
            // delegate.
            this.cancelOrderButton.TouchUpInside += HandleCancelOrderPressed;
            this.amendOrderButton.TouchUpInside += HandleAmendOrderPressed;

            // Apply the background colour
            this.BackgroundColor = UIColor.Clear;
            
            // Apply the text colours
            this.deliveryInfo.TextColor = (Galtatia.iOS.UI.UIColorExtensions.GaltatiaTextBlue());
            
            // Replace static Labels with text
            this.orderDay.TextColor = UIColorExtensions.GaltatiaTitleTextColour();
            
            // Order Number
            this.orderNumberLabel.Text = GroceryResources.OrderNumberLabel;
            // Fits the caption to its text plus 5 points, then moves the number label to start at
            // the caption's new right edge while keeping its old right edge. For example, a
            // caption at x 10 with text 80 wide becomes 85 wide and ends at 95, so a number label
            // that ended at 300 then spans from x 95 with width 205.
            SizeF labelSize = new NSString(this.orderNumberLabel.Text).StringSize(this.orderNumberLabel.Font);
            orderNumberLabel.Frame = new RectangleF (this.orderNumberLabel.Frame.X, this.orderNumberLabel.Frame.Y, labelSize.Width+5, this.orderNumberLabel.Frame.Height);
            orderNumber.Frame = new RectangleF (this.orderNumberLabel.Frame.Right, this.orderNumber.Frame.Y, this.orderNumber.Frame.Right-this.orderNumberLabel.Frame.Right, this.orderNumber.Frame.Height);
            
            // Guide price
            this.guidePriceLabel.Text =GroceryResources.AVOCADO_ORDER_GUIDE_PRICE_LABEL;
            // Same fitting as for the order number, applied to the guide price caption and its
            // value.
            labelSize = new NSString(this.guidePriceLabel.Text).StringSize(this.guidePriceLabel.Font);
            guidePriceLabel.Frame = new RectangleF (this.guidePriceLabel.Frame.X, this.guidePriceLabel.Frame.Y, labelSize.Width+5, this.guidePriceLabel.Frame.Height);
            guidePrice.Frame = new RectangleF (this.guidePriceLabel.Frame.Right, this.guidePrice.Frame.Y, this.guidePrice.Frame.Right-this.guidePriceLabel.Frame.Right, this.guidePrice.Frame.Height);
        }


        /// <summary>
        /// Set the background image given to the cell
        /// </summary>
        public void SetBackgroundImageForSectionZeroTo(UIImage imageToSet)
        {
            // The two section variants differ only in the background image view's height: 131 here
            // and 97 for section one.
            this.cellBackgroundImageView.Frame = new RectangleF(0, 0, 320, 131);
            this.cellBackgroundImageView.Image = imageToSet;
        }

        /// <summary>
        /// Set the background image given to the cell
        /// </summary>
        public void SetBackgroundImageForSectionOneTo(UIImage imageToSet)
        {
            this.cellBackgroundImageView.Frame = new RectangleF(0, 0, 320, 97);
            this.cellBackgroundImageView.Image = imageToSet;
        }


        /// <summary>
        /// Only one of the two entities is read, chosen by isPendingOrder. Only the image is taken
        /// from orderStateImage, not the view itself.
        /// </summary>
        public void UpdateCell(PendingOrderEntity pendingOrder, PreviousOrderEntity previousOrder, bool isPendingOrder, UIImageView orderStateImage , NSIndexPath indexpath)
        {
            indexPath = indexpath;

            this.ordersStateImageView.Image = orderStateImage.Image;
            if (isPendingOrder == true)
            {
                this.orderStatus.Text = GroceryResources.PendingOrderLabel;
                // Amending is disabled while the grocery controller already reports amend mode.
                this.amendOrderButton.Enabled = !GroceryIOC.Resolve<IGroceryController>().IsInAmendOrderMode();
                
                // Set visible explicitly, since the previous-order branch hides both buttons on
                // the same cell.
                this.cancelOrderButton.Hidden = false;
                
                this.amendOrderButton.Hidden= false;
                cancelOrderButton.SetAccessibilityId("cancel_btn");
                amendOrderButton.SetAccessibilityId("amend_btn");
                
                this.slotType = pendingOrder.SlotType;
                if (this.slotType == SlotType.HomeDelivery)
                {
                    this.deliveryInfo.Text = GroceryResources.Avocado_Home_delivery;
                }
                else
                {
                    this.deliveryInfo.Text = GroceryResources.Avocado_Click_and_Collect;
                }
                this.guidePrice.Text= pendingOrder.GuidePrice;
                this.orderNumber.Text= pendingOrder.OrderReference;
                // Without both slot times, the address and date labels are not touched here and
                // keep any earlier text.
                if (pendingOrder.SlotDateTimeStart.HasValue && pendingOrder.SlotDateTimeEnd.HasValue)
                {
                    this.deliveryAddress.Text = FormatDeliveryInformation(pendingOrder.DeliveryInformation, pendingOrder.SlotDateTimeStart.Value, pendingOrder.SlotDateTimeEnd.Value);
                    this.orderDay.Text=Galtatia.Common.General.Formatter.FormatWeekDay(pendingOrder.SlotDateTimeStart.Value);
                    this.orderDate.Text=Galtatia.Common.General.Formatter.FormatDay(pendingOrder.SlotDateTimeStart.Value);
                    this.orderMonth.Text=Galtatia.Common.General.Formatter.FormatMonth(pendingOrder.SlotDateTimeStart.Value);
                }
            }
            else
            {
                this.orderStatus.Text = GroceryResources.PreviousOrderLabel;
                this.cancelOrderButton.Hidden = true;
                this.amendOrderButton.Hidden= true;
                // Only the exact string "False" means home delivery; any other value shows Click
                // and Collect.
                if (previousOrder.IsClickAndCollect.Equals("False"))
                {
                    this.deliveryInfo.Text = GroceryResources.Avocado_Home_delivery;
                }
                else
                {
                    this.deliveryInfo.Text = GroceryResources.Avocado_Click_and_Collect;
                }
                this.guidePrice.Text= previousOrder.GuidePrice;
                this.orderNumber.Text= previousOrder.OrderRefNumber;
                if (previousOrder.SlotDateTimeStart.HasValue && previousOrder.SlotDateTimeEnd.HasValue)
                {
                    this.deliveryAddress.Text=FormatDeliveryInformation(previousOrder.DeliveryLocationDateTimeDescription, previousOrder.SlotDateTimeStart.Value, previousOrder.SlotDateTimeEnd.Value);
                    this.orderDay.Text=Galtatia.Common.General.Formatter.FormatWeekDay(previousOrder.SlotDateTimeStart.Value);
                    this.orderDate.Text=Galtatia.Common.General.Formatter.FormatDay(previousOrder.SlotDateTimeStart.Value);
                    this.orderMonth.Text=Galtatia.Common.General.Formatter.FormatMonth(previousOrder.SlotDateTimeStart.Value);
                }
            }

        }

        /// <summary>
        /// Keeps the part of the text before the resource delimiter, or before the first space if
        /// that delimiter is absent. It then trims that part, appends the slot times as HH:mm and
        /// strips click-and-collect prefixes. For example, "Leeds Road" without the delimiter is
        /// cut at index 5, giving "Leeds, 14:00 - 15:00". Null or empty input returns an empty
        /// string with no times.
        /// </summary>
        private string FormatDeliveryInformation(string deliveryInformation, DateTime startDateTime, DateTime endDateTime)
        {
            string formattedDeliveryInformation = string.Empty;

            if (!string.IsNullOrEmpty(deliveryInformation))
            {
                int strIndex = deliveryInformation.IndexOf(GroceryResources.OrderDeliveryInformationDelimeter, StringComparison.InvariantCulture);

                if (strIndex == -1)
                {            
                    strIndex = deliveryInformation.IndexOf(' '); 
                }

                // With neither the delimiter nor a space present, the whole text is kept.
                if (strIndex != -1)
                {
                    formattedDeliveryInformation = deliveryInformation.Substring(0, strIndex);
                }
                else
                {
                    formattedDeliveryInformation = deliveryInformation;
                }

                formattedDeliveryInformation = formattedDeliveryInformation.Trim();

                formattedDeliveryInformation = string.Format("{0}, {1} - {2}", formattedDeliveryInformation, startDateTime.ToString("HH:mm"), endDateTime.ToString("HH:mm"));

                // REMOVE C&C INFORMATION.
                formattedDeliveryInformation = this.RemoveClickCollectFormatting(formattedDeliveryInformation);
            }

            return formattedDeliveryInformation;
        }

        /// <summary>
        /// Removes the four prefixes wherever they occur and then trims, so "C&amp;C - Store, 09:00
        /// - 10:00" becomes "Store, 09:00 - 10:00". Null or empty input is returned as it is.
        /// </summary>
        private string RemoveClickCollectFormatting(string stringToFormat)
        {
            if (!string.IsNullOrEmpty(stringToFormat))
            {
                stringToFormat = stringToFormat.Replace("Collect -", string.Empty);
                stringToFormat = stringToFormat.Replace("Collect-", string.Empty);
                stringToFormat = stringToFormat.Replace("C&C -", string.Empty);
                stringToFormat = stringToFormat.Replace("C&C-", string.Empty);
                stringToFormat = stringToFormat.Trim();
            }

            return stringToFormat;
        }

        void HandleAmendOrderPressed (object sender, EventArgs e)
        {
            this.myOrdersCellDelegate.AmendOrder(indexPath);

        }

        void HandleCancelOrderPressed (object sender, EventArgs e)
        {
            // NO is the alert's cancel button at index 0, and YES is the other button at index 1.
            UIAlertView cancelOrderConfirmation = new UIAlertView(string.Empty, GroceryResources.AVOCADO__CANCEL_ORDER, null, GroceryResources.NO, GroceryResources.YES);
            cancelOrderConfirmation.Clicked += CancelConfirmation;
            cancelOrderConfirmation.Show();
        }

        void CancelConfirmation (object sender, UIButtonEventArgs e)
        {
            // Only the YES button, at index 1, asks the delegate to cancel the row's order; NO
            // just closes the alert.
            if (e.ButtonIndex == 1)
            {
              this.myOrdersCellDelegate.CancelOrder(indexPath);

            }
        }
    }

}
