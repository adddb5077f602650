using System;
using System.Collections.Generic;

using CCube.Core;
using CCube.Core.ActionVOs;
using CCube.Core.Common;
using CCube.Core.Common.CoreContext;
using CCube.Core.Connector;
using CCube.Core.Controller;
using CCube.Core.DataCmdResponseVOs;
using CCube.Core.Database;
using CCube.Core.Logger;
using CCube.Common.Entity.Tactical;
using CCube.Grocery;
using CCube.Grocery.Common;
using CCube.Grocery.Entity.Tactical;
using CCube.Identity.DataCmdResponseVOs.Tactical;

using Galtatia.Common.PlatformServices;
using Galtatia.Common.Providers;

namespace Grocery.Common
{
	/// <summary>
	/// Groceryapplication.
	/// </summary>
	public class GroceryManager : IGroceryController
	{
		private IBasketController basketController;
		private const string ApplicationAPIName = "GroceryApp";
		
		private const string UserProfileClearedKey = "userProfileCleared";

		/// <summary>
		/// The profile updated handler.
		/// </summary>
		private GetProfileUpdateHandler profileUpdatedHandler;

		private GetProfileProvider getProfileProvider = null;
		private bool getProfileEventsAdded = false;

		/// <summary>
		/// The basket summary provider.
		/// </summary>
		private BasketSummaryProvider basketSummaryProvider;

		/// <summary>
		/// The product categories provider.
		/// </summary>
		private ProductCategoriesProvider productCategoriesProvider;

		private bool updateUserProfile = true;
		/// <summary>
		/// The startup check.
		/// </summary>
		private bool startupCheck = true;
		private bool firstRegistration = true;

		/// <summary>
		/// The user signed in flag.
		/// </summary>
		private bool signedIn = false;


		/// <summary>
		/// The groceries grocery control delegate.
		/// </summary>
	    private IGroceryControlDelegate groceryControlDelegate;


		/// <summary>
		/// The customer name.
		/// </summary>
		private string customerName;

		/// <summary>
		/// My user.
		/// </summary>
		private GroceryUser currentUser;

		/// <summary>
		/// The grocery data.
		/// </summary>
		private GroceryData groceryData;

		/// <summary>
		/// My profile data.
		/// </summary>
		private ClubcardData clubcardData;

		/// <summary>
		/// The favourites provider.
		/// </summary>
		private FavouritesProvider favouritesProvider = null;

		private UsualsProvider usualsProvider = null;

		/// <summary>
		/// The server date time provider.
		/// </summary>
		private ServerDateTimeProvider serverDateTimeProvider = null;

		/// <summary>
		/// True if in amend order mode false otherwise.
		/// </summary>
		private bool isInAmendOrderMode = false;

		/// <summary>
		/// The basket identifier.
		/// </summary>
		private string basketId = string.Empty;

		/// <summary>
		/// The amend order updated handler.
		/// </summary>
		private GroceryUpdateHandler amendOrderModeUpdatedHandler;

		/// <summary>
		/// The amend order mode updating handler.
		/// </summary>
		private GroceryUpdateHandler amendOrderUpdatingHandler;

		/// <summary>
		/// The amend order mode updated handler.
		/// </summary>
		private GroceryUpdateResponseHandler amendOrderUpdatedHandler;

		/// <summary>
		/// The amend order mode error updated handler.
		/// </summary>
		private GroceryUpdateResponseHandler amendOrderUpdateErrorHandler;

		/// <summary>
		/// The saveA amend order updating handler.
		/// </summary>
		private GroceryUpdateHandler saveAmendOrderUpdatingHandler;

		/// <summary>
		/// The saveA amend order updated handler.
		/// </summary>
		private GroceryUpdateResponseHandler saveAmendOrderUpdatedHandler;

		/// <summary>
		/// The saveA amend order updated error handler.
		/// </summary>
		private GroceryUpdateResponseHandler saveAmendOrderUpdateErrorHandler;

		/// <summary>
		/// The cancelA amend order updating handler.
		/// </summary>
		private GroceryUpdateHandler cancelAmendOrderUpdatingHandler;

		/// <summary>
		/// The cancelA amend order updated handler.
		/// </summary>
		private GroceryUpdateResponseHandler cancelAmendOrderUpdatedHandler;

		/// <summary>
		/// The cancel amend order updated error handler.
		/// </summary>
		private GroceryUpdateResponseHandler cancelAmendOrderUpdateErrorHandler;

		private bool amendOrderEventsAdded = false;
		/// <summary>
		/// My amend order.
		/// </summary>
		private AmendOrderProvider amendOrderProvider = null;
		private bool saveAmendOrderEventsAdded = false;
		/// <summary>
		/// My save amend order.
		/// </summary>
		private SaveAmendOrderProvider saveAmendOrderProvider = null;
		private bool cancelAmendOrderEventsAdded = false;
		/// <summary>
		/// My cancelA amend order.
		/// </summary>
		private CancelAmendOrderProvider cancelAmendOrderProvider = null;

		private bool getAppVersionEventsAdded = false;
		private AppVersionProvider appVersionProvider = null;

		/// <summary>
		/// The user signed in handler.
		/// </summary>
		private GroceryUpdateHandler userSignedInHandler;

		/// <summary>
		/// The user signed out handler.
		/// </summary>
		private GroceryUpdateHandler userSignedOutHandler;

		/// <summary>
		/// The check application version handler.
		/// </summary>
		private CheckAppVersionHandler checkApplicationVersionHandler;

		private ClubcardPointProvider clubcardProvider;
		private string clubcardPostcode;
		private string clubcardNumber;
		private bool clubCardPointsEventsAdded = false;

		private ISlotController slotController;

		private bool clearCacheHandlersAdded = false;
		private ClearCacheProvider clearCacheProvider = null;

		/// <summary>
		/// Product category version state
		/// </summary>
		private string productCategoriesVersion = string.Empty;

		/// <summary>
		/// Gets or sets the profile updated handler.
		/// </summary>
		/// <value>The profile updated handler.</value>
		public event GetProfileUpdateHandler ProfileUpdated 
		{
			add 
			{
				GetProfileUpdateHandler handler = profileUpdatedHandler;
				GetProfileUpdateHandler resultHandler;
				// This is a lock-free subscribe. Delegate.Combine builds a new delegate, and
				// CompareExchange stores it only if the field still holds the value read. If
				// another thread changed the field in between, the loop retries with the newer
				// value.
				do 
				{
					resultHandler = handler;
					handler = System.Threading.Interlocked.CompareExchange<GetProfileUpdateHandler>(ref profileUpdatedHandler, (GetProfileUpdateHandler)Delegate.Combine(resultHandler, value), handler);
				} while (handler != resultHandler);
			}

			remove 
			{
				GetProfileUpdateHandler handler = profileUpdatedHandler;
				GetProfileUpdateHandler resultHandler;
				do 
				{
					// Delegate.Remove drops the last matching entry. It returns the list unchanged
					// when value is absent, and null when the last entry goes.
					resultHandler = handler;
					handler = System.Threading.Interlocked.CompareExchange<GetProfileUpdateHandler>(ref profileUpdatedHandler, (GetProfileUpdateHandler)Delegate.Remove(resultHandler, value), handler);
				} while (handler != resultHandler);
			}
		}
		
		/// <summary>
		/// The grocery control delegate.
		/// </summary>
        /// <returns>The grocery control delegate.</returns>
		public IGroceryControlDelegate GroceryControlDelegate(){

			return groceryControlDelegate;
		}

		/// <summary>
		/// Protected so that outside code goes through Instance. Instance itself always creates a
		/// plain GroceryManager.
		/// </summary>
		protected GroceryManager ()
		{}
		
