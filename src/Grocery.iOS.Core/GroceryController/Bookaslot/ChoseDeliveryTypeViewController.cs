/*
 * Shows the book-a-slot choice between home delivery and click and collect. When a slot is already
 * reserved, it also shows a card describing that reservation. ViewDidLoad builds the card contents
 * in code once. Each ViewDidAppear subscribes to the slot controller and the address provider,
 * shows progress and asks both to refresh. Their success and error callbacks set two received
 * flags, and progress hides only when both are set. The slot callback lays out the cards for the
 * reserved slot type and rewires the reserved card's button, while HandleState greys out both
 * default cards whenever either source is in an error state.
 */
using System;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using Galtatia.iOS.UI;
using System.Drawing;
using CCube.Grocery.Entity.Tactical;
using CCube.Grocery;
using Grocery.Resources;
using Grocery.Common;
using Galtatia.Common.Providers;
using System.Globalization;
using CCube.Core.ActionVOs;

namespace Grocery.iOS
{
	/// <summary>
	/// Exposes the class to the Objective-C runtime under this name, which lets the [Outlet]
	/// properties below be connected from the interface file.
	/// </summary>
	[Register ("ChoseDeliveryTypeViewController")]
	public class ChoseDeliveryTypeViewController : GroceryViewController
	{
		/// <summary>
		/// Guard flags for the two AddGet...EventHandlers methods: each records whether that set of
		/// handlers is currently attached, so repeated calls never subscribe twice.
		/// </summary>
		bool getDeliveryAddressEventHandlers = false;
		bool getChosenSlotInfoEventHandlers = false;
		/// <summary>
		/// Each of these two flags is set false when its request starts and true when its success
		/// or error callback arrives. HandleProgressView hides progress only when both are true.
		/// </summary>
		bool ChosetSlotResponseReceived = false;
		bool getDefaultDeliveryAddressReceived = false;
		/// <summary>
		/// True only while the shown reservation is click and collect. It decides whether the click
		/// and collect buttons skip straight to slot choice, and which handler
		/// RefreshReservedSlotButton attaches.
		/// </summary>
		bool isClickAndCollectResved = false;
		/// <summary>
		/// Resolved once when the controller is built and used for both requests and event
		/// subscriptions, so Dispose unsubscribes from the same instance it subscribed to.
		/// </summary>
		ISlotController slotController = GroceryIOC.Resolve<ISlotController> ();
		UILabel weekDay;
		UILabel day; 
		UILabel month;
		UILabel message;
		UILabel serviceChargeData;
		UILabel serviceChargeLabel;
		UILabel timeLabel;
		UILabel timeData;
		UILabel deliverToData;
		UILabel homedeliveryReservedLabel;
		UIImageView deliveryTruckImageView;
		UIImageView cCImageView;
		UIImageView hDPricePing;
		UIImageView cCPricePing;
		UIImageView reservedPricePing;
		UILabel reservedFromLabel;
		UILabel reservedPriceLabel;
		/// <summary>
		/// Records which handler, if any, is attached to reservedSlotButton's TouchUpInside, so
		/// RefreshReservedSlotButton can swap it instead of stacking a second one.
		/// </summary>
		ReservedSlotButtonState buttonState;
		UILabel clickCollectLabel;
		UILabel cChelperLabel;
		UILabel homeDeliveryhelperLabel;
		UILabel homeDeliveryLabel;
		/// <summary>
		/// Bundle paths without extension. BookAslotImage joins them with ImageExtension through
		/// the main bundle, and HandleChosenSlotUpdated joins them with a dot for
		/// UIImage.FromBundle.
		/// </summary>
		private const string ClickAndCollectImagePath = "Images/BookASlot/click_&_collect_image";
		private const string HomeDeliveryImagePath = "Images/BookASlot/home_delivery_image";
        private const string ImageExtension = "png";

		/// <summary>
		/// Outlets filled from the interface file. ReleaseDesignerOutlets disposes each one and
		/// sets it to null.
		/// </summary>
		[Outlet]
		MonoTouch.UIKit.UIButton clickAndCollectButton { get; set; }

		[Outlet]
		MonoTouch.UIKit.UIButton clickCollectButton { get; set; }

		[Outlet]
		MonoTouch.UIKit.UIImageView defaultCCImageBackgroundView { get; set; }

		[Outlet]
		MonoTouch.UIKit.UIView defaultclickAndCollectView { get; set; }

		[Outlet]
		MonoTouch.UIKit.UIImageView defaultHomedeliveryImageBackgroundView { get; set; }

		[Outlet]
		MonoTouch.UIKit.UIView defaultHomeDeliveryView { get; set; }

		[Outlet]
		MonoTouch.UIKit.UILabel headingHelperText { get; set; }

		[Outlet]
		MonoTouch.UIKit.UILabel headingLabel { get; set; }

		[Outlet]
		MonoTouch.UIKit.UIButton homeDeliveryButton { get; set; }

		[Outlet]
		MonoTouch.UIKit.UIButton reservedSlotButton { get; set; }

		[Outlet]
		MonoTouch.UIKit.UIImageView reservedSlotImageView { get; set; }

		[Outlet]
		MonoTouch.UIKit.UIImageView reservedSlotImageVIew { get; set; }

		[Outlet]
		MonoTouch.UIKit.UIScrollView scrollView { get; set; }

		[Outlet]
		MonoTouch.UIKit.UIView SlotReseverdView { get; set; }

		/// <summary>
		/// Loads the view from the interface named after the class. The five boolean arguments are
		/// interpreted by GroceryViewController.
		/// </summary>
		public ChoseDeliveryTypeViewController ()
			: base ("ChoseDeliveryTypeViewController", null, false, false, false, false, false)
		{

		}

