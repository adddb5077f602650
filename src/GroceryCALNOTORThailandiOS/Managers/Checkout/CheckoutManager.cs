/*
 * Coordinates two server checks run before checkout. One is a ready-for-checkout request; the
 * other is a just-checking request that reports unavailable items, missed promotions, delivery
 * saver and surcharge notices. Each Start method sends a named command through
 * Controller.Instance() with a handler callback, records the request id, sets the state to
 * Updating and raises an Updating event. The handler stores the response, hides the network
 * activity indicator, maps the status to a state and raises an Updated event. The single shared
 * instance keeps states, responses and parsed results between calls.
 */
using System;
using System.Collections.Generic;
using CCube.Core.ActionVOs;
using CCube.Core.Common;
using CCube.Core.Common.CoreContext;
using CCube.Core.Controller;
using CCube.Core.DataCmdParamVOs;
using CCube.Core.Logger;
using CCube.Grocery.DataCmdParamVOs.Tactical;
using CCube.Grocery.DataCmdResponseVOs;
using CCube.Grocery.Entity.Tactical;

namespace Grocery.Common
{
	public delegate void CheckoutHandler();

	public class CheckoutManager : ICheckoutController
	{
		/// <summary>
		/// Headers and alerts are lower-cased before matching, so these identifiers must stay
		/// lowercase to be found.
		/// </summary>
		private const string unavailableIdentifier = "we're sorry";
		private const string missedPromoIdentifier = "just to let you know";
		/// <summary>
		/// Both delivery saver strings are accepted when classifying a missed-promotion subsection.
		/// </summary>
		private const string deliverySaverIdentifierOld = "delivery saver";
		private const string deliverySaverIdentifier = "delivery charge";
		private const string surchargeIdentifier = "minimum basket charge";

		/// <summary>
		/// volatile together with the lock in Instance forms the usual double-checked locking
		/// pattern for creating one shared instance.
		/// </summary>
		private static volatile CheckoutManager instance;

		/// <summary>
		/// -1 means no request is in flight. Real ids come from ExecuteCommand and are needed by
		/// the Cancel methods.
		/// </summary>
		private int readyForCheckoutRequestId = -1;
		private int justCheckingRequestId = -1;
		private ActionResponse readyForCheckoutResponse = null;
		private ActionResponse justCheckingResponse = null;
		/// <summary>
		/// The state moves from Idle to Updating on start. It then moves to a result state in the
		/// handler, or back to Idle on cancel.
		/// </summary>
		private ReadyForCheckoutState readyForCheckoutState = ReadyForCheckoutState.Idle;
		private JustCheckingState justCheckingState = JustCheckingState.Idle;
		/// <summary>
		/// Filled by ParsingJustCheckingResponse and replaced with new lists by
		/// ResetJustCheckingInfo before each successful parse.
		/// </summary>
		private List<JustCheckingProductEntity> unavailableItems = new List<JustCheckingProductEntity>();
		private List<JustCheckingProductEntity> missedPromotionItems = new List<JustCheckingProductEntity>();
		private string surchargeTitle = string.Empty;
		private string surchargeDetail = string.Empty;
		private string deliverysaverMessage = string.Empty;
		private string deliverySaverDetail =  string.Empty;

		private static object syncRoot = new Object();

		public event CheckoutHandler ReadyForCheckoutUpdating;
		public event CheckoutHandler ReadyForCheckoutUpdated;
		public event CheckoutHandler JustCheckingUpdating;
		public event CheckoutHandler JustCheckingUpdated;
		public event CheckoutHandler CheckoutDone;

		protected IGroceryController  groceryController;

		/// <summary>
		/// Set through SetAmendCoupons and cleared by CheckoutComplete.
		/// </summary>
		private bool amendCoupons = false;

        /// <summary>
        /// The constructor is protected so outside code gets the object through Instance. The
        /// grocery controller is resolved once, when the instance is first created.
        /// </summary>
        protected CheckoutManager()
		{
			groceryController = GroceryIOC.Resolve<IGroceryController>();
		}

		public static CheckoutManager Instance
		{
			get
			{
				// The outer check avoids locking on every read. The inner check, inside the lock,
				// stops two threads that both saw null from each creating an instance.
				if (instance == null)
				{
					lock (syncRoot)
					{
						if (instance == null)
							instance = new CheckoutManager();
					}
				}

				return instance;
			}
		}

		/**
         *  INTERFACE METHODS
         */
		public ReadyForCheckoutState CurrentReadyForCheckoutState()
		{
			return readyForCheckoutState;
		}

		public JustCheckingState CurrentJustCheckingState()
		{
			return justCheckingState;
		}

		public ActionResponse ReadyForCheckoutResponse()
		{
			return readyForCheckoutResponse;
		}