		/// <summary>
		/// Gets or sets the amend order updated handler.
		/// </summary>
		/// <value>The amend order updated handler.</value>
		public event GroceryUpdateHandler AmendOrderModeUpdated 
		{
			add 
			{
				GroceryUpdateHandler handler = amendOrderModeUpdatedHandler;
				GroceryUpdateHandler resultHandler;
				do 
				{
					resultHandler = handler;
					handler = System.Threading.Interlocked.CompareExchange<GroceryUpdateHandler>(ref amendOrderModeUpdatedHandler, (GroceryUpdateHandler)Delegate.Combine(resultHandler, value), handler);
				} while (handler != resultHandler);
			}
			
			remove 
			{
				GroceryUpdateHandler handler = amendOrderModeUpdatedHandler;
				GroceryUpdateHandler resultHandler;
				do 
				{
					resultHandler = handler;
					handler = System.Threading.Interlocked.CompareExchange<GroceryUpdateHandler>(ref amendOrderModeUpdatedHandler, (GroceryUpdateHandler)Delegate.Remove(resultHandler, value), handler);
				} while (handler != resultHandler);
			}
		}		
		/// <summary>
		/// Gets or sets the amend order updating handler.
		/// </summary>
		/// <value>The amend order updating handler.</value>
		public event GroceryUpdateHandler AmendOrderUpdating 
		{
			add 
			{
				GroceryUpdateHandler handler = amendOrderUpdatingHandler;
				GroceryUpdateHandler resultHandler;
				do 
				{
					resultHandler = handler;
					handler = System.Threading.Interlocked.CompareExchange<GroceryUpdateHandler>(ref amendOrderUpdatingHandler, (GroceryUpdateHandler)Delegate.Combine(resultHandler, value), handler);
				} while (handler != resultHandler);
			}
			
			remove 
			{
				GroceryUpdateHandler handler = amendOrderUpdatingHandler;
				GroceryUpdateHandler resultHandler;
				do 
				{
					resultHandler = handler;
					handler = System.Threading.Interlocked.CompareExchange<GroceryUpdateHandler>(ref amendOrderUpdatingHandler, (GroceryUpdateHandler)Delegate.Remove(resultHandler, value), handler);
				} while (handler != resultHandler);
			}
		}		
		/// <summary>
		/// Gets or sets the amend order updated handler.
		/// </summary>
		/// <value>The amend order updated handler.</value>
		public event GroceryUpdateResponseHandler AmendOrderUpdated 
		{
			add 
			{
				GroceryUpdateResponseHandler handler = amendOrderUpdatedHandler;
				GroceryUpdateResponseHandler resultHandler;
				do 
				{
					resultHandler = handler;
					handler = System.Threading.Interlocked.CompareExchange<GroceryUpdateResponseHandler>(ref amendOrderUpdatedHandler, (GroceryUpdateResponseHandler)Delegate.Combine(resultHandler, value), handler);
				} while (handler != resultHandler);
			}
			
			remove 
			{
				GroceryUpdateResponseHandler handler = amendOrderUpdatedHandler;
				GroceryUpdateResponseHandler resultHandler;
				do 
				{
					resultHandler = handler;
					handler = System.Threading.Interlocked.CompareExchange<GroceryUpdateResponseHandler>(ref amendOrderUpdatedHandler, (GroceryUpdateResponseHandler)Delegate.Remove(resultHandler, value), handler);
				} while (handler != resultHandler);
			}
		}		
		/// <summary>
		/// Gets or sets the amend order error updated handler.
		/// </summary>
		/// <value>The amend order updated error handler.</value>
		public event GroceryUpdateResponseHandler AmendOrderUpdateError 
		{
			add 
			{
				GroceryUpdateResponseHandler handler = amendOrderUpdateErrorHandler;
				GroceryUpdateResponseHandler resultHandler;
				do 
				{
					resultHandler = handler;
					handler = System.Threading.Interlocked.CompareExchange<GroceryUpdateResponseHandler>(ref amendOrderUpdateErrorHandler, (GroceryUpdateResponseHandler)Delegate.Combine(resultHandler, value), handler);
				} while (handler != resultHandler);
			}
			
			remove 
			{
				GroceryUpdateResponseHandler handler = amendOrderUpdateErrorHandler;
				GroceryUpdateResponseHandler resultHandler;
				do 
				{
					resultHandler = handler;
					handler = System.Threading.Interlocked.CompareExchange<GroceryUpdateResponseHandler>(ref amendOrderUpdateErrorHandler, (GroceryUpdateResponseHandler)Delegate.Remove(resultHandler, value), handler);
				} while (handler != resultHandler);
			}
		}		

		/// <summary>
		/// Gets or sets the SaveAmendOrderUpdating handler
		/// This event is fired when the save amend order request has been sent out to the platform.
		/// </summary>
		/// <value>The amend order updating handler.</value>
		public event GroceryUpdateHandler SaveAmendOrderUpdating 
		{
			add 
			{
				GroceryUpdateHandler handler = saveAmendOrderUpdatingHandler;
				GroceryUpdateHandler resultHandler;
				do 
				{
					resultHandler = handler;
					handler = System.Threading.Interlocked.CompareExchange<GroceryUpdateHandler>(ref saveAmendOrderUpdatingHandler, (GroceryUpdateHandler)Delegate.Combine(resultHandler, value), handler);
				} while (handler != resultHandler);
			}
			
			remove 
			{
				GroceryUpdateHandler handler = saveAmendOrderUpdatingHandler;
				GroceryUpdateHandler resultHandler;
				do 
				{
					resultHandler = handler;
					handler = System.Threading.Interlocked.CompareExchange<GroceryUpdateHandler>(ref saveAmendOrderUpdatingHandler, (GroceryUpdateHandler)Delegate.Remove(resultHandler, value), handler);
				} while (handler != resultHandler);
			}
		}		
		/// <summary>
		/// Gets or sets the saveA amend order updated handler.
		/// </summary>
		/// <value>The amend order updated handler.</value>
		public event GroceryUpdateResponseHandler SaveAmendOrderUpdated 
		{
			add 
			{
				GroceryUpdateResponseHandler handler = saveAmendOrderUpdatedHandler;
				GroceryUpdateResponseHandler resultHandler;
				do 
				{
					resultHandler = handler;
					handler = System.Threading.Interlocked.CompareExchange<GroceryUpdateResponseHandler>(ref saveAmendOrderUpdatedHandler, (GroceryUpdateResponseHandler)Delegate.Combine(resultHandler, value), handler);
				} while (handler != resultHandler);
			}
			
			remove 
			{
				GroceryUpdateResponseHandler handler = saveAmendOrderUpdatedHandler;
				GroceryUpdateResponseHandler resultHandler;
				do 
				{
					resultHandler = handler;
					handler = System.Threading.Interlocked.CompareExchange<GroceryUpdateResponseHandler>(ref saveAmendOrderUpdatedHandler, (GroceryUpdateResponseHandler)Delegate.Remove(resultHandler, value), handler);
				} while (handler != resultHandler);
			}
		}		
		/// <summary>
		/// Gets or sets the saveA amend order updated error handler.
		/// </summary>
		/// <value>The amend order updated error handler.</value>
		public event GroceryUpdateResponseHandler SaveAmendOrderUpdateError 
		{
			add 
			{
				GroceryUpdateResponseHandler handler = saveAmendOrderUpdateErrorHandler;
				GroceryUpdateResponseHandler resultHandler;
				do 
				{
					resultHandler = handler;
					handler = System.Threading.Interlocked.CompareExchange<GroceryUpdateResponseHandler>(ref saveAmendOrderUpdateErrorHandler, (GroceryUpdateResponseHandler)Delegate.Combine(resultHandler, value), handler);
				} while (handler != resultHandler);
			}
			
			remove 
			{
				GroceryUpdateResponseHandler handler = saveAmendOrderUpdateErrorHandler;
				GroceryUpdateResponseHandler resultHandler;
				do 
				{
					resultHandler = handler;
					handler = System.Threading.Interlocked.CompareExchange<GroceryUpdateResponseHandler>(ref saveAmendOrderUpdateErrorHandler, (GroceryUpdateResponseHandler)Delegate.Remove(resultHandler, value), handler);
				} while (handler != resultHandler);
			}
		}		
		/// <summary>
		/// Gets or sets the CancelAmendOrderUpdating handler.
		/// </summary>
		/// <value>The cancel amend order updating handler.</value>
		public event GroceryUpdateHandler CancelAmendOrderUpdating 
		{
			add 
			{
				GroceryUpdateHandler handler = cancelAmendOrderUpdatingHandler;
				GroceryUpdateHandler resultHandler;
				do 
				{
					resultHandler = handler;
					handler = System.Threading.Interlocked.CompareExchange<GroceryUpdateHandler>(ref cancelAmendOrderUpdatingHandler, (GroceryUpdateHandler)Delegate.Combine(resultHandler, value), handler);
				} while (handler != resultHandler);
			}
			
			remove 
			{
				GroceryUpdateHandler handler = cancelAmendOrderUpdatingHandler;
				GroceryUpdateHandler resultHandler;
				do 
				{
					resultHandler = handler;
					handler = System.Threading.Interlocked.CompareExchange<GroceryUpdateHandler>(ref cancelAmendOrderUpdatingHandler, (GroceryUpdateHandler)Delegate.Remove(resultHandler, value), handler);
				} while (handler != resultHandler);
			}
		}		
		/// <summary>
		/// Gets or sets the cancelA amend order updated handler.
		/// </summary>
		/// <value>The amend order updated handler.</value>
		public event GroceryUpdateResponseHandler CancelAmendOrderUpdated 
		{
			add 
			{
				GroceryUpdateResponseHandler handler = cancelAmendOrderUpdatedHandler;
				GroceryUpdateResponseHandler resultHandler;
				do 
				{
					resultHandler = handler;
					handler = System.Threading.Interlocked.CompareExchange<GroceryUpdateResponseHandler>(ref cancelAmendOrderUpdatedHandler, (GroceryUpdateResponseHandler)Delegate.Combine(resultHandler, value), handler);
				} while (handler != resultHandler);
			}
			
			remove 
			{
				GroceryUpdateResponseHandler handler = cancelAmendOrderUpdatedHandler;
				GroceryUpdateResponseHandler resultHandler;
				do 
				{
					resultHandler = handler;
					handler = System.Threading.Interlocked.CompareExchange<GroceryUpdateResponseHandler>(ref cancelAmendOrderUpdatedHandler, (GroceryUpdateResponseHandler)Delegate.Remove(resultHandler, value), handler);
				} while (handler != resultHandler);
			}
		}		
		/// <summary>
		/// Gets or sets the cancel amend order updated error handler.
		/// </summary>
		/// <value>The amend order updated error handler.</value>
		public event GroceryUpdateResponseHandler CancelAmendOrderUpdateError 
		{
			add 
			{
				GroceryUpdateResponseHandler handler = cancelAmendOrderUpdateErrorHandler;
				GroceryUpdateResponseHandler resultHandler;
				do 
				{
					resultHandler = handler;
					handler = System.Threading.Interlocked.CompareExchange<GroceryUpdateResponseHandler>(ref cancelAmendOrderUpdateErrorHandler, (GroceryUpdateResponseHandler)Delegate.Combine(resultHandler, value), handler);
				} while (handler != resultHandler);
			}
			
			remove 
			{
				GroceryUpdateResponseHandler handler = cancelAmendOrderUpdateErrorHandler;
				GroceryUpdateResponseHandler resultHandler;
				do 
				{
					resultHandler = handler;
					handler = System.Threading.Interlocked.CompareExchange<GroceryUpdateResponseHandler>(ref cancelAmendOrderUpdateErrorHandler, (GroceryUpdateResponseHandler)Delegate.Remove(resultHandler, value), handler);
				} while (handler != resultHandler);
			}
		}	
		
