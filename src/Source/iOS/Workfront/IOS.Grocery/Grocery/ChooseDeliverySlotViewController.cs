/*
 * Lets the user pick and reserve a home-delivery or click-and-collect slot from a calendar of
 * days. On first appearance the controller subscribes to the slot controller's events. In amend
 * mode it may first wait for the chosen-slot details. It then picks a start week and address
 * label, and for collection points fetches the address before loading that week's slots. When the
 * slots arrive, HandleSlotsUpdated builds a day strip, a bottom banner and one table per day;
 * swipes and taps swap tables with a slide, loading missing days on demand. Booking goes through
 * an IBookSlotProvider, and the private ChooseSlotState field drives the progress overlay and
 * tells the shared slot-update handler which request it is answering.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using Galtatia.iOS.UI;
using Galtatia.Common.Providers;
using CCube.Grocery;
using CCube.Core.ActionVOs;
using Galtatia.iOS;
using Grocery.Resources;
using Grocery.Common;

namespace Grocery.iOS
{
	/// <summary>
	/// The registered name matches the nib name passed to the base constructor, so the outlets
	/// declared near the end of the class are bound from that nib.
	/// </summary>
	[Register ("ChooseDeliverySlotViewController")]
	public class ChooseDeliverySlotViewController : GroceryViewController, DaySlotsTableViewSource.IDaySlotProvider, ISlotDelegate, ICollectionPointsDelegate, IAddressDidChangedDelegate
	{

		/// <summary>
		/// Chooses delivery or collection for the title, analytics, slot loading and booking; in
		/// amend mode it is overwritten from the chosen slot's details.
		/// </summary>
		private SlotType slotType;
		/// <summary>
		/// Views created in code after slots load and torn down in Dispose, unlike the nib outlets.
		/// </summary>
		private DaysScrollView daysScrollView;
		private UIScrollView calendarScrollView;
		private UITableView currentCalendarTableView;
		private BottomBannerView bottomBannerView;
		private UIButton changeButton;

		/// <summary>
		/// Fixed geometry in points: the day strip sits 30 points down inside calendarView, and the
		/// change button is a 65 by 30 box at x 250, y 7 inside headerView.
		/// </summary>
		PointF DaysScrollViewLocation = new PointF (0, 30);
		RectangleF ChangeButtonRect = new RectangleF (250, 7, 65, 30);

		/// <summary>
		/// Both providers are created per request, replaced on the next request and set to null
		/// once their response or final error has been handled.
		/// </summary>
		private IBookSlotProvider bookSlotProvider;
		private CollectionPointAddressProvider collectionAddressProvider;

		/// <summary>
		/// Built in ContinueWithSlotBooking and shown as the subtitle of the booking progress
		/// overlay.
		/// </summary>
		private string bookingSlotDateString;

		private DaySection selectedSlotDaySection;
		private DaySection bookedSlotDaySection;
		private int initialWeekNumber;

		/// <summary>
		/// Read by HandleSlotsUpdated to tell the first calendar build (Initialising) apart from a
		/// single day being loaded.
		/// </summary>
		private ChooseSlotState state = ChooseSlotState.Idle;

		/// <summary>
		/// Each flag records whether the matching Add*EventHandlers call has subscribed, so
		/// repeated calls neither subscribe twice nor unsubscribe something never added.
		/// </summary>
		private bool eventHandlersAdded = false;
		private bool bookSlotEventHandlersAdded = false;
		private bool collectionAddressEventHandlersAdded = false;
		private bool chosenSlotEventHandlersAdded = false;

		/// <summary>
		/// Kept empty when the constructor receives null or empty values; they are compared with
		/// the booked slot in IsChoosingForExistingBooking and passed to the slot and address
		/// requests.
		/// </summary>
		private string postcode = string.Empty;
		private string displayName = string.Empty;
		private string virtualStoreId = string.Empty;
		private int pageNumber = 0;
		/// <summary>
		/// Set by delegate callbacks while another screen is pushed on top, and consumed by the
		/// next ViewDidAppear.
		/// </summary>
		private bool addressHasChanged = false;
		private bool collectionPointChanged = false;
		private bool firstLoad = true;

		/// <summary>
		/// Day index whose slots were requested on demand; -1 until the first such request.
		/// HandleSlotsUpdated compares it with currentSelectedDayIndex to choose the slide
		/// direction.
		/// </summary>
		private int updatingSelectedDayIndex = -1;
		private int currentSelectedDayIndex = 0;

		/// <summary>
		/// -1 means no slot has been tapped; the selected trio is the user's choice, the booked
		/// trio below is where an existing booking sits.
		/// </summary>
		private int selectedSlotDayIndex = -1;
		private int selectedSlotIndex = -1;

		private int bookedSlotDayIndex = -1;
		private int bookedSlotIndex = -1;
		/// <summary>
		/// Resolved from the container when the object is built; every slot query, load and event
		/// in this class goes through this field.
		/// </summary>
		private ISlotController slotController = GroceryIOC.Resolve<ISlotController> ();

		/// <summary>
		/// Leaves slotType at its default value and only sets the starting week.
		/// </summary>
		public ChooseDeliverySlotViewController (int initialWeekNumber = 0) : base ("ChooseDeliverySlotViewController", null) 
		{
			this.initialWeekNumber = initialWeekNumber;
		}

		public ChooseDeliverySlotViewController (SlotType slotType, int initialWeekNumber = 0) : base ("ChooseDeliverySlotViewController", null) 
		{
			this.slotType = slotType;
			this.initialWeekNumber = initialWeekNumber;
			slotController = GroceryIOC.Resolve<ISlotController> ();
		}

		/// <summary>
		/// Chains to the two-argument constructor first, so slotType and the week are set before
		/// the store, postcode and page are copied.
		/// </summary>
		public ChooseDeliverySlotViewController (SlotType slotType, string virtualStoreId, string postcode, int pageNumber, int initialWeekNumber = 0) : this (slotType, initialWeekNumber)
		{
			this.pageNumber = pageNumber;
			slotController = GroceryIOC.Resolve<ISlotController> ();
			if (!string.IsNullOrEmpty (virtualStoreId)) {
				this.virtualStoreId = virtualStoreId;
			}
			if (!string.IsNullOrEmpty (postcode)) {
				this.postcode = postcode;
			}
		}

		/// <summary>
		/// Unsubscribes every controller and provider handler before destroying views, so late
		/// callbacks cannot reach views that are gone.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (disposing) {

				AddEventHandlers (false);
				AddBookSlotEventHandlers (false);
				AddChosenSlotEventHandlers (false);
				AddCollectionAddressEventHandlers (false);

				DestroyDaysScrollView ();
				DestroyBottomBannerView ();

				DestroyCalendarTableView (currentCalendarTableView);
				currentCalendarTableView = null;

				if (changeButton != null) {
					changeButton.RemoveFromSuperview ();
					changeButton.Dispose ();
					changeButton = null;
				}

			}
			base.Dispose (disposing);
		}

		/// <summary>
		/// Header and calendar stay hidden until slot data arrives; HandleSlotsUpdated or the Idle
		/// state reveals them.
		/// </summary>
		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();

			AddSwipeGestures ();

			SetupTitle ();

			headerView.Hidden = true;
			calendarView.Hidden = true;
		}

		/// <summary>
		/// Must run only after InitialiseCalendarView has created the change button, day strip and
		/// table, since every one of them is dereferenced here.
		/// </summary>
		void AddAccessibilityIDs()
		{
			changeButton.SetAccessibilityId ("changeAddress");
			daysScrollView.SetAccessibilityId ("slot_day");
			currentCalendarTableView.SetAccessibilityId ("horizontalList");
			View.SetAccessibilityId ("Choose_Delivery_Slot_Home_Accessibility_id");
			locationLabel.SetAccessibilityId ("delivaryAddress");
		}

		public override bool ShouldShowAmendBar ()
		{
			return false;
		}

		/// <summary>
		/// Runs on every appearance; only the first one builds the screen, and later ones react to
		/// flags set by the address or collection-point screens.
		/// </summary>
		public override void ViewDidAppear(bool animated)
		{
			base.ViewDidAppear(animated);

			if (slotType == SlotType.Delivery) {
				GroceryIOC.Resolve<IAnalyticsController> ().TrackPageName ("Home delivery slot");
			} else {
				GroceryIOC.Resolve<IAnalyticsController> ().TrackPageName ("Click and Collect delivery slot");
			}


			if (firstLoad) {

				firstLoad = false;

				Initialise ();

				// In amend mode with no booked slot, the screen waits for chosen-slot details and
				// HandleChosenSlotUpdated resumes with ReloadUIState. A refresh is started only
				// when one is not already updating, and the handler still receives the pending
				// result.
				if (groceryController.IsInAmendOrderMode ()) {

					if (!slotController.IsSlotBooked ()) {

						AddChosenSlotEventHandlers (true);
						if (slotController.ChosenSlotInfoState () != SlotState.Updating) {
							slotController.RefreshChosenSlot ();
						}

						UpdateState (ChooseSlotState.WaitingChosenSlotInfo);
						return;

					} else {

						// With a booked slot, the booking's type and week, and for collections its
						// store and postcode, are adopted so the calendar opens on the existing
						// booking.
						slotType = slotController.ChosenSlotDetails ().SlotType;
						initialWeekNumber = slotController.ChosenSlotDetails ().WeekNumber;

						SetupTitle ();

						if (slotType == SlotType.CollectionPoint) {
							virtualStoreId = slotController.ChosenSlotDetails ().VirtualStoreID;
							postcode = slotController.ChosenSlotDetails ().Postcode;
						}
					}
				}

				// ReloadUIState starts the slot load; on this first pass the banner does not exist
				// yet, so UpdateDayChanged only sets the month label.
				ReloadUIState ();
				UpdateDayChanged ();

			} else if (addressHasChanged) {

				addressHasChanged = false;
				HandleAddressChanged ();

			} else if (collectionPointChanged) {

				// Coming back from the collection point picker: CollectionPointChanged has already
				// stored the new postcode and store, so a reload uses them.
				collectionPointChanged = false;
				ReloadUIState ();
			}
		}

		/// <summary>
		/// Defers to the base rule unless the basket is shown, in which case dragging is refused.
		/// </summary>
		public override bool ShouldAllowLHNDrag ()
		{
			if (!AppDelegate.Instance ().IsBasketShown ()) {
				return base.ShouldAllowLHNDrag ();
			}

			return false;
		}

		#region event handlers

		/// <summary>
		/// A new delegate built from the same method compares equal to the one added, so -= removes
		/// the handler added by += even though it is a different instance.
		/// </summary>
		void AddEventHandlers(bool addEventHandlers){

			if (eventHandlersAdded != addEventHandlers) {
				if (addEventHandlers) {
					slotController.SlotsUpdated += new SlotManagerHandler (HandleSlotsUpdated);
					slotController.SlotsUpdating += new SlotManagerHandler (HandleSlotsUpdating);
				} else {
					slotController.SlotsUpdated -=  new SlotManagerHandler (HandleSlotsUpdated);
					slotController.SlotsUpdating -= new SlotManagerHandler (HandleSlotsUpdating);
				}
				eventHandlersAdded = addEventHandlers;
			}
		}

		void AddBookSlotEventHandlers(bool addEventHandlers){

			// Does nothing while bookSlotProvider is null, leaving the flag unchanged;
			// ContinueWithSlotBooking therefore unsubscribes from the old provider before
			// replacing it.
			if (bookSlotProvider != null && bookSlotEventHandlersAdded != addEventHandlers) {
				if (addEventHandlers) {

					bookSlotProvider.ProviderUpdated += new ProviderUpdateHandler (HandleBookSlotResponse);
					bookSlotProvider.ProviderUpdating += new ProviderHandler (HandleBookSlotProviderUpdating);
					bookSlotProvider.ProviderUpdateError += new ProviderUpdateHandler (HandlerBookSlotErrorResponse);

				} else {

					bookSlotProvider.ProviderUpdated -= new ProviderUpdateHandler (HandleBookSlotResponse);
					bookSlotProvider.ProviderUpdating -= new ProviderHandler (HandleBookSlotProviderUpdating);
					bookSlotProvider.ProviderUpdateError -= new ProviderUpdateHandler (HandlerBookSlotErrorResponse);
				}
				bookSlotEventHandlersAdded = addEventHandlers;
			}
		}

		void AddCollectionAddressEventHandlers(bool addEventHandlers){

			// Same pattern as the book-slot handlers, and likewise a no-op when no address
			// provider exists.
			if (collectionAddressProvider != null && collectionAddressEventHandlersAdded != addEventHandlers) {
				if (addEventHandlers) {

					collectionAddressProvider.ProviderUpdated += new ProviderUpdateHandler (HandleCollectionAddressResponse);
					collectionAddressProvider.ProviderUpdateError += new ProviderUpdateHandler (HandleCollectionAddressErrorResponse);

				} else {

					collectionAddressProvider.ProviderUpdated -= new ProviderUpdateHandler (HandleCollectionAddressResponse);
					collectionAddressProvider.ProviderUpdateError -= new ProviderUpdateHandler (HandleCollectionAddressErrorResponse);
				}
				collectionAddressEventHandlersAdded = addEventHandlers;
			}
		}

		void AddChosenSlotEventHandlers (bool addEventHandlers)
		{
			// Subscribed only while chosen-slot details are awaited: on first load in amend mode,
			// after an address change, and until an update or final error arrives.
			if (chosenSlotEventHandlersAdded != addEventHandlers) {
				if (addEventHandlers) {

					slotController.ChosenSlotUpdated += new ChosenSlotInfoHandler (HandleChosenSlotUpdated);
					slotController.ChosenSlotUpdateError += new ChosenSlotInfoHandler (HandleChosenSlotUpdateError);

				} else {

					slotController.ChosenSlotUpdated -= new ChosenSlotInfoHandler (HandleChosenSlotUpdated);
					slotController.ChosenSlotUpdateError -= new ChosenSlotInfoHandler (HandleChosenSlotUpdateError);
				}
			
				chosenSlotEventHandlersAdded = addEventHandlers;
			}
		}

		#endregion

		#region UIControl initialisation

		/// <summary>
		/// The title follows slotType, so it is called again whenever the type is taken from the
		/// chosen slot.
		/// </summary>
		private void SetupTitle ()
		{
			string title = string.Empty;
			SetupTitleColor ();
				
			if (slotType == SlotType.Delivery) {
				title = GroceryResources.Avocado_Home_delivery;
			} else {
				title = GroceryResources.Avocado_Click_and_Collect;
			}
			Title = title;
		}

		private void SetupTitleColor ()
		{
			// The attributes are set on the navigation bar itself, so the title styling stays in
			// effect for other controllers shown in the same navigation controller.
			UITextAttributes titleAttributes = new UITextAttributes ();
			titleAttributes.TextColor = UIColorExtensions.GaltatiaTitleTextColour ();
			titleAttributes.TextShadowOffset = new UIOffset (0, 0);
			titleAttributes.TextShadowColor = UIColor.White;
			titleAttributes.Font = UIFontExtensions.GaltatiaBoldFont (23.0f);
			
			NavigationController.NavigationBar.SetTitleTextAttributes (titleAttributes);
		}

		private void Initialise ()
		{
			// Slot events are subscribed before any slot load is started, so the first
			// SlotsUpdated is not missed.
			AddEventHandlers (true);

			InitialiseUIControls ();
		}

		private void ReloadUIState ()
		{
			// Keeps the week of the day already shown when that day has slots. For example, if day
			// index 3 has slots in week 1, the reload starts at week 1; otherwise it falls back to
			// week 0 and day 0.
			if (slotController.SlotsAvailableForDayIndex(currentSelectedDayIndex)) {
				initialWeekNumber = slotController.DaySlots ().ElementAt (currentSelectedDayIndex).WeekNumber;
			} else {
				initialWeekNumber = 0;
				currentSelectedDayIndex = 0;
			}

			// An existing booking of the same kind overrides the week and shows the booked
			// address.
			if (IsChoosingForExistingBooking ()) {
				initialWeekNumber = slotController.ChosenSlotDetails ().WeekNumber;
				displayName = slotController.ChosenSlotDetails ().Nickname + ", " + slotController.ChosenSlotDetails ().Postcode;

			} else {
				if (slotType == SlotType.CollectionPoint) {

					// For collection points the address is fetched first.
					// HandleCollectionAddressResponse then sets the label and postcode and starts
					// the slot load, which is why this path returns early.
					collectionAddressProvider = new CollectionPointAddressProvider (virtualStoreId, postcode);
					AddCollectionAddressEventHandlers (true);
					UpdateState (ChooseSlotState.WaitingCollectionPointAddress);
					collectionAddressProvider.Update (true);
					return; //address will be updated when get address response comes back;

				} else {

					displayName = GroceryIOC.Resolve<IAddressController> ().DefaultDeliveryAddress ().Nickname + ", " + GroceryIOC.Resolve<IAddressController> ().DefaultDeliveryAddress ().Postcode;
				}
			}

			// Initialising makes HandleSlotsUpdated build the whole calendar instead of animating
			// to one day.
			UpdateState (ChooseSlotState.Initialising);
			UpdateWeekSlots (initialWeekNumber);

		}

		protected void AddSwipeGestures() {

			var leftSwipeGesture = new UISwipeGestureRecognizer ();
			leftSwipeGesture.Direction = UISwipeGestureRecognizerDirection.Left;
			leftSwipeGesture.AddTarget (() => HandleLeftSwipe(leftSwipeGesture)); 
			// A touch is accepted only below the top of the current day table, so swipes on the
			// header area or day strip do not change the day.
			leftSwipeGesture.ShouldReceiveTouch += (r, t) => { return t.LocationInView (calendarView).Y > currentCalendarTableView.Frame.Top; };
			calendarView.AddGestureRecognizer (leftSwipeGesture);

			var rightSwipeGesture = new UISwipeGestureRecognizer ();
			rightSwipeGesture.Direction = UISwipeGestureRecognizerDirection.Right;
			rightSwipeGesture.AddTarget (() => HandleRightSwipe(rightSwipeGesture));
			rightSwipeGesture.ShouldReceiveTouch += (r, t) => { return t.LocationInView (calendarView).Y > currentCalendarTableView.Frame.Top; };
			calendarView.AddGestureRecognizer (rightSwipeGesture);

		}

		/// <summary>
		/// Uses the same screen names as the page tracking in ViewDidAppear, with eventType set to
		/// "Swipe" or "Tap".
		/// </summary>
		private void SendAnalyticsInfo(string eventType) 
		{
			string screenName = string.Empty;

			if (slotType == SlotType.Delivery) {
				screenName = "Home delivery slot";
			} else {
				screenName = "Click and Collect delivery slot";
			}

			GroceryIOC.Resolve<IAnalyticsController> ().TrackSwipeOrTapOfScreenName (screenName, eventType);
		}

		#endregion

		#region left and right swipe

		/// <summary>
		/// A left swipe moves forward one day and is ignored on the last day, e.g. with 7 days a
		/// swipe from index 6 does nothing. An unloaded day is requested, and HandleSlotsUpdated
		/// animates once it arrives.
		/// </summary>
		void HandleLeftSwipe (UISwipeGestureRecognizer gesture)
		{

			if (currentSelectedDayIndex < slotController.DaySlots ().Count () - 1) {

				SendAnalyticsInfo("Swipe");

				int newIndex = currentSelectedDayIndex + 1;

				if (slotController.SlotsLoadedForDayIndex (newIndex)) {

					HandleLeftAnimation (newIndex);

				} else {

					updatingSelectedDayIndex = newIndex;
					slotController.LoadSlotsForDayIndex (newIndex);
					UpdateState (ChooseSlotState.LoadingSlots);
				}
			}
		}

		/// <summary>
		/// A right swipe moves back one day and is ignored on day 0; otherwise it mirrors the left
		/// swipe.
		/// </summary>
		void HandleRightSwipe (UISwipeGestureRecognizer gesture)
		{

			if (currentSelectedDayIndex > 0) {

				SendAnalyticsInfo("Swipe");

				int newIndex = currentSelectedDayIndex - 1;

				if (slotController.SlotsLoadedForDayIndex (newIndex)) {

					HandleRightAnimation (newIndex);

				} else {

					updatingSelectedDayIndex = newIndex;
					slotController.LoadSlotsForDayIndex (newIndex);
					UpdateState (ChooseSlotState.LoadingSlots);
				}
			}
		}

		/// <summary>
		/// Slides a new day table in from the right. It starts one calendar width to the right, is
		/// placed under the bottom banner, and takes the old table's scroll offset so the same part
		/// of the day stays in view.
		/// </summary>
		void HandleLeftAnimation (int newIndex)
		{
			PointF oldTableViewOffset = currentCalendarTableView.ContentOffset;
			UITableView newCalendarTableView = CreateCalendarTableViewWithDayIndex (newIndex);
			// SeparatorInset exists only from iOS 7, hence the version check before setting
			// separators.
			if (GaltatiaAppDelegate.Instance ().IOSVersion >= 7f) {
				newCalendarTableView.SeparatorStyle = UITableViewCellSeparatorStyle.SingleLine;
				newCalendarTableView.SeparatorInset = new UIEdgeInsets (0, 0, 0, 0);
			}

			newCalendarTableView.Frame = new RectangleF (calendarView.Frame.Width, newCalendarTableView.Frame.Y, newCalendarTableView.Frame.Width, newCalendarTableView.Frame.Height);
			calendarView.InsertSubviewBelow (newCalendarTableView, bottomBannerView);

			newCalendarTableView.ReloadData ();

			newCalendarTableView.ContentOffset = oldTableViewOffset;
			
			// The current table, day index, banner state and day strip switch to the new day
			// before the animation starts, so they are already correct while it runs.
			UITableView oldTableView = currentCalendarTableView;
			currentCalendarTableView = newCalendarTableView;
			currentSelectedDayIndex = newIndex;
			UpdateDayChanged ();
			daysScrollView.SetDayViewSelected (currentSelectedDayIndex);

			UIView.Animate (0.3, 0, UIViewAnimationOptions.CurveEaseInOut, () => {
				oldTableView.Frame = new RectangleF (-calendarView.Frame.Width, oldTableView.Frame.Top, oldTableView.Frame.Width, oldTableView.Frame.Height);
				currentCalendarTableView.Frame = new RectangleF (0, currentCalendarTableView.Frame.Top, currentCalendarTableView.Frame.Width, currentCalendarTableView.Frame.Height);
			}, () => {
				// After the slide the old table is destroyed, unless the current table has already
				// been torn down, for example by Dispose during the animation.
				if (currentCalendarTableView != null && currentCalendarTableView.Layer != null) {
					DestroyCalendarTableView (oldTableView);
				}
			});
		}

		/// <summary>
		/// Mirror of HandleLeftAnimation: the new table starts one width to the left and the old
		/// one leaves to the right.
		/// </summary>
		void HandleRightAnimation (int newIndex)
		{
			PointF oldTableViewOffset = currentCalendarTableView.ContentOffset;
			UITableView newCalendarTableView = CreateCalendarTableViewWithDayIndex(newIndex);

			newCalendarTableView.Frame = new RectangleF (-calendarView.Frame.Width, newCalendarTableView.Frame.Y, newCalendarTableView.Frame.Width, newCalendarTableView.Frame.Height);
			calendarView.InsertSubviewBelow (newCalendarTableView, bottomBannerView);
			if (GaltatiaAppDelegate.Instance ().IOSVersion >= 7f) {
				newCalendarTableView.SeparatorStyle = UITableViewCellSeparatorStyle.SingleLine;
				newCalendarTableView.SeparatorInset = new UIEdgeInsets (0, 0, 0, 0);
			}

			newCalendarTableView.ReloadData ();

			newCalendarTableView.ContentOffset = oldTableViewOffset;

			UITableView oldTableView = currentCalendarTableView;
			currentCalendarTableView = newCalendarTableView;
			currentSelectedDayIndex = newIndex;
			UpdateDayChanged ();
			daysScrollView.SetDayViewSelected (currentSelectedDayIndex);

			UIView.Animate (0.3, 0, UIViewAnimationOptions.CurveEaseInOut, () => {
				oldTableView.Frame = new RectangleF (calendarView.Frame.Width, oldTableView.Frame.Top, oldTableView.Frame.Width, oldTableView.Frame.Height);
				currentCalendarTableView.Frame = new RectangleF (0, currentCalendarTableView.Frame.Top, currentCalendarTableView.Frame.Width, currentCalendarTableView.Frame.Height);
			}, () => {
				if (currentCalendarTableView != null && currentCalendarTableView.Layer != null) {
					DestroyCalendarTableView (oldTableView);
				}
			});
		}

		#endregion

		/// <summary>
		/// True only when the booked slot has the same type and, for collections, the same store
		/// and postcode. A booking at a different collection point returns false, so the calendar
		/// does not jump to it.
		/// </summary>
		private bool IsChoosingForExistingBooking() 
		{
			if (slotController.IsSlotBooked () && slotController.ChosenSlotDetails ().SlotType == slotType) {
				if (slotType == SlotType.Delivery ||
					(virtualStoreId == slotController.ChosenSlotDetails ().VirtualStoreID && postcode == slotController.ChosenSlotDetails ().Postcode)) {
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// displayName is built as name plus ", " plus postcode; with an empty postcode "Home, "
		/// becomes "Home", because TrimEnd strips any trailing mix of commas and spaces.
		/// </summary>
		private void UpdateAddressLabel()
		{
			locationLabel.Text = displayName.TrimEnd(new char[]{',',' '});
		}

		private void InitialiseUIControls()
		{
			toLabel.Text = GroceryResources.AVOCADO_TO_LABEL;
			toLabel.Font = UIFontExtensions.HelveticaNeueMediumFont (16f);
			toLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey ();

			locationLabel.Font = UIFontExtensions.HelveticaNeueMediumFont (16f);
			locationLabel.TextColor = UIColorExtensions.GaltatiaTimeGrey ();			
			locationLabel.Text = displayName;

			monthLabel.Font = UIFontExtensions.HelveticaNeueMediumFont (15f);
			monthLabel.TextColor = UIColorExtensions.GaltatiaTitleTextColour ();

			// The change button opens the address or collection-point picker; it is hidden in
			// amend mode, and for delivery also when the app option hides address changes.
			changeButton = GaltatiaButtonExtensions.GaltatiaGreyButton (GroceryResources.Avocado_Change_Button_Title, ChangeButtonRect.Size);
			changeButton.Frame = new RectangleF (ChangeButtonRect.Location, ChangeButtonRect.Size);
			changeButton.TouchUpInside += ChangeButtonPressed;		
			changeButton.Hidden = groceryController.IsInAmendOrderMode ();
			headerView.AddSubview (changeButton);

            if (slotType == SlotType.Delivery && GroceryIOC.Resolve<IAppOptions>().GetApplicationOption(ApplicationOption.HideChangeAddress))
            {
                changeButton.Hidden = true;
            }
		}

		#region update UI state

		/// <summary>
		/// Idle reveals the screen and hides progress; the three waiting states only show progress
		/// and leave visibility as it was.
		/// </summary>
		void UpdateState (ChooseSlotState newState)
		{

			switch (newState) {

				case ChooseSlotState.Idle:

					calendarView.Hidden = false;
					headerView.Hidden = false;

					if (bottomBannerView != null) {
						bottomBannerView.Hidden = false;
					}

					ShowProgress (false, false);

				break;

				case ChooseSlotState.WaitingChosenSlotInfo:
				case ChooseSlotState.WaitingCollectionPointAddress:
				case ChooseSlotState.Initialising:

					ShowProgress (true, false);

				break;

				// LoadingSlots and BookingSlot use bottomBannerView without a null check, so they
				// may only be entered after InitialiseCalendarView has created the banner.
				case ChooseSlotState.LoadingSlots:

					calendarView.Hidden = false;
					headerView.Hidden = false;
					bottomBannerView.Hidden = false;
					ShowProgress (true, false);

				break;

				case ChooseSlotState.BookingSlot:

					calendarView.Hidden = false;
					headerView.Hidden = false;
					bottomBannerView.Hidden = false;
					// The booking overlay shows the reserving title with the slot's date and time
					// string built in ContinueWithSlotBooking.
					ShowProgress (true, true, GroceryResources.Avocado_Reserving_Slot_Title, bookingSlotDateString, false);
				break;

			}

			// Recorded after the UI change; HandleSlotsUpdated reads it to pick its branch.
			state = newState;
		}

		#endregion

		#region event handlers

		/// <summary>
		/// The chosen slot is reset and refreshed for the new address; HandleChosenSlotUpdated then
		/// calls ReloadUIState.
		/// </summary>
		void HandleAddressChanged ()
		{
			AddChosenSlotEventHandlers (true);

			slotController.ResetChosenSlot ();
			slotController.RefreshChosenSlot ();

			UpdateState (ChooseSlotState.WaitingChosenSlotInfo);
		}

		/// <summary>
		/// Shared handler for both the initial week load and single-day loads. An Idle update state
		/// counts as success; any other state is handled as a failure using SlotsUpdateResponse.
		/// </summary>
		void HandleSlotsUpdated ()
		{
			if (slotController.SlotsUpdateState() == SlotState.Idle) {

				if (state == ChooseSlotState.Initialising) {

					calendarView.Hidden = false;
					headerView.Hidden = false;
					UpdateAddressLabel();

					InitialiseCalendarView ();
					UpdateDayChanged ();

				} else {
					// A day load that succeeded slides toward the requested day, left when it is
					// later than the current one; if it is still not loaded, only the banner and
					// month label refresh.
					if (slotController.SlotsLoadedForDayIndex (updatingSelectedDayIndex)) {
						if (updatingSelectedDayIndex > currentSelectedDayIndex) {
							HandleLeftAnimation (updatingSelectedDayIndex);
						} else {
							HandleRightAnimation (updatingSelectedDayIndex);
						}
					} else {
						UpdateDayChanged ();
					}
				}
				UpdateState (ChooseSlotState.Idle);
			} else {
				ActionResponse response = slotController.SlotsUpdateResponse ();
				// The first load shows a retry alert for retryable status codes, whose retry
				// reloads the week. Any other failure shows the error and hides the calendar.
				if (state == ChooseSlotState.Initialising) {

					if (slotType == SlotType.CollectionPoint) {

						if (AppDelegate.Instance ().ReTryNeededForResponseStatusCode(response.ResponseVO.StatusCode)) {
							AppDelegate.Instance ().ShowOkRetryAlert(response, ApiErrorContext.ListCollectionSlots, ApplicationContext.ChooseCollectionSlot, HandleSlotsUpdatingErrorAlert);

						} else {

							AppDelegate.Instance ().ShowOkAlert (response, ApiErrorContext.ListCollectionSlots, ApplicationContext.ChooseCollectionSlot);
							ListSlotsErrorState ();
						}

					} else {

						if (AppDelegate.Instance ().ReTryNeededForResponseStatusCode(response.ResponseVO.StatusCode)) {
							AppDelegate.Instance ().ShowOkRetryAlert(response, ApiErrorContext.ListDeliverySlots, ApplicationContext.ChooseDeliverySlot, HandleSlotsUpdatingErrorAlert);

						} else {

							AppDelegate.Instance ().ShowOkAlert (response, ApiErrorContext.ListDeliverySlots, ApplicationContext.ChooseDeliverySlot);
							ListSlotsErrorState ();
						}

					}

				} else {

					// A failed day load may have no response, so the alert is shown only when
					// there is one. The current day is then redrawn, sliding in from the side the
					// user was moving toward.
					if (response != null) {
						if (slotType == SlotType.CollectionPoint) {
							AppDelegate.Instance ().ShowOkAlert (response, ApiErrorContext.ListCollectionSlots, ApplicationContext.ChooseCollectionSlot);
						} else {
							AppDelegate.Instance ().ShowOkAlert (response, ApiErrorContext.ListDeliverySlots, ApplicationContext.ChooseDeliverySlot);
						}
					}

					if (currentSelectedDayIndex < updatingSelectedDayIndex) {

						HandleLeftAnimation (currentSelectedDayIndex);

					} else {

						HandleRightAnimation (currentSelectedDayIndex);
					}

					UpdateState (ChooseSlotState.Idle);
				}
			}
		}

		void HandleSlotsUpdating ()
		{
			ShowProgress(true, false);
		}

		/// <summary>
		/// Delivery slots are loaded by week alone; collection slots also need the postcode and
		/// store id.
		/// </summary>
		void UpdateWeekSlots (int weekNumber)
		{
			if (slotType == SlotType.Delivery) {
				slotController.LoadDeliverySlots (weekNumber);
			} else {
				slotController.LoadCollectionSlots (weekNumber, postcode, virtualStoreId);
			}
		}

		#endregion

		#region calendar view

		private void InitialiseCalendarView()
		{
			// The booked position is recomputed from the controller each time the calendar is
			// built; DayIndexForBookedSlot returns -1 when it is not found, and the section comes
			// back as an int that is cast to DaySection.
			bookedSlotDayIndex = -1;
			bookedSlotIndex = -1;

			if (IsChoosingForExistingBooking ()) {
				int section = -1;
				bookedSlotDayIndex = slotController.DayIndexForBookedSlot (out section, out bookedSlotIndex);
				bookedSlotDaySection = (DaySection)section;

				if (bookedSlotDayIndex != -1) {
					currentSelectedDayIndex = bookedSlotDayIndex;
				}
			}


			selectedSlotDayIndex = -1;
			selectedSlotIndex = -1;
			// With no selection and no booking, both index pairs are -1 and the sections are
			// equal, so UpdateDayChanged treats the selection as unchanged and keeps the book
			// button disabled.
			selectedSlotDaySection = bookedSlotDaySection;

			DestroyDaysScrollView ();
			daysScrollView = new DaysScrollView (this, DaysScrollViewLocation);
			daysScrollView.Initialise (slotController.DaySlots(), currentSelectedDayIndex);
			calendarView.AddSubview (daysScrollView);
			
			// The banner is created only once; creating it also shrinks calendarView to end at the
			// banner's top.
			CreateBottomBannerView ();
			bottomBannerView.EnableButton (false);

			CreateCalendarScrollView ();

			// Any earlier table is destroyed before the table for the current day is built.
			DestroyCalendarTableView (currentCalendarTableView);
			currentCalendarTableView = CreateCalendarTableViewWithDayIndex(currentSelectedDayIndex);
			calendarView.AddSubview (currentCalendarTableView);
			if (GaltatiaAppDelegate.Instance ().IOSVersion >= 7f) {
				currentCalendarTableView.SeparatorStyle = UITableViewCellSeparatorStyle.SingleLine;
				currentCalendarTableView.SeparatorInset = new UIEdgeInsets (0, 0, 0, 0);
			}

			currentCalendarTableView.ReloadData ();
			
			View.AddSubview (bottomBannerView);

			// If the booking lies on the day being shown, it becomes the selection and the table
			// scrolls to that row.
			if (bookedSlotDayIndex == currentSelectedDayIndex) {
				selectedSlotDayIndex = bookedSlotDayIndex;
				selectedSlotDaySection = bookedSlotDaySection;
				selectedSlotIndex = bookedSlotIndex;
				currentCalendarTableView.ScrollToRow (NSIndexPath.FromRowSection (bookedSlotIndex, (int)bookedSlotDaySection), UITableViewScrollPosition.Top, true);
			} else {

				// When opening on the first day, the view moves to the next day if the first has
				// no slots or it is noon or later; e.g. at 14:00 day 1 is shown.
				if (currentSelectedDayIndex == 0) {
					if (!slotController.SlotsAvailableForDayIndex (currentSelectedDayIndex) || DateTime.Now.Hour >= 12) {
						HandleLeftAnimation (currentSelectedDayIndex + 1);
					}
				}
			}

			AddAccessibilityIDs ();

		}

		/// <summary>
		/// The table fills calendarView below the day strip; its source calls back into this
		/// controller for slots and selection.
		/// </summary>
		private UITableView CreateCalendarTableViewWithDayIndex (int dayIndex)
		{
			UITableView dayTableView = new UITableView (new RectangleF (0, daysScrollView.Frame.Bottom, calendarView.Frame.Width, calendarView.Frame.Height - daysScrollView.Frame.Bottom));
			dayTableView.Source = new DaySlotsTableViewSource (this, dayIndex);

			return dayTableView;
		}

		/// <summary>
		/// The Layer check skips views already torn down; the source is disposed and detached
		/// before the table itself.
		/// </summary>
		private void DestroyCalendarTableView (UITableView tableView)
		{
			if (tableView != null && tableView.Layer != null) {
				tableView.Layer.RemoveAllAnimations ();
				tableView.RemoveFromSuperview ();
				if (tableView.Source != null) {
					tableView.Source.Dispose ();
					tableView.Source = null;
				}
				tableView.Dispose ();
			}
		}

		#endregion

		#region bottom banner and scroll view

		private void CreateBottomBannerView()
		{
			if (bottomBannerView == null) {
				// The button title depends on amend mode. The banner is pinned to the bottom of
				// the root view, and calendarView's height is cut to end where the banner starts.
				String buttonTitle = !groceryController.IsInAmendOrderMode () ? GroceryResources.Avocado_Book_Slot_Title : GroceryResources.Avocado_Book_Slot_Amend_Title;
				bottomBannerView = UIViewExtensions.LoadViewFromNib ("BottomBannerView", View) as BottomBannerView;
				bottomBannerView.Initialise (buttonTitle, BookSlotButtonPressed, groceryController.IsInAmendOrderMode());

				bottomBannerView.SetBannerButtonAccessibilityID ("book_slot_btn");

				bottomBannerView.Frame = new RectangleF (0, View.Frame.Height - bottomBannerView.Frame.Height, bottomBannerView.Frame.Width, bottomBannerView.Frame.Height);
				calendarView.Frame = new RectangleF (calendarView.Frame.X, calendarView.Frame.Y, calendarView.Frame.Width, bottomBannerView.Frame.Top - calendarView.Frame.Y);
			}
		}

		private void DestroyBottomBannerView()
		{
			if (bottomBannerView != null) {
				bottomBannerView.RemoveFromSuperview ();
				bottomBannerView.Dispose ();
				bottomBannerView = null;
			}
		}

		private void CreateCalendarScrollView()
		{
			if (calendarScrollView == null) {
				// One page per day: with 7 days and a 320-point width, the content width is 2240.
				// It is built once, on the first calendar build.
				calendarScrollView = new UIScrollView (new RectangleF (0, daysScrollView.Frame.Bottom, calendarView.Frame.Width, calendarView.Frame.Height - daysScrollView.Frame.Bottom));
				calendarScrollView.ContentSize = new SizeF (calendarScrollView.Frame.Width * slotController.DaySlots().Count(), calendarScrollView.Frame.Height);
				calendarScrollView.PagingEnabled = true;
				calendarScrollView.BackgroundColor = UIColor.Clear;
			}
		}

		private void DestroyDaysScrollView()
		{
			if (daysScrollView != null) {
				daysScrollView.RemoveFromSuperview ();
				daysScrollView.Dispose ();
			}
		}

		#endregion

		#region Book Slot
		private void BookSlotButtonPressed(object sender, EventArgs e)
		{

			// Switching between delivery and collection asks for confirmation first; the message
			// matches the type of the existing booking.
			if (slotController.IsSlotBooked () && slotController.ChosenSlotDetails ().SlotType != slotType) {

				string switchTypeMessage;
				if (slotController.ChosenSlotDetails ().SlotType == SlotType.Delivery) {
					switchTypeMessage = GroceryResources.Avocado_Change_Slot_Delivery_Warning_Message;
				} else {
					switchTypeMessage = GroceryResources.Avocado_Change_Slot_Collection_Warning_Message;
				}

				UIAlertView switchTypeAlert = new UIAlertView ();
				switchTypeAlert.Title = GroceryResources.Avocado_Change_Slot_Type_Warning_Title;
				switchTypeAlert.Message = switchTypeMessage;
				switchTypeAlert.AddButton (GroceryResources.NO);
				switchTypeAlert.AddButton (GroceryResources.YES);

				// Buttons are added as NO then YES, so index 1 is YES and only that continues the
				// booking.
				switchTypeAlert.Clicked += (object alertView, UIButtonEventArgs b) => { if (b.ButtonIndex == 1) {
						ContinueWithSlotBooking ();
					} };
				switchTypeAlert.Show ();

			} else {
				ContinueWithSlotBooking ();
			}
		}

		private void ContinueWithSlotBooking()
		{

			Slot slot = null;

			// The slot is taken from the selected day, section and index; if the section is
			// neither Morning nor Afternoon, slot stays null and nothing is booked.
			if (selectedSlotDaySection == DaySection.Morning) {
				slot = slotController.MorningSlotsForDayIndex (selectedSlotDayIndex).ElementAt (selectedSlotIndex);
			} else if (selectedSlotDaySection == DaySection.Afternoon) {
				slot = slotController.AfternoonSlotsForDayIndex (selectedSlotDayIndex).ElementAt (selectedSlotIndex);
			}

			if (slot != null) {

				// The old provider is unsubscribed before the field is replaced, so it cannot
				// deliver callbacks into this booking.
				if (bookSlotProvider != null) {
					AddBookSlotEventHandlers (false);
				}

				if (slotType == SlotType.Delivery) {

					bookSlotProvider = GroceryIOC.Resolve<IBookSlotProvider> ();
					bookSlotProvider.InitialiseWithDeliverySlot (slot);

				} else {

					bookSlotProvider = GroceryIOC.Resolve<IBookSlotProvider> ();
					bookSlotProvider.InitialiseWithCollectionSlot (slot, virtualStoreId, postcode);

				}

				// Gives the weekday, day number, month name and start time, then " - " and the end
				// time, for the progress subtitle.
				bookingSlotDateString = slot.StartTime.ToString("dddd d MMMM, HH:mm") + slot.EndTime.ToString(" - HH:mm");

				// Handlers are attached before Update, so a fast response is not missed.
				AddBookSlotEventHandlers (true);
				UpdateState (ChooseSlotState.BookingSlot);

				bookSlotProvider.Update (true);
			}
		}

		/// <summary>
		/// On success the provider is released, the confirmation screen is pushed and the basket is
		/// refreshed.
		/// </summary>
		private void HandleBookSlotResponse (ActionResponse response)
		{
			AddBookSlotEventHandlers (false);
			bookSlotProvider = null;
			UpdateState(ChooseSlotState.Idle);

			SlotBookConfirmationViewController confirmationVC = new SlotBookConfirmationViewController ();
			NavigationController.PushViewController (confirmationVC, true);
			GroceryIOC.Resolve<IBasketController> ().RefreshBasketItems ();
        }

        private void HandleBookSlotProviderUpdating ()
		{
			UpdateState (ChooseSlotState.BookingSlot);
		}

		/// <summary>
		/// A retryable error offers a retry that re-sends the same provider's request; any other
		/// error clears the provider and returns to Idle.
		/// </summary>
		private void HandlerBookSlotErrorResponse (ActionResponse response)
		{
			if (slotType == SlotType.CollectionPoint) {
				if (AppDelegate.Instance ().ReTryNeededForResponseStatusCode(response.ResponseVO.StatusCode)) {
					AppDelegate.Instance ().ShowOkRetryAlert(response, ApiErrorContext.ChooseCollectionSlot, ApplicationContext.ChooseCollectionSlot, HandleBookSlotErrorAlert);

				} else {

					AppDelegate.Instance ().ShowOkAlert (response, ApiErrorContext.ChooseCollectionSlot, ApplicationContext.ChooseCollectionSlot);
					BookSlotErrorState ();
				}
			} else {
				if (AppDelegate.Instance ().ReTryNeededForResponseStatusCode(response.ResponseVO.StatusCode)) {
					AppDelegate.Instance ().ShowOkRetryAlert(response, ApiErrorContext.ChooseDeliverySlot, ApplicationContext.ChooseDeliverySlot, HandleBookSlotErrorAlert);

				} else {

					AppDelegate.Instance ().ShowOkAlert (response, ApiErrorContext.ChooseDeliverySlot, ApplicationContext.ChooseDeliverySlot);
					BookSlotErrorState ();
				}
			}
		}
		#endregion

		#region collection point address response
		private void HandleCollectionAddressResponse (ActionResponse response)
		{
			AddCollectionAddressEventHandlers (false);
			// The postcode is replaced by the one the address response returns, and that value is
			// then used for the collection slot load.
			postcode = collectionAddressProvider.Entity ().Postcode;
			displayName = collectionAddressProvider.Entity ().CollectionPointAddress + ", " + postcode;
			collectionAddressProvider = null;
			UpdateState (ChooseSlotState.Initialising);
			UpdateWeekSlots (initialWeekNumber);
		}

		private void HandleCollectionAddressErrorResponse (ActionResponse response)
		{
			// The progress overlay is hidden before the alert, since no slot load follows until a
			// retry succeeds.
			ShowProgress (false, false);

			if (AppDelegate.Instance ().ReTryNeededForResponseStatusCode(response.ResponseVO.StatusCode)) {
				AppDelegate.Instance ().ShowOkRetryAlert(response, ApiErrorContext.GetCollectionPointAddress, ApplicationContext.ChooseCollectionSlot, HandleGetCollectionPointAddressErrorAlert);

			} else {

				AppDelegate.Instance ().ShowOkAlert (response, ApiErrorContext.GetCollectionPointAddress, ApplicationContext.ChooseCollectionSlot);
				GetCollectionPointErrorState ();
			}
			
		}
		#endregion

		#region chosen slot info

		/// <summary>
		/// Clears collectionPointChanged so a pending picker result is not reloaded a second time
		/// by ViewDidAppear after this reload.
		/// </summary>
		private void HandleChosenSlotUpdated (ActionResponse response)
		{
			AddChosenSlotEventHandlers (false);
			collectionPointChanged = false;

			if (groceryController.IsInAmendOrderMode ()) {
				slotType = slotController.ChosenSlotDetails ().SlotType;
				initialWeekNumber = slotController.ChosenSlotDetails ().WeekNumber;

				SetupTitle ();

				if (slotType == SlotType.CollectionPoint) {
					virtualStoreId = slotController.ChosenSlotDetails ().VirtualStoreID;
					postcode = slotController.ChosenSlotDetails ().Postcode;
				}
			}

			ReloadUIState ();
		}

		/// <summary>
		/// Same retry-or-give-up pattern as the other errors; giving up stops listening and hides
		/// the calendar.
		/// </summary>
		private void HandleChosenSlotUpdateError (ActionResponse response)
		{
			ShowProgress (false, false);

			if (slotType == SlotType.CollectionPoint) {

				if (AppDelegate.Instance ().ReTryNeededForResponseStatusCode(response.ResponseVO.StatusCode)) {
					AppDelegate.Instance ().ShowOkRetryAlert(response, ApiErrorContext.GetChosenSlotInfo, ApplicationContext.ChooseCollectionSlot, HandleChosenSlotInfoErrorAlert);

				} else {

					AppDelegate.Instance ().ShowOkAlert (response, ApiErrorContext.GetChosenSlotInfo, ApplicationContext.ChooseCollectionSlot);
					GetChosenSlotInfoErrorState ();
				}

			} else {

				if (AppDelegate.Instance ().ReTryNeededForResponseStatusCode(response.ResponseVO.StatusCode)) {
					AppDelegate.Instance ().ShowOkRetryAlert(response, ApiErrorContext.GetChosenSlotInfo, ApplicationContext.ChooseDeliverySlot, HandleChosenSlotInfoErrorAlert);

				} else {

					AppDelegate.Instance ().ShowOkAlert (response, ApiErrorContext.GetChosenSlotInfo, ApplicationContext.ChooseDeliverySlot);
					GetChosenSlotInfoErrorState ();
				}
			}
		}

		#endregion

		private void ChangeButtonPressed (object sender, EventArgs e)
		{
			// The pushed screen gets this controller as its delegate; its result comes back
			// through AddressChanged or CollectionPointChanged and is acted on in ViewDidAppear.
			if (slotType == SlotType.Delivery) {
				ListDeliveryAddressViewController deliveryAddressViewController = new ListDeliveryAddressViewController (this);
				this.NavigationController.PushViewController (deliveryAddressViewController, true);

			} else {
				ChooseCollectionPointViewController collectionPointViewController = new ChooseCollectionPointViewController (this);
				this.NavigationController.PushViewController (collectionPointViewController, true);

			}
		}

		private void UpdateDayChanged ()
		{
			if (bottomBannerView != null) {
				// Book is enabled only when the selection differs from the booking. With day 2
				// morning row 1 booked, tapping that row disables it, while tapping afternoon row
				// 1 enables it.
				bottomBannerView.EnableButton (!(selectedSlotIndex == bookedSlotIndex && selectedSlotDayIndex == bookedSlotDayIndex && selectedSlotDaySection == bookedSlotDaySection));
			}
			monthLabel.Text = slotController.MonthNameForDayIndex (currentSelectedDayIndex).ToUpper();
		}

		#region ISlotDelegate implementation
		public void SlotSelected (int dayIndex, DaySection daySection, int slotIndex)
		{
			selectedSlotDayIndex = dayIndex;
			selectedSlotDaySection = daySection;
			selectedSlotIndex = slotIndex;
			UpdateDayChanged ();

			// Reloading redraws the selection mark; saving and restoring the offset stops the
			// reload from moving the scroll position.
			PointF oldTableViewOffset = currentCalendarTableView.ContentOffset;
			currentCalendarTableView.ReloadData ();
			currentCalendarTableView.ContentOffset = oldTableViewOffset;

		}

		/// <summary>
		/// A selection on any day hides the booking mark everywhere, because the booked branch is
		/// used only while nothing is selected; with no match it returns -1 and Morning.
		/// </summary>
		public int SelectedSlotIndexForDayIndex (int dayIndex, out DaySection daySection)
		{
			daySection = DaySection.Morning;

			if (selectedSlotDayIndex != -1) {
				if (selectedSlotDayIndex == dayIndex) {
					daySection = selectedSlotDaySection;
					return selectedSlotIndex;
				}
			} else if (bookedSlotDayIndex != -1) {
				if (bookedSlotDayIndex == dayIndex) {
					daySection = bookedSlotDaySection;
					return bookedSlotIndex;
				}
			}

			return -1;
		}

		/// <summary>
		/// Here "available" means the day's slots have been loaded.
		/// </summary>
		public bool SlotsAvailableForIndex (int dayIndex)
		{
			return slotController.SlotsLoadedForDayIndex (dayIndex);
		}

		public IEnumerable<Slot> MorningSlotsForIndex (int dayIndex)
		{
			return slotController.MorningSlotsForDayIndex (dayIndex);
		}

		public IEnumerable<Slot> AfternoonSlotsForIndex (int dayIndex)
		{
			return slotController.AfternoonSlotsForDayIndex (dayIndex);
		}

		#endregion

		#region IDaySlotProvider implementation

		/// <summary>
		/// A tap on the current day is not greater than it, so it takes the right animation and
		/// redraws the same day.
		/// </summary>
		public void DaySelectedWithIndex (int dayIndex)
		{

			SendAnalyticsInfo("Tap");

			if (slotController.SlotsLoadedForDayIndex (dayIndex)) {

				if (dayIndex > currentSelectedDayIndex) {
					HandleLeftAnimation (dayIndex);
				} else {
					HandleRightAnimation (dayIndex);
				}

			} else {

				updatingSelectedDayIndex = dayIndex;
				slotController.LoadSlotsForDayIndex (dayIndex);
				UpdateState (ChooseSlotState.LoadingSlots);
			}
		}

		#endregion

		#region collection point delegate
		/// <summary>
		/// Only stores the choice and sets the flag; the reload waits for ViewDidAppear. A page
		/// text that does not parse gives page 0.
		/// </summary>
		public void CollectionPointChanged(string postcode, string virtualStoreId, string pageNo)
		{
			collectionPointChanged = true;
			this.postcode = postcode;
			this.virtualStoreId = virtualStoreId;

			if (!int.TryParse (pageNo, out pageNumber)) {
				pageNumber = 0;
			}
		}
		#endregion

		#region address delegate
		public void AddressChanged()
		{
			addressHasChanged = true;
		}
		#endregion

		#region error dialogs

		private void HandleGetCollectionPointAddressErrorAlert(object sender, UIButtonEventArgs e)
		{
			// Index 1 is the retry button: the same address provider is asked again while its
			// handlers remain attached.
			if (e.ButtonIndex == 1) {
				collectionAddressProvider.Update (true);
				ShowProgress (true, false);
			} else {
				GetCollectionPointErrorState ();
			}
		}

		private void GetCollectionPointErrorState ()
		{
			AddCollectionAddressEventHandlers (false);
			collectionAddressProvider = null;
			// The calendar is hidden; the header's visibility is left as it was.
			calendarView.Hidden = true;
		}

		private void HandleBookSlotErrorAlert (object sender, UIButtonEventArgs e)
		{
			if (e.ButtonIndex == 1) {
				// Retries the same booking request, whose handlers are still attached.
				bookSlotProvider.Update (true);
			} else {
				BookSlotErrorState ();
			}
		}

		private void BookSlotErrorState ()
		{
			AddBookSlotEventHandlers (false);
			bookSlotProvider = null;
			UpdateState (ChooseSlotState.Idle);
		}

		private void HandleChosenSlotInfoErrorAlert(object sender, UIButtonEventArgs e)
		{
			// A retry keeps the chosen-slot handlers attached so HandleChosenSlotUpdated still
			// resumes the flow.
			if (e.ButtonIndex == 1) {
				slotController.RefreshChosenSlot ();
			} else {
				GetChosenSlotInfoErrorState ();
			}
		}

		private void GetChosenSlotInfoErrorState()
		{
			AddChosenSlotEventHandlers (false);
			calendarView.Hidden = true;
		}

		private void HandleSlotsUpdatingErrorAlert(object sender, UIButtonEventArgs e)
		{
			if (e.ButtonIndex == 1) {
				// The state is still Initialising, so a successful retry builds the full calendar.
				UpdateWeekSlots (initialWeekNumber);
			} else {
				ListSlotsErrorState ();
			}
		}

		private void ListSlotsErrorState ()
		{
			ShowProgress (false, false);
			calendarView.Hidden = true;
		}

		#endregion

		#region outlets

		/// <summary>
		/// Nib outlets; headerView and calendarView are hidden in ViewDidLoad until slots load.
		/// </summary>
		[Outlet]
		UIView headerView { get; set; }

		[Outlet]
		UIView calendarView { get; set; }

		[Outlet]
		UILabel monthLabel { get; set; }

		[Outlet]
		UILabel toLabel { get; set; }

		[Outlet]
		UILabel locationLabel { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (headerView != null) {
				headerView.Dispose ();
				headerView = null;
			}

			if (calendarView != null) {
				calendarView.Dispose ();
				calendarView = null;
			}

			if (monthLabel != null) {
				monthLabel.Dispose ();
				monthLabel = null;
			}

			if (toLabel != null) {
				toLabel.Dispose ();
				toLabel = null;
			}

			if (locationLabel != null) {
				locationLabel.Dispose ();
				locationLabel = null;
			}
		}

		#endregion

		/// <summary>
		/// Idle shows the screen, the two Waiting states and Initialising cover data fetched before
		/// the calendar exists, LoadingSlots covers a single day, and BookingSlot covers a
		/// reservation request.
		/// </summary>
		private enum ChooseSlotState
		{
			Idle,
			WaitingCollectionPointAddress,
			WaitingChosenSlotInfo,
			Initialising,
			LoadingSlots,
			BookingSlot
		}

	}
}
