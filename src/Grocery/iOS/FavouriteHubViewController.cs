/*
 * A hub screen whose single table shows previous orders, favourites, usuals and shopping lists.
 * The favourites, usuals and shopping-list sources are subscribed and refreshed in ViewDidLoad.
 * Previous orders are requested once, on the first ViewDidAppear while signed in, which also
 * installs the table source with this controller as its three delegates. Nearly every provider
 * event simply reloads the table, which then reads its data back through the public accessors
 * here. Dispose detaches every handler before clearing the provider fields.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using BugSense;
using CCube.Core.ActionVOs;
using Grocery.Common;
using CCube.Grocery.Entity.Tactical;
using Galtatia.Common.Providers;
using Galtatia.iOS.UI;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using UIButton = MonoTouch.UIKit.UIButton;
using UIImage = MonoTouch.UIKit.UIImage;
using UIScrollView = MonoTouch.UIKit.UIScrollView;
using UITableView = MonoTouch.UIKit.UITableView;
using UIView = MonoTouch.UIKit.UIView;


namespace Grocery.iOS
{
	[Register("FavouriteHubViewController")]
	public class FavouriteHubViewController : GroceryViewController, IPreviousOrderTableViewDelegate,  IShoppingListsDelegate,IFavouritesUsualsStatusChangeDelegate
	{
		/// <summary>
		/// Null until SendListPendingOrderRequest runs, so GetPreviousOrders, PushPreviousOrderPlp
		/// and PendingOrderProviderState can be used only after the first signed-in ViewDidAppear
		/// and before Dispose.
		/// </summary>
		private IListPendingOrdersProvider listPendingOrdersProvider;
		/// <summary>
		/// Limits the pending-orders request and the table source setup to one time. It is cleared
		/// in ViewDidLoad and Dispose.
		/// </summary>
		private Boolean isRequestSend = false;

		public FavouriteHubViewController()
			: base("FavouriteHubViewController", null, new GroceryNavBar(), true, true, false, false, false)
		{
			// Resolved here rather than in ViewDidLoad because ViewDidLoad calls Update on it and
			// SubscribeEvents dereferences it.
			shoppingListsController = GroceryIOC.Resolve<IShoppingListsController>();
		}

		public UITableView tableView()
		{
			return this.previousOrderTableView;
		}

		private const int tableCellHeight = 61;
		private const int sectionHeaderHeight = 33;
		private const int tableViewTopPadding = 251;


		private Boolean previousOrdersEventHandlersAdded = false;


        private FavouritesProvider favProvider;
		private UsualsProvider usualProvider;

		private bool eventsSubscribed = false;

		private IShoppingListsController shoppingListsController = null;


		public override void ViewDidLoad()
		{
			base.ViewDidLoad();
			View.SetAccessibilityId("favouritehub_home_accessibility_id");

			// In UIKit, an empty footer view stops the table drawing separator lines for empty
			// rows below the content.
			previousOrderTableView.TableFooterView=new UIView(new RectangleF(0,0,0,0));   
			previousOrderTableView.ScrollEnabled = true;

			isRequestSend = false;

			// Both providers must be set before SubscribeEvents, which attaches handlers to them.
			this.favProvider=groceryController.FavouritesProvider();
			this.usualProvider=groceryController.UsualsProvider();

			this.shoppingListsController.Update(true);

			SubscribeEvents(true);

			// If an update is already under way, the handler is called directly so the table
			// reflects it; otherwise a new update is started.
			if (favProvider.State() == ProviderState.Updating)
			{
				FavouriteUpdating();
			}
			else
			{
				favProvider.Update(false);
			}

			if (usualProvider.State() == ProviderState.Updating)
			{
				UsualsUpdating();
			}
			else
			{
				usualProvider.Update(false);
			}

            
		}



		public ProviderState FavouritesProviderState()
		{
			return this.favProvider.State();
		}


		public ProviderState UsualsProviderState()
		{
			return this.usualProvider.State();
		}

		/// <summary>
		/// Guarded by eventsSubscribed so that repeated calls with the same value neither
		/// double-attach nor detach handlers that were never attached.
		/// </summary>
		private void SubscribeEvents(Boolean shouldSubscribe)
		{
			if (this.eventsSubscribed != shouldSubscribe)
			{

				if (shouldSubscribe)
				{
					favProvider.ProviderUpdated += FavouriteUpdated;
					favProvider.ProviderUpdateError += FavouriteUpdateError;
					favProvider.ProviderUpdating += FavouriteUpdating;

					usualProvider.ProviderUpdated += UsualsUpdated;
					usualProvider.ProviderUpdating += UsualsUpdating;
					usualProvider.ProviderUpdateError += UsualsUpdateError;

					shoppingListsController.ProviderUpdated+=ShoppingListsUpdated;
					shoppingListsController.ProviderUpdating+=ShoppingListsUpdating;
					shoppingListsController.ProviderUpdateError+=ShoppingListsUpdateError;

				}
				else
				{
					favProvider.ProviderUpdated -= FavouriteUpdated;
					favProvider.ProviderUpdateError -= FavouriteUpdateError;
					favProvider.ProviderUpdating -= FavouriteUpdating;

					usualProvider.ProviderUpdated -= UsualsUpdated;
					usualProvider.ProviderUpdating -= UsualsUpdating;
					usualProvider.ProviderUpdateError -= UsualsUpdateError;

					shoppingListsController.ProviderUpdated-=ShoppingListsUpdated;
					shoppingListsController.ProviderUpdating-=ShoppingListsUpdating;
					shoppingListsController.ProviderUpdateError-=ShoppingListsUpdateError;

				}

				this.eventsSubscribed = shouldSubscribe;
			}
		}



		public override void ViewWillAppear(bool animated)
		{
			base.ViewWillAppear(animated);

			// Favourites refresh every time the view appears. Usuals refresh only in ViewDidLoad
			// and on sign-in.
			favProvider.Update(false);

		}

		public override void ViewDidAppear(bool animated)
		{
			base.ViewDidAppear(animated);

			// Signed in and not yet requested: fetch orders and attach the source. Signed out: go
			// back to the main view controller. Signed in and already requested: only the
			// analytics call below runs.
			if ((groceryController.SignedIn() && (!isRequestSend)))
			{
				isRequestSend = true;
				SendListPendingOrderRequest();
				// The same controller fills all three delegate roles of the source.
				previousOrderTableView.Source = new PreviousOrderTableViewSource(this, this, this);
				previousOrderTableView.ReloadData();

			}
			else if (!groceryController.SignedIn())
			{
				AppDelegate.Instance().SelectViewController(AppDelegate.Instance().MainViewController());
			}

			GroceryIOC.Resolve<IAnalyticsController>().TrackPageName("Favourite hub");

		}

		/// <summary>
		/// Section counts are cached after each reload that can change the layout. The
		/// second-section count is refreshed only when there are exactly two sections; otherwise it
		/// keeps its earlier value.
		/// </summary>
		private int numberOfRowsInfirstSection = 0;
		private int numberOfRowsInSecondSection = 0;
		private int numberOfSections = 0;

		private void SendListPendingOrderRequest()
		{
			// Handlers are attached before Update so that no completion is missed. The network
			// indicator is turned on only when an update is actually started here, and it is
			// turned off by the Updated and UpdateError handlers or by Dispose.
			listPendingOrdersProvider = GroceryIOC.Resolve<IDashboardController>().GetPendingOrders();
			AddPreviousOrdersEventHandlers(true);
			if (listPendingOrdersProvider.State() != ProviderState.Updating)
			{
				listPendingOrdersProvider.Update(true);
				groceryController.ShowNetworkActivityInProgress(true);
			}

		}

		private void AddPreviousOrdersEventHandlers(bool addEventHandlers)
		{

			if (previousOrdersEventHandlersAdded != addEventHandlers)
			{
				if (addEventHandlers)
				{
					listPendingOrdersProvider.ProviderUpdated += PreviousOrdersUpdated;
					listPendingOrdersProvider.ProviderUpdating += PreviousOrdersUpdating;
					listPendingOrdersProvider.ProviderUpdateError += PreviousOrdersUpdateError;
				}
				else
				{
					listPendingOrdersProvider.ProviderUpdated -= PreviousOrdersUpdated;
					listPendingOrdersProvider.ProviderUpdating -= PreviousOrdersUpdating;
					listPendingOrdersProvider.ProviderUpdateError -= PreviousOrdersUpdateError;
				}

				previousOrdersEventHandlersAdded = addEventHandlers;
			}

		}



		private void PreviousOrdersUpdateError(ActionResponse response)
		{
			groceryController.ShowNetworkActivityInProgress(false);
			this.previousOrderTableView.ReloadData();
		}
		private void PreviousOrdersUpdating()
		{
			this.previousOrderTableView.ReloadData();
		}

		/// <summary>
		/// The counts are read after ReloadData so they match the freshly loaded orders.
		/// </summary>
		private void PreviousOrdersUpdated(ActionResponse response)
		{
			groceryController.ShowNetworkActivityInProgress(false);
			this.previousOrderTableView.ReloadData();

			numberOfSections = previousOrderTableView.NumberOfSections();
			numberOfRowsInfirstSection = previousOrderTableView.NumberOfRowsInSection(0);
			if (numberOfSections == 2)
			{		
				numberOfRowsInSecondSection = previousOrderTableView.NumberOfRowsInSection(1);
			}
		    UpdateScrollViewContentSize();
		}

		/// <summary>
		/// Matches the ViewDidLoad pattern: reload for an update already in progress, or start a
		/// new one.
		/// </summary>
		protected override void HandleUserSignedIn()
		{
			base.HandleUserSignedIn();

			UsualsProvider usualsProvider = groceryController.UsualsProvider();

			if (usualsProvider.State() == ProviderState.Updating)
			{
				UsualsUpdating();
			}
			else
			{
				usualsProvider.Update(false);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The indicator is turned off here while a request is still running, because the
				// handlers that would turn it off are about to be detached.
				if (listPendingOrdersProvider != null && listPendingOrdersProvider.State() == ProviderState.Updating)
					groceryController.ShowNetworkActivityInProgress(false);

				// Detaching must precede nulling the fields: both AddPreviousOrdersEventHandlers
				// and SubscribeEvents dereference the providers.
				AddPreviousOrdersEventHandlers(false);

				isRequestSend = false;
				listPendingOrdersProvider = null;

				SubscribeEvents(false);
				favProvider = null;
				usualProvider = null;
				shoppingListsController=null;
			}
			base.Dispose(disposing);
		}

		#region favourites
		private void FavouriteUpdating()
		{
			this.previousOrderTableView.ReloadData();
		}

		private void FavouriteUpdated(ActionResponse response)
		{
			this.previousOrderTableView.ReloadData();
		}

		public void UsualsUpdating()
		{
			this.previousOrderTableView.ReloadData();
		}

		public void UsualsUpdated(ActionResponse response)
		{
 		    this.previousOrderTableView.ReloadData();
		}

		private void UpdateFavouriteUI()
		{
			this.previousOrderTableView.ReloadData();

		}


		private void UpdateUsualsUI()
		{

			this.previousOrderTableView.ReloadData();

		}

		void FavouriteUpdateError(ActionResponse response)
		{
            this.previousOrderTableView.ReloadData();

		}

		public void UsualsUpdateError(ActionResponse response)
		{
            this.previousOrderTableView.ReloadData();

		}

		#endregion

		#region hub delegates

		/// <summary>
		/// The `as` cast returns null if the provider's list is not a
		/// List&lt;PreviousOrderEntity&gt;.
		/// </summary>
		public List<PreviousOrderEntity> GetPreviousOrders()
		{
			return listPendingOrdersProvider.PreviousOrders() as List<PreviousOrderEntity>;

		}
		
		
		public List<PendingOrderEntity> GetPendingOrders()
		{
			// Always null, so the table source gets no pending orders from this hub.
			return null;
		}


		public void PushPreviousOrderPlp(int index)
		{
			// The index must be within the previous-order list, because it selects the order
			// number, reference and date for the details screen.
			var previousOrders = listPendingOrdersProvider.PreviousOrders() as List<PreviousOrderEntity>;

			var previousOrderDetailsController = new PreviousOrderViewController(new PreviousOrderProvider(previousOrders[index].OrderNumber, previousOrders[index].OrderRefNumber), previousOrders[index].OrderDate, false);
			this.NavigationController.PushViewController(previousOrderDetailsController, true);
		}
		
		public void HandleMyUsualButtonPressed(object sender, EventArgs e)
		{
			// A fresh UsualsProvider is created instead of reusing usualProvider, and the screen
			// is pushed on the app-wide navigation controller.
			var myusual = new MyUsualsViewController(new UsualsProvider());
			GaltatiaAppDelegate.Instance().NavController.PushViewController(myusual, true);


		}

		public void FavouritesPressed(object sender, EventArgs e)
		{
			FavouritesViewController favouritesViewController = new FavouritesViewController(new FavouritesProvider());
			GaltatiaAppDelegate.Instance().NavController.PushViewController(favouritesViewController, true);
		}

		//shoppinglists

		public Boolean ShouldShowViewMore()
		{
			return shoppingListsController.ShowViewMore();
		}
		public int NumberOfShoppingLists()
		{
			return this.shoppingListsController.Count();
		}
		public ShoppingListEntity GetShoppingList(int index)
		{
			// ElementAt throws ArgumentOutOfRangeException when the index is not below
			// NumberOfShoppingLists.
			return this.shoppingListsController.EntityList().ElementAt(index);
		}

		/// <summary>
		/// Set only by ViewMoreTapped and never cleared, so it stays true for the controller's
		/// lifetime once tapped.
		/// </summary>
		private Boolean viewMoreTapped=false;
		public void ViewMoreTapped()
		{
			 // Set before ReloadData so the source sees the new value through IsViewMoreTapped
			 // while rebuilding rows.
			 viewMoreTapped = true;

			previousOrderTableView.ReloadData();

			numberOfSections = previousOrderTableView.NumberOfSections();
			numberOfRowsInfirstSection = previousOrderTableView.NumberOfRowsInSection(0);
			if (numberOfSections == 2)
			{		
				numberOfRowsInSecondSection = previousOrderTableView.NumberOfRowsInSection(1);
			}
			UpdateScrollViewContentSize();
		}

	


		public Boolean IsViewMoreTapped()
		{
			return viewMoreTapped;

		}

		public void PushShoppingListPLP(int index)
		{

			// EntityList is enumerated twice by index here. A list named exactly "My Christmas
			// List" also records an extra analytics page.
			var shoppinglistid = shoppingListsController.EntityList().ElementAt(index).ShoppingListId;

			var name = shoppingListsController.EntityList().ElementAt(index).Name;

			if (name.Equals("My Christmas List"))
			{
				GroceryIOC.Resolve<IAnalyticsController>().TrackPageName("Christmas Order - Groceries iPad");
			}	

		var	controller = new ShoppingListProductsProvider(shoppinglistid);

			var shoplistController = new ShoppingListViewController(controller,name);

			this.NavigationController.PushViewController(shoplistController, true);

		}

		private void ShoppingListsUpdated(ActionResponse response)
		{

			// With zero lists the table is not reloaded, yet the counts below are re-read and so
			// reflect the previous load.
			if( NumberOfShoppingLists()!=0)
			{
				previousOrderTableView.ReloadData();
			}

			numberOfSections = previousOrderTableView.NumberOfSections();
			numberOfRowsInfirstSection = previousOrderTableView.NumberOfRowsInSection(0);
			if (numberOfSections == 2)
			{		
				numberOfRowsInSecondSection = previousOrderTableView.NumberOfRowsInSection(1);
			}
			UpdateScrollViewContentSize();

		}

		private void ShoppingListsUpdating()
		{

		}

		private void ShoppingListsUpdateError(ActionResponse response)
		{

		}

		private void UpdateScrollViewContentSize()
		{

		}

		#endregion


		#region Getters
		/// <summary>
		/// Throws if called before the pending-orders request has created the provider or after
		/// Dispose.
		/// </summary>
		public ProviderState PendingOrderProviderState()
        {
            return listPendingOrdersProvider.State();
        }

		/// <summary>
		/// Favourees specific provider
		/// </summary>
		/// <returns>The data provider.</returns>
		public FavouritesProvider FavouritesDataProvider()
		{
			return favProvider;
		}

		/// <summary>
		/// Usuals data provider
		/// </summary>
		/// <returns>The data provider.</returns>
		public UsualsProvider UsualsDataProvider()
		{
			return this.usualProvider;
		}

		#endregion

		#region Outlets

		/// <summary>
		/// Outlets are assigned by the runtime when the interface is loaded and may be null before
		/// that.
		/// </summary>
		[Outlet]
		UILabel favouriteMessage { get; set; }

		[Outlet]
		UIImageView favouritesAccessory { get; set; }

		[Outlet]
		UIButton favouritesButton { get; set; }

		[Outlet]
		UILabel favouritesCaptionLabel { get; set; }

		[Outlet]
		UILabel favouritesEmptyLbl { get; set; }

		[Outlet]
		UIImageView favouritesImageView { get; set; }

		[Outlet]
		UIButton favouritesItemsCountButton { get; set; }

		[Outlet]
		UILabel favouritesLabel { get; set; }

		[Outlet]
		UIImageView favouritesPanelbgImage { get; set; }

		[Outlet]
		UILabel favouriteTitle { get; set; }

		[Outlet]
		UIImageView myUsualsAccessory { get; set; }

		[Outlet]
		UIButton myUsualsButton { get; set; }

		[Outlet]
		UILabel myUsualsCaptionLabel { get; set; }

		[Outlet]
		UIButton myUsualsCountButton { get; set; }

		[Outlet]
		UIImageView myUsualsImageView { get; set; }

		[Outlet]
		UILabel myUsualsLabel { get; set; }

		[Outlet]
		UITableView previousOrderTableView { get; set; }

		[Outlet]
		UILabel usualsEmptyLbl { get; set; }

		/// <summary>
		/// Disposes each outlet that is set and nulls it, so later null checks see it as released.
		/// </summary>
		void ReleaseDesignerOutlets()
		{
			if (favouriteMessage != null)
			{
				favouriteMessage.Dispose();
				favouriteMessage = null;
			}

			if (favouritesAccessory != null)
			{
				favouritesAccessory.Dispose();
				favouritesAccessory = null;
			}

			if (favouritesButton != null)
			{
				favouritesButton.Dispose();
				favouritesButton = null;
			}

			if (favouritesCaptionLabel != null)
			{
				favouritesCaptionLabel.Dispose();
				favouritesCaptionLabel = null;
			}

			if (favouritesEmptyLbl != null)
			{
				favouritesEmptyLbl.Dispose();
				favouritesEmptyLbl = null;
			}

			if (favouritesImageView != null)
			{
				favouritesImageView.Dispose();
				favouritesImageView = null;
			}

			if (favouritesItemsCountButton != null)
			{
				favouritesItemsCountButton.Dispose();
				favouritesItemsCountButton = null;
			}

			if (favouritesLabel != null)
			{
				favouritesLabel.Dispose();
				favouritesLabel = null;
			}

			if (favouritesPanelbgImage != null)
			{
				favouritesPanelbgImage.Dispose();
				favouritesPanelbgImage = null;
			}

			if (favouriteTitle != null)
			{
				favouriteTitle.Dispose();
				favouriteTitle = null;
			}

			if (myUsualsAccessory != null)
			{
				myUsualsAccessory.Dispose();
				myUsualsAccessory = null;
			}

			if (myUsualsButton != null)
			{
				myUsualsButton.Dispose();
				myUsualsButton = null;
			}

			if (myUsualsCaptionLabel != null)
			{
				myUsualsCaptionLabel.Dispose();
				myUsualsCaptionLabel = null;
			}

			if (myUsualsCountButton != null)
			{
				myUsualsCountButton.Dispose();
				myUsualsCountButton = null;
			}

			if (myUsualsImageView != null)
			{
				myUsualsImageView.Dispose();
				myUsualsImageView = null;
			}

			if (myUsualsLabel != null)
			{
				myUsualsLabel.Dispose();
				myUsualsLabel = null;
			}

			if (previousOrderTableView != null)
			{
				previousOrderTableView.Dispose();
				previousOrderTableView = null;
			}

			if (usualsEmptyLbl != null)
			{
				usualsEmptyLbl.Dispose();
				usualsEmptyLbl = null;
			}
		}

		#endregion
	}
}
