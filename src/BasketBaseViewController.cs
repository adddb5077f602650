/*
 * A base basket screen that ties basket, slot, surcharge, checkout and network events to abstract
 * view hooks that subclasses implement. It subscribes in ViewDidLoad and unsubscribes in Dispose,
 * and boolean flags keep each subscription from being added twice. Checkout is a chain of one-shot
 * requests: CheckoutPressed starts ready-for-checkout, and its OK result starts just-checking.
 * Just-checking either opens checkout or shows an alert; a missing slot starts slot booking, and
 * SlotBookedContinue resumes the chain. Table-source callbacks read the basket items by index from
 * the basket controller and size each row's message label.
 */
using System;
using System.Linq;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using Grocery.Common;
using Galtatia.iOS.Utils;
using Galtatia.iOS.UI;
using CCube.Grocery.Entity.Tactical;
using Grocery.Resources;
using Galtatia.Common.PlatformServices;

namespace Grocery.iOS
{
	/// <summary>
	/// Subclasses supply the views and react to basket, slot and sign-out events; this class wires
	/// those abstract handlers to the controllers and drives the checkout request chain.
	/// </summary>
	public abstract class BasketBaseViewController : GaltatiaViewController, IBookingSlotContinueDelegate, IBasketTableViewSourceInterface

	{

		/// <summary>
		/// Resolved once in the constructor and set to null in Dispose, so no member may use these
		/// controllers after disposal.
		/// </summary>
		protected IGroceryController groceryController;
		protected ICheckoutController checkoutController;
		/// <summary>
		/// Tracks whether HandleSurchargeMessageUpdated is attached, so
		/// RegisterSurchargeManagerEventHandler only subscribes or unsubscribes when the requested
		/// state differs from the current one.
		/// </summary>
		bool SurchargeManagerEventHandlerRegistered = false;
		protected ISurchargeController surchargeController;
		protected ISlotController slotController;

		/// <summary>
		/// These two flags make the checkout and just-checking subscriptions one-shot: each handler
		/// clears its own flag by unsubscribing before it acts.
		/// </summary>
		bool readyForCheckoutEventsAdded = false;
		bool justCheckEventsAdded = false;
		/// <summary>
		/// Set when an empty-basket request is sent with progress shown, marking that the progress
		/// overlay is waiting on the basket response.
		/// </summary>
		protected bool expectingBasketResponseToClearProgress = false;
		protected bool basketItemsProductsDownloaded = false;
		/// <summary>
		/// Set when ready-for-checkout reports no booked slot; SlotBookedContinue checks it to
		/// restart checkout after a slot is chosen.
		/// </summary>
		public bool waitingForBookSlotJustChecking = false;
		/// <summary>
		/// Guards the UserSignedOut subscription, which ViewDidLoad and HandleUserSignedIn can both
		/// try to add.
		/// </summary>
		bool isHandleUserSignOutRegistered = false;
		/// <summary>
		/// Chooses the table section for basket rows: section 1 when true, section 0 otherwise, in
		/// the row delete and reload handlers below.
		/// </summary>
		protected bool shouldShowSurchargeHeader = false;
		/// <summary>
		/// Mirrors whether the block of basket, slot and network handlers in AddEventHandlers is
		/// attached.
		/// </summary>
		bool basketHandlersAdded = false;

		/// <summary>
		/// Every abstract member below is implemented by a subclass; several are the event targets
		/// attached in AddEventHandlers.
		/// </summary>
		public abstract void CreateBottomBannerView ();
		public abstract void DestroyBottomBannerView ();

		public abstract void AddPanGesture ();
		public abstract void HandlePan (UIPanGestureRecognizer recognizer);
		public abstract void ShowSurchageMessageView ();
		public abstract void HideSurchageMessageView (bool animated);
		public abstract void ShowProductDetailForIndex (int index);
		public abstract void Scrolled (float lastOffset, float newOffset);

		public abstract void ShowSubstitutionPopUP (CCube.Grocery.Entity.Tactical.BasketLineItemEntity Product, System.Drawing.RectangleF position, int index);
		public abstract void ShowPickerNotePopUP (CCube.Grocery.Entity.Tactical.BasketLineItemEntity Product, System.Drawing.RectangleF position, int index);
		public abstract void ShowBasketPrerequisites();
		public abstract void ShowProgress(bool show);
		public abstract void HandleUserSignedOut ();