		public ActionResponse JustCheckingResponse()
		{
			return justCheckingResponse;
		}

		/// <summary>
		/// Each On... wrapper raises its event only when there are subscribers and logs any
		/// exception a subscriber throws. A failing listener therefore cannot break the request
		/// cycle that raised the event.
		/// </summary>
		private void OnReadyForCheckoutUpdating()
		{
			if (ReadyForCheckoutUpdating != null)
			{
				try
				{
					ReadyForCheckoutUpdating();
				}
				catch (Exception e)
				{
					CoreContextManager.Logger.LogMessage(LogTypes.UIController, LogLevels.Error, string.Format("*** Exception in CheckoutManager ReadyForCheckoutUpdating event :{0}", e.Message));
				}
			}
		}

		private void OnReadyForCheckoutUpdated()
		{
			if (ReadyForCheckoutUpdated != null)
			{
				try
				{
					ReadyForCheckoutUpdated();
				}
				catch (Exception e)
				{
					CoreContextManager.Logger.LogMessage(LogTypes.UIController, LogLevels.Error, string.Format("*** Exception in CheckoutManager ReadyForCheckoutUpdated event :{0}", e.Message));
				}
			}
		}

		private void OnJustCheckingUpdating()
		{
			if (JustCheckingUpdating != null)
			{
				try
				{
					JustCheckingUpdating();
				}
				catch (Exception e)
				{
					CoreContextManager.Logger.LogMessage(LogTypes.UIController, LogLevels.Error, string.Format("*** Exception in CheckoutManager JustCheckingUpdating event :{0}", e.Message));
				}
			}
		}

		protected void OnJustCheckingUpdated()
		{
			if (JustCheckingUpdated != null)
			{
				try
				{
					JustCheckingUpdated();
				}
				catch (Exception e)
				{
					CoreContextManager.Logger.LogMessage(LogTypes.UIController, LogLevels.Error, string.Format("*** Exception in CheckoutManager JustCheckingUpdated event :{0}", e.Message));
				}
			}
		}

		/// <summary>
		/// The sign-in and sign-out handlers swap subscriptions, so only the opposite event is
		/// listened for next. Signing out also cancels any checkout in progress.
		/// </summary>
		private void HandleUserSignedIn()
		{
			groceryController.UserSignedIn -= HandleUserSignedIn;
			groceryController.UserSignedOut += HandleUserSignedOut;
		}

		private void HandleUserSignedOut()
		{	
			groceryController.UserSignedOut -= HandleUserSignedOut;
			groceryController.UserSignedIn += HandleUserSignedIn;

			CancelCheckout();
		}

		/// <summary>
		/// Starting a checkout only clears earlier state. The checks themselves are started
		/// separately by StartReadyForCheckout and StartJustChecking.
		/// </summary>
		public void StartCheckout()
		{
			CancelCheckout();
		}

		/// <summary>
		/// Cancels any in-flight requests, then resets both states, responses and ids
		/// unconditionally. Results from already finished checks are discarded as well.
		/// </summary>
		public void CancelCheckout()
		{
			CancelReadyForCheckout();
			CancelJustChecking();

			readyForCheckoutState = ReadyForCheckoutState.Idle;
			readyForCheckoutResponse = null;
			readyForCheckoutRequestId = -1;

			justCheckingState = JustCheckingState.Idle;
			justCheckingResponse = null;
			justCheckingRequestId = -1;
		}

		/// <summary>
		/// A call made while a request is already Updating is ignored, so repeat calls don't send a
		/// second command.
		/// </summary>
		public void StartReadyForCheckout()
		{
			if (readyForCheckoutState != ReadyForCheckoutState.Updating)
			{
                ReadyForCheckoutCmdParamVO readyForCheckout = new ReadyForCheckoutCmdParamVO();
                // The indicator shown here is hidden either by the response handler or by
                // CancelReadyForCheckout.
                groceryController.ShowNetworkActivityInProgress(true);
                readyForCheckoutRequestId = Controller.Instance().ExecuteCommand(new ActionRequest("CheckoutManagerReadyForCheckout", readyForCheckout, HandleReadyForCheckoutResponse, true));

				// The state is set after ExecuteCommand returns, and the Updating event is raised
				// last so listeners see Updating.
				readyForCheckoutState = ReadyForCheckoutState.Updating;
				OnReadyForCheckoutUpdating();
			}
		}

		public void CancelReadyForCheckout()
		{
			// Does nothing unless a request is in flight, so calling it when idle keeps the last
			// result.
			if (readyForCheckoutState == ReadyForCheckoutState.Updating)
			{
                groceryController.ShowNetworkActivityInProgress(false);
                Controller.Instance().CancelCommand(readyForCheckoutRequestId);
				readyForCheckoutState = ReadyForCheckoutState.Idle;
				readyForCheckoutRequestId = -1;
			}
		}

