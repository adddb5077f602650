/*
 * Shows the customer's chosen delivery or collection slot in one of three states: full slot
 * details, a loading spinner, or an error icon. Initialise wires the drop-down handler and runs
 * SetUpSlotView, which styles the labels and creates the spinner and the error image. It then
 * fills the details and applies the stretchable background. UpdateSlotDetails, ShowLoading and
 * ShowError all depend on those two created views and switch between the states through
 * ShowActiveState. ShowActiveState recolours the labels, and in the active state it can lock the
 * slot button in amend mode. Dispose removes and releases only the two views created in code.
 */
using System;
using CCube.Grocery.Entity.Tactical;
using Galtatia.Common.General;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using Galtatia.iOS.UI;
using CCube.Grocery;
using Grocery.Common;
using Grocery.Resources;
using System.Drawing;

namespace Grocery.iOS
{
	[Register("ChosenSlotSummaryView")]
	public class ChosenSlotSummaryView : UIView
	{
        private GaltatiaActivityView groceryActivityView;
        private UIImageView errorImageView;

        private const string TruckIconPath = "Images/Basket/truck_icon.png";
        private const string BookingPanelBackgroundImagePath = "Images/Basket/booking_panel.png";
        private const string ClickAndCollectIconPath = "Images/Basket/booking_panel.png";
        /// <summary>
        /// Icon shown by ShowError, at the same point as the spinner.
        /// </summary>
        private const string GenericErrorIconPath = "Images/LoaderError/general_error_small.png";

		public ChosenSlotSummaryView(IntPtr ptr) : base(ptr)
		{
		}

		/// <summary>
		/// SetUpSlotView must run before UpdateSlotDetails, because it creates the spinner and
		/// error view that UpdateSlotDetails dereferences. A null handler simply leaves the slot
		/// button without a tap subscription.
		/// </summary>
		public void Initialise(ChosenSlotEntity chosenSlot, EventHandler dropDownButtonPressedHandler)
		{
            if (dropDownButtonPressedHandler != null)
            {
                this.slotButton.TouchUpInside += dropDownButtonPressedHandler;
            }

            SetUpSlotView();
            UpdateSlotDetails(chosenSlot);

            // The 2-point insets keep the panel image's edges fixed while its middle stretches to
            // fit the view.
            this.bgImageView.Image = UIImage.FromBundle(BookingPanelBackgroundImagePath).CreateResizableImage(backImageEdgeInsets);

		}

        private readonly UIEdgeInsets backImageEdgeInsets = new UIEdgeInsets(2, 2, 2, 2);

        /// <summary>
        /// The slot button's identifier comes only from this call, so callers decide it.
        /// AddAccessibilityIDs does not set it.
        /// </summary>
        public void SetAccessibilityIDs(string accessibilityID)
        {
            this.slotButton.SetAccessibilityId(accessibilityID);    
        }

        private void AddAccessibilityIDs()
        {
            this.arrowImageView.SetAccessibilityId("arrow_ImageView");
            this.dayOfweek.SetAccessibilityId("slot_reserved_day");
            this.dayLabel.SetAccessibilityId("slot_reserved_date");
            this.monthLabel.SetAccessibilityId("slot_reserved_month");
            this.chosenSlotTypeLabel.SetAccessibilityId("chosen_SlotType");
            this.timeLabel.SetAccessibilityId("slot_reserved_time");
            this.deliveryDetails.SetAccessibilityId("slot_delivaryAddress");

        }

        /// <summary>
        /// If the entity is null or has no available delivery slot, nothing changes, and the view
        /// keeps whatever loading or error state it already shows. An available slot must carry
        /// both a start and an end time, because reading .Value on an empty nullable throws.
        /// </summary>
        public void UpdateSlotDetails(ChosenSlotEntity chosenSlotDetails)
        {
            if(chosenSlotDetails != null)
            {
                if (chosenSlotDetails.IsDeliverySlotAvailable)
                {
                    ShowActiveState(true);
                    this.groceryActivityView.StopAnimating();
                    this.groceryActivityView.Hidden = true;
                    this.errorImageView.Hidden = true;

                    this.dayOfweek.Text = Formatter.FormatWeekDay(chosenSlotDetails.SlotStartTime.Value);
                    this.dayLabel.Text = Formatter.FormatDay(chosenSlotDetails.SlotStartTime.Value);
                    this.monthLabel.Text = Formatter.FormatMonth(chosenSlotDetails.SlotStartTime.Value);
                    // Produces a range in the form "start - end" from the two formatted times.
                    this.timeLabel.Text = Formatter.FormatTime(chosenSlotDetails.SlotStartTime.Value) + " - " + Formatter.FormatTime(chosenSlotDetails.SlotEndTime.Value);

                    // Any slot type other than HomeDelivery is labelled as click and collect.
                    if(chosenSlotDetails.SlotType == SlotType.HomeDelivery)
                    {
                        // The trailing space survives SizeToFit, so the time label placed right
                        // after it does not touch the text.
                        this.chosenSlotTypeLabel.Text = GroceryResources.Avocado_Home_delivery + " ";
                    }
                    else
                    {
                        this.chosenSlotTypeLabel.Text = GroceryResources.Avocado_Click_and_Collect + " ";
                    }


                    // C# treats a null part as empty here. The trim then strips separators left by
                    // a missing part: "Home, " becomes "Home", and ", " becomes an empty string.
                    this.deliveryDetails.Text = chosenSlotDetails.Nickname + ", " + chosenSlotDetails.Postcode;
                    this.deliveryDetails.Text = deliveryDetails.Text.Trim(',', ' ');

                    // The type label is shrunk to its text first, so the time label can start at
                    // its right edge. Example: a label at X 10 that is 120 wide puts the time
                    // label at X 130, with the same Y and height.
                    this.chosenSlotTypeLabel.SizeToFit();

                    this.timeLabel.Frame= new RectangleF(
                        this.chosenSlotTypeLabel.Frame.X         + this.chosenSlotTypeLabel.Frame.Width,
                        this.chosenSlotTypeLabel.Frame.Y,
                        this.timeLabel.Frame.Width,
                        this.chosenSlotTypeLabel.Frame.Height);
                }
            }
        }