		public abstract void UpdateNavigationBar ();
		public abstract void HandleSlotPressed (object sender, EventArgs e);
		public abstract void HandleBasketUpdated (CCube.Core.ActionVOs.ActionResponse response);
		public abstract void HandleBasketUpdating ();
		public abstract void HandleBasketItemsUpdated (CCube.Core.ActionVOs.ActionResponse response);
		public abstract void CheckEmptyState ();
		public abstract void HandleBasketItemUpdated (string productId);
		public abstract void HandleBasketItemUpdating (string productId);
		public abstract void HandleChosenSlotUpdating();
		public abstract void UpdateSlotDetails(ChosenSlotEntity chosenSlotDetails);
		public abstract void HandleChosenSlotUpdateError(CCube.Core.ActionVOs.ActionResponse response);
		public abstract void HandleBasketItemUpdatedError(CCube.Core.ActionVOs.ActionResponse response);
		public abstract void HandleBasketReset();

		public abstract UITableView BasketListView();
		public abstract void RefreshViews();


		public abstract void ShowErrorState();

		public abstract void RemoveErrorState();

		public abstract void ShowJustChecking();

		public abstract void ShowCheckout(bool showAmendCheckout = false);

		public abstract void ShowChooseDeliveryType();


		public BasketBaseViewController (string nibName, NSBundle bundle): base(nibName,bundle)

		{
			// The basket controller is not cached here; it is resolved again on each use below.
			groceryController = GroceryIOC.Resolve<IGroceryController>();
			checkoutController = GroceryIOC.Resolve<ICheckoutController>();
			surchargeController = GroceryIOC.Resolve<ISurchargeController>();
			slotController = GroceryIOC.Resolve<ISlotController>();

		}

		/// <summary>
		/// Passing true attaches every basket, slot and network handler, and passing false detaches
		/// the same set; if the state already matches the flag, nothing happens, so repeated calls
		/// never double-subscribe.
		/// </summary>
		void AddEventHandlers(bool addHandlers)
		{
			if (basketHandlersAdded != addHandlers)
			{
				if (addHandlers)
				{
					GroceryIOC.Resolve<IBasketController>().BasketUpdated += HandleBasketUpdated;
					GroceryIOC.Resolve<IBasketController>().BasketUpdating += HandleBasketUpdating;
                    GroceryIOC.Resolve<IBasketController>().BasketItemsUpdated += HandleBasketItemsUpdated;
                    GroceryIOC.Resolve<IBasketController>().BasketItemUpdating += HandleBasketItemUpdating;
					GroceryIOC.Resolve<IBasketController>().BasketItemUpdated += HandleBasketItemUpdated;
                    GroceryIOC.Resolve<IBasketController>().BasketItemUpdatedError += HandleBasketItemUpdatedError;
                    GroceryIOC.Resolve<IBasketController>().BasketItemAddedWithIndex += HandleBasketItemAddedWithIndex;
                    GroceryIOC.Resolve<IBasketController>().BasketItemRemovedWithIndex += HandleBasketItemRemovedWithIndex;
                    GroceryIOC.Resolve<IBasketController>().BasketItemUpdatingWithIndex += HandleBasketItemUpdatingWithIndex;
                    GroceryIOC.Resolve<IBasketController>().BasketItemUpdatedWithIndex += HandleBasketItemUpdatedWithIndex;
                    GroceryIOC.Resolve<IBasketController>().BasketReset += HandleBasketReset;

					GroceryIOC.Resolve<IBasketController>().ChangeBasketItemFailed += HandleChangeBasketItemFailed;
					GroceryIOC.Resolve<IBasketController>().ChangeBasketMultipleFailed += HandleChangeBasketMultipleFailed;

					slotController.ChosenSlotUpdated += HandleChoseSlotUpdated;
                    slotController.ChosenSlotUpdateError += HandleChosenSlotUpdateError;
					slotController.ChosenSlotUpdating += HandleChosenSlotUpdating;

					NetworkServiceManager.Instance.NetworkAvailabilityUpdated += CheckNetworkAvailable;
				}
				else
				{
					GroceryIOC.Resolve<IBasketController>().BasketUpdated -= HandleBasketUpdated;
					GroceryIOC.Resolve<IBasketController>().BasketUpdating -= HandleBasketUpdating;
                    GroceryIOC.Resolve<IBasketController>().BasketItemsUpdated -= HandleBasketItemsUpdated;
                    GroceryIOC.Resolve<IBasketController>().BasketItemUpdating -= HandleBasketItemUpdating;
					GroceryIOC.Resolve<IBasketController>().BasketItemUpdated -= HandleBasketItemUpdated;
                    GroceryIOC.Resolve<IBasketController>().BasketItemUpdatedError -= HandleBasketItemUpdatedError;
                    GroceryIOC.Resolve<IBasketController>().BasketItemAddedWithIndex -= HandleBasketItemAddedWithIndex;
                    GroceryIOC.Resolve<IBasketController>().BasketItemRemovedWithIndex -= HandleBasketItemRemovedWithIndex;
                    GroceryIOC.Resolve<IBasketController>().BasketItemUpdatingWithIndex -= HandleBasketItemUpdatingWithIndex;
                    GroceryIOC.Resolve<IBasketController>().BasketItemUpdatedWithIndex -= HandleBasketItemUpdatedWithIndex;
                    GroceryIOC.Resolve<IBasketController>().BasketReset -= HandleBasketReset;
					GroceryIOC.Resolve<IBasketController>().ChangeBasketItemFailed -= HandleChangeBasketItemFailed;
					GroceryIOC.Resolve<IBasketController>().ChangeBasketMultipleFailed -= HandleChangeBasketMultipleFailed;
					slotController.ChosenSlotUpdated -= HandleChoseSlotUpdated;
                    slotController.ChosenSlotUpdateError -= HandleChosenSlotUpdateError;
					slotController.ChosenSlotUpdating -= HandleChosenSlotUpdating;
					NetworkServiceManager.Instance.NetworkAvailabilityUpdated -= CheckNetworkAvailable;
				}
				basketHandlersAdded = addHandlers;
			}
		}