		/// <summary>
		/// Gets or sets the check application version handler.
		/// </summary>
		/// <value>The check application version handler.</value>
		public event CheckAppVersionHandler CheckApplicationVersion 
		{
			add 
			{
				CheckAppVersionHandler handler = checkApplicationVersionHandler;
				CheckAppVersionHandler resultHandler;
				do 
				{
					resultHandler = handler;
					handler = System.Threading.Interlocked.CompareExchange<CheckAppVersionHandler>(ref checkApplicationVersionHandler, (CheckAppVersionHandler)Delegate.Combine(resultHandler, value), handler);
				} while (handler != resultHandler);
			}
			
			remove 
			{
				CheckAppVersionHandler handler = checkApplicationVersionHandler;
				CheckAppVersionHandler resultHandler;
				do 
				{
					resultHandler = handler;
					handler = System.Threading.Interlocked.CompareExchange<CheckAppVersionHandler>(ref checkApplicationVersionHandler, (CheckAppVersionHandler)Delegate.Remove(resultHandler, value), handler);
				} while (handler != resultHandler);
			}
		}		

		/// <summary>
		/// Initialise GroceryManager with GroceryControlDelegate.
		/// </summary>
		/// <param name="inGroceryControlDelegate">The Grocery control delegate.</param>
		public void Initialise(IGroceryControlDelegate inGroceryControlDelegate){

			// Initialise must run before any other member that touches the controllers, providers
			// or groceryControlDelegate. inGroceryControlDelegate must not be null, since it is
			// dereferenced straight away.
			basketController = GroceryIOC.Resolve<IBasketController>();
			groceryControlDelegate = inGroceryControlDelegate;

			Galtatia.Common.PlatformServices.NetworkServiceManager.Instance.Initialise(groceryControlDelegate.NetworkService());

			basketController.Initialise();
			// Basket handlers are attached before the sign-in restore below. That way the basket
			// refresh started by RefreshData reaches HandleBasketUpdated.
			basketController.BasketUpdated += 
				new BasketUpdateHandler(HandleBasketUpdated);
			basketController.BasketExpired += 
				new BasketUpdateHandler(HandleBasketExpired);
			
			slotController = GroceryIOC.Resolve<ISlotController>();
			slotController.Initialise();

			ICheckoutController checkoutController = GroceryIOC.Resolve<ICheckoutController>();
			checkoutController.CheckoutDone += new CheckoutHandler(HandleCheckoutSuccessful);
		   
			// The summary provider must exist before RefreshData. UpdateApplicationState updates
			// it when signed in.
			basketSummaryProvider = new BasketSummaryProvider();
			basketSummaryProvider.ProviderUpdated += 
				new ProviderUpdateHandler(HandleBasketSummaryUpdated);
			basketSummaryProvider.ProviderUpdateError += 
				new ProviderUpdateHandler(HandleBasketSummaryUpdateError);

			clubcardData = new ClubcardData(groceryControlDelegate.SettingsService());
			clubcardData.LoadClubcardData();
			
			// The categories provider must exist before UpdateProductCategories is called on
			// either path below.
			productCategoriesProvider = new ProductCategoriesProvider();
			productCategoriesProvider.ProviderUpdated += 
				new ProviderUpdateHandler(HandleProductCategoriesUpdated);
			
			// The delegate may supply its own favourites provider. The default one is used only
			// when it returns null.
			favouritesProvider = groceryControlDelegate.ReplacementFavouritesProvider();
			if (favouritesProvider == null)
			{
				favouritesProvider = new FavouritesProvider();
			}
			usualsProvider = new UsualsProvider();
			serverDateTimeProvider = new ServerDateTimeProvider();

			// Restore a user who is still signed in from a previous session
			groceryData = CacheHandler.Instance(DatabaseMode.Default).GetCachedData<GroceryData>();
			// Restore happens only when an email was cached and UserManager still knows that user.
			// Otherwise the app starts signed out.
			if (groceryData != null && !string.IsNullOrEmpty(groceryData.LoggedInUserEmail))
			{
				currentUser = UserManager.UserWithEmail(groceryData.LoggedInUserEmail);
				if (currentUser != null)
				{
					signedIn = true;
					RefreshData();
					OnUserSignedIn();
				}
			}

			// A signed-out start loads categories without forcing. A signed-in start gets a forced
			// load from the first basket summary instead.
			if (!signedIn)
			{
				UpdateProductCategories(false);
			}

			// User may have saved clubcard data without logging in, so we need to retrieve it on startup.
			if (clubcardData.IsClubcardDataAvailable)
			{
				InitialiseClubcardPointsProvider(clubcardData.ClubcardPostcode, clubcardData.ClubcardNumber);
				// InitialiseClubcardPointsProvider always assigns a provider, so this check only
				// guards against a constructor failure.
				if (clubcardProvider != null)
				{
					clubcardProvider.Update(true);
				}
			}

			// The base implementation is empty. Subclasses override it to report status.
			UpdateApplicationStatus();
		}

		public void InitialiseClubcardPointsProvider(string postcode, string inClubcardNumber)
		{
			// Initialise other internal data which is required by the provider
			// and which is still retrieved from the GroceryApp's ClubcardData store
			clubcardPostcode = postcode;
			clubcardNumber = inClubcardNumber;
			
			// Handlers are detached from any previous provider before it is replaced. Otherwise
			// the old one would keep calling HandleClubcardPointsUpdated, and the flag would block
			// attaching to the new one.
			AddClubcardPointsEventHandlers(false);

			clubcardProvider = new ClubcardPointProvider(postcode, inClubcardNumber);

			AddClubcardPointsEventHandlers(true);
		}
		#region IGroceryController implementation

		/// <summary>
		/// The GroceryController shared instance
		/// </summary>
        public static GroceryManager Instance
		{
			get
			{
				// This is double-checked locking. The field is volatile so a second thread cannot
				// see a partly constructed instance, and the lock ensures only one instance is
				// created.
				if (instance == null)
				{
					lock (syncRoot)
					{
						if (instance == null)
                            instance = new GroceryManager();
					}
				}
				
                return instance;
			}
		}

        /// <summary>
        /// The instance of the GroceryController to enforce singleton pattern.
        /// </summary>
        protected static volatile GroceryManager instance;

		/// <summary>
		/// Return if application is in amend order mode
		/// </summary>
		/// <returns><c>true</c>, if in amend order mode was ised, <c>false</c> otherwise.</returns>
		public bool IsInAmendOrderMode(){

			return isInAmendOrderMode;
		}

		/// <summary>
		/// Clubcard data for this user
		/// </summary>
		/// <returns>Clubcard data for this user.</returns>
		public ClubcardData Clubcard()
		{
			return clubcardData;
		}

		/// <summary>
		/// On the amend order mode updated.
		/// </summary>
		private void OnAmendOrderModeUpdated(){
			
			// Exceptions from subscribers are logged, not rethrown, so callers carry on. A
			// throwing subscriber still stops the remaining ones in the multicast list from
			// running.
			if (amendOrderModeUpdatedHandler != null) 
			{
				try{
                    amendOrderModeUpdatedHandler();
				}
				catch (Exception e)
				{
					CoreContextManager.Logger.LogMessage(LogTypes.UI, 
                                                         LogLevels.Exception, 
             string.Format("*** Exception in GroceryManager AmendOrderModeUpdated event :{0}", e.Message));
				}
			}      
		}

		public FavouritesProvider FavouritesProvider ()
		{
			return this.favouritesProvider;
		}

        public UsualsProvider UsualsProvider ()
        {
            return this.usualsProvider;
        }

		public ServerDateTimeProvider ServerDateTimeProvider ()
		{
			return this.serverDateTimeProvider;
		}

		public ProductCategoriesProvider CatergoriesProvider ()
		{
			return this.productCategoriesProvider;
		}
		

		/// <summary>
		/// Gets or sets the user signed in handler.
		/// </summary>
		/// <value>The user signed in handler.</value>
		public event GroceryUpdateHandler UserSignedIn 
		{
			add 
			{
				GroceryUpdateHandler handler = userSignedInHandler;
				GroceryUpdateHandler resultHandler;
				do 
				{
					resultHandler = handler;
					handler = System.Threading.Interlocked.CompareExchange<GroceryUpdateHandler>(ref userSignedInHandler, (GroceryUpdateHandler)Delegate.Combine(resultHandler, value), handler);
				} while (handler != resultHandler);
			}
			
			remove 
			{
				GroceryUpdateHandler handler = userSignedInHandler;
				GroceryUpdateHandler resultHandler;
				do 
				{
					resultHandler = handler;
					handler = System.Threading.Interlocked.CompareExchange<GroceryUpdateHandler>(ref userSignedInHandler, (GroceryUpdateHandler)Delegate.Remove(resultHandler, value), handler);
				} while(handler != resultHandler);
			}
		}
		
		/// <summary>
		/// Gets or sets the user signed out handler.
		/// </summary>
		/// <value>The user signed out handler.</value>
		public event GroceryUpdateHandler UserSignedOut 
		{
			add 
			{
				GroceryUpdateHandler handler = userSignedOutHandler;
				GroceryUpdateHandler resultHandler;
				do 
				{
					resultHandler = handler;
					handler = System.Threading.Interlocked.CompareExchange<GroceryUpdateHandler>(ref userSignedOutHandler, (GroceryUpdateHandler)Delegate.Combine(resultHandler, value), handler);
				} while (handler != resultHandler);
			}
			
			remove 
			{
				GroceryUpdateHandler handler = userSignedOutHandler;
				GroceryUpdateHandler resultHandler;
				do 
				{
					resultHandler = handler;
					handler = System.Threading.Interlocked.CompareExchange<GroceryUpdateHandler>(ref userSignedOutHandler, (GroceryUpdateHandler)Delegate.Remove(resultHandler, value), handler);
				} while (handler != resultHandler);
			}
		}