		public override void DidReceiveMemoryWarning ()
		{
			base.DidReceiveMemoryWarning ();
		}

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();
			// Nothing is attached to reservedSlotButton yet, so the state starts at Empty;
			// RefreshReservedSlotButton's first branch depends on this.
			buttonState = ReservedSlotButtonState.Empty;
			View.SetAccessibilityId("bookaslottype_home_accessibility_id");
			var titleTextAttributes = new UITextAttributes();
			titleTextAttributes.TextColor = UIColorExtensions.GaltatiaTitleTextColour();
			titleTextAttributes.TextShadowOffset = new UIOffset(0, 0);
			titleTextAttributes.TextShadowColor  = UIColor.White;
			titleTextAttributes.Font = UIFontExtensions.GaltatiaBoldFont(23);
			// Title attributes are set on the navigation controller's bar, which is shared by
			// every controller shown in that navigation controller.
			NavigationController.NavigationBar.SetTitleTextAttributes(titleTextAttributes);
			this.Title = GroceryResources.CHOOSESLOTTYPE;
			// All three cards start hidden. HandleChosenSlotUpdated or HandleAlertViewErrorState
			// reveals the right ones once the slot request answers.
			defaultHomeDeliveryView.Hidden=true;
			defaultclickAndCollectView.Hidden=true;
			SlotReseverdView.Hidden=true;
			// SetUpFields must run before AddAccessibilityIDs, which uses labels that SetUpFields
			// creates (timeData, weekDay, day, month, deliverToData). In the reverse order those
			// fields would still be null.
			SetUpFields ();
			// Only the default cards' buttons are wired here. reservedSlotButton is wired later by
			// RefreshReservedSlotButton, according to the reservation type.
			clickCollectButton.TouchUpInside += HandleClickAndCollectButtonPressed;
			homeDeliveryButton.TouchUpInside += HandleHomeDeliveryButtonPressed;
			AddAccessibilityIDs ();
		}

		/// <summary>
		/// Clears the received flag before asking for the chosen slot, so progress stays up until
		/// ChosenSlotUpdated or ChosenSlotUpdateError arrives.
		/// </summary>
		private void RefreshSlots()
		{
			ChosetSlotResponseReceived = false;
			slotController.RefreshChosenSlot ();
		}

		/// <summary>
		/// Clears the address flag and asks the provider to update. Its ProviderUpdated or
		/// ProviderUpdateError event then sets the flag back.
		/// </summary>
		private void GetDefaultDeliveryAddress()
		{
			getDefaultDeliveryAddressReceived = false; 
			GroceryIOC.Resolve<IAddressController>().AddressProvider().Update (true);
		}

		private void AddAccessibilityIDs()
		{
			this.homeDeliveryButton.SetAccessibilityId("hd_book_a_slot_layout");
			this.reservedSlotButton.SetAccessibilityId("chooseReservedSlotButton");
			this.clickCollectButton.SetAccessibilityId("cc_book_a_slot_layout");
			this.timeData.SetAccessibilityId("slot_booked_time");
			this.weekDay.SetAccessibilityId("slot_booked_day");
			this.day.SetAccessibilityId("slot_booked_date");
			this.month.SetAccessibilityId("slot_booked_month");
			this.deliverToData.SetAccessibilityId("slot_delivaryAddress");
		}

		/// <summary>
		/// Allows the LHN drag only when the basket is not shown, no order is being amended, and
		/// the base class also allows it.
		/// </summary>
		public override bool ShouldAllowLHNDrag ()
		{
			if (!AppDelegate.Instance().IsBasketShown() && !groceryController.IsInAmendOrderMode())
				return base.ShouldAllowLHNDrag();
			
			return false;
		}

		/// <summary>
		/// Runs on every appearance, including a return from a pushed slot or collection-point
		/// screen, so the reservation and address are reloaded each time.
		/// </summary>
		public override void ViewDidAppear (bool animated)
		{
			base.ViewDidAppear (animated);
			// Handlers are attached before the requests start so an early response is not missed.
			// The guard flags keep a second appearance from subscribing twice.
			AddGetChosenSlotInfoEventHandlers (true);
			AddGetDeliveryAddressEventHandlers (true);
			// Shown here and hidden by HandleProgressView only after both responses requested
			// below have arrived.
			ShowProgress (true, false);
			RefreshSlots ();
			GetDefaultDeliveryAddress ();
            GroceryIOC.Resolve<IAnalyticsController>().TrackPageName("Book a slot", false);
		}

		/// <summary>
		/// Example: if the slot answer arrives first, ChosetSlotResponseReceived is true but the
		/// address flag is still false, so progress stays. The later address callback sets its
		/// flag, and that call hides progress.
		/// </summary>
		void HandleProgressView ()
		{
			if (getDefaultDeliveryAddressReceived && ChosetSlotResponseReceived)
			{
				ShowProgress (false, false);
			}
		}

		/// <summary>
		/// Opens delivery slot choice with SlotType.Delivery and 0. The same handler is attached to
		/// reservedSlotButton while a delivery slot is reserved.
		/// </summary>
		void HandleHomeDeliveryButtonPressed (object sender, EventArgs e)
		{
			ChooseDeliverySlotViewController chooseDeliverySlotVC = new ChooseDeliverySlotViewController(SlotType.Delivery,0);
			NavigationController.PushViewController(chooseDeliverySlotVC,true);
		}

		/// <summary>
		/// A provider update started from anywhere brings the progress indicator back; only
		/// HandleProgressView hides it.
		/// </summary>
		void HandleProviderUpdating ()
		{
			ShowProgress (true, false);
		}

		/// <summary>
		/// Sets the flag first so progress can close before the alert appears. A status code that
		/// allows a retry shows an OK/retry alert answered in HandleDefaultDeliveryAlert. Any other
		/// code shows a plain OK alert and switches the cards straight to their error look.
		/// </summary>
		void HandleProviderUpdateError (ActionResponse response)
		{
			getDefaultDeliveryAddressReceived = true;
			HandleProgressView ();
			if (AppDelegate.Instance ().ReTryNeededForResponseStatusCode (response.ResponseVO.StatusCode))
			{
				AppDelegate.Instance ().ShowOkRetryAlert (response, ApiErrorContext.DefaultDeliveryAddress, ApplicationContext.ChooseSlotType, HandleDefaultDeliveryAlert);

			}
			else
			{	AppDelegate.Instance ().ShowOkAlert (response, ApiErrorContext.DefaultDeliveryAddress, ApplicationContext.ChooseSlotType, null);
				HandleAlertViewErrorState ();
			}

		}