		/// <summary>
		/// Keeps the raw response for ReadyForCheckoutResponse and clears the request id. Only
		/// status 0 is OK; the two named codes get their own states, and every other code is Error.
		/// </summary>
		private void HandleReadyForCheckoutResponse(ActionResponse response)
		{
			readyForCheckoutResponse = response;
			readyForCheckoutRequestId = -1;

            groceryController.ShowNetworkActivityInProgress(false);
            if (response.ResponseVO.StatusCode == 0)
			{
				readyForCheckoutState = ReadyForCheckoutState.OK;
			}
			else if (response.ResponseVO.StatusCode == 2340)
			{
				readyForCheckoutState = ReadyForCheckoutState.NoSlotBooked;
			}
			else if (response.ResponseVO.StatusCode == 2345)
			{
				readyForCheckoutState = ReadyForCheckoutState.BasketEmpty;
			}
			else
			{
				readyForCheckoutState = ReadyForCheckoutState.Error;
			}

			OnReadyForCheckoutUpdated();
		}

		/// <summary>
		/// Any request already in flight is cancelled first, so a new call replaces it instead of
		/// being ignored as in StartReadyForCheckout.
		/// </summary>
		public void StartJustChecking()
		{
			CancelJustChecking(); //Cancel existing request first

			if (justCheckingState != JustCheckingState.Updating)
			{
                JustCheckingCmdParamVO justChecking = new JustCheckingCmdParamVO();
                // Asks for the surcharge message, which ParsingJustCheckingResponse then looks for
                // among the missed-promotion alerts.
                justChecking.IsSurchargeMessageRequired = true;
				groceryController.ShowNetworkActivityInProgress(true);
                justCheckingRequestId = Controller.Instance().ExecuteCommand(new ActionRequest("CheckoutManagerJustChecking", justChecking, HandleJustCheckingResponse, true));

				justCheckingState = JustCheckingState.Updating;
				OnJustCheckingUpdating();
			}
		}

		public void CancelJustChecking()
		{
			if (justCheckingState == JustCheckingState.Updating)
			{
                groceryController.ShowNetworkActivityInProgress(false);
                Controller.Instance().CancelCommand(justCheckingRequestId);
                justCheckingState = JustCheckingState.Idle;
				justCheckingRequestId = -1;
			}
		}

		/// <summary>
		/// Virtual so a subclass can replace it. On status 0 the earlier parsed results are reset,
		/// and then the state is chosen. No sections gives OK. Sections that yield any item or
		/// notice give OKWithInfo. Sections that yield nothing give Error. A non-zero status is
		/// Error and leaves earlier parsed results in place.
		/// </summary>
		protected virtual void HandleJustCheckingResponse(ActionResponse response)
		{
            justCheckingResponse = response;
            justCheckingRequestId = -1;

            groceryController.ShowNetworkActivityInProgress(false);
            if (response.ResponseVO.StatusCode == 0)
            {
                JustCheckingCmdResponse justCheckingCmdResponse = response.ResponseVO as JustCheckingCmdResponse;
                JustCheckingEntity justChecking = justCheckingCmdResponse.JustChecking;
                ResetJustCheckingInfo();
                if (justChecking != null && justChecking.JustCheckingSections!= null && justChecking.JustCheckingSections.Count > 0)
                {
                    justCheckingState = ParsingJustCheckingResponse(justChecking.JustCheckingSections)? JustCheckingState.OKWithInfo: JustCheckingState.Error;
                }
                else
                {
                    justCheckingState = JustCheckingState.OK;
                }
            }
            else
            {
                justCheckingState = JustCheckingState.Error;
            }

			OnJustCheckingUpdated();
		}

		/// <summary>
		/// amendCoupons is cleared before CheckoutDone fires, so listeners already see
		/// ShouldAmendCoupons return false.
		/// </summary>
		public void CheckoutComplete()
		{
			// reset amended coupons
			amendCoupons = false;			
			OnCheckoutDone();
		}

		private void OnCheckoutDone()
		{
			if (CheckoutDone != null)
			{
				try
				{
					CheckoutDone();
				}
				catch (Exception e)
				{
					CoreContextManager.Logger.LogMessage(LogTypes.UIController, LogLevels.Error, string.Format("*** Exception in CheckoutManager CheckoutDone event :{0}", e.Message));
				}
			}
		}