		/// <summary>
		/// Created on first use from the stored ClubcardData, so callers never receive null once
		/// Initialise has run.
		/// </summary>
		public ClubcardPointProvider ClubcardPointsProvider()
		{
			// clubcardProvider might be null if the user does not have or intend to store 
			// a clubcard number on the device, but we still require in the case of amend
			if (clubcardProvider == null)
			{
				// Create a provider using the internal clubcard data to provide postcode and clubcard number
				clubcardProvider = new ClubcardPointProvider(clubcardData.ClubcardPostcode, clubcardData.ClubcardNumber);
				AddClubcardPointsEventHandlers(true);
			}

			return clubcardProvider;
		}
		
		private void AddClubcardPointsEventHandlers(bool addHandlers)
		{
			// The flag records the requested state and is updated even when the provider is null.
			// Calling twice with the same value does nothing.
			if (this.clubCardPointsEventsAdded != addHandlers)
			{
				if (clubcardProvider != null)
				{
					if (addHandlers)
					{
						this.clubcardProvider.ProviderUpdated += HandleClubcardPointsUpdated;
					}
					else
					{
						this.clubcardProvider.ProviderUpdated -= HandleClubcardPointsUpdated;
					}
				}
				this.clubCardPointsEventsAdded = addHandlers;
			}
		}
		
		/// <summary>
		/// On the user signed in.
		/// </summary>
		private void OnUserSignedIn()
		{
			if (userSignedInHandler != null) 
			{
				try{
					userSignedInHandler();
				}
				catch (Exception e)
				{
					CoreContextManager.Logger.LogMessage(LogTypes.UI, 
					                                     LogLevels.Exception, 
                                                         string.Format("*** Exception in GroceryManager UserSignedIn event :{0}", e.Message));
				}
			}
		}

		/// <summary>
		/// On the user signed out.
		/// </summary>
		private void OnUserSignedOut(){
			
			if (userSignedOutHandler != null) 
			{
				try{
					this.groceryControlDelegate.ClearCookies();
					userSignedOutHandler();
				}
				catch (Exception e)
				{
					CoreContextManager.Logger.LogMessage(LogTypes.UI, 
					                                     LogLevels.Exception, 
                                                         string.Format("*** Exception in GroceryManager UserSignedOut event :{0}", e.Message));
				}
			}      
		}	  

		private void RefreshData()
		{
			//Update the application's state
			UpdateApplicationState();
			//Force an update to see if changes have been made
			favouritesProvider.Update(true);
			serverDateTimeProvider.Update(true);
		}

		/// <summary>
		/// Updates the application when successfully signed up/in.
		/// </summary>
		/// <param name="userEmail">User email.</param>
		/// <param name="userName">User name.</param>
		/// <param name="userId">User identifier.</param>
		/// <param name="profileResponse">Set if we have a profile response from sign in</param>
		public void UpdateSignedIn(string userEmail, string userName, string userId, ActionResponse profileResponse = null)
		{
			// signedIn must be set before RefreshData, because UpdateApplicationState branches on
			// it. The email is cached so Initialise can restore this user on the next launch.
			signedIn = true;
			this.currentUser = UserManager.UpdateUser(userEmail, userName, userId, this.firstRegistration);
			this.groceryData = new GroceryData();
			this.groceryData.LoggedInUserEmail = this.currentUser.UserEmail;
			CacheHandler.Instance(DatabaseMode.Default).SetCachedData<GroceryData>(this.groceryData);

			// Handling a profile response here sets updateUserProfile to false, so the RefreshData
			// below skips a second profile request.
			if (profileResponse != null)
				HandleGetProfileUpdated(profileResponse);

			//Perform an application update
			RefreshData();
			//Dispatch signed in events
			OnUserSignedIn();

			// The flag passed to UpdateUser above is set back to true for the next sign-in.
			firstRegistration = true;
		}

		private void UpdateSignedOut()
		{
			// Every step shares one try block. An exception part way through skips the remaining
			// resets and the UserSignedOut event, and is only logged.
			try
			{
				//Clear the user store
				CacheHandler.Instance(DatabaseMode.Default).ClearCachedData<GroceryData>();
					
				UserManager.DeleteAllUserData();
				currentUser = null;
				signedIn = false;
				this.customerName = string.Empty;

				// Reset amend mode
				isInAmendOrderMode = false;
				// Subscribers are told the amend mode is off before the basket and providers are
				// reset.
				this.OnAmendOrderModeUpdated();

				// Reset any chosen slots
				slotController.ResetChosenSlot();

				// Reset the basket
				basketController.ResetBasket();

                GroceryIOC.Resolve<IDashboardController>().ResetDashboard();
				productCategoriesProvider.Reset();
				favouritesProvider.Reset();
                usualsProvider.Reset();
				serverDateTimeProvider.Reset();

				// Back in startup state, so the next basket summary forces a category load, and
				// amend changes before it do not reset or navigate.
				startupCheck = true;
				this.UpdateProductCategories(true);
				updateUserProfile = true;
				
				OnUserSignedOut();
			}
			catch (Exception e) {
				CoreContextManager.Logger.LogMessage(LogTypes.UI, 
				                     				 LogLevels.Exception, 
							  		                 string.Format("*** Exception in GroceryManager UpdateSignedOut Method :{0}",e.Message));
			}
		}

		/// <summary>
		/// Resets the grocery manager.
		/// </summary>
		public void ResetGroceryManager()
		{
			// Unlike sign-out, this keeps currentUser and the stored user data. It does not reset
			// the chosen slot or dashboard, and it raises no UserSignedOut event.
			try
			{
				//Clear the user store
				CacheHandler.Instance(DatabaseMode.Default).ClearCachedData<GroceryData>();
			
				signedIn = false;
				this.customerName = string.Empty;
				isInAmendOrderMode = false;
				this.OnAmendOrderModeUpdated();

				basketController.ResetBasket();
				productCategoriesProvider.Reset();
				favouritesProvider.Reset();
				usualsProvider.Reset();
				serverDateTimeProvider.Reset();
				startupCheck = true;
				// Not forced here, whereas sign-out forces the category update.
				this.UpdateProductCategories(false);
				updateUserProfile = true;

				this.groceryControlDelegate.ClearCookies();
			}
			catch (Exception e) {
				CoreContextManager.Logger.LogMessage(LogTypes.UI, 
				                     				 LogLevels.Exception, 
											         string.Format("*** Exception in GroceryManager ResetGroceryManager Method :{0}",e.Message));
			}
		}

		/// <summary>
		/// Updates the user signed in response.
		/// </summary>
		/// <param name="response">Response.</param>
		/// <param name="emailAddress">Email address.</param>
		public void UpdateSignedInResponse(ActionResponse response, string emailAddress)
		{
			// Only status code 0 counts as a successful sign-in. A null response is ignored. Name
			// and id start empty and are filled by the next profile fetch.
			if ((response != null) && (response.ResponseVO.StatusCode == 0))
			{
				UpdateSignedIn(emailAddress, string.Empty, string.Empty);
			}
		}

		/// <summary>
		/// Sets the user signed out response.
		/// </summary>
		/// <param name="response">Response.</param>
		public void SetUserSignedOut(ActionResponse response)
		{
			// The response is not inspected; sign-out always runs.
			this.UpdateSignedOut();
		}

		/// <summary>
		/// Execute an application action from the control.
		/// </summary>
		/// <returns>True if the action was successful false otehrwise.</returns>
		/// <param name="action">The control action to execute.</param>
		public bool ExecuteControlAction(GroceryControlAction action)
		{
			// Returns false when Initialise has not supplied a delegate or when the action has no
			// case below.
			if (groceryControlDelegate != null) {
				var retVal = true;
				switch (action) {
					case GroceryControlAction.InitiateCheckout:
						groceryControlDelegate.InitiateCheckout();
						break;
					case GroceryControlAction.ResetToHomeScreen:
						groceryControlDelegate.ResetToHomeScreen();
						break;
					default:
						retVal = false;
						break;
				};
				return retVal;
			}
      
			return false;
		}

		/// <summary>
		/// Returns wheteher users is signed in or not
		/// </summary>
		/// <returns><c>true</c>, if in was signed, <c>false</c> otherwise.</returns>
		public bool SignedIn()
		{
			return signedIn;
		}

		/// <summary>
		/// Returns the customer name
		/// </summary>
		/// <returns>Users name or empty string if not signed in.</returns>
		public string CustomerName()
		{
			// Empty when signed out, even if a user object is still held.
			if (signedIn && currentUser != null)
			{
				return currentUser.UserName;
			}
			return string.Empty;
		}

		/// <summary>
		/// Gives access to the current user details.
		/// </summary>
		/// <returns>The user that led us to this point or Null</returns>
		public GroceryUser CurrentUser()
		{
			return currentUser;
		}

		/// <summary>
		/// Return the feature Buylists platform name
		/// </summary>
		/// <returns>Buylist platform name.</returns>
		public string BuylistPlatformName()
		{
			return groceryControlDelegate.BuyListPlatformName();
		}

		/// <summary>
		/// Returns userId if user is signed in or empty string if not
		/// </summary>
		/// <returns>UserId or empty string.</returns>
		public string UserId()
		{
			if (signedIn && currentUser != null)
			{
				return currentUser.UserId;
			}
			return string.Empty;
		}

		#endregion

		#region Handlers implementation