		/// <summary>
		/// HandleState re-checks both sources, so a slot error that arrived earlier still keeps the
		/// cards greyed out after the address succeeds.
		/// </summary>
		void HandleProviderUpdated (ActionResponse response)
		{
			getDefaultDeliveryAddressReceived = true;
			HandleProgressView ();
			HandleState ();

		}

		/// <summary>
		/// Reached from the click and collect card and, while a click and collect slot is reserved,
		/// from the reserved card.
		/// </summary>
		void HandleClickAndCollectButtonPressed (object sender, EventArgs e)
		{
			
			// With a click and collect reservation, the user goes straight to slot choice for the
			// reserved virtual store and postcode, with two trailing 0 arguments. Otherwise a
			// collection point is chosen first.
			if (isClickAndCollectResved)
			{
				
				ChooseDeliverySlotViewController chooseDeliverySlotVC = new ChooseDeliverySlotViewController(SlotType.ClickAndCollect, slotController.ChosenSlotDetails().VirtualStoreID,slotController.ChosenSlotDetails().Postcode,0,0);
				NavigationController.PushViewController (chooseDeliverySlotVC, true);
			}
			else
			{
				
				ChooseCollectionPointViewController chooseCollectionPointVC = new ChooseCollectionPointViewController ();
				NavigationController.PushViewController (chooseCollectionPointVC, true);
			}
		
		}

