/*
 * Shows the confirmation for a reserved delivery or collection slot. On load it styles the labels,
 * sizes the between and service-charge headers to their text, adds a continue button, subscribes
 * to the slot controller's chosen-slot events and asks it to refresh. The controller then calls
 * back: updating shows progress, and a successful update reveals the response view and fills the
 * slot fields when a delivery slot is available. A nonzero status or an error event hides progress
 * and shows an alert whose retry button requests the slot again. A flag keeps subscribing and
 * unsubscribing idempotent, and Dispose unsubscribes before releasing outlets.
 */
using System;
using CCube.Core;
using Grocery.Common;
using Grocery.Resources;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using CCube.Grocery;
using System.Globalization;
using System.Drawing;
using Galtatia.iOS.UI;

namespace Grocery.iOS
{
	[Register ("SlotBookConfirmationViewController")]
	public class SlotBookConfirmationViewController : GroceryViewController
	{
		/// <summary>
		/// Fixed frame for the continue button inside responseInfoView; its Size is also passed to
		/// the button factory so the button's drawn size matches this frame.
		/// </summary>
		readonly RectangleF ContinueButtonRect = new RectangleF (5f, 213f, 310f, 40f);
		
		private ISurchargeController surchargeController;
		private UIButton continueButton;
		/// <summary>
		/// Resolved when the instance is created and shared by the refresh calls and all three
		/// chosen-slot event subscriptions.
		/// </summary>
		private ISlotController slotController = GroceryIOC.Resolve<ISlotController> ();
		
		public SlotBookConfirmationViewController ()
			: base ("SlotBookConfirmationViewController", null)
		{
			surchargeController = GroceryIOC.Resolve<ISurchargeController> ();
		}


		/// <summary>
		/// Records whether the three chosen-slot handlers are currently subscribed, so
		/// AddGetChosenSlotHandlers never subscribes twice or removes handlers that were never
		/// added.
		/// </summary>
		bool chosenSlotEventHandlersAdded = false;		
		/// <summary>
		/// Status codes that make HandleChosenSlotUpdateError offer an alert with a retry button
		/// instead of a plain OK alert.
		/// </summary>
		private const int APIException = 2250;
		private const int GroceryWebException = 2255;
		private const int APIDBException = 2260;

		[Outlet]
		UILabel betweenHeader { get; set; }

		[Outlet]
		UILabel betweenLabel { get; set; }

		[Outlet]
		UILabel dayLabel { get; set; }

		[Outlet]
		UILabel deliveryToLabel { get; set; }

		[Outlet]
		UILabel deliveryTypeLabel { get; set; }

		[Outlet]
		UILabel message { get; set; }

		[Outlet]
		UILabel monthLabel { get; set; }

		[Outlet]
		UIView responseInfoView { get; set; }

		[Outlet]
		UILabel secondMessage { get; set; }

		[Outlet]
		UILabel serviceChargeHeader { get; set; }

		[Outlet]
		UILabel serviceChargeLabel { get; set; }

		[Outlet]
		UILabel weekDayLabel { get; set; }

		public override void DidReceiveMemoryWarning ()
		{
			base.DidReceiveMemoryWarning ();
		}

		public override bool ShouldAllowLHNDrag ()
		{
			// Dragging is refused while the basket is shown or an order is being amended;
			// otherwise the base class decides.
			if (AppDelegate.Instance ().IsBasketShown () || groceryController.IsInAmendOrderMode ())
					return false;	
			return base.ShouldAllowLHNDrag();
		}

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();
			Title = GroceryResources.Avocado_Slot_Reserved;
			deliveryTypeLabel.TextColor = UIColorExtensions.GaltatiaSubMenuTextSelectedColour ();
			deliveryToLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey ();
			weekDayLabel.TextColor = UIColorExtensions.GaltatiaTitleTextColour ();
			dayLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey ();
			serviceChargeLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey ();
			monthLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey ();
			betweenLabel.TextColor =  UIColorExtensions.GaltatiaDarkGrey ();
			message.TextColor = UIColorExtensions.GaltatiaTextBlue ();
			betweenHeader.Text = GroceryResources.AVOCADO_BETWEEN_LABEL;
			betweenHeader.TextColor = UIColorExtensions.GaltatiaDarkGrey ();
			