		/// <summary>
		/// Handles the basket updated.
		/// </summary>
		/// <param name="response">Response.</param>
		private void HandleBasketUpdated(ActionResponse response)
		{
			try
			{
				// A basket-transaction-unavailable status is treated like success, so the amend
				// flag is still synced from the basket.
				if((response.ResponseVO.StatusCode == DataCmdResponse.ERR_SUCCESS)
				   ||(response.ResponseVO.StatusCode == DataCmdResponse.ERR_BASKET_TRANSACTION_UNAVAILABLE))
				{
					var basket = basketController.Basket();
					if (basket != null)
					{
						// Reacting only to a change stops repeated basket updates from resetting
						// data each time.
						if (basket.InAmendOrderMode != isInAmendOrderMode)
						{
							isInAmendOrderMode = basket.InAmendOrderMode;
							AmendOrderModeChanged();
						}
					}
				}
			}
			catch (Exception e) 
			{
				CoreContextManager.Logger.LogMessage(LogTypes.UI, 
				                     				 LogLevels.Exception, 
						                             string.Format("*** Exception in GroceryManager On BasketUpdated event handler :{0}",e.Message));
			}        
		}

		private void HandleCheckoutSuccessful ()
		{
			// The flag is cleared directly rather than through AmendOrderModeChanged, because the
			// reset and navigation happen below anyway.
			if (isInAmendOrderMode)
			{
				isInAmendOrderMode = false;
				this.OnAmendOrderModeUpdated();
			}
            // Force-update is set before the dashboard reset so the reset picks up fresh data.
            GroceryIOC.Resolve<IDashboardController>().SetForceUpdate(true);
            GroceryIOC.Resolve<IDashboardController>().ResetDashboard();
            ResetApplicationDataStates();

			// Go back to dashboard screen to display the pending order
			groceryControlDelegate.ResetToHomeScreen();
		}

		/// <summary>
		/// Handles the basket expired.
		/// </summary>
		/// <param name="response">Response.</param>
		private void HandleBasketExpired(ActionResponse response)
		{
			var amendOrderModeUnchanged = true;
			// The change check runs before HandleBasketUpdated because that call overwrites
			// isInAmendOrderMode. If the mode changed, AmendOrderModeChanged already resets state
			// and returns home, so the block below skips a second reset.
			if ((response.ResponseVO.StatusCode == DataCmdResponse.ERR_SUCCESS)
			   ||(response.ResponseVO.StatusCode == DataCmdResponse.ERR_BASKET_TRANSACTION_UNAVAILABLE))
			{
				var basket = basketController.Basket();
				if (basket != null)
				{
					if (basket.InAmendOrderMode != isInAmendOrderMode)
					{
						amendOrderModeUnchanged = false;
					}
				}
			}
			HandleBasketUpdated(response);

			// Unless we've just started, reset and show the dashboard
			if (!startupCheck)
			{
				if (amendOrderModeUnchanged)
				{
					// Need to update application as the Expire only gets sent when a checkout timeout has happened
					ResetApplicationDataStates();

					// Show dashboard
					groceryControlDelegate.ResetToHomeScreen();
				}
			}
		}

		/// <summary>
		/// Sets the amend order mode false when doing an amendable checkout.
		/// This is called from the Controller.
		/// </summary>
		public void SetAmendOrderModeFalse()
		{
			// This always runs the change path, even if the mode was already false.
			isInAmendOrderMode = false;
			AmendOrderModeChanged();
		}

		/// <summary>
		/// This runs the reset path without changing the amend flag.
		/// </summary>
		public void SetAmendOrderChanged ()
		{
			AmendOrderModeChanged ();
		}

		/// <summary>
		/// Resets, refreshes and updates application data states.
		/// </summary>
		private void ResetApplicationDataStates()
		{
			// Resets come before refreshes. The chosen slot is cleared and then refreshed, and
			// favourites are reset and then force-updated.
			basketController.ResetBasket ();
			slotController.ResetChosenSlot();
			favouritesProvider.Reset();
			usualsProvider.Reset();
			slotController.RefreshChosenSlot();
			favouritesProvider.Update(true);			
			basketController.RefreshBasketItems ();
			this.UpdateProductCategories(true);
		}

		/// <summary>
		/// Handles the amend order flag update, 
		/// so if the amend mode has changed reset any state and go back to the dashboard.
		/// </summary>
		private void AmendOrderModeChanged()
		{
			//Dispose of Clubcard Coupon retrieval flag as now finished
			ICheckoutController checkoutController = GroceryIOC.Resolve<ICheckoutController>();
			checkoutController.SetAmendCoupons(false);

			OnAmendOrderModeUpdated();
			if (!startupCheck)
			{
				// Reset any chosen slots
				ResetApplicationDataStates();

				// Show dashboard
				groceryControlDelegate.ResetToHomeScreen();
			}

		}
		#endregion

		#region Amend Order

		/// <summary>
		/// Amends the order with the passed order number.
		/// </summary>
		/// <param name="orderNumber">Order number.</param>
		public void AmendOrder(string orderNumber)
		{
			if (amendOrderProvider != null) {
				amendOrderProvider.Cancel ();
				// AddAmendOrderEvents does nothing when the provider is null, so handlers must be
				// removed before the field is cleared. Otherwise the cancelled request could still
				// reach the handlers.
				AddAmendOrderEvents (false);
				amendOrderProvider = null;		
			}
			// Each call creates a new provider bound to the given order number.
			amendOrderProvider = new AmendOrderProvider (orderNumber);
			AddAmendOrderEvents (true);
			amendOrderProvider.Update (true);
		}

		/// <summary>
		/// Adds the amend order events.
		/// </summary>
		/// <param name="add">If set to <c>true</c> add.</param>
		private void AddAmendOrderEvents(bool add)
		{
			if (amendOrderProvider != null) 
			{
				if (add != amendOrderEventsAdded) 
				{
					if (add) 
					{
						amendOrderProvider.ProviderUpdated += HandleAmendOrderUpdated;
						amendOrderProvider.ProviderUpdating += HandleAmendOrderUpdating;
						amendOrderProvider.ProviderUpdateError += HandleAmendOrderUpdateError;				
					} 
					else 
					{
						amendOrderProvider.ProviderUpdated -= HandleAmendOrderUpdated;
						amendOrderProvider.ProviderUpdating -= HandleAmendOrderUpdating;
						amendOrderProvider.ProviderUpdateError -= HandleAmendOrderUpdateError;
					}
					amendOrderEventsAdded = add;
				}
			}
		}

		private void HandleAmendOrderUpdated(ActionResponse response)
		{
			// Unsubscribing and dropping the provider before raising events means a subscriber
			// that calls AmendOrder again starts from a clean state.
			AddAmendOrderEvents (false);
			amendOrderProvider = null;
			isInAmendOrderMode = true;
			// startupCheck is cleared before AmendOrderModeChanged so an explicit amend request
			// always resets data and returns home, even before the first basket summary.
			startupCheck = false;
			OnAmendOrderUpdated(response);
			AmendOrderModeChanged ();		
		}
		
		private void HandleAmendOrderUpdating()
		{
			OnAmendOrderUpdating ();
		}
		
		private void HandleAmendOrderUpdateError(ActionResponse response)
		{
			// On failure the amend flag is left as it was. Only the provider is discarded, so a
			// retry creates a new one.
			AddAmendOrderEvents (false);
			amendOrderProvider = null;
			OnAmendOrderUpdateError(response);
		}

		private void OnAmendOrderUpdated(ActionResponse response)
		{
			if (amendOrderUpdatedHandler != null) 
			{
				try{
					amendOrderUpdatedHandler(response);
				}
				catch (Exception e)
				{
					CoreContextManager.Logger.LogMessage(LogTypes.UI, 
					                                     LogLevels.Exception, 
                                                         string.Format("*** Exception in GroceryManager AmendOrderUpdated event :{0}", e.Message));
				}
			}      
		}
		
		private void OnAmendOrderUpdating()
		{
			
			if (amendOrderUpdatingHandler != null) 
			{
				try{
					amendOrderUpdatingHandler();
				}
				catch (Exception e)
				{
					CoreContextManager.Logger.LogMessage(LogTypes.UI, 
					                                     LogLevels.Exception, 
                                                         string.Format("*** Exception in GroceryManager AmendOrderUpdating event :{0}", e.Message));
				}
			}      
		}
		
		private void OnAmendOrderUpdateError(ActionResponse response)
		{
			if (amendOrderUpdateErrorHandler != null) 
			{
				try{
					amendOrderUpdateErrorHandler(response);
				}
				catch (Exception e)
				{
					CoreContextManager.Logger.LogMessage(LogTypes.UI, 
					                                     LogLevels.Exception, 
                                                         string.Format("*** Exception in GroceryManager AmendOrderUpdateError event :{0}", e.Message));
				}
			}      
		}
		#endregion
		
		#region Save Amend Order

		/// <summary>
		/// Save Amend Order.
		/// </summary>
		public void SaveAmendOrder()
		{
			if (saveAmendOrderProvider != null) {
				saveAmendOrderProvider.Cancel ();
				// The order matters here too: unsubscribe before nulling, or the old request's
				// callbacks stay attached.
				AddSaveAmendOrderEvents (false);
				saveAmendOrderProvider = null;		
			}
			saveAmendOrderProvider = new SaveAmendOrderProvider ();
			AddSaveAmendOrderEvents (true);
			saveAmendOrderProvider.Update (true);
		}
		
		/// <summary>
		/// Adds the save amend order events.
		/// </summary>
		/// <param name="add">If set to <c>true</c> add.</param>
		private void AddSaveAmendOrderEvents(bool add)
		{
			if (saveAmendOrderProvider != null) 
			{
				if (add != saveAmendOrderEventsAdded) 
				{
					if (add) 
					{
						saveAmendOrderProvider.ProviderUpdated += HandleSaveAmendOrderUpdated;
						saveAmendOrderProvider.ProviderUpdating += HandleSaveAmendOrderUpdating;
						saveAmendOrderProvider.ProviderUpdateError += HandleSaveAmendOrderUpdateError;				
					} 
					else 
					{
						saveAmendOrderProvider.ProviderUpdated -= HandleSaveAmendOrderUpdated;
						saveAmendOrderProvider.ProviderUpdating -= HandleSaveAmendOrderUpdating;
						saveAmendOrderProvider.ProviderUpdateError -= HandleSaveAmendOrderUpdateError;
					}
					saveAmendOrderEventsAdded = add;
				}
			}
		}
		