		/// <summary>
		/// Builds the contents of the three cards in code: labels, pictures and price ping badges
		/// for the home delivery and click and collect cards, plus the reserved card's date tile,
		/// details and message. It runs once from ViewDidLoad; later methods only change the text,
		/// images, colours and frames of these views.
		/// </summary>
		private void SetUpFields ()
		{
			// When the app supports several languages, every price ping and its From, price and
			// Free labels are hidden.
			bool supportsMultipleLanguages = GroceryIOC.Resolve<IAppOptions>().GetApplicationOption(ApplicationOption.SupportMultipleLanguages);
			scrollView.AlwaysBounceVertical=true;
			this.homeDeliveryButton.Enabled = true;
			this.clickCollectButton.Enabled = true;
			this.reservedSlotButton.Enabled = true;
			// Panel images are stretched with 10-point caps, so the corners keep their size
			// whatever the card's size.
			UIImage resizableSlotReservedSelectionImage = UIImage.FromBundle("Images/BookASlot/green_panel.png").CreateResizableImage(new UIEdgeInsets(10, 10, 10, 10));
			defaultCCImageBackgroundView.Image = UIImage.FromBundle("Images/BookASlot/blue_panel.png").CreateResizableImage(new UIEdgeInsets(10, 10, 10, 10));
			defaultHomedeliveryImageBackgroundView.Image = UIImage.FromBundle("Images/BookASlot/blue_panel.png").CreateResizableImage(new UIEdgeInsets(10, 10, 10, 10));
			reservedSlotImageVIew.Image  = resizableSlotReservedSelectionImage; 
			headingHelperText.Font = UIFontExtensions.HelveticaNeueMediumFont(16);
			headingHelperText.TextColor = UIColorExtensions.GaltatiaDarkGrey();
			headingHelperText.Text = GroceryResources.ChooseSlotMethodMessage;
			headingHelperText.Lines = 0;
			headingHelperText.SizeToFit();
			homeDeliveryLabel = new UILabel(new RectangleF(15, 70, 290, 16));
			homeDeliveryLabel.TextColor = UIColorExtensions.GaltatiaTextBlue();
			homeDeliveryLabel.BackgroundColor = UIColor.Clear;
			homeDeliveryLabel.Text = GroceryResources.AvocadoHomeDeliveryCaps;
			homeDeliveryLabel.Font = UIFontExtensions.HelveticaNeueMediumFont(16);
			homeDeliveryLabel.SizeToFit();
			homeDeliveryLabel.BackgroundColor = UIColor.Clear;
			// The truck picture is loaded through BookAslotImage and framed at the card's
			// top-left, above the title at y = 70.
			deliveryTruckImageView = new UIImageView(BookAslotImage(HomeDeliveryImagePath));
			deliveryTruckImageView.Frame =  new System.Drawing.RectangleF(0,1,151,74);
			homeDeliveryhelperLabel = new UILabel(new RectangleF(15,90,290, 13));
			homeDeliveryhelperLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey(); 
			homeDeliveryhelperLabel.BackgroundColor = UIColor.Clear;
			homeDeliveryhelperLabel.Text = GroceryResources.AVOCADO_IPAD_DELIVERY_MESSAGE;
			homeDeliveryhelperLabel.Font = UIFontExtensions.HelveticaFont (13);
			homeDeliveryhelperLabel.SizeToFit();
			hDPricePing = new UIImageView(new RectangleF(257, 10, 41, 53));
			hDPricePing.BackgroundColor =UIColor.Clear;
			hDPricePing.Image = UIImage.FromBundle("Images/BookASlot/price_ping.png");
			UILabel homeDeliveryFromLabel = new UILabel(new System.Drawing.Rectangle(257, 16, 41, 8));
			homeDeliveryFromLabel.BackgroundColor = UIColor.Clear;
			homeDeliveryFromLabel.Text = Resources.GroceryResources.From_Label_Text;
			homeDeliveryFromLabel.Font = UIFontExtensions.GaltatiaBoldFont(8); 
			homeDeliveryFromLabel.TextColor = UIColorExtensions.TextWhiteColor();
			homeDeliveryFromLabel.TextAlignment = UITextAlignment.Center;
			homeDeliveryFromLabel.Hidden =supportsMultipleLanguages;
			UILabel homeDeliveryPriceLabel = new UILabel(new System.Drawing.Rectangle(257, 21, 41, 24));
			homeDeliveryPriceLabel.BackgroundColor = UIColor.Clear;
			homeDeliveryPriceLabel.Text = Resources.GroceryResources.Price_Label_Text;
			homeDeliveryPriceLabel.Font = UIFontExtensions.GaltatiaBoldFont(23); 
			homeDeliveryPriceLabel.TextColor = UIColorExtensions.TextWhiteColor();
			homeDeliveryPriceLabel.TextAlignment = UITextAlignment.Center;
			homeDeliveryPriceLabel.Hidden =supportsMultipleLanguages;
			defaultHomeDeliveryView.AddSubview (hDPricePing);
			defaultHomeDeliveryView.AddSubview (homeDeliveryLabel);
			defaultHomeDeliveryView.AddSubview (deliveryTruckImageView);
			defaultHomeDeliveryView.AddSubview (homeDeliveryhelperLabel);
			defaultHomeDeliveryView.AddSubview (homeDeliveryFromLabel);
			defaultHomeDeliveryView.AddSubview (homeDeliveryPriceLabel);
			clickCollectLabel = new UILabel(new RectangleF(15, 70, 290, 16));
			clickCollectLabel.BackgroundColor = UIColor.Clear;
			clickCollectLabel.TextColor = UIColorExtensions.GaltatiaTextBlue();
			clickCollectLabel.Text = GroceryResources.Avocado_Click_and_Collect;
			clickCollectLabel.Font = UIFontExtensions.HelveticaNeueMediumFont(16);
			clickCollectLabel.SizeToFit();
			cCImageView = new UIImageView(BookAslotImage(ClickAndCollectImagePath));
			cCImageView.Frame =  new System.Drawing.RectangleF(15,16,130,50);
			cChelperLabel = new UILabel(new RectangleF(15,90,290, 13));
			cChelperLabel.BackgroundColor = UIColor.Clear;
			cChelperLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey(); 
			cChelperLabel.Text = GroceryResources.AVOCADO_IPAD_COLLECTION_MESSAGE;
			cChelperLabel.Font = UIFontExtensions.HelveticaFont (13);
			cChelperLabel.SizeToFit();
			cCPricePing = new UIImageView(new RectangleF(257, 10, 41, 53));
			cCPricePing.BackgroundColor =UIColor.Clear;
			cCPricePing.Image = UIImage.FromBundle("Images/BookASlot/price_ping.png");
			UILabel clickCollectFreeLabel = new UILabel(new System.Drawing.Rectangle(257, 22, 41, 16));
			clickCollectFreeLabel.BackgroundColor = UIColor.Clear;
			clickCollectFreeLabel.Text = Resources.GroceryResources.Free_Label_Text;
			clickCollectFreeLabel.Font = UIFontExtensions.GaltatiaBoldFont(15); 
			clickCollectFreeLabel.TextColor = UIColorExtensions.TextWhiteColor();
			clickCollectFreeLabel.TextAlignment = UITextAlignment.Center;
			clickCollectFreeLabel.Hidden =supportsMultipleLanguages;
			defaultclickAndCollectView.AddSubview (cCPricePing);
			defaultclickAndCollectView.AddSubview (clickCollectLabel);
			defaultclickAndCollectView.AddSubview (cCImageView);
			defaultclickAndCollectView.AddSubview (cChelperLabel);
			defaultclickAndCollectView.AddSubview (clickCollectFreeLabel);
			// A 65x65 white calendar tile for the reserved slot: weekday at the top, a large day
			// number in the middle and the month below, filled in by SetUpDataReservedSlotFields.
			var bottomView = new UIView (new RectangleF (15, 86, 65, 65));
			bottomView.BackgroundColor = UIColor.White;
			weekDay = new UILabel (new RectangleF(0,6,65,10));
			weekDay.Font=UIFontExtensions.HelveticaNeueBoldFont (10);
			weekDay.BackgroundColor = UIColor.Clear;
			weekDay.TextColor=UIColorExtensions.GaltatiaRed();
			weekDay.Lines=1;
			weekDay.TextAlignment = UITextAlignment.Center;
			day = new UILabel(new RectangleF(0,18,65,32));
			day.BackgroundColor = UIColor.Clear;
			day.TextColor=UIColorExtensions.GaltatiaDarkGrey();
			day.Font=UIFontExtensions.HelveticaNeueBoldFont (40);
			day.TextAlignment = UITextAlignment.Center;
			month = new UILabel(new RectangleF(0,52,65,10));
			month.BackgroundColor = UIColor.Clear;
			month.TextColor=UIColorExtensions.GaltatiaDarkGrey();
			month.Font=UIFontExtensions.HelveticaNeueBoldFont (10);
			month.Lines=1;
			month.TextAlignment = UITextAlignment.Center;
			bottomView.AddSubviews(new UIView[]{weekDay,day,month});
			// The reserved card's type picture is a new view created here and added to
			// SlotReseverdView below. HandleChosenSlotUpdated swaps its image and frame for each
			// slot type.
			reservedSlotImageVIew = new UIImageView(BookAslotImage(HomeDeliveryImagePath));
			reservedSlotImageVIew.Frame = new System.Drawing.RectangleF(15,15,130,50);
			var dividerLineImageView = new UIImageView (UIImage.FromFile ("Images/BookASlot/divider_line.png"));
			dividerLineImageView.Frame =new System.Drawing.RectangleF(7,76,296,1);
			homedeliveryReservedLabel = new UILabel(new RectangleF(90,84,205,16));
			homedeliveryReservedLabel.BackgroundColor = UIColor.Clear;
			homedeliveryReservedLabel.TextColor = UIColorExtensions.GaltatiaSubMenuTextSelectedColour();
			homedeliveryReservedLabel.Font = UIFontExtensions.HelveticaNeueBoldFont (16);
			homedeliveryReservedLabel.Lines = 1;
			deliverToData = new UILabel (new RectangleF(90,104,200,17));
			deliverToData.BackgroundColor = UIColor.Clear;
			deliverToData.TextColor=UIColorExtensions.GaltatiaDarkGrey();
			deliverToData.Font=UIFontExtensions.HelveticaNeueBoldFont (13);
			deliverToData.Lines=1;
			timeLabel = new UILabel (new RectangleF(90,121,100,13));
			timeLabel.BackgroundColor = UIColor.Clear;
			timeLabel.TextColor=UIColorExtensions.GaltatiaDarkGrey();
			timeLabel.Text = GroceryResources.AVOCADO_BETWEEN_LABEL + " ";
			timeLabel.Font=UIFontExtensions.HelveticaNeueRegularFont (13);
			timeLabel.Lines=1;
			timeLabel.SizeToFit();
			// The value label starts where the sized caption ends and runs to x = 295. For
			// example, a caption sized to span x 90 to 150 leaves timeData 145 points wide.
			timeData = new UILabel(new RectangleF(timeLabel.Frame.Right,timeLabel.Frame.Y,295-timeLabel.Frame.Right,timeLabel.Frame.Height));
			timeData.BackgroundColor=UIColor.Clear;
			timeData.TextColor=UIColorExtensions.GaltatiaDarkGrey();
			timeData.Font=UIFontExtensions.HelveticaNeueBoldFont (13);
			timeData.Lines=1;
			serviceChargeLabel = new UILabel(new RectangleF(90,139,100,13));
			serviceChargeLabel.BackgroundColor = UIColor.Clear;
			serviceChargeLabel.TextColor=UIColorExtensions.GaltatiaDarkGrey();
			serviceChargeLabel.Text =GroceryResources.AVOCADO_SERVICE_CHARGE_LABEL + " ";
			serviceChargeLabel.Font=UIFontExtensions.HelveticaNeueRegularFont (13);
			serviceChargeLabel.Lines=1;
			serviceChargeLabel.SizeToFit();
			// Same rule as timeData: it starts at the service charge caption's right edge and ends
			// at x = 295.
			serviceChargeData = new UILabel(new RectangleF(serviceChargeLabel.Frame.Right,serviceChargeLabel.Frame.Y,295-serviceChargeLabel.Frame.Right,serviceChargeLabel.Frame.Height));
			serviceChargeData.BackgroundColor= UIColor.Clear;
			serviceChargeData.TextColor=UIColorExtensions.GaltatiaDarkGrey();
			serviceChargeData.Font=UIFontExtensions.HelveticaNeueBoldFont (13);
			serviceChargeData.Lines=1;
			// Lines = 0 lets the message wrap here; SetUpDataReservedSlotFields later limits it to
			// 2 lines.
			message = new UILabel (new RectangleF(15,167,280,37));
			message.BackgroundColor = UIColor.Clear;
			message.TextColor=UIColorExtensions.GaltatiaTextBlue();
			message.Font=UIFontExtensions.HelveticaNeueRegularFont (13);
			message.Lines=0;
			reservedPricePing = new UIImageView(new RectangleF(257, 10, 41, 53));
			reservedPricePing.Image = UIImage.FromBundle("Images/BookASlot/price_ping.png");
			reservedFromLabel = new UILabel(new System.Drawing.Rectangle(257, 16, 41, 8));
			reservedFromLabel.BackgroundColor = UIColor.Clear;
			reservedFromLabel.Text = Resources.GroceryResources.From_Label_Text;
			reservedFromLabel.Font = UIFontExtensions.GaltatiaBoldFont(8); 
			reservedFromLabel.TextColor = UIColorExtensions.TextWhiteColor();
			reservedFromLabel.TextAlignment = UITextAlignment.Center;
			reservedFromLabel.Hidden = supportsMultipleLanguages;
			reservedPriceLabel = new UILabel(new System.Drawing.Rectangle(257, 19, 41, 24));
			reservedPriceLabel.BackgroundColor = UIColor.Clear;
			reservedPriceLabel.Text = Resources.GroceryResources.Price_Label_Text;
			reservedPriceLabel.Font = UIFontExtensions.GaltatiaBoldFont(23); 
			reservedPriceLabel.TextColor = UIColorExtensions.TextWhiteColor();
			reservedPriceLabel.TextAlignment = UITextAlignment.Center;
			reservedPriceLabel.Hidden = supportsMultipleLanguages;
			// reservedFromLabel and reservedPriceLabel are added after reservedPricePing so they
			// draw on top of the badge image, as the other cards' labels do.
			SlotReseverdView.AddSubviews(new UIView[]{ bottomView,reservedSlotImageVIew,homedeliveryReservedLabel,dividerLineImageView,deliverToData,timeLabel,timeData,serviceChargeLabel,serviceChargeData,message,reservedPricePing});
			SlotReseverdView.AddSubview(reservedFromLabel);
			SlotReseverdView.AddSubview (reservedPriceLabel);
			reservedPricePing.Hidden = supportsMultipleLanguages;
			cCPricePing.Hidden =supportsMultipleLanguages;
			hDPricePing.Hidden =supportsMultipleLanguages;
		}