		/// <summary>
		/// Handlers are removed before the controllers are set to null, because
		/// AddEventHandlers(false) and RegisterSurchargeManagerEventHandler(false) dereference
		/// slotController and surchargeController; reversing the order would throw.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (disposing)
			{

				// Removed unconditionally, because HandleUserSignedIn may already have detached
				// it.
				groceryController.UserSignedIn -= HandleUserSignedIn;

				if (isHandleUserSignOutRegistered)
				{
					groceryController.UserSignedOut -= HandleUserSignedOut;
				}

				AddEventHandlers(false);

				RegisterSurchargeManagerEventHandler (false);

				groceryController = null;
				checkoutController = null;
				surchargeController = null;
				slotController = null;

                DestroyBottomBannerView();
			}
			base.Dispose (disposing);
		}

		public override void DidReceiveMemoryWarning ()
		{
			base.DidReceiveMemoryWarning ();
			// Release any cached data, images, etc that aren't in use.
		}


		public override void ViewDidAppear (bool animated)
		{
			base.ViewDidAppear (animated);

			// The slot refresh and the page tracking run only while the basket is the shown
			// screen.
			if (AppDelegate.Instance().IsBasketShown())
			{

				//refresh slot details
                slotController.RefreshChosenSlot();
				GroceryIOC.Resolve<IAnalyticsController>().TrackPageName("Basket", false);
			}
		}

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();
			// The bottom banner is created first, before any event is wired, so that handlers
			// reaching it find it built; DestroyBottomBannerView in Dispose is its counterpart.
			CreateBottomBannerView();

			View.BackgroundColor = UIColorExtensions.GaltatiaGreyBackground ();
			NavigationItem.TitleView = null;

			UpdateNavigationBar ();


			// UserSignedIn is added on every load, but UserSignedOut only once, guarded by
			// isHandleUserSignOutRegistered.
			groceryController.UserSignedIn += HandleUserSignedIn;
			if (isHandleUserSignOutRegistered == false)
			{
				groceryController.UserSignedOut += HandleUserSignedOut;
				isHandleUserSignOutRegistered = true;
			}
			AddEventHandlers(true);

			AddPanGesture ();