        /// <summary>
        /// Greys out the details and starts the spinner. This requires Initialise to have run
        /// first.
        /// </summary>
        public void ShowLoading()
        {
            ShowActiveState(false);
            this.groceryActivityView.Hidden = false;
            this.groceryActivityView.StartAnimating();
            this.errorImageView.Hidden = true;
        }

        /// <summary>
        /// Greys out the details, stops and hides the spinner, and shows the error icon instead.
        /// </summary>
        public void ShowError()
        {
            ShowActiveState(false);
            this.groceryActivityView.StopAnimating();
            this.groceryActivityView.Hidden = true;
            this.errorImageView.Hidden = false;
        }

        /// <summary>
        /// Only the two views created in SetUpSlotView are removed here. Designer outlets are left
        /// to ReleaseDesignerOutlets.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                if (this.groceryActivityView != null)
                {
                    this.groceryActivityView.RemoveFromSuperview();
                    this.groceryActivityView.Dispose();
                    this.groceryActivityView = null;
                }

                if (this.errorImageView != null)
                {
                    this.errorImageView.RemoveFromSuperview();
                    this.errorImageView.Dispose();
                    this.errorImageView = null;
                }

            }
        }

        /// <summary>
        /// The inactive branch hides the arrow and the date background but leaves the slot button's
        /// interaction setting as it was.
        /// </summary>
        private void ShowActiveState(bool active)
        {
            if (active)
            {
                // The && short-circuits, so the controller is looked up only when the option is
                // on. The arrow is hidden and taps are blocked only when the option is on and an
                // order is being amended.
                var isHideBookASlotInAmendMode = GroceryIOC.Resolve<IAppOptions>().GetApplicationOption(ApplicationOption.HideBookASlotInAmendMode) && GroceryIOC.Resolve<IGroceryController>().IsInAmendOrderMode();
                this.arrowImageView.Hidden = isHideBookASlotInAmendMode;
                this.slotButton.UserInteractionEnabled = !isHideBookASlotInAmendMode;

                this.dayOfweek.TextColor = UIColorExtensions.GaltatiaTitleTextColour();
                this.dayLabel.TextColor = UIColor.Black;
                this.monthLabel.TextColor = UIColor.Black;
                this.chosenSlotTypeLabel.TextColor = UIColorExtensions.GaltatiaTextBlue();
                this.timeLabel.TextColor = UIColor.Black;
                this.deliveryDetails.TextColor = UIColor.Black;
                this.dateBackgroundImageView.Hidden = false;

            }
            else
            {
                this.arrowImageView.Hidden = true;
                this.dateBackgroundImageView.Hidden = true;
                this.dayOfweek.TextColor = UIColorExtensions.GaltatiaLoadingGrey();
                this.dayLabel.TextColor = UIColorExtensions.GaltatiaLoadingGrey();
                this.monthLabel.TextColor = UIColorExtensions.GaltatiaLoadingGrey();
                this.chosenSlotTypeLabel.TextColor = UIColorExtensions.GaltatiaLoadingGrey();
                this.timeLabel.TextColor = UIColorExtensions.GaltatiaLoadingGrey();
                this.deliveryDetails.TextColor = UIColorExtensions.GaltatiaLoadingGrey();
            }

        }

        /// <summary>
        /// Sets fonts, colours and clear backgrounds, then adds the spinner and the error image as
        /// hidden subviews. Both are needed later by the state methods.
        /// </summary>
        private void SetUpSlotView()
        {
            this.dayOfweek.Font = UIFontExtensions.HelveticaNeueBoldFont(9f);
            this.dayOfweek.TextColor = UIColorExtensions.GaltatiaTitleTextColour();
            this.dayOfweek.BackgroundColor = UIColor.Clear;

            this.dayLabel.Font = UIFontExtensions.HelveticaNeueBoldFont(17f);
            this.dayLabel.TextColor = UIColor.Black;
            this.dayLabel.BackgroundColor = UIColor.Clear;

            this.monthLabel.Font = UIFontExtensions.HelveticaNeueBoldFont(9f);
            this.monthLabel.TextColor = UIColor.Black;
            this.monthLabel.BackgroundColor = UIColor.Clear;

            this.chosenSlotTypeLabel.Font = UIFontExtensions.HelveticaNeueBoldFont(14f);
            this.chosenSlotTypeLabel.TextColor = UIColorExtensions.GaltatiaTextBlue();
            this.chosenSlotTypeLabel.BackgroundColor = UIColor.Clear;

            this.timeLabel.Font = UIFontExtensions.HelveticaNeueBoldFont(13f);
            this.timeLabel.TextColor = UIColor.Black;
            this.timeLabel.BackgroundColor = UIColor.Clear;

            this.deliveryDetails.Font = UIFontExtensions.HelveticaNeueBoldFont(13f);
            this.deliveryDetails.TextColor = UIColor.Black;
            this.deliveryDetails.BackgroundColor = UIColor.Clear;

            // Activity view
            this.groceryActivityView = new GaltatiaActivityView(GaltatiaActivityView.GaltatiaActivitySize.small);
            // The error icon below copies this centre, so the spinner and the error icon occupy
            // the same spot.
            this.groceryActivityView.Center = this.Center;
            this.AddSubview(this.groceryActivityView);
            this.groceryActivityView.Hidden = true;

            // Error Icon
            this.errorImageView = new UIImageView(UIImage.FromBundle(GenericErrorIconPath));
            this.errorImageView.Center = this.groceryActivityView.Center;
            this.AddSubview(this.errorImageView);
            this.errorImageView.Hidden = true;

            // The arrow image is assigned here, but its visibility is decided later in
            // ShowActiveState.
            arrowImageView.Image = UIImage.FromBundle("Images/Dashboard/blue_arrow.png");
            AddAccessibilityIDs();
        }

        [Outlet]
        UIImageView dateBackgroundImageView { get; set; }

        [Outlet]
        UIActivityIndicatorView activityIndicator { get; set; }

        [Outlet]
        UIView activityView { get; set; }

        [Outlet]
        UIImageView bgImageView { get; set; }

        [Outlet]
        UILabel chosenSlotTypeLabel { get; set; }

        [Outlet]
        UILabel collectionLabel { get; set; }

        [Outlet]
        UILabel dayLabel { get; set; }

        [Outlet]
        UILabel dayOfweek { get; set; }

        [Outlet]
        UILabel deliveryDetails { get; set; }

        [Outlet]
        UILabel monthLabel { get; set; }

        [Outlet]
        UIButton slotButton { get; set; }

        [Outlet]
        UIImageView slotTypeImageView { get; set; }

        [Outlet]
        UILabel timeLabel { get; set; }

        [Outlet]
        UIImageView arrowImageView { get; set; }

        /// <summary>
        /// Each outlet that is set is disposed and nulled, so repeated calls are harmless.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (dateBackgroundImageView != null)
            {
                dateBackgroundImageView.Dispose();
                dateBackgroundImageView = null;
            }

            if (activityIndicator != null)
            {
                activityIndicator.Dispose();
                activityIndicator = null;
            }

            if (activityView != null)
            {
                activityView.Dispose();
                activityView = null;
            }

            if (bgImageView != null)
            {
                bgImageView.Dispose();
                bgImageView = null;
            }

            if (chosenSlotTypeLabel != null)
            {
                chosenSlotTypeLabel.Dispose();
                chosenSlotTypeLabel = null;
            }

            if (collectionLabel != null)
            {
                collectionLabel.Dispose();
                collectionLabel = null;
            }

            if (dayLabel != null)
            {
                dayLabel.Dispose();
                dayLabel = null;
            }

            if (dayOfweek != null)
            {
                dayOfweek.Dispose();
                dayOfweek = null;
            }

            if (deliveryDetails != null)
            {
                deliveryDetails.Dispose();
                deliveryDetails = null;
            }

            if (monthLabel != null)
            {
                monthLabel.Dispose();
                monthLabel = null;
            }

            if (slotButton != null)
            {
                slotButton.Dispose();
                slotButton = null;
            }

            if (slotTypeImageView != null)
            {
                slotTypeImageView.Dispose();
                slotTypeImageView = null;
            }

            if (timeLabel != null)
            {
                timeLabel.Dispose();
                timeLabel = null;
            }

            if (arrowImageView != null)
            {
                arrowImageView.Dispose();
                arrowImageView = null;
            }
        }
	}
}