		/// <summary>
		/// Unlike the address error path, the received flag is set after the alert is raised;
		/// progress still closes within this call. A retry goes through HandleChosenslotAlert.
		/// </summary>
		void HandleChosenSlotUpdateError (ActionResponse response)
		{
			if(AppDelegate.Instance().ReTryNeededForResponseStatusCode(response.ResponseVO.StatusCode))
			{
				AppDelegate.Instance().ShowOkRetryAlert (response, ApiErrorContext.GetChosenSlotInfo, ApplicationContext.ChooseSlotType, HandleChosenslotAlert);
			}
			else
			{
				AppDelegate.Instance ().ShowOkAlert (response, ApiErrorContext.GetChosenSlotInfo, ApplicationContext.ChooseSlotType,null);
				HandleAlertViewErrorState ();
			}
			ChosetSlotResponseReceived =true;
			HandleProgressView ();
		}

		/// <summary>
		/// Lays out the screen for the current reservation. The starting frames are read first so
		/// each card keeps its width and height while only its position changes.
		/// </summary>
		void HandleChosenSlotUpdated (ActionResponse response)
		{
			ChosetSlotResponseReceived = true;
			HandleProgressView ();
			RectangleF reserveViewFrame = SlotReseverdView.Frame;
			RectangleF homeDeliveryViewFrame = defaultHomeDeliveryView.Frame;
			RectangleF clickCollectViewFrame = defaultclickAndCollectView.Frame;
			if (slotController.IsSlotBooked()) // --if there is a reserved slot show reserved slot
			{
				SetUpDataReservedSlotFields (slotController.ChosenSlotDetails());
				// Delivery reservation: the reserved card takes the top position at y = 84, with
				// click and collect 5 points below it. For example, a reserved card 210 points
				// tall puts click and collect at y = 299. The home delivery card is hidden because
				// the reserved card stands in for it.
				if (slotController.ChosenSlotDetails().SlotType == SlotType.Delivery)
				{
					reservedSlotImageVIew.Image  = UIImage.FromBundle(HomeDeliveryImagePath +"." + ImageExtension);
					reservedSlotImageVIew.Frame = new System.Drawing.RectangleF(0,0,151,74);
					homedeliveryReservedLabel.Text = GroceryResources.AvocadoHomeDeliveryCaps + " - " + GroceryResources.AVOCADO_IPAD_RESERVED_LABEL;
					SlotReseverdView.Frame = new RectangleF(5,84,reserveViewFrame.Width,reserveViewFrame.Height);
					defaultclickAndCollectView.Frame = new RectangleF(SlotReseverdView.Frame.X,SlotReseverdView.Frame.Bottom+5,clickCollectViewFrame.Width,clickCollectViewFrame.Height);
					defaultHomeDeliveryView.Hidden = true;
					defaultclickAndCollectView.Hidden = false;
					SlotReseverdView.Hidden = false;
					isClickAndCollectResved = false;
					reservedPriceLabel.Frame =  new System.Drawing.Rectangle(257, 21, 41, 24);
					reservedPriceLabel.Text = GroceryResources.Price_Label_Text;
					reservedPriceLabel.Font = UIFontExtensions.GaltatiaBoldFont(23); 
					// Restores the "from price" badge, since an earlier click and collect
					// reservation may have switched it to the Free look.
					reservedFromLabel.Hidden = GroceryIOC.Resolve<IAppOptions>().GetApplicationOption(ApplicationOption.SupportMultipleLanguages);
				}
				else
				{
					// Click and collect reservation: home delivery stays on top at y = 85, the
					// reserved card follows 5 points below, and the click and collect card is
					// hidden. The badge shows Free with no From label.
					reservedSlotImageVIew.Image  =  BookAslotImage(ClickAndCollectImagePath);
					reservedSlotImageVIew.Frame = new System.Drawing.RectangleF(15, 15, 130, 50);
					homedeliveryReservedLabel.Text = GroceryResources.Avocado_Click_and_Collect + " - " + GroceryResources.AVOCADO_IPAD_RESERVED_LABEL;
					defaultHomeDeliveryView.Frame = new RectangleF(5,85,homeDeliveryViewFrame.Width,homeDeliveryViewFrame.Height);
					SlotReseverdView.Frame = new RectangleF(defaultHomeDeliveryView.Frame.X,defaultHomeDeliveryView.Frame.Bottom+5,reserveViewFrame.Width,reserveViewFrame.Height);
					defaultclickAndCollectView.Hidden=true;
					defaultHomeDeliveryView.Hidden = false;
					SlotReseverdView.Hidden = false;
					isClickAndCollectResved = true;
					reservedPriceLabel.Frame =  new System.Drawing.Rectangle(257, 22, 41, 16);
					reservedPriceLabel.Text = GroceryResources.Free_Label_Text;
					reservedPriceLabel.Font = UIFontExtensions.GaltatiaBoldFont(15); 
					reservedFromLabel.Hidden = true;
				}
				// Called after isClickAndCollectResved is set, so the reserved card's button gets
				// the handler that matches this reservation.
				RefreshReservedSlotButton ();
			}
			else // if there is no reserved slot
			{
				// No reservation: home delivery at y = 84, then click and collect 5 points below,
				// both sized from the home delivery card's starting frame.
				defaultHomeDeliveryView.Frame = new RectangleF(5,84,homeDeliveryViewFrame.Width,homeDeliveryViewFrame.Height);
				defaultclickAndCollectView.Frame = new RectangleF(5,defaultHomeDeliveryView.Frame.Y+defaultHomeDeliveryView.Frame.Height+5,homeDeliveryViewFrame.Width,homeDeliveryViewFrame.Height);
				SlotReseverdView.Hidden = true;
				defaultHomeDeliveryView.Hidden=false;
				defaultclickAndCollectView.Hidden=false;
				isClickAndCollectResved = false;
			}
			// Applies the enabled or greyed look last, because it depends on both the slot and
			// address states.
			HandleState();

		}