			// The header's width becomes its measured text width plus 5 points, and the value
			// label is moved to start at the header's right edge while keeping its own right edge.
			// Example: a header at X 10 with text 60 wide becomes 65 wide, ending at 75; a value
			// label spanning 100 to 300 then spans 75 to 300, width 225.
			SizeF newSize  = (new NSString(betweenHeader.Text)).StringSize(betweenHeader.Font);
			betweenHeader.Frame =  new RectangleF (betweenHeader.Frame.X, betweenHeader.Frame.Y, newSize.Width+5, betweenHeader.Frame.Height);
			betweenLabel.Frame = new RectangleF(betweenHeader.Frame.Right, betweenLabel.Frame.Y, betweenLabel.Frame.Right - betweenHeader.Frame.Right, betweenLabel.Frame.Height);
			
			serviceChargeHeader.Text =  GroceryResources.AVOCADO_SERVICE_CHARGE_LABEL;
			serviceChargeHeader.TextColor = UIColorExtensions.GaltatiaDarkGrey ();
			// Same measuring and shifting as for the between header, applied to the service-charge
			// header and its value label.
			newSize  = (new NSString(serviceChargeHeader.Text)).StringSize(serviceChargeHeader.Font);
			serviceChargeHeader.Frame = new RectangleF (serviceChargeHeader.Frame.X, serviceChargeHeader.Frame.Y, newSize.Width+5, serviceChargeHeader.Frame.Height);
			serviceChargeLabel.Frame = new RectangleF(serviceChargeHeader.Frame.Right, serviceChargeLabel.Frame.Y, serviceChargeLabel.Frame.Right - serviceChargeHeader.Frame.Right, serviceChargeLabel.Frame.Height);
			secondMessage.TextColor = UIColorExtensions.GaltatiaDarkGrey ();
			secondMessage.Text = GroceryResources.Avocado_Slot_Reserved_Message2;

			continueButton = GaltatiaButtonExtensions.GaltatiaBlueButton(GroceryResources.Continue_Button_Title, ContinueButtonRect.Size); 
			continueButton.Font = UIFontExtensions.HelveticaNeueBoldFont(18);
			continueButton.Frame = ContinueButtonRect;
			continueButton.TouchUpInside += ContinueButtonPressed;
			responseInfoView.AddSubview (continueButton);
			
			// Stays hidden until a slot update reports an available delivery slot.
			secondMessage.Hidden = true;
			
			// Handlers are attached before RefreshChosenSlot so the updating, updated and error
			// events raised by this refresh reach this controller.
			AddGetChosenSlotHandlers(true);
			slotController.RefreshChosenSlot();
			
			AddAccessibilityIDs();
		}
		
		
		void AddAccessibilityIDs ()
		{
			continueButton.SetAccessibilityId("continue_btn");  
			View.SetAccessibilityId("Slot_Confirmation_home_accessibility_id");
			betweenLabel.SetAccessibilityId("slot_reserved_time");
			weekDayLabel.SetAccessibilityId("slot_reserved_day");  
			dayLabel.SetAccessibilityId("slot_reserved_date");
			monthLabel.SetAccessibilityId("slot_reserved_month");
			deliveryToLabel.SetAccessibilityId("slot_delivaryAddress");
			
		}

		public override bool ShouldShowAmendBar ()
		{
			return false;
		}
		
		public override void ViewDidAppear (bool animated)
		{
			base.ViewDidAppear (animated);
			GroceryIOC.Resolve<IAnalyticsController> ().TrackPageName ("Slot Confirmation");

		}
		
		/// <summary>
		/// Issues a fresh chosen-slot request; its outcome arrives through the same handlers
		/// subscribed in ViewDidLoad. Called from the error alert's retry button.
		/// </summary>
		void ReSendAgain ()
		{
			slotController.RefreshChosenSlot();
		}

		void ContinueButtonPressed (object sender, EventArgs e)
		{
			AppDelegate.Instance().ContinueAfterSlotBooking();
		}
		
		void HandleChosenSlotUpdating ()
		{
			// Progress stays up until HandleChosenSlotUpdated or HandleChosenSlotUpdateError hides
			// it.
			ShowProgress (true,true);
		}