		private void HandleSaveAmendOrderUpdated(ActionResponse response)
		{
			AddSaveAmendOrderEvents (false);
			saveAmendOrderProvider = null;
			isInAmendOrderMode = false;
			// Cleared for the same reason as in HandleAmendOrderUpdated, so a completed save
			// always resets and navigates home.
			startupCheck = false;
			OnSaveAmendOrderUpdated(response);
			AmendOrderModeChanged ();		
		}
		
		private void HandleSaveAmendOrderUpdating()
		{
			OnSaveAmendOrderUpdating ();
		}
		
		private void HandleSaveAmendOrderUpdateError(ActionResponse response)
		{
			// On failure the amend flag is left unchanged and the provider is discarded.
			AddSaveAmendOrderEvents (false);
			saveAmendOrderProvider = null;
			OnSaveAmendOrderUpdateError(response);
		}
		
		private void OnSaveAmendOrderUpdated(ActionResponse response)
		{
			if (saveAmendOrderUpdatedHandler != null) 
			{
				try{
					saveAmendOrderUpdatedHandler(response);
				}
				catch (Exception e)
				{
					CoreContextManager.Logger.LogMessage(LogTypes.UI, 
					                                     LogLevels.Exception, 
					                                     string.Format("*** Exception in GroceryManager SaveAmendOrderUpdated event :{0}", e.Message));
				}
			}      
		}
		
		private void OnSaveAmendOrderUpdating()
		{
			
			if (saveAmendOrderUpdatingHandler != null) 
			{
				try{
					saveAmendOrderUpdatingHandler();
				}
				catch (Exception e)
				{
					CoreContextManager.Logger.LogMessage(LogTypes.UI, 
					                                     LogLevels.Exception, 
					                                     string.Format("*** Exception in GroceryManager SaveAmendOrderUpdating event :{0}", e.Message));
				}
			}      
		}
		
		private void OnSaveAmendOrderUpdateError(ActionResponse response)
		{
			if (saveAmendOrderUpdateErrorHandler != null) 
			{
				try{
					saveAmendOrderUpdateErrorHandler(response);
				}
				catch (Exception e)
				{
					CoreContextManager.Logger.LogMessage(LogTypes.UI, 
					                                     LogLevels.Exception, 
					                                     string.Format("*** Exception in GroceryManager SaveAmendOrderUpdateError event :{0}", e.Message));
				}
			}      
		}
		#endregion

		#region Network Activity
		/// <summary>
		/// Shows the network activity indicator in status bar.
		/// </summary>
		/// <param name="show">If set to <c>true</c> show.</param>
		public void ShowNetworkActivityInProgress(bool show)
		{
			groceryControlDelegate.ShowActivityIndicatorInStatusBar(show);
		}

		#endregion

		#region Cancel Amend Order	
		/// <summary>
		/// Cancels the amend order.
		/// </summary>
		public void CancelAmendOrder()
		{
			if (cancelAmendOrderProvider != null) {
				cancelAmendOrderProvider.Cancel ();
				// The order matters here too: unsubscribe before nulling, or the old request's
				// callbacks stay attached.
				AddCancelAmendOrderEvents (false);
				cancelAmendOrderProvider = null;		
			}
			cancelAmendOrderProvider = new CancelAmendOrderProvider ();
			AddCancelAmendOrderEvents (true);
			cancelAmendOrderProvider.Update (true);
		}
		
		/// <summary>
		/// Adds the cancel amend order events.
		/// </summary>
		/// <param name="add">If set to <c>true</c> add.</param>
		private void AddCancelAmendOrderEvents(bool add)
		{
			if (cancelAmendOrderProvider != null) 
			{
				if (add != cancelAmendOrderEventsAdded) 
				{
					if (add) 
					{
						cancelAmendOrderProvider.ProviderUpdated += HandleCancelAmendOrderUpdated;
						cancelAmendOrderProvider.ProviderUpdating += HandleCancelAmendOrderUpdating;
						cancelAmendOrderProvider.ProviderUpdateError += HandleCancelAmendOrderUpdateError;				
					} 
					else 
					{
						cancelAmendOrderProvider.ProviderUpdated -= HandleCancelAmendOrderUpdated;
						cancelAmendOrderProvider.ProviderUpdating -= HandleCancelAmendOrderUpdating;
						cancelAmendOrderProvider.ProviderUpdateError -= HandleCancelAmendOrderUpdateError;
					}
					cancelAmendOrderEventsAdded = add;
				}
			}
		}
		
		private void HandleCancelAmendOrderUpdated(ActionResponse response)
		{
			AddCancelAmendOrderEvents (false);
			cancelAmendOrderProvider = null;
			isInAmendOrderMode = false;
			// Cleared for the same reason as in HandleAmendOrderUpdated, so a completed cancel
			// always resets and navigates home.
			startupCheck = false;
			OnCancelAmendOrderUpdated(response);
			AmendOrderModeChanged ();		
		}
		
		private void HandleCancelAmendOrderUpdating()
		{
			OnCancelAmendOrderUpdating ();
		}
		
		private void HandleCancelAmendOrderUpdateError(ActionResponse response)
		{
			// On failure the amend flag is left unchanged and the provider is discarded.
			AddCancelAmendOrderEvents (false);
			cancelAmendOrderProvider = null;
			OnCancelAmendOrderUpdateError(response);
		}
		
		private void OnCancelAmendOrderUpdated(ActionResponse response)
		{
			if (cancelAmendOrderUpdatedHandler != null) 
			{
				try{
					cancelAmendOrderUpdatedHandler(response);
				}
				catch (Exception e)
				{
					CoreContextManager.Logger.LogMessage(LogTypes.UI, 
					                                     LogLevels.Exception, 
					                                     string.Format("*** Exception in GroceryManager CancelAmendOrderUpdated event :{0}", e.Message));
				}
			}      
		}
		
		private void OnCancelAmendOrderUpdating()
		{
			
			if (cancelAmendOrderUpdatingHandler != null) 
			{
				try{
					cancelAmendOrderUpdatingHandler();
				}
				catch (Exception e)
				{
					CoreContextManager.Logger.LogMessage(LogTypes.UI, 
					                                     LogLevels.Exception, 
					                                     string.Format("*** Exception in GroceryManager CancelAmendOrderUpdating event :{0}", e.Message));
				}
			}      
		}
		
		private void OnCancelAmendOrderUpdateError(ActionResponse response)
		{
			if (cancelAmendOrderUpdateErrorHandler != null) 
			{
				try{
					cancelAmendOrderUpdateErrorHandler(response);
				}
				catch (Exception e)
				{
					CoreContextManager.Logger.LogMessage(LogTypes.UI, 
					                                     LogLevels.Exception, 
					                                     string.Format("*** Exception in GroceryManager CancelAmendOrderUpdateError event :{0}", e.Message));
				}
			}      
		}
		
		#endregion
		
		private void HandleClubcardPointsUpdated(ActionResponse response)
		{
			// Save off the clubcard details.
			clubcardData.SaveClubcardData(clubcardPostcode, clubcardNumber, clubcardProvider.Entity().ClubcardPoints, clubcardProvider.Entity().Value, null);
		}
		
		/// <summary>
		/// The gets the error entity for the specified status code, using the API contexts
		/// </summary>
		/// <returns>ErrorView model for specified platform error code.</returns>
		/// <param name="statusCode">Status code.</param>
		/// <param name="apiContext">API Error Context to show.</param>
		public ErrorEntity GetErrorEntity(int statusCode,
		                                  ApiErrorContext apiContext, ApplicationContext appContext)
		{
			string message = string.Empty;
			string title = string.Empty;

			switch (statusCode) 
			{
				case DataCmdResponse.ERR_INVALID_BASKET: //2140
				case DataCmdResponse.ERR_BASKET_LIMIT_EXCEEDED: //2141
				case DataCmdResponse.ERR_INVALID_DATA://2100
				case DataCmdResponse.ERR_INVALID_PASSWORD://2105
				case DataCmdResponse.ERR_INVALID_CLUBCARD://2110
				case DataCmdResponse.ERR_INVALID_LOGIN://2130
				case DataCmdResponse.ERR_PASSWORD_CANT_REUSE://2135
				case DataCmdResponse.ERR_PASSWORD_EXPIRED://2150
				case DataCmdResponse.ERR_INTIMATE_CATEGORY_LINE_LIMIT_FAILED://2265
				case DataCmdResponse.ERR_BASKET_TRANSACTION_UNAVAILABLE://2395
				case DataCmdResponse.ERR_SYSTEM_FAILURE: // 99999
				{
					// These codes use the generic context whatever apiContext was passed. The key
					// is the enum name in upper case, an underscore, then the code. Example: code
					// 2140 gives "GENERIC_CCUBE_ERROR_2140".
					message = groceryControlDelegate.ResourceService().GetLocalisationString(ApiErrorContext.Generic_Ccube_Error.ToString().ToUpper() + "_" + statusCode.ToString());
					// The title key is just the upper-cased application context name, the same in
					// both branches.
					title = groceryControlDelegate.ResourceService().GetLocalisationString(appContext.ToString().ToUpper());
					return new ErrorEntity(title, message);
				}
				default:
				{
					//Get the message for the API context
					message = groceryControlDelegate.ResourceService().GetLocalisationString(apiContext.ToString().ToUpper() + "_" + statusCode.ToString());
					title = groceryControlDelegate.ResourceService().GetLocalisationString(appContext.ToString().ToUpper());
					return new ErrorEntity(title, message);
				}
			};
		}