		/// <summary>
		/// Resolves a file path in the main bundle from the extension-less path plus
		/// ImageExtension, then loads the image from that file.
		/// </summary>
		private UIImage BookAslotImage(string  slotImagePath)
		{
            string imagePath = NSBundle.MainBundle.PathForResource(slotImagePath, ImageExtension);
			return  UIImage.FromFile(imagePath);
		}

		/// <summary>
		/// Fills the reserved card from the chosen slot. Weekday and month use the current culture
		/// and are upper-cased, so in an English culture a Tuesday slot from 14:00 to 15:00 shows
		/// TUE and 14:00 - 15:00. The day number is not zero-padded. SlotStartTime, SlotEndTime and
		/// SlotExpiryTime are read through Value, so each must be set.
		/// </summary>
		private void SetUpDataReservedSlotFields(ChosenSlotEntity chosenSlot)
		{
			deliverToData.Text = chosenSlot.Nickname + " " + chosenSlot.Postcode;
			weekDay.Text = chosenSlot.SlotStartTime.Value.ToString("ddd",CultureInfo.CurrentCulture).ToUpper();
			day.Text = chosenSlot.SlotStartTime.Value.Day.ToString();
			month.Text = chosenSlot.SlotStartTime.Value.ToString("MMM",CultureInfo.CurrentCulture).ToUpper();
			serviceChargeData.Text = chosenSlot.DeliveryCharge;
			timeData.Text = chosenSlot.SlotStartTime.Value.ToString("HH:mm",CultureInfo.CurrentCulture) + " - "  + chosenSlot.SlotEndTime.Value.ToString("HH:mm",CultureInfo.CurrentCulture);
			// Only the expiry time of day is inserted into the resource's format text; the date is
			// not shown.
			message.Text = string.Format(GroceryResources.AVOCADO_CHECKOUT_WITHIN_LABEL, chosenSlot.SlotExpiryTime.Value.ToString("HH:mm",CultureInfo.CurrentCulture));
			message.Lines = 2;
		}