		void HandleChosenSlotUpdateError (CCube.Core.ActionVOs.ActionResponse response)
		{
			ShowProgress (false, false);
			
			// The three listed codes get an OK/Retry alert and every other code gets an OK alert;
			// both send button taps to HandleChosenslotErrorAlert.
			switch(response.ResponseVO.StatusCode)
			{
				case APIException:
				case GroceryWebException:
				case APIDBException: 
					AppDelegate.Instance().ShowOkRetryAlert(response, ApiErrorContext.GetChosenSlotInfo, ApplicationContext.ChooseSlotType, HandleChosenslotErrorAlert);
					break;
				default:
					AppDelegate.Instance().ShowOkAlert(response, ApiErrorContext.GetChosenSlotInfo, ApplicationContext.ChooseSlotType, HandleChosenslotErrorAlert);
					break;
			}
		}

		void HandleChosenSlotUpdated (CCube.Core.ActionVOs.ActionResponse response)
		{	
			// Status 0 counts as success; any other status goes to the error handler, so a failed
			// response raised through the updated event still produces an alert.
			if(response.ResponseVO.StatusCode == 0)
			{
				ShowProgress (false, false);
				responseInfoView.Hidden = false;
				// When no delivery slot is available, the response view is shown with its slot
				// fields left unfilled and secondMessage still hidden.
				if (slotController.ChosenSlotDetails().IsDeliverySlotAvailable)
				{
					GroceryIOC.Resolve<IAnalyticsController> ().TrackSlotbooked();
					secondMessage.Hidden = false;
					SetUpDataReservedSlotFields (slotController.ChosenSlotDetails());
					// Any slot type other than HomeDelivery is labelled as click and collect.
					if (slotController.ChosenSlotDetails().SlotType == SlotType.HomeDelivery)
						deliveryTypeLabel.Text = GroceryResources.Avocado_Home_delivery;
					else
						deliveryTypeLabel.Text = GroceryResources.Avocado_Click_and_Collect;
					
				}
			}
			else
			{
				HandleChosenSlotUpdateError (response);
				return;
			}

			
			
		}
		
		/// <summary>
		/// Fills the slot fields and, when a surcharge applies, adds a surcharge banner at the top
		/// of the view and moves responseInfoView beneath it. The start, end and expiry times are
		/// read through Value, so they must all be set.
		/// </summary>
		void SetUpDataReservedSlotFields (CCube.Grocery.Entity.Tactical.ChosenSlotEntity chosenSlot)
		{
			if(surchargeController.IsSurchargeApplied())
			{
				SurchargeView surchargeView = UIViewExtensions.LoadViewFromNib ("SurchargeView", this.View) as SurchargeView;
				surchargeView.Initialize(View.BackgroundColor, ShowTheSurchargeInformation);
				// Overriding x,y coordinates to force it to position at 0,0
				RectangleF frame = surchargeView.Frame;
				frame.Y = 0;
				frame.X = 0;
				surchargeView.Frame = frame;
				
				surchargeView.UpdateSurchargeMessage(surchargeController.SurchargeMessage ());
				View.AddSubview (surchargeView);
				RectangleF responseInfoviewFrame = responseInfoView.Frame;
				// Places responseInfoView 2 points above the banner's bottom edge. Example: a
				// banner 50 tall at Y 0 has Bottom 50, so responseInfoView moves to Y 48.
				responseInfoviewFrame.Y = surchargeView.Frame.Bottom - 2;
				responseInfoView.Frame = responseInfoviewFrame;
				
				GroceryIOC.Resolve<IAnalyticsController> ().TrackSurchargeMessage ();
			}
			
			deliveryToLabel.Text = chosenSlot.Nickname + " " + chosenSlot.Postcode; 
			// Weekday, date and month all come from the start time in the current culture, with
			// the weekday and month abbreviations upper-cased.
			weekDayLabel.Text = chosenSlot.SlotStartTime.Value.ToString("ddd", CultureInfo.CurrentCulture).ToUpper();
			dayLabel.Text 	= chosenSlot.SlotStartTime.Value.Day.ToString();
			monthLabel.Text = chosenSlot.SlotStartTime.Value.ToString("MMM", CultureInfo.CurrentCulture).ToUpper();
			serviceChargeLabel.Text = chosenSlot.DeliveryCharge;
			// Both times use 24-hour format, e.g. a start of 09:00 and end of 10:00 give "09:00 -
			// 10:00".
			betweenLabel.Text = chosenSlot.SlotStartTime.Value.ToString("HH:mm", CultureInfo.CurrentCulture) + 	" - " + chosenSlot.SlotEndTime.Value.ToString("HH:mm", CultureInfo.CurrentCulture);
			// The expiry time sits between two resource fragments, and the label allows two lines
			// for the result.
			message.Text = GroceryResources.Avocado_Slot_Reserved_Message_Section1 + chosenSlot.SlotExpiryTime.Value.ToString("HH:mm", CultureInfo.CurrentCulture) + GroceryResources.Avocado_Slot_Reserved_Message_Section2;
			message.Lines = 2;
		}
		