		#region Versioning
		/// <summary>
		/// Gets the application version.
		/// </summary>
		public void GetApplicationVersion()
		{
			// The provider is created once and reused on later calls. The flag stops handlers from
			// being attached twice.
			if (appVersionProvider == null) 
			{
				appVersionProvider = new AppVersionProvider(groceryControlDelegate.ApplicationVersionName(), 
				                                            groceryControlDelegate.PlatformName());
			}
			AddGetAppVersionEventHandlers(true);
			appVersionProvider.Update (true);
		}
		
		/// <summary>
		/// Add or remove the get app version event handling.
		/// </summary>
		/// <param name="addHandlers">If set to <c>true</c> add handlers.</param>
		private void AddGetAppVersionEventHandlers(bool addHandlers)
		{
			if ((appVersionProvider != null) && (getAppVersionEventsAdded != addHandlers))
			{
				if (addHandlers) 
				{
					appVersionProvider.ProviderUpdated += HandleAppVersionUpdated;
					appVersionProvider.ProviderUpdateError += HandleAppVersionUpdateError;
				} 
				else 
				{
					appVersionProvider.ProviderUpdated -= HandleAppVersionUpdated;
					appVersionProvider.ProviderUpdateError -= HandleAppVersionUpdateError;
				}
				getAppVersionEventsAdded = addHandlers;
			}
		}
		
		/// <summary>
		/// Handle the app version updated.
		/// </summary>
		/// <param name="response">Response.</param>
		private void HandleAppVersionUpdated(ActionResponse response)
		{
			// Handlers are removed but the provider is kept, and GetApplicationVersion re-attaches
			// them.
			AddGetAppVersionEventHandlers(false);
			
			// We have the versioning data from server so check the cached data.
			GroceryVersionData cachedVersionData = CacheHandler.Instance(DatabaseMode.Default).GetCachedData<GroceryVersionData>();
			
			// Empty strings, rather than null, let the Equals calls below run when nothing was
			// cached yet.
			if (cachedVersionData == null) 
			{
				cachedVersionData = new GroceryVersionData();
				cachedVersionData.MinimumApplicationVersion = string.Empty;
				cachedVersionData.MaximumApplicationVersion = string.Empty;
				cachedVersionData.LatestApplicationVersion = string.Empty;
				cachedVersionData.VersionUpToDate = false;
			}
			
			GetAppVersionEntity appVersionEntity = appVersionProvider.Entity();
			
			bool showVersionMessage = false;
			
			// If the the server data differs then cache the new versioning data and show the upgrade message
			if (!cachedVersionData.MinimumApplicationVersion.Equals(appVersionEntity.MinOSVersion) ||
			    !cachedVersionData.MaximumApplicationVersion.Equals(appVersionEntity.MaxOSVersion) ||
			    !cachedVersionData.LatestApplicationVersion.Equals(appVersionEntity.LatestApplicationVersion)) 
			{
				cachedVersionData.MinimumApplicationVersion = appVersionEntity.MinOSVersion;
				cachedVersionData.MaximumApplicationVersion = appVersionEntity.MaxOSVersion;
				cachedVersionData.LatestApplicationVersion = appVersionEntity.LatestApplicationVersion;
				cachedVersionData.VersionUpToDate = false;
				cachedVersionData.LastMessagedDateTime = DateTime.MinValue;
				
				CacheHandler.Instance(DatabaseMode.Default).SetCachedData<GroceryVersionData>(cachedVersionData);
				showVersionMessage = true;
			}
			else 
			{
				// The server and cached data are the same so check if the user needs a reminder to upgrade
				showVersionMessage = CheckShouldShowVersionMessage(cachedVersionData);
			}
			
			if (showVersionMessage) 
			{
				OnCheckApplicationVersion(cachedVersionData.MinimumApplicationVersion, 
				                          cachedVersionData.MaximumApplicationVersion, 
				                          cachedVersionData.LatestApplicationVersion);
			}
		}
		
		/// <summary>
		/// Check if the user should be shown the version upgrade message.
		/// </summary>
		/// <returns><c>true</c>, if should show version message was checked, <c>false</c> otherwise.</returns>
		/// <param name="versionData">Version data.</param>
		private static bool CheckShouldShowVersionMessage(GroceryVersionData versionData) 
		{
			// If we have the version data and the device is not up to date and we haven't shown the message for over a week then show the message.
			if (versionData != null && !versionData.VersionUpToDate) 
			{
				DateTime nowDateTime = DateTime.Now;
				// This is strictly more than seven days. Last shown 8 days ago gives true; exactly
				// 7 days gives false. MinValue always gives true.
				if((nowDateTime - versionData.LastMessagedDateTime).TotalDays > 7)
				{
					return true;
				}
			}
			
			return false;
		}
		
		/// <summary>
		/// Handle the app version update error failed.
		/// </summary>
		/// <param name="response">Response.</param>
		private void HandleAppVersionUpdateError(ActionResponse response) 
		{
			AddGetAppVersionEventHandlers(false);
			GroceryVersionData cachedVersionData = CacheHandler.Instance(DatabaseMode.Default).GetCachedData<GroceryVersionData>();
			
			// If we couldn't retrieve the version data from the platform and we need to show the upgrade message then show from cache
			if (CheckShouldShowVersionMessage(cachedVersionData)) 
			{
				OnCheckApplicationVersion(cachedVersionData.MinimumApplicationVersion, 
				                          cachedVersionData.MaximumApplicationVersion, 
				                          cachedVersionData.LatestApplicationVersion);
			}
		}
		
		/// <summary>
		/// On check application version.
		/// </summary>
		/// <param name="minimumOSVersion">Minimum OSV ersion.</param>
		/// <param name="maximumOSVersion">Maximum OSV ersion.</param>
		/// <param name="latestApplicationVersion">Latest application version.</param>
		private void OnCheckApplicationVersion(string minimumOSVersion, string maximumOSVersion, string latestApplicationVersion)
		{
			if (checkApplicationVersionHandler != null) 
			{
				try{
					checkApplicationVersionHandler(minimumOSVersion, maximumOSVersion, latestApplicationVersion);
				}
				catch (Exception e)
				{
					CoreContextManager.Logger.LogMessage(LogTypes.UI, 
					                                     LogLevels.Exception, 
					                                     string.Format("*** Exception in GroceryManager CheckApplicationVersion event : {0}", e.Message));
				}
			}         
		}
		
		/// <summary>
		/// Application upgrade message shown.
		/// </summary>
		public void ApplicationUpgradeMessageShown() 
		{
			GroceryVersionData cachedVersionData = CacheHandler.Instance(DatabaseMode.Default).GetCachedData<GroceryVersionData>();
			if (cachedVersionData != null) 
			{
				// Update the "last messaged" datetime to now in the cached versioning data
				cachedVersionData.LastMessagedDateTime = System.DateTime.Now; 
				CacheHandler.Instance(DatabaseMode.Default).SetCachedData<GroceryVersionData>(cachedVersionData);
			}
		}
		
		/// <summary>
		/// Application up to date.
		/// </summary>
		public void ApplicationUpToDate() 
		{
			GroceryVersionData cachedVersionData = CacheHandler.Instance(DatabaseMode.Default).GetCachedData<GroceryVersionData>();
			if (cachedVersionData != null) 
			{
				//Set the VersionUpToDate flag to true in the cached versioning data
				cachedVersionData.VersionUpToDate = true;
				CacheHandler.Instance(DatabaseMode.Default).SetCachedData<GroceryVersionData>(cachedVersionData);
			}
		}
		#endregion
		#region Application State Updates
        /// <summary>
        /// Update application state.
        /// This refreshes the profile if needed, the basket summary and the basket.
        /// </summary>
        public void UpdateApplicationState()
        {
            if (signedIn)
            {
                // The profile is fetched until one succeeds. The flag is set back to true on
                // sign-out and on ResetGroceryManager.
                if (updateUserProfile)
                {
                    GetProfile();
                }
                basketSummaryProvider.Update(true);
                basketController.RefreshBasket();
            }
            else
            {
                UpdateProductCategories(false);
            }
        }

        private void GetProfile()
        {
            // An existing provider is reused and already has its handlers attached.
            if (getProfileProvider != null)
            {
                getProfileProvider.Update(true);
            }
            else
            {
                getProfileProvider = new GetProfileProvider();
                AddGetProfileEvents(true);
                getProfileProvider.Update(true);
            }
        }

        private void AddGetProfileEvents(bool add)
        {
            if (getProfileProvider != null)
            {
                if (add != getProfileEventsAdded)
                {
                    if (add)
                    {
                        getProfileProvider.ProviderUpdated += HandleGetProfileUpdated;
                        getProfileProvider.ProviderUpdating += HandleGetProfileUpdating;
                        getProfileProvider.ProviderUpdateError += HandleGetProfileUpdateError;
                    }
                    else
                    {
                        getProfileProvider.ProviderUpdated -= HandleGetProfileUpdated;
                        getProfileProvider.ProviderUpdating -= HandleGetProfileUpdating;
                        getProfileProvider.ProviderUpdateError -= HandleGetProfileUpdateError;
                    }
                    getProfileEventsAdded = add;
                }
            }
        }