		/// <summary>
		/// Keeps exactly one of the two press handlers on reservedSlotButton, matching
		/// isClickAndCollectResved. From Empty it attaches the right handler; on a type change it
		/// removes the old one and adds the new one; when the state already matches, no branch
		/// runs. For example, a delivery reservation followed by a click and collect one moves
		/// Empty to Delivery, then to ClickAndCollect, detaching HandleHomeDeliveryButtonPressed on
		/// the way.
		/// </summary>
		private void RefreshReservedSlotButton()
		{
			if (buttonState == ReservedSlotButtonState.Empty && isClickAndCollectResved)
			{
				this.reservedSlotButton.TouchUpInside += HandleClickAndCollectButtonPressed;
				buttonState = ReservedSlotButtonState.ClickAndCollect;
			}
			else if (buttonState == ReservedSlotButtonState.Delivery && isClickAndCollectResved)
			{
				this.reservedSlotButton.TouchUpInside -= HandleHomeDeliveryButtonPressed;
				this.reservedSlotButton.TouchUpInside += HandleClickAndCollectButtonPressed;
				buttonState = ReservedSlotButtonState.ClickAndCollect;
			}
			else if (buttonState == ReservedSlotButtonState.Empty && !isClickAndCollectResved)
			{
				this.reservedSlotButton.TouchUpInside += HandleHomeDeliveryButtonPressed;
				buttonState = ReservedSlotButtonState.Delivery;
			}
			else if (buttonState == ReservedSlotButtonState.ClickAndCollect && !isClickAndCollectResved)
			{
				this.reservedSlotButton.TouchUpInside -=  HandleClickAndCollectButtonPressed;
				this.reservedSlotButton.TouchUpInside += HandleHomeDeliveryButtonPressed;
				buttonState = ReservedSlotButtonState.Delivery;
			}
		}

		/// <summary>
		/// Attaches or detaches the slot controller callbacks only when the request differs from
		/// the current state. Calling with true on each appearance attaches them once, and calling
		/// with false from Dispose does nothing if they were never attached.
		/// </summary>
		private void AddGetChosenSlotInfoEventHandlers (bool addEventHandlers)
		{
			if (getChosenSlotInfoEventHandlers != addEventHandlers)
			{
				if (addEventHandlers)
				{
					slotController.ChosenSlotUpdated += HandleChosenSlotUpdated;
					slotController.ChosenSlotUpdateError += HandleChosenSlotUpdateError;
				}
				else
				{
					slotController.ChosenSlotUpdated -= HandleChosenSlotUpdated;
					slotController.ChosenSlotUpdateError -= HandleChosenSlotUpdateError;
				}
				getChosenSlotInfoEventHandlers = addEventHandlers;
			}
		}

		/// <summary>
		/// Same guarded add and remove as the slot handlers, for the address provider's three
		/// events.
		/// </summary>
		private void AddGetDeliveryAddressEventHandlers (bool addEventHandlers)
		{
			if (getDeliveryAddressEventHandlers != addEventHandlers)
			{
					// Each line calls AddressProvider() again, so removal pairs up only with the
					// provider returned at that moment.
					var addressController = GroceryIOC.Resolve<IAddressController>();
				if (addEventHandlers)
				{
					addressController.AddressProvider().ProviderUpdated += HandleProviderUpdated;
					addressController.AddressProvider().ProviderUpdating += HandleProviderUpdating;
					addressController.AddressProvider().ProviderUpdateError += HandleProviderUpdateError;
				}
				else
				{
					addressController.AddressProvider().ProviderUpdated -= HandleProviderUpdated;
					addressController.AddressProvider().ProviderUpdating -= HandleProviderUpdating;
					addressController.AddressProvider().ProviderUpdateError -= HandleProviderUpdateError;
				}
				getDeliveryAddressEventHandlers = addEventHandlers;
			}
		}


