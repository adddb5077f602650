/*
 * Keeps one shared in-memory copy of the shopper's basket header and line items, and keeps it in
 * step with the server through commands sent with Controller.Instance().ExecuteCommand. Each
 * command's callback updates the local state and then raises the events declared here. Quantity
 * changes from the UI are queued as SingleBasketUpdateItem entries in singleUpdateRequests. A
 * TaskTimer that restarts on each change, or reaching MaxBasketUpdateCount unsent entries, turns
 * the queue into one multi-add ChangeBasket request, and its response is reconciled against the
 * server's lines without discarding products that still have queued changes. Two flags stop a
 * ListBasket refresh and a batched change from overlapping: each defers itself while the other
 * kind of traffic is pending, and the other's response handler resumes it. Callers must call
 * Initialise after Instance and before anything else; signing in starts a full items refresh, and
 * signing out resets all state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CCube.Core.ActionVOs;
using CCube.Core.DataCmdParamVOs;
using CCube.Core.Controller;
using CCube.Grocery;
using CCube.Grocery.DataCmdResponseVOs;
using CCube.Grocery.DataCmdParamVOs.Tactical;
using CCube.Grocery.Entity.Tactical;
using CCube.Core.Logger;
using CCube.Core.Common.CoreContext;
using CCube.Core.Common;

namespace Grocery.Common
{
	/// <summary>
	/// Delegate shapes for the events below. Some take no argument, some carry the server
	/// ActionResponse, some carry a product id and some carry a position in basketItems.
	/// </summary>
	public delegate void BasketHandler(); 
	public delegate void BasketUpdateHandler(ActionResponse response); 
	public delegate void BasketItemUpdatedHandler(string productId);
	/// <summary>
	/// The int is a position in basketItems at the moment the event is raised; later insertions at
	/// the head shift those positions.
	/// </summary>
	public delegate void BasketItemUpdateHandler(int index);
	/// <summary>
	/// HandleChangeBasketMultipleResponse passes the line's Name as the first argument, then the
	/// change that did not take and the quantity the server now reports, or 0 when the server no
	/// longer lists the product.
	/// </summary>
	public delegate void ChangeBasketItemFailedHandler(string productId, int quantityFailed, int currentQuantity);
	/// <summary>
	/// Used instead of the single-item failure event when more than one product in one batch came
	/// back with a quantity mismatch; only the count is passed.
	/// </summary>
	public delegate void ChangeBasketMultipleFailedHandler(int failedItemCount);

	/// <summary>
	/// Accessed as a singleton through Instance. The constructor, syncRoot, instance and the
	/// response handlers are protected or virtual, so a subclass can override the handlers and
	/// TransformBasketItems.
	/// </summary>
	public class BasketManager : IBasketController, IDisposable
	{
		/// <summary>
		/// Milliseconds the send timer waits before batching queued changes. The same value is
		/// passed to each new SingleBasketUpdateItem.
		/// </summary>
		private const int sendTimeout = 2000;
		/// <summary>
		/// Once this many unsent queue entries exist, ChangeBasket sends the batch at once instead
		/// of restarting the timer.
		/// </summary>
		private const int MaxBasketUpdateCount = 10;
		/// <summary>
		/// Lock object for the double-checked creation in Instance; instance is volatile so that
		/// the unlocked null check sees a fully published reference.
		/// </summary>
		protected static object syncRoot = new Object();
		protected static volatile BasketManager instance = null;

		/// <summary>
		/// Backing delegates for the custom event accessors. Each stays null until a handler
		/// subscribes, and each On... raiser checks for null before invoking.
		/// </summary>
		private BasketHandler basketInitialised;
		private BasketHandler basketReset;
		private BasketHandler basketUpdating;
		private BasketHandler basketItemsUpdating;
		private BasketUpdateHandler basketUpdated;
		private BasketUpdateHandler basketExpired;
		private BasketUpdateHandler basketItemsUpdated;
		private BasketItemUpdatedHandler basketItemUpdating;
		private BasketItemUpdatedHandler basketItemUpdated;
		private BasketUpdateHandler basketItemUpdatedError;
		private BasketItemUpdateHandler basketItemUpdatingWithIndex;
		private BasketItemUpdateHandler basketItemUpdatedWithIndex;
		private BasketItemUpdateHandler basketItemAddedWithIndex;
		private BasketItemUpdateHandler basketItemRemovedWithIndex;
		private ChangeBasketItemFailedHandler changeBasketItemFailed;
		private ChangeBasketMultipleFailedHandler changeBasketMultipleFailed;

		/// <summary>
		/// Last basket header taken from any response. It is null until the first one arrives, and
		/// the handlers test for null to tell a first refresh from later ones.
		/// </summary>
		protected BasketEntity basketEntity;

		/// <summary>
		/// Local lines in display order. New lines go to index 0, and index events refer to
		/// positions in this list. Response handlers sometimes assign a new list object instead of
		/// editing this one.
		/// </summary>
		protected List<BasketLineItemEntity> basketItems = new List<BasketLineItemEntity>();
		protected int totalClubcardPoints;
		protected float multiBuySavings;
		/// <summary>
		/// Tracks the BasketGuide header refresh. While it is Updating, RefreshBasket sends nothing
		/// and returns the pending request id.
		/// </summary>
		protected BasketUpdateStatus basketStatus = BasketUpdateStatus.Idle;
		/// <summary>
		/// Id of the pending BasketGuide command. The response handler and CancelRefreshBasket set
		/// it to -1, which means nothing is pending.
		/// </summary>
		protected int basketRefreshRequestId = 0;
		/// <summary>
		/// Status and id of the ListBasket refresh sent by RefreshBasketItems, kept the same way as
		/// the header pair. InternalRefreshBasketItems does not touch them.
		/// </summary>
		protected BasketUpdateStatus basketItemsStatus = BasketUpdateStatus.Idle;
		protected int basketItemsRequestId = 0;
		/// <summary>
		/// Created in Initialise and recreated in ResetBasket; its TimerEvent runs
		/// HandleSendRequestTimeout.
		/// </summary>
		protected TaskTimer sendTimer = null;
		/// <summary>
		/// Queue of per-product changes. An unsent entry collects further changes for its product;
		/// a sent entry holds its request id until the response removes it. The queue is null until
		/// Initialise runs.
		/// </summary>
		protected List<SingleBasketUpdateItem> singleUpdateRequests = null;
		/// <summary>
		/// Set when RefreshBasketItems is postponed because changes are queued. Cleared when the
		/// refresh is actually sent.
		/// </summary>
		protected bool waitingToSendRefreshBasketItemsRequest = false;
		/// <summary>
		/// Set when HandleSendRequestTimeout is postponed because a ListBasket refresh is in
		/// flight. HandleListBasketResponse clears it and reruns the batching.
		/// </summary>
		protected bool waitingToSendChangeBasketRequest = false;
		protected IGroceryController groceryController;
		private ISurchargeController surchargeController;		// Surcharge Manager

		protected BasketManager()
		{
		}

		/// <summary>
		/// Must run once before use. It resolves both controllers, creates the queue and the send
		/// timer, and subscribes to sign-in. A second call would subscribe HandleUserSignedIn again
		/// and replace the queue and timer.
		/// </summary>
		public void Initialise()
		{
			groceryController = GroceryIOC.Resolve<IGroceryController>();
			surchargeController = GroceryIOC.Resolve<ISurchargeController>();
			singleUpdateRequests = new List<SingleBasketUpdateItem>();
			sendTimer = new TaskTimer(sendTimeout);
			sendTimer.TimerEvent += HandleSendRequestTimeout;
			groceryController.UserSignedIn += HandleUserSignedIn;
		}

		/// <summary>
		/// Swaps the subscriptions so that only one of the sign-in and sign-out handlers is
		/// attached at any time, then wipes the local basket.
		/// </summary>
		private void HandleUserSignedOut()
		{
			groceryController.UserSignedOut -= HandleUserSignedOut;
			groceryController.UserSignedIn += HandleUserSignedIn;

			//refresh basket removing old values
			ResetBasket();
		}

		/// <summary>
		/// Returns the manager to an empty state. It cancels the header and list refreshes and
		/// every queued change that was already sent, replaces the queue, timer and item list,
		/// zeroes the totals, clears both deferral flags and then raises BasketReset.
		/// </summary>
		public void ResetBasket()
		{
			CancelRefreshBasket();
			CancelRefreshBasketItems();
			if (singleUpdateRequests != null && singleUpdateRequests.Count > 0)
			{
				for (int i = 0; i < singleUpdateRequests.Count(); i++)
				{
					SingleBasketUpdateItem updateItem = singleUpdateRequests[i];
					//cancel any requests in progress
					if (updateItem.IsUpdating() && updateItem.RequestId != -1)
					{
						groceryController.ShowNetworkActivityInProgress(false);
						Controller.Instance().CancelCommand(updateItem.RequestId);
					}
				}
				// The cleared list is also replaced by a new one, so no later code sees the old
				// list object.
				singleUpdateRequests.Clear();
				singleUpdateRequests = new List<SingleBasketUpdateItem>();
			}

			if (sendTimer != null)
			{
				// The handler is detached from the old timer before it is replaced, so a pending
				// tick on the old timer cannot start a batch for the cleared queue.
				sendTimer.TimerEvent -= HandleSendRequestTimeout;
				sendTimer = new TaskTimer(sendTimeout);
				sendTimer.TimerEvent += HandleSendRequestTimeout;
			}

			if (basketItems != null && basketItems.Count() > 0)
			{
				// The old list is cleared before a new one is assigned, so a caller still holding
				// the list from BasketItems() sees it empty.
				basketItems.Clear();
			}
			basketItems = new List<BasketLineItemEntity>();
			basketEntity = null;
			totalClubcardPoints = 0;
			multiBuySavings = 0;
			waitingToSendChangeBasketRequest = false;
			waitingToSendRefreshBasketItemsRequest = false;
			// Raised last, so BasketReset handlers read the zeroed state.
			OnBasketReset();
		}

		/// <summary>
		/// Detaches itself and attaches the sign-out handler, then asks for the line items. If
		/// changes are queued, that refresh is only flagged.
		/// </summary>
		private void HandleUserSignedIn()
		{
			groceryController.UserSignedIn -= HandleUserSignedIn;
			groceryController.UserSignedOut += HandleUserSignedOut;

			RefreshBasketItems();
		}
		// Singleton implementation
		public static BasketManager Instance
		{
			// Double-checked locking: the lock is taken only while instance is still null. The
			// object created here has no controllers or queue until Initialise is called.
			get
			{
				if (instance == null)
				{
					lock (syncRoot)
					{
						if (instance == null)
							instance = new BasketManager();
					}
				}
				return instance;
			}
		}

		// Event Handling Interface Implementation
		#region
		public event BasketHandler BasketInitialised
		{
			// Lock-free subscribe. It combines value onto a snapshot of the field and publishes
			// the result with CompareExchange. If another thread changed the field in the
			// meantime, CompareExchange returns that newer value and the loop retries on it. Every
			// event below uses the same pattern for add and remove.
			add
			{
				BasketHandler basketHandler;
				BasketHandler p = this.basketInitialised;
				do
				{
					basketHandler = p;
					BasketHandler basketInitialisedHandler = (BasketHandler)Delegate.Combine(basketHandler, value);
					p = System.Threading.Interlocked.CompareExchange<BasketHandler>(ref this.basketInitialised, basketInitialisedHandler, basketHandler);
				}
				while (p != basketHandler);
			}
			// Same retry loop with Delegate.Remove. Removing a handler that was never added leaves
			// the field unchanged.
			remove
			{
				BasketHandler basketHandler;
				BasketHandler p = this.basketInitialised;
				do
				{
					basketHandler = p;
					BasketHandler basketInitialisedHandler = (BasketHandler)Delegate.Remove(basketHandler, value);
					p = System.Threading.Interlocked.CompareExchange<BasketHandler>(ref this.basketInitialised, basketInitialisedHandler, basketHandler);
				}
				while (p != basketHandler);
			}
		}
		/// <summary>
		/// Raised at the end of ResetBasket, after all state has been cleared.
		/// </summary>
		public event BasketHandler BasketReset
		{
			add
			{
				BasketHandler basketHandler;
				BasketHandler p = this.basketReset;
				do
				{
					basketHandler = p;
					BasketHandler basketResetHandler = (BasketHandler)Delegate.Combine(basketHandler, value);
					p = System.Threading.Interlocked.CompareExchange<BasketHandler>(ref this.basketReset, basketResetHandler, basketHandler);
				}
				while (p != basketHandler);
			}
			remove
			{
				BasketHandler basketHandler;
				BasketHandler p = this.basketReset;
				do
				{
					basketHandler = p;
					BasketHandler basketResetHandler = (BasketHandler)Delegate.Remove(basketHandler, value);
					p = System.Threading.Interlocked.CompareExchange<BasketHandler>(ref this.basketReset, basketResetHandler, basketHandler);
				}
				while (p != basketHandler);
			}
		}
		/// <summary>
		/// Raised when RefreshBasket or RefreshBasketItems actually sends a request, not when a
		/// call is deferred or returns the pending id.
		/// </summary>
		public event BasketHandler BasketUpdating
		{
			add
			{
				BasketHandler basketHandler;
				BasketHandler p = this.basketUpdating;
				do
				{
					basketHandler = p;
					BasketHandler basketUpdatingHandler = (BasketHandler)Delegate.Combine(basketHandler, value);
					p = System.Threading.Interlocked.CompareExchange<BasketHandler>(ref this.basketUpdating, basketUpdatingHandler, basketHandler);
				}
				while (p != basketHandler);
			}
			remove
			{
				BasketHandler basketHandler;
				BasketHandler p = this.basketUpdating;
				do
				{
					basketHandler = p;
					BasketHandler basketUpdatingHandler = (BasketHandler)Delegate.Remove(basketHandler, value);
					p = System.Threading.Interlocked.CompareExchange<BasketHandler>(ref this.basketUpdating, basketUpdatingHandler, basketHandler);
				}
				while (p != basketHandler);
			}
		}
		/// <summary>
		/// Raised only when RefreshBasketItems sends a ListBasket request, right after
		/// BasketUpdating.
		/// </summary>
		public event BasketHandler BasketItemsUpdating
		{
			add
			{
				BasketHandler basketHandler;
				BasketHandler p = this.basketItemsUpdating;
				do
				{
					basketHandler = p;
					BasketHandler basketItemsUpdatingHandler = (BasketHandler)Delegate.Combine(basketHandler, value);
					p = System.Threading.Interlocked.CompareExchange<BasketHandler>(ref this.basketItemsUpdating, basketItemsUpdatingHandler, basketHandler);
				}
				while (p != basketHandler);
			}
			remove
			{
				BasketHandler basketHandler;
				BasketHandler p = this.basketItemsUpdating;
				do
				{
					basketHandler = p;
					BasketHandler basketItemsUpdatingHandler = (BasketHandler)Delegate.Remove(basketHandler, value);
					p = System.Threading.Interlocked.CompareExchange<BasketHandler>(ref this.basketItemsUpdating, basketItemsUpdatingHandler, basketHandler);
				}
				while (p != basketHandler);
			}
		}
		/// <summary>
		/// Raised after successful header, list, empty and change responses, and also on several
		/// failure paths, so handlers should check the response status.
		/// </summary>
		public event BasketUpdateHandler BasketUpdated
		{
			add
			{
				BasketUpdateHandler basketUpdateHandler;
				BasketUpdateHandler p = this.basketUpdated;
				do
				{
					basketUpdateHandler = p;
					BasketUpdateHandler basketUpdatedHandler = (BasketUpdateHandler)Delegate.Combine(basketUpdateHandler, value);
					p = System.Threading.Interlocked.CompareExchange<BasketUpdateHandler>(ref this.basketUpdated, basketUpdatedHandler, basketUpdateHandler);
				}
				while (p != basketUpdateHandler);
			}
			remove
			{
				BasketUpdateHandler basketUpdateHandler;
				BasketUpdateHandler p = this.basketUpdated;
				do
				{
					basketUpdateHandler = p;
					BasketUpdateHandler basketUpdatedHandler = (BasketUpdateHandler)Delegate.Remove(basketUpdateHandler, value);
					p = System.Threading.Interlocked.CompareExchange<BasketUpdateHandler>(ref this.basketUpdated, basketUpdatedHandler, basketUpdateHandler);
				}
				while (p != basketUpdateHandler);
			}
		}
		/// <summary>
		/// Raised instead of BasketUpdated when the server reports
		/// CCUBE_STATUS_GROCERY_EXPIRED_CHECKOUTID and a header was already held.
		/// </summary>
		public event BasketUpdateHandler BasketExpired
		{
			add
			{
				BasketUpdateHandler basketUpdateHandler;
				BasketUpdateHandler p = this.basketExpired;
				do
				{
					basketUpdateHandler = p;
					BasketUpdateHandler basketExpiredHandler = (BasketUpdateHandler)Delegate.Combine(basketUpdateHandler, value);
					p = System.Threading.Interlocked.CompareExchange<BasketUpdateHandler>(ref this.basketExpired, basketExpiredHandler, basketUpdateHandler);
				}
				while (p != basketUpdateHandler);
			}
			remove
			{
				BasketUpdateHandler basketUpdateHandler;
				BasketUpdateHandler p = this.basketExpired;
				do
				{
					basketUpdateHandler = p;
					BasketUpdateHandler basketExpiredHandler = (BasketUpdateHandler)Delegate.Remove(basketUpdateHandler, value);
					p = System.Threading.Interlocked.CompareExchange<BasketUpdateHandler>(ref this.basketExpired, basketExpiredHandler, basketUpdateHandler);
				}
				while (p != basketUpdateHandler);
			}
		}
		/// <summary>
		/// Raised once a list refresh, an empty-basket response or a batched change response has
		/// been applied to basketItems. It is also raised on their failure paths.
		/// </summary>
		public event BasketUpdateHandler BasketItemsUpdated
		{
			add
			{
				BasketUpdateHandler basketUpdateHandler;
				BasketUpdateHandler p = this.basketItemsUpdated;
				do
				{
					basketUpdateHandler = p;
					BasketUpdateHandler basketItemsUpdatedHandler = (BasketUpdateHandler)Delegate.Combine(basketUpdateHandler, value);
					p = System.Threading.Interlocked.CompareExchange<BasketUpdateHandler>(ref this.basketItemsUpdated, basketItemsUpdatedHandler, basketUpdateHandler);
				}
				while (p != basketUpdateHandler);
			}
			remove
			{
				BasketUpdateHandler basketUpdateHandler;
				BasketUpdateHandler p = this.basketItemsUpdated;
				do
				{
					basketUpdateHandler = p;
					BasketUpdateHandler basketItemsUpdatedHandler = (BasketUpdateHandler)Delegate.Remove(basketUpdateHandler, value);
					p = System.Threading.Interlocked.CompareExchange<BasketUpdateHandler>(ref this.basketItemsUpdated, basketItemsUpdatedHandler, basketUpdateHandler);
				}
				while (p != basketUpdateHandler);
			}
		}
		/// <summary>
		/// Raised with the product id at the end of each ChangeBasket call, after the queue and the
		/// local list have been updated.
		/// </summary>
		public event BasketItemUpdatedHandler BasketItemUpdating
		{
			add
			{
				BasketItemUpdatedHandler basketItemUpdatedHandler;
				BasketItemUpdatedHandler p = this.basketItemUpdating;
				do
				{
					basketItemUpdatedHandler = p;
					BasketItemUpdatedHandler productIdHandler = (BasketItemUpdatedHandler)Delegate.Combine(basketItemUpdatedHandler, value);
					p = System.Threading.Interlocked.CompareExchange<BasketItemUpdatedHandler>(ref this.basketItemUpdating, productIdHandler, basketItemUpdatedHandler);
				}
				while (p != basketItemUpdatedHandler);
			}
			remove
			{
				BasketItemUpdatedHandler basketItemUpdatedHandler;
				BasketItemUpdatedHandler p = this.basketItemUpdating;
				do
				{
					basketItemUpdatedHandler = p;
					BasketItemUpdatedHandler productIdHandler = (BasketItemUpdatedHandler)Delegate.Remove(basketItemUpdatedHandler, value);
					p = System.Threading.Interlocked.CompareExchange<BasketItemUpdatedHandler>(ref this.basketItemUpdating, productIdHandler, basketItemUpdatedHandler);
				}
				while (p != basketItemUpdatedHandler);
			}
		}
		/// <summary>
		/// Raised per product when a response changes, adds or removes its line, or when a zeroed
		/// queue entry is dropped.
		/// </summary>
		public event BasketItemUpdatedHandler BasketItemUpdated
		{
			add
			{
				BasketItemUpdatedHandler basketItemUpdatedHandler;
				BasketItemUpdatedHandler p = this.basketItemUpdated;
				do
				{
					basketItemUpdatedHandler = p;
					BasketItemUpdatedHandler productIdHandler = (BasketItemUpdatedHandler)Delegate.Combine(basketItemUpdatedHandler, value);
					p = System.Threading.Interlocked.CompareExchange<BasketItemUpdatedHandler>(ref this.basketItemUpdated, productIdHandler, basketItemUpdatedHandler);
				}
				while (p != basketItemUpdatedHandler);
			}
			remove
			{
				BasketItemUpdatedHandler basketItemUpdatedHandler;
				BasketItemUpdatedHandler p = this.basketItemUpdated;
				do
				{
					basketItemUpdatedHandler = p;
					BasketItemUpdatedHandler productIdHandler = (BasketItemUpdatedHandler)Delegate.Remove(basketItemUpdatedHandler, value);
					p = System.Threading.Interlocked.CompareExchange<BasketItemUpdatedHandler>(ref this.basketItemUpdated, productIdHandler, basketItemUpdatedHandler);
				}
				while (p != basketItemUpdatedHandler);
			}
		}
		/// <summary>
		/// Raised when a single or multi-add change request fails.
		/// </summary>
		public event BasketUpdateHandler BasketItemUpdatedError
		{
			add
			{
				BasketUpdateHandler basketUpdateHandler;
				BasketUpdateHandler p = this.basketItemUpdatedError;
				do
				{
					basketUpdateHandler = p;
					BasketUpdateHandler basketErrorHandler = (BasketUpdateHandler)Delegate.Combine(basketUpdateHandler, value);
					p = System.Threading.Interlocked.CompareExchange<BasketUpdateHandler>(ref this.basketItemUpdatedError, basketErrorHandler, basketUpdateHandler);
				}
				while (p != basketUpdateHandler);
			}
			remove
			{
				BasketUpdateHandler basketUpdateHandler;
				BasketUpdateHandler p = this.basketItemUpdatedError;
				do
				{
					basketUpdateHandler = p;
					BasketUpdateHandler basketErrorHandler = (BasketUpdateHandler)Delegate.Remove(basketUpdateHandler, value);
					p = System.Threading.Interlocked.CompareExchange<BasketUpdateHandler>(ref this.basketItemUpdatedError, basketErrorHandler, basketUpdateHandler);
				}
				while (p != basketUpdateHandler);
			}
		}
		/// <summary>
		/// Raised by ChangeBasket with the index of the product's existing line.
		/// </summary>
		public event BasketItemUpdateHandler BasketItemUpdatingWithIndex
		{
			add
			{
				BasketItemUpdateHandler basketItemUpdateHandler;
				BasketItemUpdateHandler p = this.basketItemUpdatingWithIndex;
				do
				{
					basketItemUpdateHandler = p;
					BasketItemUpdateHandler basketItemUpdatingWithIndexHandler = (BasketItemUpdateHandler)Delegate.Combine(basketItemUpdateHandler, value);
					p = System.Threading.Interlocked.CompareExchange<BasketItemUpdateHandler>(ref this.basketItemUpdatingWithIndex, basketItemUpdatingWithIndexHandler, basketItemUpdateHandler);
				}
				while (p != basketItemUpdateHandler);
			}
			remove
			{
				BasketItemUpdateHandler basketItemUpdateHandler;
				BasketItemUpdateHandler p = this.basketItemUpdatingWithIndex;
				do
				{
					basketItemUpdateHandler = p;
					BasketItemUpdateHandler basketItemUpdatingWithIndexHandler = (BasketItemUpdateHandler)Delegate.Remove(basketItemUpdateHandler, value);
					p = System.Threading.Interlocked.CompareExchange<BasketItemUpdateHandler>(ref this.basketItemUpdatingWithIndex, basketItemUpdatingWithIndexHandler, basketItemUpdateHandler);
				}
				while (p != basketItemUpdateHandler);
			}
		}
		/// <summary>
		/// Raised when a line changes in place. On the single-change failure path it lets the UI
		/// redraw the old value.
		/// </summary>
		public event BasketItemUpdateHandler BasketItemUpdatedWithIndex
		{
			add
			{
				BasketItemUpdateHandler basketItemUpdateHandler;
				BasketItemUpdateHandler p = this.basketItemUpdatedWithIndex;
				do
				{
					basketItemUpdateHandler = p;
					BasketItemUpdateHandler basketItemUpdatedWithIndexHandler = (BasketItemUpdateHandler)Delegate.Combine(basketItemUpdateHandler, value);
					p = System.Threading.Interlocked.CompareExchange<BasketItemUpdateHandler>(ref this.basketItemUpdatedWithIndex, basketItemUpdatedWithIndexHandler, basketItemUpdateHandler);
				}
				while (p != basketItemUpdateHandler);
			}
			remove
			{
				BasketItemUpdateHandler basketItemUpdateHandler;
				BasketItemUpdateHandler p = this.basketItemUpdatedWithIndex;
				do
				{
					basketItemUpdateHandler = p;
					BasketItemUpdateHandler basketItemUpdatedWithIndexHandler = (BasketItemUpdateHandler)Delegate.Remove(basketItemUpdateHandler, value);
					p = System.Threading.Interlocked.CompareExchange<BasketItemUpdateHandler>(ref this.basketItemUpdatedWithIndex, basketItemUpdatedWithIndexHandler, basketItemUpdateHandler);
				}
				while (p != basketItemUpdateHandler);
			}
		}
		/// <summary>
		/// Every call in this class passes 0, because new lines are inserted at the head.
		/// </summary>
		public event BasketItemUpdateHandler BasketItemAddedWithIndex
		{
			add
			{
				BasketItemUpdateHandler basketItemUpdateHandler;
				BasketItemUpdateHandler p = this.basketItemAddedWithIndex;
				do
				{
					basketItemUpdateHandler = p;
					BasketItemUpdateHandler basketItemAddedWithIndexHandler = (BasketItemUpdateHandler)Delegate.Combine(basketItemUpdateHandler, value);
					p = System.Threading.Interlocked.CompareExchange<BasketItemUpdateHandler>(ref this.basketItemAddedWithIndex, basketItemAddedWithIndexHandler, basketItemUpdateHandler);
				}
				while (p != basketItemUpdateHandler);
			}
			remove
			{
				BasketItemUpdateHandler basketItemUpdateHandler;
				BasketItemUpdateHandler p = this.basketItemAddedWithIndex;
				do
				{
					basketItemUpdateHandler = p;
					BasketItemUpdateHandler basketItemAddedWithIndexHandler = (BasketItemUpdateHandler)Delegate.Remove(basketItemUpdateHandler, value);
					p = System.Threading.Interlocked.CompareExchange<BasketItemUpdateHandler>(ref this.basketItemAddedWithIndex, basketItemAddedWithIndexHandler, basketItemUpdateHandler);
				}
				while (p != basketItemUpdateHandler);
			}
		}
		/// <summary>
		/// The index is where the line was before its removal.
		/// </summary>
		public event BasketItemUpdateHandler BasketItemRemovedWithIndex
		{
			add
			{
				BasketItemUpdateHandler basketItemUpdateHandler;
				BasketItemUpdateHandler p = this.basketItemRemovedWithIndex;
				do
				{
					basketItemUpdateHandler = p;
					BasketItemUpdateHandler basketItemRemovedWithIndexHandler = (BasketItemUpdateHandler)Delegate.Combine(basketItemUpdateHandler, value);
					p = System.Threading.Interlocked.CompareExchange<BasketItemUpdateHandler>(ref this.basketItemRemovedWithIndex, basketItemRemovedWithIndexHandler, basketItemUpdateHandler);
				}
				while (p != basketItemUpdateHandler);
			}
			remove
			{
				BasketItemUpdateHandler basketItemUpdateHandler;
				BasketItemUpdateHandler p = this.basketItemRemovedWithIndex;
				do
				{
					basketItemUpdateHandler = p;
					BasketItemUpdateHandler basketItemRemovedWithIndexHandler = (BasketItemUpdateHandler)Delegate.Remove(basketItemUpdateHandler, value);
					p = System.Threading.Interlocked.CompareExchange<BasketItemUpdateHandler>(ref this.basketItemRemovedWithIndex, basketItemRemovedWithIndexHandler, basketItemUpdateHandler);
				}
				while (p != basketItemUpdateHandler);
			}
		}
		public event ChangeBasketItemFailedHandler ChangeBasketItemFailed
		{
			add
			{
				ChangeBasketItemFailedHandler changeBasketItemFailedHandler;
				ChangeBasketItemFailedHandler p = this.changeBasketItemFailed;
				do
				{
					changeBasketItemFailedHandler = p;
					ChangeBasketItemFailedHandler changeBasketItemFailedHandler2 = (ChangeBasketItemFailedHandler)Delegate.Combine(changeBasketItemFailedHandler, value);
					p = System.Threading.Interlocked.CompareExchange<ChangeBasketItemFailedHandler>(ref this.changeBasketItemFailed, changeBasketItemFailedHandler2, changeBasketItemFailedHandler);
				}
				while (p != changeBasketItemFailedHandler);
			}
			remove
			{
				ChangeBasketItemFailedHandler changeBasketItemFailedHandler;
				ChangeBasketItemFailedHandler p = this.changeBasketItemFailed;
				do
				{
					changeBasketItemFailedHandler = p;
					ChangeBasketItemFailedHandler changeBasketItemFailedHandler2 = (ChangeBasketItemFailedHandler)Delegate.Remove(changeBasketItemFailedHandler, value);
					p = System.Threading.Interlocked.CompareExchange<ChangeBasketItemFailedHandler>(ref this.changeBasketItemFailed, changeBasketItemFailedHandler2, changeBasketItemFailedHandler);
				}
				while (p != changeBasketItemFailedHandler);
			}
		}
		public event ChangeBasketMultipleFailedHandler ChangeBasketMultipleFailed
		{
			add
			{
				ChangeBasketMultipleFailedHandler changeBasketMultipleFailedHandler;
				ChangeBasketMultipleFailedHandler p = this.changeBasketMultipleFailed;
				do
				{
					changeBasketMultipleFailedHandler = p;
					ChangeBasketMultipleFailedHandler changeBasketMultipleFailedHandler2 = (ChangeBasketMultipleFailedHandler)Delegate.Combine(changeBasketMultipleFailedHandler, value);
					p = System.Threading.Interlocked.CompareExchange<ChangeBasketMultipleFailedHandler>(ref this.changeBasketMultipleFailed, changeBasketMultipleFailedHandler2, changeBasketMultipleFailedHandler);
				}
				while (p != changeBasketMultipleFailedHandler);
			}
			remove
			{
				ChangeBasketMultipleFailedHandler changeBasketMultipleFailedHandler;
				ChangeBasketMultipleFailedHandler p = this.changeBasketMultipleFailed;
				do
				{
					changeBasketMultipleFailedHandler = p;
					ChangeBasketMultipleFailedHandler changeBasketMultipleFailedHandler2 = (ChangeBasketMultipleFailedHandler)Delegate.Remove(changeBasketMultipleFailedHandler, value);
					p = System.Threading.Interlocked.CompareExchange<ChangeBasketMultipleFailedHandler>(ref this.changeBasketMultipleFailed, changeBasketMultipleFailedHandler2, changeBasketMultipleFailedHandler);
				}
				while (p != changeBasketMultipleFailedHandler);
			}
		}
		#endregion

		// Interface Implementation
		#region
		public BasketEntity Basket()
		{
			// The header from the most recent response; null before the first response and after
			// ResetBasket.
			return basketEntity;
		}
		public IEnumerable<BasketLineItemEntity> BasketItems()
		{
			// Returns the live list, not a copy. Response handlers may later assign a new list, so
			// a reference held by a caller can stop reflecting the basket.
			return basketItems;
		}
		public int TotalClubcardPoints()
		{
			return totalClubcardPoints;
		}
		public float MultiBuySavings()
		{
			return multiBuySavings;
		}
		public BasketUpdateStatus BasketStatus()
		{
			return basketStatus;
		}
		public BasketUpdateStatus BasketItemsStatus()
		{
			return basketItemsStatus;
		}

		/// <summary>
		/// True while a ListBasket request sent by RefreshBasketItems is waiting for its response.
		/// HandleSendRequestTimeout holds back batched changes during that time.
		/// </summary>
		public bool BasketItemsRefreshInProgress()
		{
			return basketItemsStatus == BasketUpdateStatus.Updating;
		}

		/// <summary>
		/// Each On... raiser invokes the whole chain inside try/catch and logs only the message. A
		/// throwing subscriber stops the subscribers after it in that chain, but never the
		/// manager's own processing that follows.
		/// </summary>
		private void OnBasketInitialised()
		{
			if (basketInitialised != null)
			{
				try
				{
					basketInitialised();
				}
				catch (Exception ex)
				{
					CoreContextManager.Logger.LogMessage(LogTypes.Admin, LogLevels.Error, string.Format("*** Exception in BasketInitialised event :{0}", ex.Message));
				}
			}
		}

		private void OnBasketReset()
		{
			if (basketReset != null)
			{
				try
				{
					basketReset();
				}
				catch (Exception ex)
				{
					CoreContextManager.Logger.LogMessage(LogTypes.Admin, LogLevels.Error, string.Format("*** Exception in BasketReset event :{0}", ex.Message));
				}
			}
		}

		private void OnBasketUpdating()
		{

			if (basketUpdating != null)
			{
				try
				{
					basketUpdating();
				}
				catch (Exception ex)
				{
					CoreContextManager.Logger.LogMessage(LogTypes.Admin, LogLevels.Error, string.Format("*** Exception in BasketUpdating event :{0}", ex.Message));
				}
			}

		}


		/// <summary>
		/// Protected so that subclasses overriding the response handlers can raise it.
		/// </summary>
		protected void OnBasketUpdated(ActionResponse response)
		{
			if (basketUpdated != null)
			{
				try
				{
					basketUpdated(response);
				}
				catch (Exception ex)
				{
					CoreContextManager.Logger.LogMessage(LogTypes.Admin, LogLevels.Error, string.Format("*** Exception in BasketUpdated event :{0}", ex.Message));
				}
			}
		}

		protected void OnBasketExpired(ActionResponse response)
		{
			if (basketExpired != null)
			{
				try
				{
					basketExpired(response);
				}
				catch (Exception ex)
				{
					CoreContextManager.Logger.LogMessage(LogTypes.Admin, LogLevels.Error, string.Format("*** Exception in BasketExpired event :{0}", ex.Message));
				}
			}
		}
		private void OnBasketItemsUpdating()
		{
			if (basketItemsUpdating != null)
			{
				try
				{
					basketItemsUpdating();
				}
				catch (Exception ex)
				{
					CoreContextManager.Logger.LogMessage(LogTypes.Admin, LogLevels.Error, string.Format("*** Exception in BasketItemsUpdating event :{0}", ex.Message));
				}
			}
		}

		protected void OnBasketItemsUpdated(ActionResponse response)
		{
			if (basketItemsUpdated != null)
			{
				try
				{
					basketItemsUpdated(response);
				}
				catch (Exception ex)
				{
					CoreContextManager.Logger.LogMessage(LogTypes.Admin, LogLevels.Error, string.Format("*** Exception in BasketItemsUpdated event :{0}", ex.Message));
				}
			}
		}

		private void OnBasketItemUpdating(string productId)
		{
			if (basketItemUpdating != null)
			{
				try
				{
					basketItemUpdating(productId);
				}
				catch (Exception ex)
				{
					CoreContextManager.Logger.LogMessage(LogTypes.Admin, LogLevels.Error, string.Format("*** Exception in BasketItemUpdating event :{0}", ex.Message));
				}
			}
		}

		private void OnBasketItemUpdated(string productId)
		{
			if (basketItemUpdated != null)
			{
				try
				{
					basketItemUpdated(productId);
				}
				catch (Exception ex)
				{
					CoreContextManager.Logger.LogMessage(LogTypes.Admin, LogLevels.Error, string.Format("*** Exception in BasketItemUpdated event :{0}",ex.Message));
				}
			}
		}

		private void OnBasketItemUpdatedError(ActionResponse response)
		{
			if (basketItemUpdatedError != null)
			{
				try
				{
					basketItemUpdatedError(response);
				}
				catch (Exception ex)
				{
					CoreContextManager.Logger.LogMessage(LogTypes.Admin, LogLevels.Error, string.Format("*** Exception in BasketItemUpdatedError event :{0}",ex.Message));
				}
			}
		}

		private void OnBasketItemUpdatingWithIndex(int index)
		{
			if (basketItemUpdatingWithIndex != null)
			{
				try
				{
					basketItemUpdatingWithIndex(index);
				}
				catch (Exception ex)
				{
					CoreContextManager.Logger.LogMessage(LogTypes.Admin, LogLevels.Error, string.Format("*** Exception in BasketItemUpdatingWithIndex event :{0}",ex.Message));
				}
			}
		}

		private void OnBasketItemUpdatedWithIndex(int index)
		{
			if (basketItemUpdatedWithIndex != null)
			{
				try
				{
					basketItemUpdatedWithIndex(index);
				}
				catch (Exception ex)
				{
					CoreContextManager.Logger.LogMessage(LogTypes.Admin, LogLevels.Error, string.Format("*** Exception in BasketItemUpdatedWithIndex event :{0}",ex.Message));
				}
			}
		}

		private void OnBasketItemAddedWithIndex(int index)
		{
			if (basketItemAddedWithIndex != null)
			{
				try
				{
					basketItemAddedWithIndex(index);
				}
				catch (Exception ex)
				{
					CoreContextManager.Logger.LogMessage(LogTypes.Admin, LogLevels.Error, string.Format("*** Exception in BasketItemAddedWithIndex event :{0}",ex.Message));
				}
			}
		}
		private void OnBasketItemRemovedWithIndex(int index)
		{
			if (basketItemRemovedWithIndex != null)
			{
				try
				{
					basketItemRemovedWithIndex(index);

				}
				catch (Exception ex)
				{
					CoreContextManager.Logger.LogMessage(LogTypes.Admin, LogLevels.Error, string.Format("*** Exception in BasketItemRemovedWithIndex event :{0}",ex.Message));
				}
			}
		}
		private void OnChangeBasketItemFailed(string productName, int quantityFailed, int currentQuantity)
		{
			if (changeBasketItemFailed != null)
			{
				try
				{
					changeBasketItemFailed(productName,quantityFailed,currentQuantity);
				}
				catch (Exception ex)
				{
					CoreContextManager.Logger.LogMessage(LogTypes.Admin, LogLevels.Error, string.Format("*** Exception in ChangeBasketItemFailed event :{0}",ex.Message));
				}
			}
		}

		/// <summary>
		/// Protected for the same reason as OnBasketUpdated.
		/// </summary>
		protected void OnChangeBasketMultipleFailed(int failedItemCount)
		{
			if (changeBasketMultipleFailed != null)
			{
				try
				{
					changeBasketMultipleFailed(failedItemCount);
				}
				catch (Exception ex)
				{
					CoreContextManager.Logger.LogMessage(LogTypes.Admin, LogLevels.Error, string.Format("*** Exception in ChangeBasketMultipleFailed event :{0}",ex.Message));
				}
			}
		}
		#endregion

		//refresh basket
		public int RefreshBasket()
		{
			// Sends a BasketGuide request for the header only; the line items are not touched.
			// While one is pending, further calls send nothing and return the same id, so every
			// caller can match the same response.
			CoreContextManager.Logger.LogTrace("Begin --- BasketManager::RefreshBasket");

			if (basketStatus != BasketUpdateStatus.Updating)
			{
				CoreContextManager.Logger.LogMessage(LogTypes.Admin, LogLevels.Trace, "Updating BasketGuide");
				BasketGuideCmdParamVO parameterVO = new BasketGuideCmdParamVO();
				parameterVO.IsSurchargeMessageRequired = true;
				groceryController.ShowNetworkActivityInProgress(true);
				basketRefreshRequestId = Controller.Instance().ExecuteCommand(new ActionRequest("BasketManagerBasketGuide", parameterVO, HandleBasketGuideResponse, true));
				// HandleBasketGuideResponse sets this back to Idle or Error.
				basketStatus = BasketUpdateStatus.Updating;
				OnBasketUpdating();
			}
			else
			{
				CoreContextManager.Logger.LogMessage(LogTypes.Admin, LogLevels.Trace, "Basket already updating pass back current requestId");
			}

			CoreContextManager.Logger.LogTrace("End --- BasketManager::RefreshBasket");
			return basketRefreshRequestId;
		}

		private void CancelRefreshBasket()
		{
			// -1 means no header request is pending, so there is nothing to cancel.
			if (basketRefreshRequestId != -1)
			{
				groceryController.ShowNetworkActivityInProgress(false);
				Controller.Instance().CancelCommand(basketRefreshRequestId);
				basketStatus = BasketUpdateStatus.Idle;
				basketRefreshRequestId = -1;
			}
		}
		//refresh basket items
		public int RefreshBasketItems()
		{
			CoreContextManager.Logger.LogTrace("Begin --- BasketManager::RefreshBasketItems");
			if (basketItemsStatus != BasketUpdateStatus.Updating)
			{
				if(BasketItemsAreUpdating())
				{
					CoreContextManager.Logger.LogMessage(LogTypes.Admin, LogLevels.Trace, "Changebasket is due to run - delay list basket call");
					waitingToSendRefreshBasketItemsRequest = true;
				}
				else
				{
					waitingToSendRefreshBasketItemsRequest = false;

					CoreContextManager.Logger.LogMessage(LogTypes.Admin, LogLevels.Trace, "Updating BasketItems");
					ListBasketCmdParamVO parameterVO = new ListBasketCmdParamVO();
					parameterVO.IsSurchargeMessageRequired = true;
					groceryController.ShowNetworkActivityInProgress(true);
					// The callback replaces or merges basketItems according to what is queued when
					// the response arrives.
					basketItemsRequestId = Controller.Instance().ExecuteCommand(new ActionRequest("BasketManagerListBasket", parameterVO, HandleListBasketResponse,true));
					basketItemsStatus = BasketUpdateStatus.Updating;
					OnBasketUpdating();
					OnBasketItemsUpdating();
				}
			}
			else
			{
				CoreContextManager.Logger.LogMessage(LogTypes.Admin, LogLevels.Trace, "Basket items already updating pass back current requestId");
			}

			CoreContextManager.Logger.LogTrace("End --- BasketManager::RefreshBasketItems");
			return basketItemsRequestId;
		}

		private void CancelRefreshBasketItems()
		{
			if (basketItemsRequestId != -1)
			{
				groceryController.ShowNetworkActivityInProgress(false);
				Controller.Instance().CancelCommand(basketItemsRequestId);
				basketItemsStatus = BasketUpdateStatus.Idle;
				basketItemsRequestId = -1;
			}
		}

		/// <summary>
		/// Method used to update the basket items from an external source, e.g push
		/// </summary>
		private void InternalRefreshBasketItems()
		{
			// Unlike RefreshBasketItems, this leaves basketItemsStatus, the request id and the
			// deferral flag alone, so it is never deferred and never reported by
			// BasketItemsRefreshInProgress. Its response is merged into the list instead of
			// replacing it.
			ListBasketCmdParamVO parameterVO = new ListBasketCmdParamVO();
			parameterVO.IsSurchargeMessageRequired = true;
			groceryController.ShowNetworkActivityInProgress(true);
			Controller.Instance().ExecuteCommand(new ActionRequest("BasketManagerListBasket", parameterVO, HandleInternalListBasketResponse, true));
		}

		/// <summary>
		/// Only a success status is acted on. Any other status, including an expired checkout, just
		/// switches the activity indicator off. BasketUpdated is raised before the lines are
		/// merged, so listeners see the new totals first.
		/// </summary>
		private void HandleInternalListBasketResponse(ActionResponse response)
		{
			groceryController.ShowNetworkActivityInProgress(false);
			if (response.ResponseVO.StatusCode == (int)GaltatiaStatus.CCUBE_STATUS_SUCCESS)
			{
				ListBasketCmdResponse listBasketCmdResponse = response.ResponseVO as ListBasketCmdResponse;
				basketEntity = listBasketCmdResponse.BasketEntity;
				surchargeController.UpdateSurchargeManager(basketEntity.BasketSurchargeMsg,basketEntity.BasketSurchargeHelpMsg);
				multiBuySavings = listBasketCmdResponse.BasketGuideMultiBuySavings;
				totalClubcardPoints = listBasketCmdResponse.BasketTotalClubcardPoints;
				OnBasketUpdated(response);
				ParseInternalItemsRefresh(listBasketCmdResponse.BasketLineItems);
			}
		}

		/// <summary>
		/// Updates the basket with the new internal items
		/// </summary>
		/// <param name="refreshItems">Refresh items.</param>
		private void ParseInternalItemsRefresh(IEnumerable<BasketLineItemEntity> refreshItems)
		{
			if (basketItems != null && refreshItems != null)
			{
				for (int i = 0; i < refreshItems.Count(); i++)
				{
	    			BasketLineItemEntity updatedBasketItem = refreshItems.ElementAt(i);

					// Each insertion at 0 in an earlier iteration shifts every existing line down
					// by one, so FindIndex here sees the shifted positions.
					int index = basketItems.FindIndex(x => x.ProductId.Equals(updatedBasketItem.ProductId));

					if (index != -1)
					{
						//update.
						BasketLineItemEntity originalBasketItem = basketItems[index];
						
						if (UpdateBasketLineItemWithItem(originalBasketItem, updatedBasketItem))
						{
							OnBasketItemUpdatedWithIndex(index);
							OnBasketItemUpdated(updatedBasketItem.ProductId);
						}
					}
					else
					{
						basketItems.Insert(0, updatedBasketItem);
						OnBasketItemAddedWithIndex(0);
						OnBasketItemUpdated(updatedBasketItem.ProductId);
					}
				}

				// remove the items that are no longer in the basket
				for (int i = basketItems.Count - 1; i >= 0; i--)
				{
					BasketLineItemEntity basketItem = basketItems[i];
					if (!refreshItems.Any(x => x.ProductId.Equals(basketItem.ProductId)) && !IsBasketItemUpdatingWithId(basketItem.ProductId))
					{
						basketItems.RemoveAt(i);
						OnBasketItemRemovedWithIndex(i);
						OnBasketItemUpdated(basketItem.ProductId);
					}
				}
			}
		}

		/// <summary>
		/// Return the number of products in theList which can be added
		/// </summary>
		/// <returns>count of Products in a list which are addable</returns>
		/// <param name="ProductList">Product list.</param>
		public static int CountOfProductsCanBeAddedToBasket(List<ProductEntity> ProductList)
		{
			int addableProductCount = 0;

			if (ProductList != null)
			{
				for (int i = 0; i < ProductList.Count(); i++)
				{
					ProductEntity product = ProductList.ElementAt(i);
					if (product.IsAddEnabled && product.IsAvailable && !product.IsWhyNotTry)
					{
						addableProductCount++;
					}
				}
			}
			return addableProductCount;
		}

		/// <summary>
		/// Prepares the string to be passed in changebasket multiadd f a list of products.
		/// </summary>
		/// <returns>list of parameters to pass in chnagebasket multiadd</returns>
		/// <param name="ProductList">Product list.</param>
		public static List<string> PrepareStringForMultiAdd(List<ProductEntity> ProductList)
		{

			//ex. productID & quantity and productID2 &quantity2 etc

			//ex 11333~2|22101~3|3333~4
			string productIdsWithQuantities = string.Empty;
			List<string> productIdsWithQuantitiesList = new List<string>();

			if (ProductList != null)
			{
				int countrecords = 0;
				for (int i = 0; i < ProductList.Count(); i++)
				{
					ProductEntity product = ProductList.ElementAt(i);
					if (product.IsAddEnabled && product.IsAvailable && !product.IsWhyNotTry)
					{
						// The quantity is formatted and parsed back; any value under 1 is sent as
						// 1, so a product with no quantity set is added once.
						string qty = String.Format("{0}", product.Quantity);
						if (Int32.Parse(qty) < 1)
						{
							qty = "1";
						}
						if (countrecords == 0)
						{
							productIdsWithQuantities = string.Format("{0}~{1}|", product.ProductId, qty);
							countrecords++;
						}
						else
						{
							String quantityStringforIndex = string.Empty;
							if (countrecords == ProductList.Count() - 1)
							{
								quantityStringforIndex = string.Format("{0}~{1}", product.ProductId, qty);
								countrecords++;
							}
							else
							{
								quantityStringforIndex = string.Format("{0}~{1}|", product.ProductId, qty);
								countrecords++;
							}

							productIdsWithQuantities = productIdsWithQuantities + quantityStringforIndex;

						}
						// When this chunk reaches 100 entries it is stored, and the count and the
						// string start again for the next chunk.
						if (countrecords >= 100)
							{
								countrecords = 0;
								productIdsWithQuantitiesList.Add (productIdsWithQuantities);
								productIdsWithQuantities = string.Empty;
							}
					}
				}
				// Adds the unfinished chunk. A count of 0 here means the last chunk was already
				// stored, or nothing was addable.
				if (countrecords > 0 && countrecords < 100)
				{
					productIdsWithQuantitiesList.Add(productIdsWithQuantities);
				}
			}
			return productIdsWithQuantitiesList;
		}

		/// <summary>
		/// Returns true if a product can be added from Addable enabled and isAvailable status
		/// </summary>
		/// <returns><c>true</c>, if add products was caned, <c>false</c> otherwise.</returns>
		/// <param name="ProductList">Product list.</param>
		public static Boolean CanAddProducts(List<ProductEntity> ProductList)
		{
			Boolean hasOneProductToAdd = false;
			if (ProductList != null)
			{
				for (int i = 0; i < ProductList.Count(); i++)
				{
					ProductEntity product = ProductList.ElementAt(i);
					if (product.IsAddEnabled && product.IsAvailable && !product.IsWhyNotTry)
					{
						hasOneProductToAdd = true;
						break;
					}
				}
			}
			return hasOneProductToAdd;
		}

		/// <summary>
		/// Copies each compared field from newItem onto originalItem in place and returns true if
		/// any of them differed; callers use the result to decide whether to raise change events.
		/// Note and substitution fields are compared only when fullUpdate is set, which only
		/// ProcessListBasketItems does. If either item is null, nothing changes and the result is
		/// false.
		/// </summary>
		private static Boolean UpdateBasketLineItemWithItem(BasketLineItemEntity originalItem, BasketLineItemEntity newItem, bool fullUpdate = false)
		{
			bool basketItemUpdated = false;

			if (originalItem != null && newItem != null)
			{
				if (originalItem.AddEnabled != newItem.AddEnabled)
				{
					originalItem.AddEnabled = newItem.AddEnabled;
					basketItemUpdated = true;
				}

				if (originalItem.BaseProductId != newItem.BaseProductId)
				{
					originalItem.BaseProductId = newItem.BaseProductId;
					basketItemUpdated = true;
				}

				if (originalItem.BasketLineErrorMessage != newItem.BasketLineErrorMessage)
				{
					originalItem.BasketLineErrorMessage = newItem.BasketLineErrorMessage;
					basketItemUpdated = true;
				}

				if (originalItem.BasketLineGuidePrice != newItem.BasketLineGuidePrice)
				{
					originalItem.BasketLineGuidePrice = newItem.BasketLineGuidePrice;
					basketItemUpdated = true;
				}

				if (originalItem.BasketLinePromoMessage != newItem.BasketLinePromoMessage)
				{
					originalItem.BasketLinePromoMessage = newItem.BasketLinePromoMessage;
					basketItemUpdated = true;
				}

				if (originalItem.BasketLineQuantity != newItem.BasketLineQuantity)
				{
					originalItem.BasketLineQuantity = newItem.BasketLineQuantity;
					basketItemUpdated = true;
				}
                if (originalItem.CatchWeight != newItem.CatchWeight)
				{
                    originalItem.CatchWeight = newItem.CatchWeight;
                    basketItemUpdated = true;
                }

				if (originalItem.DeleteEnabled != newItem.DeleteEnabled)
				{
					originalItem.DeleteEnabled = newItem.DeleteEnabled;
					basketItemUpdated = true;
				}
                if (originalItem.EANBarcode != newItem.EANBarcode)
				{
                    originalItem.EANBarcode = newItem.EANBarcode;
                    basketItemUpdated = true;
                }
				if (originalItem.MaximumPurchaseQuantity != newItem.MaximumPurchaseQuantity)
				{
                    originalItem.MaximumPurchaseQuantity = newItem.MaximumPurchaseQuantity;
                    basketItemUpdated = true;
                }
				if (originalItem.Message != newItem.Message)
				{
                    originalItem.Message = newItem.Message;
                    basketItemUpdated = true;
                }
				if (originalItem.Name != newItem.Name)
				{
                    originalItem.Name = newItem.Name;
                    basketItemUpdated = true;
				}
				if (originalItem.Price != newItem.Price)
				{
					originalItem.Price = newItem.Price;
					basketItemUpdated = true;
				}
				if (originalItem.PriceDescription != newItem.PriceDescription)
				{
					// A PriceDescription difference is ignored when the line is unavailable both
					// before and after, so an unavailable line keeps its earlier text.
					if (originalItem.IsAvailable || newItem.IsAvailable)
					{
						originalItem.PriceDescription = newItem.PriceDescription;
						basketItemUpdated = true;
					}
				}
				if (originalItem.ProductType != newItem.ProductType)
				{
					originalItem.ProductType = newItem.ProductType;
					basketItemUpdated = true;
				}
				if (fullUpdate)
				{
                    //null is returned from the listbasket if basket is empty
					if (originalItem.NoteForPersonalShopper != newItem.NoteForPersonalShopper)
					{
						originalItem.NoteForPersonalShopper = newItem.NoteForPersonalShopper;
						basketItemUpdated = true;
					}
					if (originalItem.SubstitutionNote != newItem.SubstitutionNote)
					{
						originalItem.SubstitutionNote = newItem.SubstitutionNote;
						basketItemUpdated = true;
					}
					if (originalItem.SubstitutionOption != newItem.SubstitutionOption)
					{
						originalItem.SubstitutionOption = newItem.SubstitutionOption;
						basketItemUpdated = true;
					}
				}
                if (originalItem.ToolTip != newItem.ToolTip)
				{
                    originalItem.ToolTip = newItem.ToolTip;
                    basketItemUpdated = true;
				}
				if (originalItem.UnitPrice != newItem.UnitPrice)
				{
					originalItem.UnitPrice = newItem.UnitPrice;
					basketItemUpdated = true;
				}
				// UnitType is compared without regard to case, with null treated as empty. For
				// example, "KG" against "kg" counts as unchanged and keeps the old spelling.
				if ((originalItem.UnitType ?? string.Empty).ToLower() != (newItem.UnitType ?? string.Empty).ToLower())
				{
					originalItem.UnitType = newItem.UnitType;
					basketItemUpdated = true;
				}
				if (originalItem.IsAvailable != newItem.IsAvailable)
				{
					originalItem.IsAvailable = newItem.IsAvailable;
					basketItemUpdated = true;
				}

				// These fields are copied every time but never count as a change, so a difference
				// only here returns false and raises no event.
				originalItem.StorageInfo = newItem.StorageInfo;
				originalItem.OfferID = newItem.OfferID;
				originalItem.ImagePath = newItem.ImagePath;
				originalItem.OfferPromotion = newItem.OfferPromotion;
				originalItem.OfferValidity = newItem.OfferValidity;
			}
			return basketItemUpdated;
		}

		/// <summary>
		/// Success and an expired checkout both store the new header and set the status to Idle. An
		/// expired checkout raises BasketExpired, except when no header was held before, where
		/// BasketUpdated is raised so first-time listeners can initialise. Any other status sets
		/// Error and still raises BasketUpdated with the failing response.
		/// </summary>
		private void HandleBasketGuideResponse(ActionResponse actionResponse)
		{
			groceryController.ShowNetworkActivityInProgress(false);
			CoreContextManager.Logger.LogTrace("Begin --- BasketManager::HandleBasketGuideResponse");

			GaltatiaStatus status = (GaltatiaStatus)actionResponse.ResponseVO.StatusCode;
			
			// Cleared whatever the outcome, so CancelRefreshBasket does not try to cancel a
			// command that has already finished.
			basketRefreshRequestId = -1;
			
			if (status == GaltatiaStatus.CCUBE_STATUS_SUCCESS || status == GaltatiaStatus.CCUBE_STATUS_GROCERY_EXPIRED_CHECKOUTID)
			{
				BasketGuideCmdResponse basketGuideResponse = actionResponse.ResponseVO as BasketGuideCmdResponse;
				
				//we want to know if this is the first time we have a basketentity - to determine which events we will fire
				bool firstRefresh = (basketEntity == null);

				basketEntity = basketGuideResponse.BasketEntity;
				GroceryIOC.Resolve<ISurchargeController>().UpdateSurchargeManager(basketEntity.BasketSurchargeMsg,basketEntity.BasketSurchargeHelpMsg);
				basketStatus = BasketUpdateStatus.Idle;

				if (status == GaltatiaStatus.CCUBE_STATUS_SUCCESS || firstRefresh)
				{
					OnBasketUpdated(actionResponse);
				}
				else
				{
					OnBasketExpired(actionResponse);
				}
			}
			else
			{
				basketStatus = BasketUpdateStatus.Error;
				OnBasketUpdated(actionResponse);
			}
			CoreContextManager.Logger.LogTrace("End --- BasketManager::HandleBasketGuideResponse");
		}

		/// <summary>
		/// On success or an expired checkout, the header is stored and the lines are either
		/// replaced or merged. TransformBasketItems then runs on the resulting list, the totals and
		/// surcharge are updated, and the status returns to Idle. Afterwards a batched change that
		/// was postponed during this refresh is sent.
		/// </summary>
		protected virtual void HandleListBasketResponse(ActionResponse actionResponse)
		{
			groceryController.ShowNetworkActivityInProgress(false);
			CoreContextManager.Logger.LogTrace("Begin --- BasketManager::HandleListBasketResponse");

			GaltatiaStatus status = (GaltatiaStatus)actionResponse.ResponseVO.StatusCode;

			// setting the refreshid to -1 indicates that there neither an item is neither
			// queued to be refreshed or is in the process of being refreshed
			basketItemsRequestId = -1;

			if (status == GaltatiaStatus.CCUBE_STATUS_SUCCESS || status == GaltatiaStatus.CCUBE_STATUS_GROCERY_EXPIRED_CHECKOUTID)
			{
				ListBasketCmdResponse listBasketCmdResponse = actionResponse.ResponseVO as ListBasketCmdResponse;

				//we want to know if this is the first time we have a basketentity - to determine which events we will fire
				bool firstRefresh = (basketEntity == null);

				// first check to see if there is anything in our localcopy.  It may have become out of sync receiving
				// a list basket response after an request which contains basketitems.  Only replace all items if
				// there is nothing in our update queue

				basketEntity = listBasketCmdResponse.BasketEntity;

                // The list is replaced when nothing is queued, when this is the first header, or
                // when the local list is empty. Otherwise lines with queued changes are protected:
                // for example, if the user tapped + on A while this request was pending, the
                // server's line for A still shows the old quantity, so A is left alone while B and
                // C are refreshed.
                if (singleUpdateRequests.Count() == 0 || firstRefresh || basketItems.Count() == 0)
				{
					// old logic - reset all items with response items
					basketItems = new List<BasketLineItemEntity>(listBasketCmdResponse.BasketLineItems);
				}
				else
				{
					// new logic - check for mis-matches with updating items and update what is there
					ProcessListBasketItems(listBasketCmdResponse.BasketLineItems);
				}

				TransformBasketItems(basketItems);
				
				multiBuySavings = listBasketCmdResponse.BasketGuideMultiBuySavings;
				totalClubcardPoints = listBasketCmdResponse.BasketTotalClubcardPoints;

				GroceryIOC.Resolve<ISurchargeController>().UpdateSurchargeManager(basketEntity.BasketSurchargeMsg,basketEntity.BasketSurchargeHelpMsg);

				basketItemsStatus = BasketUpdateStatus.Idle;
				// An expired checkout raises only BasketExpired, without BasketItemsUpdated,
				// unless this is the first header.
				if (status == GaltatiaStatus.CCUBE_STATUS_SUCCESS || firstRefresh)
				{
					OnBasketUpdated(actionResponse);
					OnBasketItemsUpdated(actionResponse);
				}
				else
				{
					OnBasketExpired(actionResponse);
				}
			}
			else
			{
				// On failure only the status becomes Error; the header and the lines stay as they
				// were.
				basketItemsStatus = BasketUpdateStatus.Error;
				OnBasketItemsUpdated(actionResponse);
			}

			// check if there is a pending request to refresh basket items.  This could have been requested while ListBasket
			// was in progress.  This check prevents an inifinite loop.
			CheckWaitingToSendChangeBasketRequest();

			CoreContextManager.Logger.LogTrace("End --- BasketManager::HandleListBasketResponse");
		}

		/// <summary>
		/// Hook for subclasses to edit a list in place. It runs on the whole list after a
		/// ListBasket response, and on the response lines before a batched change merges them. The
		/// base does nothing.
		/// </summary>
		protected virtual void TransformBasketItems(List<BasketLineItemEntity> basketItemsToTransform)
		{
			//to be overridden if required
		}

		protected void CheckWaitingToSendChangeBasketRequest()
		{
			// The flag is cleared before the call, so if batching is postponed again it can set
			// the flag anew.
			if (waitingToSendChangeBasketRequest)
			{
				waitingToSendChangeBasketRequest = false;
				HandleSendRequestTimeout(null, EventArgs.Empty);
			}
		}

		protected void CheckWaitingToSendRefreshBasketItemsRequest()
		{
			// The flag is cleared first, because RefreshBasketItems sets it again if changes are
			// still queued.
			if (waitingToSendRefreshBasketItemsRequest)
			{
				waitingToSendRefreshBasketItemsRequest = false;
				this.RefreshBasketItems();
			}
		}

		/// <summary>
		/// Product ids with any queue entry, sent or unsent, are skipped. Only lines already
		/// present locally are updated, with fullUpdate so notes and substitutions are taken too.
		/// Server lines missing locally are not added, and local lines missing from the server are
		/// not removed here.
		/// </summary>
		private void ProcessListBasketItems(IEnumerable<BasketLineItemEntity> listBasketItems)
		{
			// compare my list of items against the list basket response
			// check for items in the listbasket response that differ from the manager list and replace the old item with the new

			// list of items that are updating at the moment
			IEnumerable<string> updatingItemIds = singleUpdateRequests.Select(updatingItem => updatingItem.ProductId);

			// List of items that are not
			List<BasketLineItemEntity> listItemsNotUpdating = listBasketItems.Where(basketItem => !updatingItemIds.Contains(basketItem.ProductId)).ToList();

			foreach (BasketLineItemEntity basketItem in listItemsNotUpdating)
			{
				BasketLineItemEntity managerBasketItem = basketItems.Find(i => i.ProductId == basketItem.ProductId);

				if (managerBasketItem != null)
				{
					UpdateBasketLineItemWithItem(managerBasketItem, basketItem, true);
				}
			}
		}

		/// <summary>
		/// On success or an expired checkout, the surcharge is reset, the header is stored, the
		/// totals are zeroed and basketItems becomes a new empty list. BasketItemsUpdated follows
		/// either BasketUpdated or BasketExpired. The queue is left as it is. A failure sets
		/// basketStatus, not basketItemsStatus, to Error.
		/// </summary>
		protected virtual void HandleEmptyBasketResponse(ActionResponse response)
		{
			groceryController.ShowNetworkActivityInProgress(false);
			GaltatiaStatus status = (GaltatiaStatus)response.ResponseVO.StatusCode;

			if (status == GaltatiaStatus.CCUBE_STATUS_SUCCESS ||
				status == GaltatiaStatus.CCUBE_STATUS_GROCERY_EXPIRED_CHECKOUTID)
			{
				GroceryIOC.Resolve<ISurchargeController>().ResetSurchargeManager();
				EmptyBasketCmdResponse emptyBasketCmdResponse = response.ResponseVO as EmptyBasketCmdResponse;

				//we want to know if this is the first time we have a basketentity - to determine which events we will fire
				bool firstRefresh = (basketEntity == null);

				basketEntity = emptyBasketCmdResponse.BasketEntity;

				//fix for defect 74274
				if (basketEntity == null)
				{
					// Keeps basketEntity non-null after emptying, so the next response is not
					// treated as a first refresh.
					basketEntity = new BasketEntity();
				}
				
				multiBuySavings = 0;
				totalClubcardPoints = 0;
				basketItems = new List<BasketLineItemEntity>();

				if (status == GaltatiaStatus.CCUBE_STATUS_SUCCESS || firstRefresh)
				{
					OnBasketUpdated(response);
				}
				else
				{
					OnBasketExpired(response);
				}

				OnBasketItemsUpdated(response);
			}
			else
			{
				basketStatus = BasketUpdateStatus.Error;
				OnBasketUpdated(response);
				OnBasketItemsUpdated(response);
			}
		}
 
		/// <summary>
		/// Joins the entries into one multi-add string: "id~qty" joined by '|', or "id~qty~weight"
		/// for catch-weight entries, where the weight gets a leading '-' when the quantity is
		/// negative. For example, A +2 and a catch-weight B -1 with weight 0.5 give
		/// "A~2|B~-1~-0.5". A null or empty list sends nothing and returns -1.
		/// </summary>
		protected virtual int ChangeMultipleItems(List<SingleBasketUpdateItem> updateItems)
		{
			if (updateItems == null || updateItems.Count == 0)
			{
				return -1;
			}
			else
			{
				// combine all item updates into a changebasket multiadd
				string productIdsWithQuantities = string.Empty;

				for (int i = 0; i < updateItems.Count; i++)
				{
					SingleBasketUpdateItem singleUpdateItem = updateItems[i];

					// build parameter string with product Ids and quantitiess
					// ex 11333~2|22101~3|3333~4
					if (i != 0)
					{
						productIdsWithQuantities += "|";
					}
					if (singleUpdateItem.IsCatchWeight)
					{
						string catchWeightSign = (singleUpdateItem.Quantity >= 0) ? string.Empty : "-";
						productIdsWithQuantities += string.Format("{0}~{1}~{2}{3}", singleUpdateItem.ProductId, singleUpdateItem.Quantity, catchWeightSign, singleUpdateItem.CatchWeight);
					}
					else
					{
						productIdsWithQuantities += string.Format("{0}~{1}", singleUpdateItem.ProductId, singleUpdateItem.Quantity);
					}
				}

				ChangeBasketCmdParamVO parameterVO = new ChangeBasketCmdParamVO();
				parameterVO.MultiAdd = true;
				parameterVO.GetLineItemsOption = "Y";
				parameterVO.ProductIdsWithQuantities = productIdsWithQuantities;
				parameterVO.IsSurchargeMessageRequired = true;
				
				groceryController.ShowNetworkActivityInProgress(true);
				// The id returned here is stamped on every entry of the batch, and the response
				// finds its entries by that id.
				return Controller.Instance().ExecuteCommand(new ActionRequest("BasketManagerChangeBasket", parameterVO, HandleChangeBasketMultipleResponse));
			}
		}

		/// <summary>
		/// Handles the change basket multiple response.
		/// </summary>
		/// <param name="actionResponse">Action response.</param>
		protected virtual void HandleChangeBasketMultipleResponse(ActionResponse actionResponse)
		{
			groceryController.ShowNetworkActivityInProgress(false);
			try
			{
				CoreContextManager.Logger.LogTrace("Begin --- BasketManager::HandleChangeBasketMultipleResponse");

	            GaltatiaStatus status = (GaltatiaStatus)actionResponse.ResponseVO.StatusCode;

				List<BasketLineItemEntity> changedBasketLineItems = new List<BasketLineItemEntity>();
				//get update items
				List<SingleBasketUpdateItem> updateItems = singleUpdateRequests.FindAll(i => i.RequestId == actionResponse.RequestId);

				// we may have already removed single updating items prior to igghsresponse
				List<BasketLineItemEntity> listBasketItemsInResponse = null;

				if (updateItems == null || updateItems.Count == 0)
				{
					CoreContextManager.Logger.LogMessage(LogTypes.Admin, LogLevels.Error, "Basket multiadd error - no update items found");
					return;
				}

				foreach (SingleBasketUpdateItem updatedItem in updateItems)
				{
					// Removing this batch first means IsBasketItemUpdatingWithId below only sees
					// changes queued after the batch was sent.
					singleUpdateRequests.Remove(updatedItem);
				}
                if (status == GaltatiaStatus.CCUBE_STATUS_SUCCESS ||
                    status == GaltatiaStatus.CCUBE_STATUS_GROCERY_EXPIRED_CHECKOUTID) 
				{
	                ChangeBasketCmdResponse changeBasketCmdResponse = actionResponse.ResponseVO as ChangeBasketCmdResponse;

					//store update items
					listBasketItemsInResponse = new List<BasketLineItemEntity>(changeBasketCmdResponse.BasketLineItems);

					//transform items eg remove DV items
					TransformBasketItems(listBasketItemsInResponse);
					
					//update the details of the basket entity
					basketEntity = changeBasketCmdResponse.BasketEntity;
					GroceryIOC.Resolve<ISurchargeController>().UpdateSurchargeManager(basketEntity.BasketSurchargeMsg,basketEntity.BasketSurchargeHelpMsg);
					multiBuySavings = changeBasketCmdResponse.BasketGuideMultiBuySavings;
					totalClubcardPoints = changeBasketCmdResponse.BasketTotalClubcardPoints;


					//make changes to local list
					if (status == GaltatiaStatus.CCUBE_STATUS_SUCCESS)
					{
						OnBasketUpdated(actionResponse);

						// count of mismatches between my list and list basket
						int mismatchCount = 0;
						int quantityFailed = 0;
						int currentQuantity = 0;
						string productNameFailed = String.Empty;

						foreach (SingleBasketUpdateItem updateItem in updateItems)
						{
							if (updateItem != null)
							{
								// get list basket item from response
								BasketLineItemEntity basketItemFromResponse = listBasketItemsInResponse.Find(i => i.ProductId.Equals(updateItem.ProductId));
								
								int index = basketItems.FindIndex(i => i.ProductId.Equals(updateItem.ProductId));
								if (index != -1)
								{
									//because we keep our own copy and each update will return a new basket entity
									//we need to update our copy to account for a change to the basket whilst a change
									//is in progress - so we only update using the quantity from the response

									BasketLineItemEntity currentBasketLineItem = basketItems[index];

									// ChangeBasket does not change a line's quantity, so the local
									// value is the last confirmed one and adding the change gives
									// what the server should now hold. For example, local 2 and a
									// change of +3 expect 5; if the server says 4, this counts as
									// a mismatch with quantityFailed 3 and currentQuantity 4.
									int newBasketItemQuantity = currentBasketLineItem.BasketLineQuantity + updateItem.Quantity;

									// If the expected quantity is above 0 but the server has no
									// line, that is a mismatch reported with a current quantity of
									// 0. If it is 0 or below, any server line for the product
									// counts as a mismatch.
									if (newBasketItemQuantity > 0)
									{
										// count of mis-matches
										if (basketItemFromResponse != null && basketItemFromResponse.BasketLineQuantity != newBasketItemQuantity)
										{
											mismatchCount += 1;
											quantityFailed = updateItem.Quantity;
											currentQuantity = basketItemFromResponse.BasketLineQuantity;
											productNameFailed = currentBasketLineItem.Name;
										}
										else if (basketItemFromResponse == null)
										{
											mismatchCount += 1;
											quantityFailed = updateItem.Quantity;
											productNameFailed = currentBasketLineItem.Name;
											currentQuantity = 0;
										}
									}
									else
									{
										// count of mis-matches
										if (basketItemFromResponse != null)
										{
											mismatchCount += 1;
											quantityFailed = updateItem.Quantity;
											productNameFailed = currentBasketLineItem.Name;
											currentQuantity = basketItemFromResponse.BasketLineQuantity;
										}
									}

									// The server quantity wins when present. Otherwise the change
									// is applied locally, for example 1 + (-1) = 0, and the
									// removal check below then applies.
									if (basketItemFromResponse != null)
									{
										currentBasketLineItem.BasketLineQuantity = basketItemFromResponse.BasketLineQuantity;
									}
									else
									{
										currentBasketLineItem.BasketLineQuantity += updateItem.Quantity;
									}

									//ticket 9626 - need to set catch weight.
									if (updateItem.IsCatchWeight)
									{
										currentBasketLineItem.CatchWeight = updateItem.CatchWeight.ToString();
									}

									bool itemDeleted = false;
									// A line at 0 or below is removed only when no later change
									// for it is queued. Removed lines are collected for the
									// product-cache check at the end.
									if (currentBasketLineItem.BasketLineQuantity < 1)
									{
										if (!IsBasketItemUpdatingWithId(currentBasketLineItem.ProductId))
										{
											itemDeleted = true;
											changedBasketLineItems.Add(currentBasketLineItem);
											basketItems.Remove(currentBasketLineItem);
										}
									}

									// Takes the other fields from the server line. The quantity
									// already matches at this point, so it is not reverted.
									if (!itemDeleted)
									{
										if (basketItemFromResponse != null)
										{
											UpdateBasketLineItemWithItem(currentBasketLineItem, basketItemFromResponse);
										}
									}
								}
								else
								{
									// The product had no local line. The server line is inserted
									// as it is, or, if the server has none, a line is built from
									// the queued product with the change as its quantity.
									BasketLineItemEntity newBasketLineItem = basketItemFromResponse;
									if (newBasketLineItem == null)
									{
										newBasketLineItem = CreateBasketItemFromProduct(updateItem.Product);
										newBasketLineItem.BasketLineQuantity = updateItem.Quantity;
										//ticket 9626 - need to set catch weight.
										if (updateItem.IsCatchWeight)
										{
											newBasketLineItem.CatchWeight = updateItem.CatchWeight.ToString();
										}
									}
									basketItems.Insert(0, newBasketLineItem);
								}
							}
						}

						// A single mismatch reports the product name and quantities; several
						// report only the count. With several, the per-item variables hold the
						// last mismatch seen, and they are not sent.
						if (mismatchCount > 0)
						{
							CoreContextManager.Logger.LogMessage(LogTypes.Admin, LogLevels.Trace, "MismatchedItems found count : " + mismatchCount);

							if (mismatchCount > 1)
							{
								OnChangeBasketMultipleFailed(mismatchCount);
							}
							else
							{
								OnChangeBasketItemFailed(productNameFailed, quantityFailed, currentQuantity);
							}
						}
					}
					else
					{
						OnBasketExpired(actionResponse);
					}
				}
				else
				{
					// On failure, a line is dropped only when its confirmed quantity plus the
					// changes still queued for it is below 1. This batch's own changes are not
					// counted because they were removed above. For example, a line at 0 with
					// nothing else queued is dropped, and a line at 2 stays.
					foreach (SingleBasketUpdateItem updateItem in updateItems)
					{
						int index = basketItems.FindIndex(i => i.ProductId.Equals(updateItem.ProductId));
						if (index != -1)
						{
							BasketLineItemEntity basketItem = basketItems[index];
							int newBasketItemQuantity = basketItem.BasketLineQuantity + BasketItemUpdateQuantityWithId(basketItem.ProductId);
	                        if (newBasketItemQuantity < 1)
	                        {
								changedBasketLineItems.Add (basketItem);
	                            basketItems.Remove(basketItem);
	                        }
						}
					}
					OnBasketItemUpdatedError(actionResponse);
				}

				// FINAL CHECKS ON AFTER QUEUED CHANGES HAVE BEEN PROCESSED
				CoreContextManager.Logger.LogMessage(LogTypes.Admin, LogLevels.Trace, "Final checking for basket items in response basket items list");

				// Runs only when the response carried lines, so an empty line list removes nothing
				// locally. Server lines missing locally are appended at the end, not the head.
				// Existing lines are updated in place without index events.
				if (listBasketItemsInResponse != null && listBasketItemsInResponse.Count() > 0)
				{

					CoreContextManager.Logger.LogMessage(LogTypes.Admin, LogLevels.Trace, "There are items to check in response basket items list");

					// item has been added - if item doesn't exist, add it
					foreach (BasketLineItemEntity newItem in listBasketItemsInResponse)
					{
						int index = basketItems.FindIndex(i => i.ProductId == newItem.ProductId);
						if (index == -1)
						{
							CoreContextManager.Logger.LogMessage(LogTypes.Admin, LogLevels.Trace, string.Format("Basket item from response is not in basket - adding {0}", newItem.Name));
							basketItems.Add(newItem);
						}
						else
						{
							// check to see if the > 0 item has changed and change accordingly
							// replace current line item with new item and update indexed events
							BasketLineItemEntity originalBasketLineItem = basketItems[index];

							if (UpdateBasketLineItemWithItem(originalBasketLineItem, newItem))
							{
								CoreContextManager.Logger.LogMessage(LogTypes.Admin, LogLevels.Trace, string.Format("Basket item from response has changed - updating {0}", newItem.Name));
							}
						}
					}

					if (basketItems.Count() > 0)
					{
						CoreContextManager.Logger.LogMessage(LogTypes.Admin, LogLevels.Trace, "Check all items should still be present");

						// Walks backwards so that removing a line does not skip the one after it.
						// Lines that still have a queued change are kept even when the server
						// lacks them.
						for (int i = basketItems.Count() - 1; i >= 0; i--)
						{
							BasketLineItemEntity basketItem = basketItems[i];
							int index = listBasketItemsInResponse.FindIndex(item => item.ProductId == basketItem.ProductId);

							// item has been removed - if listbasket doesn't have item 
							if (index == -1)
							{
								CoreContextManager.Logger.LogMessage(LogTypes.Admin, LogLevels.Trace, string.Format("Basket item from response has been removed {0}", basketItem.Name));

								// ensure we are not deleting / updating and item that has a queued basket request
								if (!IsBasketItemUpdatingWithId(basketItem.ProductId))
								{
									CoreContextManager.Logger.LogMessage(LogTypes.Admin, LogLevels.Trace, string.Format("Basket item from response has been removed and is not updating - removed {0}", basketItem.Name));
									changedBasketLineItems.Add(basketItem);
									basketItems.Remove(basketItem);
								}
								else
								{
									CoreContextManager.Logger.LogMessage(LogTypes.Admin, LogLevels.Trace, string.Format("Basket item from response has been removed but is updating - do not remove {0}", basketItem.Name));
								}
							}
						}
					}
				}

				// Listeners get one BasketItemsUpdated for the whole batch instead of per-index
				// events.
				OnBasketItemsUpdated(actionResponse);

				foreach (BasketLineItemEntity bli in changedBasketLineItems)
				{
					CoreContextManager.Logger.LogMessage(LogTypes.Admin, LogLevels.Trace,"*** Checking product " + bli.ProductId);
					// Every product whose line was dropped on any path above is passed to the
					// product cache.
					ProductCacheManager.Instance.CheckProductItem(bli.ProductId);
				}

				// check if there is a pending request to refresh basket items
				CheckWaitingToSendRefreshBasketItemsRequest();

				CoreContextManager.Logger.LogTrace("End --- BasketManager::HandleChangeBasketMultipleResponse");
			}
			catch (Exception e)
			{
				CoreContextManager.Logger.LogMessage(LogTypes.Admin, LogLevels.Error, "***Exception in BasketManager HandleChangeBasketMulitpleResponse : "+e.Message);

			}
		}

		/// <summary>
		/// Method to Add Products to basket using changebasket multiAdd
		/// </summary>
		/// <param name="products">Products to add.</param>
		public virtual int ChangeBasketWithMultiAdd(List<ProductEntity> products)
		{
			int requestId = -1;

			if (products != null && products.Any())
			{
				List<String> productIdsWithQuantitiesList = PrepareStringForMultiAdd(products);

				for (int i = 0; i < productIdsWithQuantitiesList.Count; i++)
				{
					string productIdsWithQuantities = productIdsWithQuantitiesList[i];

					if (!String.IsNullOrEmpty(productIdsWithQuantities))
					{
						ChangeBasketCmdParamVO parameterVO = new ChangeBasketCmdParamVO();
						parameterVO.ProductIdsWithQuantities = productIdsWithQuantities;
						parameterVO.MultiAdd = true;
						parameterVO.IsSurchargeMessageRequired = true;
						groceryController.ShowNetworkActivityInProgress(true);
						requestId = Controller.Instance().ExecuteCommand(new ActionRequest("BasketManagerChangeBasket", parameterVO, HandleChangeBasketMultiAddResponse));
					}

				}
			}
			return requestId;
		}
		/// <summary>
		/// Does not edit basketItems. On success it relies on RefreshBasketItems to bring in the
		/// new lines.
		/// </summary>
		protected void HandleChangeBasketMultiAddResponse(ActionResponse actionResponse)
		{
			groceryController.ShowNetworkActivityInProgress(false);
			GaltatiaStatus status = (GaltatiaStatus)actionResponse.ResponseVO.StatusCode;

			if (status == GaltatiaStatus.CCUBE_STATUS_SUCCESS ||
			    status == GaltatiaStatus.CCUBE_STATUS_GROCERY_EXPIRED_CHECKOUTID)
			{
				if (status == GaltatiaStatus.CCUBE_STATUS_SUCCESS)
				{
					RefreshBasketItems();
				}
				else
				{
					OnBasketExpired(actionResponse);
				}
			}
			else
			{
				OnBasketItemUpdatedError(actionResponse);
			}
		}
		/// <summary>
		/// Handles a single-product change response. The first queue entry with the response's id
		/// is taken off the queue. On success, its change is added to the local line, or a new line
		/// is built from the product and inserted at index 0. On failure, the line is removed if
		/// its confirmed quantity plus the changes still queued for it is below 1; otherwise an
		/// index event lets the UI redraw the old value.
		/// </summary>
		public void HandleChangeBasketResponse(ActionResponse actionResponse)
		{
			groceryController.ShowNetworkActivityInProgress(false);
			CoreContextManager.Logger.LogTrace("Begin --- BasketManager::HandleListBasketResponse");

			GaltatiaStatus status = (GaltatiaStatus)actionResponse.ResponseVO.StatusCode;

			//get update item
			SingleBasketUpdateItem updateItem = singleUpdateRequests.Where(i => i.RequestId == actionResponse.RequestId).FirstOrDefault();
			// If no entry matched, List.Remove returns false and the queue is unchanged.
			singleUpdateRequests.Remove(updateItem);

			if (status == GaltatiaStatus.CCUBE_STATUS_SUCCESS ||
			    status == GaltatiaStatus.CCUBE_STATUS_GROCERY_EXPIRED_CHECKOUTID)
			{
				ChangeBasketCmdResponse changeBasketCmdResponse = actionResponse.ResponseVO as ChangeBasketCmdResponse;
				//make changes to local list

				basketEntity = changeBasketCmdResponse.BasketEntity;
				 GroceryIOC.Resolve<ISurchargeController>().UpdateSurchargeManager(basketEntity.BasketSurchargeMsg,basketEntity.BasketSurchargeHelpMsg);
				if (status == GaltatiaStatus.CCUBE_STATUS_SUCCESS)
				{
					OnBasketUpdated(actionResponse);

					if (updateItem != null)
					{
						// because we keep our own copy and each update will return a new basket entity
                        // we need to update our copy to account for a change to the basket whilst a change
                        // is in progress - so we only update using the quantity from the response
						int index = basketItems.FindIndex(i => i.ProductId.Equals(updateItem.ProductId));
						if (index != -1)
						{
							BasketLineItemEntity currentBasketLineItem = basketItems[index];
							// The server quantity is not read here; the local line simply adds the
							// change, for example 2 + (-1) = 1.
							currentBasketLineItem.BasketLineQuantity += updateItem.Quantity;

							//ticket 9626 - need to set catch weight.
							if (updateItem.IsCatchWeight)
							{
								currentBasketLineItem.CatchWeight = updateItem.CatchWeight.ToString();
							}

							// A line is removed at 0 or below only when no other change for the
							// product is still queued.
							if (currentBasketLineItem.BasketLineQuantity < 1)
							{
								if (!IsBasketItemUpdatingWithId(currentBasketLineItem.ProductId))
								{
									basketItems.Remove(currentBasketLineItem);
									OnBasketItemRemovedWithIndex(index);
								}
							}
					}
					else
					{
							BasketLineItemEntity newBasketLineItem = CreateBasketItemFromProduct(updateItem.Product);
							newBasketLineItem.BasketLineQuantity = updateItem.Quantity;
							//ticket 9626 - need to set catch weight.
							if (updateItem.IsCatchWeight)
							{
								newBasketLineItem.CatchWeight = updateItem.CatchWeight.ToString();
							}
							basketItems.Insert(0, newBasketLineItem);
							OnBasketItemAddedWithIndex(0);
						}
						OnBasketItemUpdated(updateItem.ProductId);
					}
					
				}
				else
				{
					OnBasketExpired(actionResponse);
				}
			}
			else
			{
				//remove or revert back because of - for example unkown quantity
				int index = basketItems.FindIndex(i => i.ProductId.Equals(updateItem.ProductId));
				if (index != -1)
				{
					BasketLineItemEntity currentBasketLineItem = basketItems[index];
					//if going to zero then remove from list
					int newBasketItemQuantity = currentBasketLineItem.BasketLineQuantity + BasketItemUpdateQuantityWithId(currentBasketLineItem.ProductId);
					if (newBasketItemQuantity < 1)
					{
						//remove from list
						basketItems.Remove(currentBasketLineItem);
						OnBasketItemRemovedWithIndex(index);
					}
					else
					{
						//revert back
						OnBasketItemUpdatedWithIndex(index);
					}
				}
				OnBasketItemUpdated(updateItem.ProductId);
				OnBasketItemUpdatedError(actionResponse);
			}

			// refresh the basket items only if there are no items still waiting to be updated
			if (singleUpdateRequests.Count == 0)
			{
				// Waits until the last outstanding change has answered, so one merge covers them
				// all.
				InternalRefreshBasketItems();
			}

			CoreContextManager.Logger.LogTrace("End --- BasketManager::HandleListBasketResponse");
		}

		private void ResetSendRequestTimer()
		{
			// Called on each queued change below the batch limit, so repeated taps keep postponing
			// the send.
			sendTimer.Stop();
			sendTimer.Start();
		}
		/// <summary>
		/// Batches every unsent queue entry. It is run by the timer, by ChangeBasket when the limit
		/// is reached, and by HandleListBasketResponse after a postponement. While a ListBasket
		/// refresh is pending it only sets the flag and returns. The remaining entries are sent as
		/// one request and stamped with its id.
		/// </summary>
		private void HandleSendRequestTimeout(object sender, EventArgs e)
		{
			// batch together any pending update items that are not in the process of updating
			sendTimer.Stop();

			// if the basketitems are still being refreshed, do not send changebasket / multiadd  request until items have 
			// finished refreshing
			if(BasketItemsRefreshInProgress())
			{
				waitingToSendChangeBasketRequest = true;
				return;
			}

			List<SingleBasketUpdateItem> updateItems = singleUpdateRequests.Where(i => i.IsUpdating() == false).ToList();

            if (updateItems != null && updateItems.Count > 0)
            {
                // An entry whose Quantity is 0 would send no change, so it is dropped from the
                // queue. Its line is removed if that line's quantity is 0 and no other entry
                // exists for the product.
                List<SingleBasketUpdateItem> zeroedItems = updateItems.FindAll(i => i.Quantity == 0);

                // remove any items that are going to be reset to zero from the basket - or screws up multiadd
                if (zeroedItems != null && zeroedItems.Count > 0)
                {
                    foreach (SingleBasketUpdateItem i in zeroedItems)
                    {
                        updateItems.Remove(i);
                        singleUpdateRequests.Remove(i);
                        this.CheckRemoveBasketItem(i.ProductId);
                        this.OnBasketItemUpdated(i.ProductId);
                    }
                }

                // Returns -1 when every entry was zeroed out, because an empty list is sent as
                // nothing.
                int changeBasketRequestId = ChangeMultipleItems(updateItems);

                if (changeBasketRequestId != -1)
                {
                    for (int i = 0; i < updateItems.Count; i++)
                    {
                        SingleBasketUpdateItem updateItem = updateItems[i];
                        // Marks each entry as sent with the request id. Further taps on the same
                        // product then open a new entry instead of changing this one.
                        updateItem.SetUpdating(changeBasketRequestId);
                    }
                }
                else
                {
                    // if everything is to be zeroed out just remove everything from the basket
                    for (int i = 0; i < updateItems.Count; i++)
                    {
                        SingleBasketUpdateItem updateItem = updateItems[i];

                        singleUpdateRequests.Remove(updateItem);
                        CheckRemoveBasketItem(updateItem.ProductId);
                        OnBasketItemUpdated(updateItem.ProductId);
                    }

                    // Nothing was sent, so no change response will resume a postponed refresh; it
                    // is resumed here instead.
                    CheckWaitingToSendRefreshBasketItemsRequest();
                }
            }
		}

		/// <summary>
		/// Adds to basket.
		/// </summary>
		/// <param name="index">Index.</param>
		public void AddToBasketWithBasketItemIndex(int index)
		{
			// Index-based +1 for list screens; an index outside the list is ignored.
			ChangeBasketFromBasketItemIndex(index, 1);
		}

		/// <summary>
		/// Removes from basket.
		/// </summary>
		/// <param name="index">Index.</param>
		public void RemoveFromBasketWithBasketItemIndex(int index)
		{
			// Index-based -1, with the same range check as the +1 path.
			ChangeBasketFromBasketItemIndex(index, -1);
		}

		/// <summary>
		/// Changes the basket from basket item index.
		/// </summary>
		/// <param name="index">Index.</param>
		/// <param name="quantity">Quantity.</param>
		private void ChangeBasketFromBasketItemIndex(int index, int quantity)
		{
			if (index < basketItems.Count() && index > -1)
			{
				// Rebuilds a ProductEntity from the line so the change goes through ChangeBasket
				// like any other. The catch weight is parsed from the line only for catch-weight
				// lines.
				ProductEntity product = CreateProductFromBasketItem(basketItems[index]);
				ChangeBasket(product, quantity, product.CatchWeight);
			}
		}

		/// <summary>
		/// Removes the entirely from basket.
		/// </summary>
		/// <param name="productId">Product identifier.</param>
		public virtual void RemoveEntirelyFromBasket(string productId)
		{
			// Queues the negative of the line's confirmed quantity; for example, a line at 3
			// queues -3. Changes still queued for the product are not included. If the product has
			// no line, the index is -1 and nothing happens.
			int index = IndexOfBasketItemWithProductId(productId);
			int quantity = BasketQuantityForProductWithId(productId);

			ChangeBasketFromBasketItemIndex(index, -1 * quantity);

		}

		/// <summary>
		/// Adds to basket.
		/// </summary>
		/// <param name="product">Product.</param>
		public void AddToBasket(ProductEntity product)
		{
			// Adds one unit with catch weight 0.
			ChangeBasket(product, 1, 0);
		}

		/// <summary>
		/// Adds to basket.
		/// </summary>
		/// <param name="product">Product.</param>
		/// <param name="catchWeight">Catch weight.</param>
		public void AddToBasket(ProductEntity product, float catchWeight)
		{
			ChangeBasket(product, 1, catchWeight);
		}

		/// <summary>
		/// Removes from basket.
		/// </summary>
		/// <param name="product">Product.</param>
		public void RemoveFromBasket(ProductEntity product)
		{
			// Removes one unit with catch weight 0.
			ChangeBasket(product, -1, 0);
		}

		/// <summary>
		/// Removes from basket.
		/// </summary>
		/// <param name="product">Product.</param>
		/// <param name="catchWeight">Catch weight.</param>
		public void RemoveFromBasket(ProductEntity product, float catchWeight)
		{
			ChangeBasket(product, -1, catchWeight);
		}

		/// <summary>
		/// Sends EmptyBasket without touching the queue or the flags; HandleEmptyBasketResponse
		/// replaces the local list.
		/// </summary>
		public void EmptyBasket()
		{
			EmptyBasketCmdParamVO parameterVO = new EmptyBasketCmdParamVO();
			groceryController.ShowNetworkActivityInProgress(true);
			Controller.Instance().ExecuteCommand(new ActionRequest("BasketManagerEmptyBasket", parameterVO, HandleEmptyBasketResponse, true));
		}

		/// <summary>
		/// Sends one substitution option for the whole basket. On success the items are refreshed.
		/// </summary>
		public void SubstituteAll(BasketSubstitutionOption substituteOption)
		{
			SetBasketSubstitutionCmdParamVO parameterVO = new SetBasketSubstitutionCmdParamVO(substituteOption);
			groceryController.ShowNetworkActivityInProgress(true);
			Controller.Instance().ExecuteCommand(new ActionRequest("BasketManagerSetBasketSubstitution", parameterVO, HandleSubstituteAllResponse, true));
		}

		public void Substitute(string baseProductID, string productID, SubstitutionOption substitutionOption, string noteText)
		{
			// Sends a ChangeBasket for the product with quantity 0, carrying the substitution
			// choice and the note. On success the whole item list is refreshed.
			ChangeBasketCmdParamVO parameterVO = new ChangeBasketCmdParamVO(productID, 0);
			parameterVO.BaseProductId = baseProductID;
			parameterVO.Substitution = substitutionOption;
			parameterVO.NoteForShopper = noteText;
			groceryController.ShowNetworkActivityInProgress(true);
			Controller.Instance().ExecuteCommand(new ActionRequest("BasketManagerChangeBasket", parameterVO, HandleSubstituteResponse));
		}

		public void PickerNote(string baseProductID, string productID, string noteText, SubstitutionOption substitutionOption, string substitutionNote)
		{
			ChangeBasketCmdParamVO parameterVO = new ChangeBasketCmdParamVO(productID, 0);
			parameterVO.BaseProductId = baseProductID;
			parameterVO.NoteForShopper = noteText;
			// A yes-with-note choice without note text is sent as no, with an empty note.
			if (substitutionOption == SubstitutionOption.yes_with_note && string.IsNullOrEmpty(substitutionNote))
			{
				substitutionOption = SubstitutionOption.no;
				substitutionNote = String.Empty;
			}

			parameterVO.Substitution = substitutionOption;
			parameterVO.SubstitutionNote = substitutionNote;
			groceryController.ShowNetworkActivityInProgress(true);
			Controller.Instance().ExecuteCommand(new ActionRequest("BasketManagerChangeBasket", parameterVO, HandlePickernoteResponse));
		}

		/// <summary>
		/// Success asks for a ListBasket refresh. Any other status, including an expired checkout,
		/// sets basketStatus to Error and raises both update events with the response.
		/// </summary>
		private void HandlePickernoteResponse(ActionResponse actionResponse)
		{
			groceryController.ShowNetworkActivityInProgress(false);
			GaltatiaStatus status = (GaltatiaStatus)actionResponse.ResponseVO.StatusCode;

			if (status == GaltatiaStatus.CCUBE_STATUS_SUCCESS)
			{
				RefreshBasketItems();
			}
			else
			{
				basketStatus = BasketUpdateStatus.Error;
				OnBasketUpdated(actionResponse);
				OnBasketItemsUpdated(actionResponse);
			}
		}

		/// <summary>
		/// Same outcome handling as HandlePickernoteResponse.
		/// </summary>
		private void HandleSubstituteAllResponse(ActionResponse response)
		{
			groceryController.ShowNetworkActivityInProgress(false);
			GaltatiaStatus status = (GaltatiaStatus)response.ResponseVO.StatusCode;

			if (status == GaltatiaStatus.CCUBE_STATUS_SUCCESS)
			{
				RefreshBasketItems();
			}
			else
			{
				basketStatus = BasketUpdateStatus.Error;
				OnBasketUpdated(response);
				OnBasketItemsUpdated(response);
			}
		}

		/// <summary>
		/// Same outcome handling as HandlePickernoteResponse.
		/// </summary>
		private void HandleSubstituteResponse(ActionResponse actionResponse)
		{
			groceryController.ShowNetworkActivityInProgress(false);
			GaltatiaStatus status = (GaltatiaStatus)actionResponse.ResponseVO.StatusCode;

			if (status == GaltatiaStatus.CCUBE_STATUS_SUCCESS)
			{
				RefreshBasketItems();
			}
			else
			{
				basketStatus = BasketUpdateStatus.Error;
				OnBasketUpdated(actionResponse);
				OnBasketItemsUpdated(actionResponse);
			}
		}

		/// <summary>
		/// Changes the basket.
		/// </summary>
		/// <param name="product">Product.</param>
		/// <param name="quantity">Quantity.</param>
		/// <param name="catchWeight">Catch weight.</param>
		private void ChangeBasket(ProductEntity product, int quantity, float catchWeight)
		{
			//find any updateItems with same productId and that are not yet sent to server
			SingleBasketUpdateItem updateItem = singleUpdateRequests.Where(i => i.ProductId.Equals(product.ProductId) && i.IsUpdating() == false).FirstOrDefault();
			if (updateItem != null)
			{
				updateItem.ChangeQuantity(quantity);
			}
			else
			{
				//store update items
				SingleBasketUpdateItem newUpdateItem = new SingleBasketUpdateItem(product, quantity, catchWeight, sendTimeout);
				singleUpdateRequests.Add(newUpdateItem);
			}

			// immediately update quantity locally
			int index = IndexOfBasketItemWithProductId(product.ProductId);
			// A product that already has a line only gets an index event. Otherwise a placeholder
			// line built from the product is inserted at 0 so it shows at once; its quantity is
			// set only when the server answers.
			if (index != -1)
			{
				OnBasketItemUpdatingWithIndex(index);
			}
			else
			{
				BasketLineItemEntity newBasketItem = CreateBasketItemFromProduct(product);
				basketItems.Insert(0, newBasketItem);
				OnBasketItemAddedWithIndex(0);
			}

			//Check if there are more than 1 item - and if so - reset  Timeout
			List<SingleBasketUpdateItem> updateItems = singleUpdateRequests.Where(i => i.IsUpdating() == false).ToList();
			// For example, tapping ten different products before the timer fires sends all ten at
			// once on the tenth tap.
			if(updateItems != null && updateItems.Count >= MaxBasketUpdateCount)
			{

				// if >= the max limit immediately process the basket queue
				HandleSendRequestTimeout(null,EventArgs.Empty);
			}
			else
			{
				//every time we add we want to reset the timer
				ResetSendRequestTimer();
			}


			// Raised last, after the queue and the list both reflect the tap.
			OnBasketItemUpdating(product.ProductId);
		}

		/// <summary>
		/// Indexs the of basket item with product identifier.
		/// </summary>
		/// <returns>The of basket item with product identifier.</returns>
		/// <param name="productId">Product identifier.</param>
		public int IndexOfBasketItemWithProductId(String productId)
		{
			// The first matching line wins; -1 when the product is absent or the list is null.
			if (basketItems != null)
            {
				return basketItems.FindIndex(i => i.ProductId.Equals(productId));
			}
			else
			return -1;
	    }

		/// <summary>
		/// Baskets the quantity for product with identifier.
		/// </summary>
		/// <returns>The quantity for product with identifier.</returns>
		/// <param name="productId">Product identifier.</param>
		public int BasketQuantityForProductWithId(String productId)
		{
			// The confirmed quantity of the local line, or 0 when there is none. Queued changes
			// are not included; see BasketItemUpdateQuantityWithId.
			int index = IndexOfBasketItemWithProductId(productId);
			if (index != -1)
			{
				return basketItems[index].BasketLineQuantity;
			}
			else
			return 0;
		}

		/// <summary>
		/// Singles the basket update item with identifier.
		/// </summary>
		/// <returns>The basket update item with identifier.</returns>
		/// <param name="productId">Product identifier.</param>
		private SingleBasketUpdateItem SingleBasketUpdateItemWithId(String productId)
		{
			// The first queue entry for the product, sent or unsent.
			return singleUpdateRequests.Where(i => i.ProductId.Equals(productId)).FirstOrDefault();
		}

		/// <summary>
		/// Determines whether this instance is basket item updating with identifier the specified productId.
		/// </summary>
		/// <returns><c>true</c> if this instance is basket item updating with identifier the specified productId; otherwise, <c>false</c>.</returns>
		/// <param name="productId">Product identifier.</param>
		public bool IsBasketItemUpdatingWithId(String productId)
		{
			// True if any entry for the product exists, sent or unsent. The removal paths use this
			// to keep lines the server has not caught up with.
			SingleBasketUpdateItem updatingItem = singleUpdateRequests.Where(i => i.ProductId.Equals(productId)).FirstOrDefault();
			return (updatingItem != null);
		}

		/// <summary>
		/// Baskets the item update quantity with identifier.
		/// </summary>
		/// <returns>The item update quantity with identifier.</returns>
		/// <param name="productId">Product identifier.</param>
		public int BasketItemUpdateQuantityWithId(String productId)
		{
			// Sum of every queue entry for the product; for example, a sent +2 and an unsent -1
			// give 1. The failure paths add this to the confirmed quantity to decide whether to
			// remove the line.
			int qty = 0;
			IEnumerable<SingleBasketUpdateItem> updatingItems = singleUpdateRequests.Where(i => i.ProductId.Equals(productId));
			foreach (SingleBasketUpdateItem item in updatingItems)
			{
				qty = qty + item.Quantity;
			}
			return qty;
		}

		/// <summary>
		/// Catches the weight for product with identifier.
		/// </summary>
		/// <returns>The weight for product with identifier.</returns>
		/// <param name="productId">Product identifier.</param>
		public virtual float CatchWeightForProductWithId(String productId)
		{
			// Prefers the weight of a queued entry over the line's stored string, and gives 0 when
			// neither exists.
			float catchWeight = 0f;
			SingleBasketUpdateItem updatingItem = SingleBasketUpdateItemWithId(productId);
			if (updatingItem != null)
			{
				catchWeight = updatingItem.CatchWeight;
			}
			else
			{
				int index = IndexOfBasketItemWithProductId(productId);
				if (index != -1)
				{
					catchWeight = CatchWeightFromString(basketItems[index].CatchWeight);
				}
			}
			return catchWeight;
		}

		/// <summary>
		/// Parses with float.TryParse under the current culture, dropping the last character until
		/// a prefix parses. With '.' as the decimal separator, "1.25kg" becomes "1.25k" and then
		/// "1.25", giving 1.25. Null or empty input gives 0, and a string with no parsable prefix
		/// ends at 0 once it is trimmed to empty.
		/// </summary>
		public float CatchWeightFromString(string catchWeight)
		{
			float cw = 0f;
			if (!string.IsNullOrEmpty(catchWeight))
			{
				string tempString = catchWeight;
				bool parsed = false;

				do
				{
					parsed = float.TryParse(tempString, out cw);
					if (!parsed)
					{
						if (tempString.Length > 0)
						{
							tempString = tempString.Remove(tempString.Length - 1);
						}
						else
						{
							cw = 0f;
							break;
						}
					}
				} while (!parsed);
			}
			return cw;
		}

		/// <summary>
		/// Checks the remove basket item.
		/// </summary>
		/// <param name="productId">Product identifier.</param>
		private void CheckRemoveBasketItem(string productId)
		{
			// Removes the line only when no queue entry is left for the product and its quantity
			// is exactly 0; a line with a negative quantity stays.
			int index = IndexOfBasketItemWithProductId(productId);
			if (index != -1)
			{
				if (!IsBasketItemUpdatingWithId(productId))
				{
					if (basketItems[index].BasketLineQuantity == 0)
					{
						basketItems.RemoveAt(index);
						OnBasketItemRemovedWithIndex(index);
					}
				}
			}
		}
		/// <summary>
		/// Baskets the items are updating.
		/// </summary>
		/// <returns><c>true</c> if this instance is basket item updating with identifier the specified productId; otherwise, <c>false</c>.</returns>
		public bool BasketItemsAreUpdating()
		{
			// True while any change is queued or waiting for its response. RefreshBasketItems
			// postpones itself while this is true.
			return singleUpdateRequests.Count > 0;
		}

		/// <summary>
		/// Baskets the items are updating.
		/// </summary>
		/// <param name="totalQuantity">Total quantity.</param>
		public bool BasketItemsAreUpdating(out int totalQuantity)
		{
			// Also sums Quantity across every entry for all products; for example, +2 on A and -1
			// on B give 1.
			totalQuantity = 0;
			if (singleUpdateRequests.Count > 0)
			{
				foreach (SingleBasketUpdateItem item in singleUpdateRequests)
				{
					totalQuantity = totalQuantity + item.Quantity;
				}
				return true;
			}
			else
			return false;
		}

		/// <summary>
		/// Creates the basket item from product.
		/// </summary>
		/// <returns>The basket item from product.</returns>
		/// <param name="product">Product.</param>
		protected static BasketLineItemEntity CreateBasketItemFromProduct(ProductEntity product)
		{
			// Builds a line shown before the server answers. BasketLineQuantity is not set here,
			// so callers set it when they need a value. Notes and substitution are set to empty
			// strings, not null.
			BasketLineItemEntity newBasketItem = new BasketLineItemEntity();
			{
				newBasketItem.BaseProductId = product.BaseProductId;
				newBasketItem.EANBarcode = product.EANBarcode;
				newBasketItem.ImagePath = product.ImagePath;
				newBasketItem.MaximumPurchaseQuantity = product.MaximumPurchaseQuantity;
				newBasketItem.Name = product.Name;
				newBasketItem.Price = product.Price;
				newBasketItem.PriceDescription = product.PriceDescription;
				newBasketItem.ProductId = product.ProductId;
				newBasketItem.ProductType = product.ProductType;
				newBasketItem.CatchWeight = product.CatchWeight.ToString();
				newBasketItem.UnitType = product.UnitType;
				newBasketItem.UnitPrice = product.UnitPrice;
				newBasketItem.AddEnabled = product.AddEnabled;
				newBasketItem.DeleteEnabled = product.DeleteEnabled;
				newBasketItem.Message = product.Message;
				//set notes and substitution options to empty as default - if they are not set then these arise a crashes in bindings
				newBasketItem.NoteForPersonalShopper = String.Empty;
				newBasketItem.SubstitutionOption = String.Empty;
				newBasketItem.SubstitutionNote = String.Empty;
			};
			return newBasketItem;
		}

		/// <summary>
		/// Creates the product from basket item.
		/// </summary>
		/// <returns>The product from basket item.</returns>
		/// <param name="basketItem">Basket item.</param>
		public ProductEntity CreateProductFromBasketItem(BasketLineItemEntity basketItem)
		{
			// Reverse of CreateBasketItemFromProduct, used for index-based changes. CatchWeight is
			// parsed only for lines whose ProductType is "CatchWeightProduct". A null line gives
			// an empty ProductEntity.
			ProductEntity product = new ProductEntity();
			if (basketItem != null)
			{
				product.BaseProductId = basketItem.BaseProductId;
				product.EANBarcode = basketItem.EANBarcode;
				product.ImagePath = basketItem.ImagePath;
				product.MaximumPurchaseQuantity = basketItem.MaximumPurchaseQuantity;
				product.Name = basketItem.Name;
				product.Price = basketItem.Price;
				product.PriceDescription = basketItem.PriceDescription;
				product.ProductId = basketItem.ProductId;
				product.ProductType = basketItem.ProductType;
				if (basketItem.ProductType == "CatchWeightProduct")
				{
					product.CatchWeight = CatchWeightFromString(basketItem.CatchWeight);
				}
				product.UnitType = basketItem.UnitType;
				product.UnitPrice = basketItem.UnitPrice;
				product.AddEnabled = basketItem.AddEnabled;
				product.DeleteEnabled = basketItem.DeleteEnabled;
				product.Message = basketItem.Message;
			}
			return product;
		}

		/// <summary>
		/// Releases all resource used by the <see cref="BasketManager"/> object.
		/// </summary>
		/// <remarks>Call <see cref="Dispose"/> when you are finished using the
		/// <see cref="BasketManager"/>. The <see cref="Dispose"/> method leaves
		/// the <see cref="BasketManager"/> in an unusable state. After
		/// calling <see cref="Dispose"/>, you must release all references to the
		/// <see cref="BasketManager"/> so the garbage collector can reclaim the memory
		/// that the <see cref="BasketManager"/> was occupying.</remarks>
		public void Dispose()
		{
			// Disposes only the send timer, which exists only after Initialise. Event
			// subscriptions, the singleton reference and pending commands are left as they are.
			sendTimer.Dispose();
		}
	}
}