        private void HandleGetProfileUpdated(ActionResponse response)
        {
            AddGetProfileEvents(false);
            getProfileProvider = null;
            // Cleared only on success. On error the flag stays true so the next state update tries
            // again.
            this.updateUserProfile = false;
            var profileResponse = response.ResponseVO as GetProfileCmdResponse;
            var user = CurrentUser();
            // If the user signed out meanwhile, the profile is ignored and no ProfileUpdated event
            // fires.
            if (user != null)
            {
                this.currentUser = UserManager.UpdateUser(user.UserEmail, profileResponse.GetProfile.CustomerName, 
                    profileResponse.GetProfile.CustomerId, user.HasFavourites);
                if (this.profileUpdatedHandler != null)
                {
                    this.profileUpdatedHandler.Invoke();
                }
            }
        }

        private void HandleGetProfileUpdating()
        {
        }

        private void HandleGetProfileUpdateError(ActionResponse response)
        {
            AddGetProfileEvents(false);
            // The provider is discarded so GetProfile builds a new one next time.
            getProfileProvider = null;
        }

        /// <summary>
        /// Updates database version for all downloadable data and updates the current
        /// Server Time.
        /// </summary>
        public void UpdateFullApplicationState()
        {
            if (signedIn)
            {
                serverDateTimeProvider.Update(true);
                basketSummaryProvider.Update(true);
                basketController.RefreshBasketItems();
                if (updateUserProfile)
                {
                    GetProfile();
                }
            }
            else
            {
                UpdateProductCategories(false);
            }
        }

        /// <summary>
		/// Updates the product categories.
		/// </summary>
		private void UpdateProductCategories(bool forceUpdate = false)
		{
			CoreContextManager.Logger.LogMessage(LogTypes.UI, 
					LogLevels.Debug, 
					"Trying to update product categories");
			// While an update is in flight the request is dropped, even a forced one, so requests
			// never overlap.
			if (productCategoriesProvider.State() != ProviderState.Updating) 
			{
				productCategoriesProvider.Update(forceUpdate);
			}
		}

		/// <summary>
		/// Handles the product categories updated.
		/// </summary>
		/// <param name="response">Response.</param>
		private void HandleProductCategoriesUpdated(ActionResponse response){

			// The version stored here is compared against the basket summary version in
			// HandleBasketSummaryUpdated.
			productCategoriesVersion = productCategoriesProvider.ProductCategoriesVersion;
			// Favourites are refreshed, without forcing, only when new category data actually
			// arrived.
			if (response.ResponseVO.DataStatus == DataStatus.Updated)
			{
				favouritesProvider.Update(false);
			}

		}
		#endregion
		#region Handlers
		/// <summary>
		/// Handles the basket summary updated.
		/// </summary>
		/// <param name="response">Response.</param>
		private void HandleBasketSummaryUpdated(ActionResponse response){

			// The comparison has to happen before productCategoriesVersion is overwritten below.
			// Otherwise the change would never be seen. Example: stored "12", summary reports
			// "13", so the flag is true and the version becomes "13".
			var productCategoriesGotUpdated = basketSummaryProvider.ProductCategoryVersionNo != productCategoriesVersion;
				
			CoreContextManager.Logger.LogMessage(LogTypes.UI,
				LogLevels.Debug,
				string.Format("**** Product categories : current version {0}, new version {1}", this.productCategoriesVersion, basketSummaryProvider.ProductCategoryVersionNo));

			productCategoriesVersion = basketSummaryProvider.ProductCategoryVersionNo;
			// A mode change wins over a version change. AmendOrderModeChanged resets through
			// ResetApplicationDataStates, which already forces a category update once startup is
			// over.
			if (basketSummaryProvider.InAmendOrderMode != isInAmendOrderMode)
			{
				isInAmendOrderMode = basketSummaryProvider.InAmendOrderMode;
				AmendOrderModeChanged();
			} 
			else if (productCategoriesGotUpdated)
			{
				this.UpdateProductCategories(true);
			}
			
			// Update the product categories on start up even if version no is unchanged
			// as they have been updated by the server they are out of sync
			if (startupCheck)
			{
				UpdateProductCategories(true);
			}
			// Until this point AmendOrderModeChanged and HandleBasketExpired never reset data or
			// return to the home screen. Sign-out and ResetGroceryManager set it back to true.
			startupCheck = false;

		}

		private void HandleBasketSummaryUpdateError(ActionResponse response)
		{
			// Cleared on failure too, so a failed first summary does not leave later amend changes
			// suppressed.
			startupCheck = false;
			if (response.ResponseVO.StatusCode == DataCmdResponse.ERR_INTIMATE_CATEGORY_LINE_LIMIT_FAILED)
			{
				// Too many intimate restricted items - force logout
				groceryControlDelegate.ForceLogout(true);
			}
			UpdateProductCategories(false);	
		}
		#endregion
		#region Image Cache Clearing
		/// <summary>
		/// Check if the image cache data should be cleared, and if so, call the delegate to clear it.
		/// </summary>
		public void CheckImageCacheShouldClear() 
		{
			ImageCacheData cachedImageCacheData = CacheHandler.Instance(DatabaseMode.Default).GetCachedData<ImageCacheData>();
			
			DateTime nowDateTime = DateTime.Now;
			
			if (cachedImageCacheData != null) 
			{
				// If the image cache has expired then call the delegate to clear it
				// and update the cache with the new "cleared" datetime.
				if((nowDateTime - cachedImageCacheData.LastClearedDate).TotalDays > 7)
				{
					groceryControlDelegate.ClearImageCacheData();
					cachedImageCacheData.LastClearedDate = nowDateTime;
					CacheHandler.Instance(DatabaseMode.Default).SetCachedData<ImageCacheData>(cachedImageCacheData);
				}
			}
			else 
			{
				// No cached image cache data available so create it with the current datetime.
				cachedImageCacheData = new ImageCacheData();
				cachedImageCacheData.LastClearedDate = nowDateTime;
				CacheHandler.Instance(DatabaseMode.Default).SetCachedData<ImageCacheData>(cachedImageCacheData);
			}
		}
		#endregion

		#region Login Screen
		
		/// <summary>
		/// Return the login screen registration flag.
		/// </summary>
		/// <returns><c>true</c>, if registration flag was gotten, <c>false</c> otherwise.</returns>
		public bool GetRegistrationFlag()
		{
			return firstRegistration;
		}
		
		/// <summary>
		/// Sets the registration flag to the passed parameter.
		/// </summary>
		/// <param name="registrationFlag">If set to <c>true</c> registration flag.</param>
		public void SetRegistrationFlag(bool registrationFlag)
		{
			firstRegistration = registrationFlag;
		}
		#endregion
		
		#region Language
		
			
		/// <summary>
		/// Switch the application's language.
		/// </summary>
		/// <param name="languageCultureName">Language culture name for the new language</param>
		public void SwitchApplicationLanaguage(string languageCultureName)
		{
			//Now switch the grocery app's language
			ILanguageController languageController = GroceryIOC.Resolve<ILanguageController>();
			Language newLanguage = languageController.LanguageToSwitch();
			languageController.SetSelectedLanguage(newLanguage.CultureName);
			
			// Cancel all commands so we don't have a grocery command with the wrong
			// localised error message on its error handlers
			Controller.Instance().CancelAllCommands();
			
			// Reload predictive search for other language
			IPredictiveSearchController predictiveController = GroceryIOC.Resolve<IPredictiveSearchController>();
			predictiveController.ReloadPredictiveItems();
			productCategoriesProvider.Reset();
			
			// Update the platform cached data asynchronously
			// The updated will re-localise the application once the update has finished
			if (clearCacheProvider == null)
			{
				clearCacheProvider = new ClearCacheProvider();
			}
			// Success and error both go to HandleClearCacheUpdated, so the app resets after a
			// language switch either way.
			AddClearCacheHandlers(true);
			clearCacheProvider.Update(true);
		}
		
		/// <summary>
		/// Add or remove the language switching event handling.
		/// </summary>
		/// <param name="addHandlers">If set to <c>true</c> add handlers.</param>
		private void AddClearCacheHandlers(bool addHandlers)
		{
			if ((clearCacheProvider != null) && (clearCacheHandlersAdded != addHandlers))
			{
				if (addHandlers) 
				{
					clearCacheProvider.ProviderUpdated += HandleClearCacheUpdated;
					clearCacheProvider.ProviderUpdateError += HandleClearCacheUpdated;
				} 
				else 
				{
					clearCacheProvider.ProviderUpdated += HandleClearCacheUpdated;
					clearCacheProvider.ProviderUpdateError += HandleClearCacheUpdated;
				}
				clearCacheHandlersAdded = addHandlers;
			}
		}
		
		/// <summary>
		/// Handle the clear cache updated.
		/// </summary>
		/// <param name="response">Response.</param>
		private void HandleClearCacheUpdated(ActionResponse response)
		{
            IDashboardController dashboardController = GroceryIOC.Resolve<IDashboardController>();
			if (dashboardController != null)
			{
				dashboardController.ResetDashboard();
			}
			
			// User-specific state is reset only when signed in. Dashboard and categories are reset
			// in both cases.
			if (signedIn) 
			{
				slotController.ResetChosenSlot();
				basketController.ResetBasket();
				favouritesProvider.Reset();
				usualsProvider.Reset();
			}
			
			productCategoriesProvider.Reset();

			groceryControlDelegate.ResetAfterLanguageSwitch();
			AddClearCacheHandlers(false);
			// A new provider is created on the next language switch.
			clearCacheProvider = null;
		}
		
		#endregion
		
        /// <summary>
        /// Applications the status updated.
        /// </summary>
        public virtual void UpdateApplicationStatus()
        {
        }

        /// <summary>
        /// Gets the current application status, if there's a problem.
        /// </summary>
        /// <returns>The application status.</returns>
        public virtual ApplicationStatus GetApplicationStatus()
        {
            // The base class always reports Unknown; subclasses override this.
            return ApplicationStatus.Unknown;
        }
	    /// <summary>
	    /// Sync lockable object.
	    /// </summary>
	    protected static object syncRoot = new object();
	}	  
}