		/// <summary>
		/// Detaches from both sources before base disposal, so their events stop calling into this
		/// controller.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (disposing)
			{
				AddGetChosenSlotInfoEventHandlers (false);
				AddGetDeliveryAddressEventHandlers (false);
			}
			base.Dispose (disposing);
		}

		/// <summary>
		/// Button index 1 retries the address request; any other button leaves the cards in their
		/// error look.
		/// </summary>
		private void HandleDefaultDeliveryAlert(object sender, UIButtonEventArgs e)
		{
			if (e.ButtonIndex == 1)
				GetDefaultDeliveryAddress ();
			else
				HandleAlertViewErrorState ();
		}

		/// <summary>
		/// Button index 1 repeats the chosen-slot request, which clears the received flag again;
		/// any other button applies the error look.
		/// </summary>
		private void HandleChosenslotAlert(object sender, UIButtonEventArgs e)
		{ 
			if (e.ButtonIndex == 1)
				RefreshSlots ();
			else
				HandleAlertViewErrorState ();
		}

		/// <summary>
		/// Hides the reserved card and shows both default cards. SetUpFieldsForState then decides
		/// from the current states whether they appear greyed out and disabled, or normal.
		/// </summary>
		private void HandleAlertViewErrorState()
		{
			SlotReseverdView.Hidden= true;
			SetUpFieldsForState();
			defaultHomeDeliveryView.Hidden = false;
			defaultclickAndCollectView.Hidden=false;
		}

		/// <summary>
		/// Called after each successful update. If either source is in error, the error layout is
		/// used; otherwise only the enabled or greyed look is refreshed, keeping the layout chosen
		/// by HandleChosenSlotUpdated.
		/// </summary>
		private void HandleState ()
		{  
			var addressController = GroceryIOC.Resolve<IAddressController> ();
			if (addressController.AddressProvider ().State () == ProviderState.Error || slotController.ChosenSlotInfoState() == SlotState.Error) {
				HandleAlertViewErrorState ();
			} else {
				SetUpFieldsForState ();
			}
		}

		/// <summary>
		/// If either source is in error, both default buttons are disabled and their panels, text
		/// colours, pictures and badges switch to grey. Otherwise the blue panels and normal images
		/// return. The error branch also moves click and collect 5 points under home delivery,
		/// since the reserved card may have sat between them.
		/// </summary>
		private void SetUpFieldsForState(){
			var addressController = GroceryIOC.Resolve<IAddressController> ();
			if (addressController.AddressProvider ().State () == ProviderState.Error || GroceryIOC.Resolve<ISlotController> ().ChosenSlotInfoState() == SlotState.Error) {
				
				this.homeDeliveryButton.Enabled = false;
				defaultHomedeliveryImageBackgroundView.Image = UIImage.FromBundle ("Images/BookASlot/grey_panel.png").CreateResizableImage (new UIEdgeInsets (10, 10, 10, 10));
				homeDeliveryLabel.TextColor = UIColorExtensions.GaltatiaMediumGrey ();
				homeDeliveryhelperLabel.TextColor = UIColorExtensions.GaltatiaMediumGrey ();
				deliveryTruckImageView.Image = UIImage.FromBundle ("Images/BookASlot/home_delivery_image_disabled.png");
				hDPricePing.Image = UIImage.FromBundle ("Images/BookASlot/price_ping_grey.png");
				defaultclickAndCollectView.Frame = new RectangleF(defaultclickAndCollectView.Frame.X, defaultHomeDeliveryView.Frame.Bottom + 5, defaultclickAndCollectView.Frame.Width,  defaultclickAndCollectView.Frame.Height);
				this.clickCollectButton.Enabled = false;
				defaultCCImageBackgroundView.Image = UIImage.FromBundle ("Images/BookASlot/grey_panel.png").CreateResizableImage (new UIEdgeInsets (10, 10, 10, 10));
				cChelperLabel.TextColor = UIColorExtensions.GaltatiaMediumGrey ();
				clickCollectLabel.TextColor = UIColorExtensions.GaltatiaMediumGrey ();
				cCImageView.Image = UIImage.FromBundle ("Images/BookASlot/click_&_collect_image_disabled.png");
				cCPricePing.Image = UIImage.FromBundle ("Images/BookASlot/price_ping_grey.png");
			} else {
				this.homeDeliveryButton.Enabled = true;
				defaultHomedeliveryImageBackgroundView.Image = UIImage.FromBundle ("Images/BookASlot/blue_panel.png").CreateResizableImage (new UIEdgeInsets (10, 10, 10, 10));
				homeDeliveryLabel.TextColor = UIColorExtensions.GaltatiaTextBlue ();
				homeDeliveryhelperLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey ();
				deliveryTruckImageView.Image = BookAslotImage (HomeDeliveryImagePath);
				hDPricePing.Image = UIImage.FromBundle ("Images/BookASlot/price_ping.png");
				this.clickCollectButton.Enabled = true;
				defaultCCImageBackgroundView.Image = UIImage.FromBundle ("Images/BookASlot/blue_panel.png").CreateResizableImage (new UIEdgeInsets (10, 10, 10, 10));
				cChelperLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey ();
				clickCollectLabel.TextColor = UIColorExtensions.GaltatiaTextBlue ();
				cCImageView.Image = BookAslotImage (ClickAndCollectImagePath);
				cCPricePing.Image = UIImage.FromBundle ("Images/BookASlot/price_ping.png");
			}
		}

		/// <summary>
		/// Disposes each designer outlet and sets it to null; the null checks make repeated calls
		/// harmless.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (clickAndCollectButton != null) {
				clickAndCollectButton.Dispose ();
				clickAndCollectButton = null;
			}

			if (clickCollectButton != null) {
				clickCollectButton.Dispose ();
				clickCollectButton = null;
			}

			if (defaultCCImageBackgroundView != null) {
				defaultCCImageBackgroundView.Dispose ();
				defaultCCImageBackgroundView = null;
			}

			if (defaultclickAndCollectView != null) {
				defaultclickAndCollectView.Dispose ();
				defaultclickAndCollectView = null;
			}

			if (defaultHomedeliveryImageBackgroundView != null) {
				defaultHomedeliveryImageBackgroundView.Dispose ();
				defaultHomedeliveryImageBackgroundView = null;
			}

			if (defaultHomeDeliveryView != null) {
				defaultHomeDeliveryView.Dispose ();
				defaultHomeDeliveryView = null;
			}

			if (headingHelperText != null) {
				headingHelperText.Dispose ();
				headingHelperText = null;
			}

			if (headingLabel != null) {
				headingLabel.Dispose ();
				headingLabel = null;
			}

			if (homeDeliveryButton != null) {
				homeDeliveryButton.Dispose ();
				homeDeliveryButton = null;
			}

			if (reservedSlotButton != null) {
				reservedSlotButton.Dispose ();
				reservedSlotButton = null;
			}

			if (reservedSlotImageView != null) {
				reservedSlotImageView.Dispose ();
				reservedSlotImageView = null;
			}

			if (reservedSlotImageVIew != null) {
				reservedSlotImageVIew.Dispose ();
				reservedSlotImageVIew = null;
			}

			if (scrollView != null) {
				scrollView.Dispose ();
				scrollView = null;
			}

			if (SlotReseverdView != null) {
				SlotReseverdView.Dispose ();
				SlotReseverdView = null;
			}
		}
	}

}