		/// <summary>
		/// Passed to the surcharge banner in Initialize and pushes the surcharge information screen
		/// onto the navigation stack.
		/// </summary>
		void ShowTheSurchargeInformation (object sender, EventArgs e)
		{
			SurchargeInformationViewController viewController = new SurchargeInformationViewController();
			NavigationController.PushViewController(viewController, true);
		}
		
		protected override void Dispose (bool disposing)
		{
			if (disposing)
			{
				// Handlers are removed before the outlets are released, so later slot controller
				// events no longer reach this controller.
				AddGetChosenSlotHandlers (false);
				ReleaseDesignerOutlets ();
			}
			
			base.Dispose (disposing);
		}
		
		void AddGetChosenSlotHandlers (bool addChosenSlotEventHandlers)
		{
			// Does nothing when the requested state already matches, so repeated calls with the
			// same argument have no effect.
			if (chosenSlotEventHandlersAdded != addChosenSlotEventHandlers)
			{
				if (addChosenSlotEventHandlers)
				{
					slotController.ChosenSlotUpdating += HandleChosenSlotUpdating;
					slotController.ChosenSlotUpdated += HandleChosenSlotUpdated;
					slotController.ChosenSlotUpdateError += HandleChosenSlotUpdateError;
				}
				else
				{
					slotController.ChosenSlotUpdating -= HandleChosenSlotUpdating;
					slotController.ChosenSlotUpdated -= HandleChosenSlotUpdated;
					slotController.ChosenSlotUpdateError -= HandleChosenSlotUpdateError;
				}
				chosenSlotEventHandlersAdded = addChosenSlotEventHandlers;
			}
		}
		
		void HandleChosenslotErrorAlert (object sender, UIButtonEventArgs e)
		{
			// Button index 1 repeats the request; any other index leaves the screen through
			// ContinueAfterSlotBooking.
			if(e.ButtonIndex == 1)
				ReSendAgain();
			else
				AppDelegate.Instance().ContinueAfterSlotBooking();
		}

		/// <summary>
		/// Disposes and nulls each outlet; the null checks skip outlets that are not connected or
		/// were already released.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (betweenHeader != null) {
				betweenHeader.Dispose ();
				betweenHeader = null;
			}

			if (betweenLabel != null) {
				betweenLabel.Dispose ();
				betweenLabel = null;
			}

			if (dayLabel != null) {
				dayLabel.Dispose ();
				dayLabel = null;
			}

			if (deliveryToLabel != null) {
				deliveryToLabel.Dispose ();
				deliveryToLabel = null;
			}

			if (deliveryTypeLabel != null) {
				deliveryTypeLabel.Dispose ();
				deliveryTypeLabel = null;
			}

			if (message != null) {
				message.Dispose ();
				message = null;
			}

			if (monthLabel != null) {
				monthLabel.Dispose ();
				monthLabel = null;
			}

			if (responseInfoView != null) {
				responseInfoView.Dispose ();
				responseInfoView = null;
			}

			if (secondMessage != null) {
				secondMessage.Dispose ();
				secondMessage = null;
			}

			if (serviceChargeHeader != null) {
				serviceChargeHeader.Dispose ();
				serviceChargeHeader = null;
			}

			if (serviceChargeLabel != null) {
				serviceChargeLabel.Dispose ();
				serviceChargeLabel = null;
			}

			if (weekDayLabel != null) {
				weekDayLabel.Dispose ();
				weekDayLabel = null;
			}
		}
	}
}