			RegisterSurchargeManagerEventHandler (true);


		}

		/// <summary>
		/// Same idempotent pattern as AddEventHandlers: the surcharge subscription changes only
		/// when the requested state differs from SurchargeManagerEventHandlerRegistered.
		/// </summary>
		protected void RegisterSurchargeManagerEventHandler(bool registerEventhandler)
		{
			if (SurchargeManagerEventHandlerRegistered != registerEventhandler) {
				if(registerEventhandler)
				{
					surchargeController.SurchargeMessageUpdated += HandleSurchargeMessageUpdated;
				}
				else
				{
					surchargeController.SurchargeMessageUpdated -= HandleSurchargeMessageUpdated;
				}
				SurchargeManagerEventHandlerRegistered = registerEventhandler;
			}

		}

		/// <summary>
		/// On iPad the message is always considered; on iPhone it is only shown or hidden while the
		/// basket is displayed, and otherwise the event is ignored. When considered, an applied
		/// surcharge shows the view and none hides it with animation.
		/// </summary>
		void HandleSurchargeMessageUpdated ()
		{
			bool shouldShowSurchargeMessage = true;
			//for iPhone we are showing surcharge information view only on the Basket page. So we do not need to show surcharge message if surcharge information view is on top.
			if (!iOSUtils.IsiPad)
			{
				shouldShowSurchargeMessage = AppDelegate.Instance().IsBasketShown();
			}

			if (shouldShowSurchargeMessage)
			{
				if(surchargeController.IsSurchargeApplied())
				{
					ShowSurchageMessageView();
				}
				else
				{
					HideSurchageMessageView(true);
				}
			}
		}

		/// <summary>
		/// Virtual hook with no behaviour in the base class; subclasses may override it.
		/// </summary>
		public virtual void PushSurchargeInformationViewController()
		{
			//Nothiing to do for basket view controller. Now surchage info screen will be shown through basket only.
		}

		/// <summary>
		/// Looks up the item's position by product id and asks the basket controller to add one at
		/// that index; the result arrives later through the basket item events.
		/// </summary>
		public void AddButtonPressed (string productId)
		{
			//track
			GroceryIOC.Resolve<IAnalyticsController>().TrackBasketAction(productId, "scAdd", "Quantity", "");

			int index = GroceryIOC.Resolve<IBasketController>().IndexOfBasketItemWithProductId(productId);
			GroceryIOC.Resolve<IBasketController>().AddToBasketWithBasketItemIndex(index);
		}

		/// <summary>
		/// Mirror of AddButtonPressed, tracking a remove action and removing by index.
		/// </summary>
		public void RemoveButtonPressed (string productId)
		{
			//track
			GroceryIOC.Resolve<IAnalyticsController>().TrackBasketAction(productId, "scRemove", "Quantity", "");

			int index = GroceryIOC.Resolve<IBasketController>().IndexOfBasketItemWithProductId(productId);
			GroceryIOC.Resolve<IBasketController>().RemoveFromBasketWithBasketItemIndex(index);
		}

		/// <summary>
		/// Returns 0 when the basket controller has no item collection yet, so the table can report
		/// an empty list before the basket loads.
		/// </summary>
		public int GetBasketItemsCount()
		{
			if (GroceryIOC.Resolve<IBasketController>().BasketItems() != null)
			{
				return GroceryIOC.Resolve<IBasketController>().BasketItems().Count();
			}else
			{
				return 0;
			}

		}

		public bool IsBasketItemsProductsDownloaded()
		{
			return basketItemsProductsDownloaded;
		}

		/// <summary>
		/// Returns null when the item collection is null or the index is at or past its count;
		/// otherwise it returns the item at that position.
		/// </summary>
		public BasketLineItemEntity GetBasketItemForIndex(int index)
		{
			var basketItems = GroceryIOC.Resolve<IBasketController>().BasketItems();

			if (basketItems != null && index < basketItems.Count())
			{
				return basketItems.ElementAt(index);
			}else
			{
				return null;
			}
		}

		/// <summary>
		/// Builds the text from the item's Message and ToolTip and measures it in 13pt Helvetica
		/// within a fixed width and a height cap of 1000. Message "A" with ToolTip "B" gives "A B";
		/// only one of them gives that one alone; neither gives an empty string.
		/// </summary>
		public System.Drawing.SizeF GetLabelSizeForBasketItemMessageAtIndex (int index)
		{
			BasketLineItemEntity basketItem = GetBasketItemForIndex(index);

			string str = string.Empty;
			if (String.IsNullOrEmpty(basketItem.Message))
			{
				if (!String.IsNullOrEmpty(basketItem.ToolTip))
				{
					str = basketItem.ToolTip;
				}
			}else
			{
				if (String.IsNullOrEmpty(basketItem.ToolTip))
				{
					str = basketItem.Message;
				}else
				{
					str = basketItem.Message + " " + basketItem.ToolTip;
				}
			}

			// 300 is the width used on iPhone; iPad uses the larger value set below.
			float w = 300;
			if (iOSUtils.IsiPad)
			{
				w = 694; //Just to resolve cell width - 40 (39 + additional 1)
			}

			System.Drawing.SizeF sizeConstraint = new System.Drawing.SizeF(w, 1000);
			
			System.Drawing.SizeF sizeNeeded = View.StringSize (str, UIFontExtensions.HelveticaFont(13), sizeConstraint);

			// Blank or whitespace-only text is forced to a zero size, so such rows get no message
			// area at all.
			if (str.Trim().Equals(string.Empty))
			{
				sizeNeeded = new System.Drawing.SizeF(0, 0);
			}

			// Any non-empty text gets 10 points of extra height; a zero height stays zero, so
			// blank rows get no padding.
			if (sizeNeeded.Height > 0)
			{
				sizeNeeded.Height += 10;
			}
			
			return sizeNeeded;
		}

		/// <summary>
		/// True when the item at the index has a null or empty Message, even if it has a ToolTip.
		/// </summary>
		public bool IsMessageNotExistAtIndex(int index)
		{
			BasketLineItemEntity basketItem = GetBasketItemForIndex(index);
			return String.IsNullOrEmpty(basketItem.Message);
		}


		/// <summary>
		/// Virtual so subclasses can decide; the base returns the shouldShowSurchargeHeader field.
		/// </summary>
		public virtual bool ShouldShowSurcharge()
		{
			return shouldShowSurchargeHeader;
		}

		public virtual string SurchargeHeaderText()
		{
			return string.Empty;
		}

		/// <summary>
		/// Attaches or detaches the ready-for-checkout handler only when the state changes, keeping
		/// at most one subscription.
		/// </summary>
		public void AddReadyForCheckoutEventHandlers(bool addEventHandlers)
		{

			if (readyForCheckoutEventsAdded != addEventHandlers)
			{
				if (addEventHandlers)
				{
					//add
					checkoutController.ReadyForCheckoutUpdated += HandleReadyForCheckoutUpdated;

				}else
				{
					//remove
					checkoutController.ReadyForCheckoutUpdated -= HandleReadyForCheckoutUpdated;
				}

				readyForCheckoutEventsAdded = addEventHandlers;
			}

		}

		public void AddJustCheckingEventHandlers(bool addEventHandlers)
		{
			if (justCheckEventsAdded != addEventHandlers)
			{
				if (addEventHandlers)
				{
					//add
					checkoutController.JustCheckingUpdated += HandleJustCheckingUpdates;
					
				}else
				{
					//remove
					checkoutController.JustCheckingUpdated -= HandleJustCheckingUpdates;
				}
				
				justCheckEventsAdded = addEventHandlers;
			}
		}

		/// <summary>
		/// Runs once per sign-in subscription: it detaches itself and makes sure the sign-out
		/// handler is attached exactly once.
		/// </summary>
		public void HandleUserSignedIn()
		{
			groceryController.UserSignedIn -= HandleUserSignedIn;

			if (isHandleUserSignOutRegistered == false)
			{
				groceryController.UserSignedOut += HandleUserSignedOut;
				isHandleUserSignOutRegistered = true;
			}

		}

		/// <summary>
		/// Detaches itself first so each just-checking request is answered once. The progress
		/// overlay is hidden in every branch except the amend path that calls SaveAmendOrder, where
		/// it stays up.
		/// </summary>
		public void HandleJustCheckingUpdates()
		{
			AddJustCheckingEventHandlers(false);

			switch (checkoutController.CurrentJustCheckingState())
			{
				case JustCheckingState.Issues:

					//hide progress
					AppDelegate.Instance().ShowProgress (false, String.Empty, String.Empty);

					//Show Just Checking
					ShowJustChecking();
				break;

				case JustCheckingState.OK:

					//Code Changes for accepting - Coupon Removal Notifications while amending an order
					if( groceryController.IsInAmendOrderMode() )
					{
						// In amend mode, coupon amendments send the user to checkout in amend
						// form; otherwise the amended order is saved directly without opening
						// checkout.
						if(GroceryIOC.Resolve<ICheckoutController>().ShouldAmendCoupons())
						{
							//hide progress
							AppDelegate.Instance().ShowProgress (false, String.Empty, String.Empty);
							ShowCheckout(true);
						}
						else
						{
							groceryController.SaveAmendOrder();
						}
						
					}
					else
					{
					//hide progress
					AppDelegate.Instance().ShowProgress (false, String.Empty, String.Empty);

					//Show Checkout
					ShowCheckout(false);
					}
				break;

				case JustCheckingState.Error:

					//hide progress
					AppDelegate.Instance().ShowProgress (false, String.Empty, String.Empty);

					// send to AppDelegate to show popup for error

					CCube.Core.ActionVOs.ActionResponse response = checkoutController.JustCheckingResponse();
					
					// The status code picks the alert: one code gets the ready-for-checkout OK
					// callback, another the just-checking OK callback, three codes get an OK/Retry
					// alert, and any other code gets a plain OK alert.
					switch (response.ResponseVO.StatusCode) 
					{
					case 2385 :
						
						AppDelegate.Instance().ShowOkAlert(response, ApiErrorContext.JustChecking, ApplicationContext.CheckOut, HandleOkButtonOfReadyForCheckoutFailed);
						break;
						
					case 2240 :
						
						AppDelegate.Instance().ShowOkAlert(response, ApiErrorContext.JustChecking, ApplicationContext.CheckOut, HandleOkButtonOfJustCheckinFailed);
						break;
						
					case 2250 :
					case 2255 :
					case 2260 :
						
						// Retry (button index 1) in HandleRetryButtonOfJustCheckinFailed sends a
						// new just-checking request.
						AppDelegate.Instance().ShowOkRetryAlert(response, ApiErrorContext.JustChecking, ApplicationContext.CheckOut, HandleRetryButtonOfJustCheckinFailed);
						break;
						
					default :
						
						AppDelegate.Instance().ShowOkAlert(response, ApiErrorContext.JustChecking, ApplicationContext.CheckOut, null);
						break;
						
					}
				break;

				default:
					//hide progress
					AppDelegate.Instance().ShowProgress (false, String.Empty, String.Empty);
					break;
			}
		}

		/// <summary>
		/// Detaches itself and branches on the checkout state. OK goes straight to just-checking
		/// with no hide in between; SendJustCheckingRequest shows progress again, on iPad with a
		/// title and text. Every other state hides progress.
		/// </summary>
		public void HandleReadyForCheckoutUpdated()
		{

			AddReadyForCheckoutEventHandlers(false);

			switch (checkoutController.CurrentReadyForCheckoutState())
			{
				case ReadyForCheckoutState.NoSlotBooked:
					//hide progress
					AppDelegate.Instance().ShowProgress (false, String.Empty, String.Empty);
					// The flag is set before booking starts so that SlotBookedContinue, called
					// back through this controller as the booking delegate, knows to resume
					// checkout.
					waitingForBookSlotJustChecking = true;
					AppDelegate.Instance().StartBookingSlot(this);
					ShowChooseDeliveryType();
				break;

				case ReadyForCheckoutState.BasketEmpty:
					//hide progress
					AppDelegate.Instance().ShowProgress (false, String.Empty, String.Empty);
						AppDelegate.Instance().ShowOkAlert(checkoutController.ReadyForCheckoutResponse(), ApiErrorContext.ReadyForCheckout, ApplicationContext.Basket, HandleOkButtonOfReadyForCheckoutFailed);

				break;

				case ReadyForCheckoutState.OK:
					//Send Just Checking Request
					SendJustCheckingRequest();
				break;

				case ReadyForCheckoutState.Error:
					//hide progress
					AppDelegate.Instance().ShowProgress (false, String.Empty, String.Empty);

					CCube.Core.ActionVOs.ActionResponse response = checkoutController.ReadyForCheckoutResponse();

					// Three status codes offer Retry, which reruns SendReadyForCheckoutRequest;
					// any other code shows a plain OK alert with no callback.
					switch (response.ResponseVO.StatusCode) 
					{
					case 2250 :
					case 2255 :
					case 2260 :

						AppDelegate.Instance().ShowOkRetryAlert(response, ApiErrorContext.ReadyForCheckout, ApplicationContext.CheckOut, HandleRetryButtonOfReadyForCheckoutFailed);
						break;

					default:

						AppDelegate.Instance().ShowOkAlert(response, ApiErrorContext.ReadyForCheckout, ApplicationContext.CheckOut, null);
						break;

					}
				break;

				default:
					//hide progress
					AppDelegate.Instance().ShowProgress (false, String.Empty, String.Empty);
				break;
			}
		}

		public void SendJustCheckingRequest()
		{
		   
			if (iOSUtils.IsiPad)
			{
				AppDelegate.Instance().ShowProgress (true, GroceryResources.JustCheckiniPadProgressMessageTitle, GroceryResources.JustCheckiniPadProgressMessageText);
			}else
			{
				AppDelegate.Instance().ShowProgress (true, String.Empty, String.Empty);
			}

			// The handler is attached before StartJustChecking, so an update raised during that
			// call still reaches HandleJustCheckingUpdates.
			AddJustCheckingEventHandlers(true);
			checkoutController.StartJustChecking();
		}

		public void CheckoutPressed(object sender, EventArgs e)
		{
				SendReadyForCheckoutRequest ();
		}
		    
		/// <summary>
		/// First link in the checkout chain: show progress, subscribe once, then start; the result
		/// is handled in HandleReadyForCheckoutUpdated.
		/// </summary>
		public void SendReadyForCheckoutRequest()
		{
			//Send Checkout Request
			AppDelegate.Instance().ShowProgress (true, String.Empty, String.Empty);
			AddReadyForCheckoutEventHandlers(true);
			checkoutController.StartReadyForCheckout();
		}

		/// <summary>
		/// These OK-button callbacks have no body; they are passed to alerts as their dismiss
		/// handlers.
		/// </summary>
		public void HandleOkButtonOfListBasketFailed(object sender, UIButtonEventArgs e)
		{
			
		}

		public void HandleOkButtonOfChangeBasketFailed(object sender, UIButtonEventArgs e)
		{
			
		}

		public void HandleOkButtonOfChosenSlotInfoFailed(object sender, UIButtonEventArgs e)
		{
			
		}

		public void HandleOkButtonOfJustCheckinFailed(object sender, UIButtonEventArgs e)
		{

		}

		/// <summary>
		/// Index 0 is the OK button and does nothing; index 1 is Retry.
		/// </summary>
		public void HandleRetryButtonOfJustCheckinFailed(object sender, UIButtonEventArgs e)
		{
			switch (e.ButtonIndex) 
			{
					
				case 0:
					
					break;
				case 1:
					SendJustCheckingRequest();
					break;
			}
		}

		public void HandleRetryButtonOfListBasketFailed(object sender, UIButtonEventArgs e)
		{
			switch (e.ButtonIndex) 
			{
				
				case 0:
				
					break;
				case 1:
					// Progress is shown before the refresh so the basket response handlers can
					// clear it.
					AppDelegate.Instance().ShowProgress (true, String.Empty, String.Empty);
					GroceryIOC.Resolve<IBasketController>().RefreshBasketItems();
					break;
			}
		}
		
		public  void HandleRetryButtonOfReadyForCheckoutFailed(object sender, UIButtonEventArgs e)
		{
			switch (e.ButtonIndex) 
			{
				
				case 0:
				
					break;
				case 1:
					SendReadyForCheckoutRequest ();
					break;
			}
		}

		public  void HandleOkButtonOfReadyForCheckoutFailed(object sender, UIButtonEventArgs e)
		{}


		/// <summary>
		/// The failed count is not used; the same generic failure alert is shown as for a single
		/// item.
		/// </summary>
		void HandleChangeBasketMultipleFailed(int failedItemCount)
		{
			UIAlertView alertView = new UIAlertView("", GroceryResources.ListIngredientsFailedAdd, null,  GroceryResources.OK, null);
			alertView.Show ();
			
		}
		
		/// <summary>
		/// The product name and quantities are not used in the message.
		/// </summary>
		void HandleChangeBasketItemFailed(string productName, int quantityFailed, int currentQuantity)
		{			
			UIAlertView alertView = new UIAlertView("", GroceryResources.ListIngredientsFailedAdd, null,  GroceryResources.OK, null);
			alertView.Show ();		
		}

		public void EmptyBasket(object sender, EventArgs e)
		{	
			// The cancel button is at index 0 and the empty action at index 1, which
			// EmptyButtonClicked relies on.
			UIAlertView alert = new UIAlertView (string.Empty, GroceryResources.Avocado_EmptyBasket_Message,
					null, GroceryResources.Cancel,  new string[] { GroceryResources.Avocado_Empty });
				
			alert.Clicked += EmptyButtonClicked;
			alert.Show ();
		}

		void EmptyButtonClicked (object sender, UIButtonEventArgs e)
		{
			// Only the empty button (index 1) acts; cancel does nothing.
			if( e.ButtonIndex == 1 )
			{
				//track
				GroceryIOC.Resolve<IAnalyticsController>().TrackEmptyBasket();
				
				expectingBasketResponseToClearProgress = true;
				AppDelegate.Instance().ShowProgress(true, string.Empty, string.Empty);
				GroceryIOC.Resolve<IBasketController>().EmptyBasket();
			}
		}

		public void BasketButtonsPressed(object sender, EventArgs e)
		{	
			AppDelegate.Instance().ShowBasket(false);
		}

		/// <summary>
		/// Pushes the latest chosen slot to the view and, in amend mode, also refreshes the
		/// amend-order message.
		/// </summary>
		void HandleChoseSlotUpdated(CCube.Core.ActionVOs.ActionResponse response)
		{
			UpdateSlotDetails(slotController.ChosenSlotDetails());

			if (groceryController.IsInAmendOrderMode()) 
			{
				AppDelegate.Instance ().UpdateAmendOrderMessage ();
			}
		}


		/// <summary>
		/// The index is ignored; all views are refreshed rather than inserting a single row.
		/// </summary>
		public void HandleBasketItemAddedWithIndex(int index)
		{				
            RefreshViews();
            CheckEmptyState();
								
		}
		
		/// <summary>
		/// Deletes the row in section 1 when the surcharge header is shown, or in section 0 on
		/// iPhone without it; on iPad without the header no row is deleted here. The empty-state
		/// check runs in every case.
		/// </summary>
		public void HandleBasketItemRemovedWithIndex(int index)
		{
			if (!iOSUtils.IsiPad && !shouldShowSurchargeHeader) 
			{
				var indexPath = NSIndexPath.FromRowSection (index,0);
			  
				BasketListView().DeleteRows(new NSIndexPath[] {indexPath},UITableViewRowAnimation.Automatic);
			}
			if (shouldShowSurchargeHeader)
			{
				var indexPath = NSIndexPath.FromRowSection (index,1);
				BasketListView().DeleteRows(new NSIndexPath[] {indexPath},UITableViewRowAnimation.Automatic);
			}
            CheckEmptyState();
		}

		/// <summary>
		/// Reloads only the affected row without animation, using the same section choice as
		/// removal.
		/// </summary>
		public void HandleBasketItemUpdatingWithIndex(int index)
		{
			if (!shouldShowSurchargeHeader)
			{
				var indexPath = NSIndexPath.FromRowSection(index,0);
				BasketListView().ReloadRows(new NSIndexPath[] { indexPath }, UITableViewRowAnimation.None);
			}else{
				var indexPath = NSIndexPath.FromRowSection(index, 1);
				BasketListView().ReloadRows(new NSIndexPath[] { indexPath }, UITableViewRowAnimation.None);
			}		}

		public void HandleBasketItemUpdatedWithIndex(int index)
		{
			if (!shouldShowSurchargeHeader)
			{
				var indexPath = NSIndexPath.FromRowSection(index,0);
				BasketListView().ReloadRows(new NSIndexPath[] { indexPath }, UITableViewRowAnimation.None);
			}else{
				var indexPath = NSIndexPath.FromRowSection(index, 1);
				BasketListView().ReloadRows(new NSIndexPath[] { indexPath }, UITableViewRowAnimation.None);
			}
		}

		/// <summary>
		/// Booking delegate callback: returns to this screen, shows the new slot, and if checkout
		/// was waiting on a slot, clears the flag and restarts from ready-for-checkout, which then
		/// leads to just-checking.
		/// </summary>
		public void SlotBookedContinue ()
		{
			AppDelegate.Instance().PopToViewControllerInNavgiationController(NavigationController, this);
			UpdateSlotDetails(slotController.ChosenSlotDetails());
			
			if (waitingForBookSlotJustChecking) 
			{
				//Now we are back to basket,  need to restart ready for checkout, and within back it will start Just Checking
				waitingForBookSlotJustChecking = false;
				CheckoutPressed(null, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Returns to this screen and refreshes the slot, but does not restart checkout.
		/// </summary>
		public void SlotBookingAborted ()
		{
			AppDelegate.Instance().PopToViewControllerInNavgiationController(NavigationController, this);
			UpdateSlotDetails(slotController.ChosenSlotDetails());
		}


		/// <summary>
		/// Virtual entry point that starts the same checkout chain as the checkout button.
		/// </summary>
		public virtual void InitiateCheckout ()
		{
			CheckoutPressed(null, EventArgs.Empty);
		}

		/// <summary>
		/// When the network comes back and the user is signed in, the chosen slot is fetched again;
		/// loss of network does nothing.
		/// </summary>
		void CheckNetworkAvailable (bool available)
		{
			if (available && groceryController.SignedIn())
			{
				//refresh slot details
				slotController.RefreshChosenSlot();
			}
		}

	}
}