		/// <summary>
		/// Sections are matched on their header. An unavailable header collects every subsection's
		/// products as unavailable. A missed-promotion header classifies each subsection by its
		/// alert: delivery saver first, then surcharge, otherwise its products count as missed
		/// promotions. Sections with other or null headers are skipped. Returns true when any
		/// product was added or any delivery saver or surcharge alert was recorded.
		/// </summary>
		private bool ParsingJustCheckingResponse(List<JustCheckingSectionEntity> justCheckingSections)
		{
			bool hasAlert = false;
			foreach (var section in justCheckingSections)
			{
				if (section.Header!= null && section.Header.ToLower().Contains(unavailableIdentifier))
				{
					//unavailable section
					if (section.Subsections!= null)
					{
						foreach (var sub in section.Subsections)
						{
							if (sub.Products!= null)
							{
								// An empty product list adds nothing and does not count as an
								// alert.
								unavailableItems.AddRange(sub.Products);
								if (sub.Products.Count > 0)
								{
									hasAlert = true;
								}
							}
						}
					}
				}
				else if (section.Header!= null && section.Header.ToLower().Contains(missedPromoIdentifier))
				{
					//missed promotion
					if (section.Subsections!= null)
					{
						foreach (var sub in section.Subsections)
						{
							// A subsection carrying a delivery saver or surcharge alert is not
							// scanned for products, even if it has some.
							if (sub.Alert!= null && (sub.Alert.ToLower().Contains(deliverySaverIdentifier) || sub.Alert.ToLower().Contains(deliverySaverIdentifierOld)))
							{
								deliverysaverMessage = sub.Alert;
								// The detail joins header, alert and description with a blank line
								// between each. A later matching subsection overwrites both the
								// message and the detail.
								deliverySaverDetail = sub.Header + "\n\n" + sub.Alert + "\n\n" + sub.Description;
								hasAlert = true;
							}
							else if (sub.Alert!= null && sub.Alert.ToLower().Contains(surchargeIdentifier))
							{
								surchargeTitle = sub.Alert;
								surchargeDetail = sub.Description;
								hasAlert = true;
							}
							else if (sub.Products != null)
							{
								missedPromotionItems.AddRange(sub.Products);
								if (sub.Products.Count > 0)
								{
									hasAlert = true;
								}
							}
						}
					}
				}
			}
			return hasAlert;
		}

		/// <summary>
		/// New lists are assigned instead of clearing the old ones. Lists already handed out by
		/// UnavailableItems or MissedPromotionItems therefore keep their old contents.
		/// </summary>
		protected void ResetJustCheckingInfo()
		{
			unavailableItems = new List<JustCheckingProductEntity>();
			missedPromotionItems = new List<JustCheckingProductEntity>();
			deliverysaverMessage = string.Empty;
			surchargeTitle = string.Empty;
			surchargeDetail = string.Empty;
		}

		//Delivery Saver Methods

		public bool HasDeliverySaverSection()
		{
			// True once parsing has recorded a delivery saver alert; the message is the raw alert
			// text.
			return (false == string.IsNullOrEmpty(deliverysaverMessage))? true: false;
		}

		public string DeliverySaverMessage()
		{
			return deliverysaverMessage;
		}

		public string DeliverySaverDetail()
		{
			return deliverySaverDetail;
		}

		//Checkout Surcharge methods
		public bool HasSurchargeMessage()
		{
			return (false == string.IsNullOrEmpty(surchargeTitle))? true: false;
		}

		public string SurchargeTitle()
		{
			return surchargeTitle;
		}

		public string SurchargeDetail()
		{
			return surchargeDetail;
		}

		//Unavailable Methods
		public bool HasUnavailableItems()
		{
			return (unavailableItems.Count > 0)?true: false;
		}

		/// <summary>
		/// Returns the live list, so changes made by the caller or by RemoveUnavailableItem show up
		/// in HasUnavailableItems.
		/// </summary>
		public List<JustCheckingProductEntity> UnavailableItems()
		{
			return unavailableItems;
		}

		//Missed Promotion Methods
		public bool HasMissedPromotionItems()
		{
			return (missedPromotionItems.Count > 0)?true: false;
		}

		public List<JustCheckingProductEntity> MissedPromotionItems()
		{
			return missedPromotionItems;
		}

		/// <summary>
		/// Removes the first equal item and returns false when the item is not in the list.
		/// </summary>
		public bool RemoveMissedPromotionItem(JustCheckingProductEntity item)
		{
			return missedPromotionItems.Remove(item);
		}

		public bool RemoveUnavailableItem(JustCheckingProductEntity item)
		{
			return unavailableItems.Remove(item);
		}

		public void SetAmendCoupons(bool shouldAmendCoupons)
		{
			amendCoupons = shouldAmendCoupons;
		}

		public bool ShouldAmendCoupons()
		{
			return amendCoupons;
		}
	}
}
