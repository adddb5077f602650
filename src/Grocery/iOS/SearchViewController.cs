/*
 * Runs the product search screen: a search field in the navigation bar, a search history list,
 * predictive suggestions while typing, a barcode scanner entry point and paged product results.
 * ShowState switches the screen between four states (None, Predictive, Searching, Results), and
 * every change rebuilds the navigation bar through UpdateBarView. A typed term goes to the
 * predictive controller on each edit. The search itself starts when the field ends editing,
 * because EditingDidEnd is wired to HandleSearchButtonClicked. Results come back through
 * HandleProviderUpdated or HandleProviderUpdateError. A barcode or deferred term is stored in
 * searchOnAppearTerm and searched from ViewDidAppear once this controller is visible again.
 */
using System;
using System.Drawing;
using System.Linq;

using MonoTouch.Foundation;
using MonoTouch.UIKit;

using BugSense;

using CCube.Core.ActionVOs;
using CCube.IOS.Core;

using Grocery.Common;
using Grocery.Resources;
using Galtatia.iOS.UI;
using System.Globalization;

namespace Grocery.iOS
{
	[Register("SearchViewController")]
	public class SearchViewController : BaseSortFilterPagedViewController, PredictiveTableViewSource.IPredictiveDelegate, SearchHistoryTableViewSource.ISearchHistoryDelegate, Galtatia.iOS.UI.ScanBarcodeViewController.IDelegate
	{

		/// <summary>
		/// Screen modes driven by ShowState; each value fixes which subviews are visible, whether
		/// the basket is shown and how the navigation bar is laid out.
		/// </summary>
		enum SearchState 
		{ 
			None,
			Predictive,
			Searching,
			Results
		};

		/// <summary>
		/// Size of the Cancel button on the right of the navigation bar. InitialiseBarView also
		/// uses it for the button frame.
		/// </summary>
		readonly SizeF CancelButtonSize = new SizeF(65.0f, 30.0f);


		/// <summary>
		/// Set by HandleCancelClicked so that the EditingDidEnd event fired by dismissing the
		/// keyboard does not start a search. HandleSearchButtonClicked clears it again.
		/// </summary>
		bool closing = false;
            
		UIView barView;
		UIButton cancelBarButton;
		SearchBarView searchBarView;

		/// <summary>
		/// Search controller resolved in ViewDidLoad. HandleCancelClicked reads the current term
		/// back from it, and SearchWithTerm runs searches through it.
		/// </summary>
		ISearchController searchManagerInstance ;
		/// <summary>
		/// When true, SearchWithTerm does not search here. It hands the term to the first
		/// SearchViewController found in the navigation stack.
		/// </summary>
		bool alreadyShowing = false;
		/// <summary>
		/// Term waiting to be searched in ViewDidAppear. It is filled by SearchWithTermWhenAppear
		/// for deferred text searches and by BarcodeScanned for scanned codes.
		/// </summary>
		string searchOnAppearTerm = null;
		/// <summary>
		/// Term passed to the constructor. ViewDidLoad puts it into the field and starts predictive
		/// lookup for it.
		/// </summary>
		string existingSearchTerm = null;
		/// <summary>
		/// Term of the search in progress; it is reported to analytics when results or a no-result
		/// response arrive.
		/// </summary>
		string currentSearchTerm = null;

		/// <summary>
		/// Non-null only while the "no products" view is on screen. ShowErrorState and
		/// RemoveErrorState use it to add and remove that view exactly once.
		/// </summary>
		EmptyStateView emptyStateView = null;



		const string ShopEmptyImagePath = "Images/PLP/search_empty_icon.png";

		/// <summary>
		/// Becomes true the first time a provider update returns products and is never reset here.
		/// It decides whether Cancel pops the screen or returns to the results, and whether sign-in
		/// changes rerun the search.
		/// </summary>
		bool searchDataAvailable = false;

		/// <summary>
		/// Starts at None, so a ShowState(None) call does nothing until another state has been
		/// entered.
		/// </summary>
		SearchState state = SearchState.None;	

		/// <summary>
		/// Pending flag for a deferred search. While it is true, HandleTextChanged skips predictive
		/// lookups so the programmatic text change does not override the queued search.
		/// </summary>
		bool searchOnAppear = false;
		/// <summary>
		/// Set when a search is sent and cleared after the first provider callback. It marks the
		/// response that belongs to a fresh search, for analytics and error handling.
		/// </summary>
		bool newSearchStarted = false;
		/// <summary>
		/// Remembers that the shown results came from a scan, so the back button reopens the
		/// scanner instead of leaving the screen.
		/// </summary>
		bool lastSearchFromBarcode = false;

		/// <summary>
		/// Passed with the next search to the search controller and cleared as soon as that search
		/// is sent.
		/// </summary>
		bool currentSearchFromBarcode = false;

		/// <summary>
		/// Set by the first scan on this controller. From then on SearchRequired returns false and
		/// the left bar item shows the scan result title.
		/// </summary>
		bool barcodeSearch = false;

		/// <summary>
		/// When true, ViewWillAppear opens the scanner at once and without animation; it is then
		/// cleared so later appearances do not open it again.
		/// </summary>
		bool pushedScanFromHome;


		/// <summary>
		/// Tracks whether the predictive and history event handlers are attached, so
		/// AddEventHandlers never subscribes twice or unsubscribes something not attached.
		/// </summary>
		bool eventHandlersAdded = false;
		/// <summary>
		/// Same guard for the EditingDidEnd handler that turns the end of editing into a search.
		/// </summary>
		bool resignTextHanderAdded = false;


		// sometimes OnDisappear is not called. Including animation but isLeaving is not enough for it
		bool isLeaving = false;

		[Outlet]
		UIButton clearHistoryButton { get; set; }

		[Outlet]
		UIView frequentSearchView { get; set; }

		[Outlet]
		UIView headerView { get; set; }

		[Outlet]
		UILabel historyHeaderLabel { get; set; }

		[Outlet]
		UIView historyView { get; set; }

		[Outlet]
		UITableView predictiveTableView { get; set; }

		[Outlet]
		UILabel resultsLabel { get; set; }

		[Outlet]
		UIImageView scanBackgroundImageView { get; set; }

		[Outlet]
		UIButton scanButton { get; set; }

		[Outlet]
		UIImageView scanButtonBackgroundImage { get; set; }

		[Outlet]
		UIView scanView { get; set; }

		[Outlet]
		UITableView searchTableView { get; set; }

		// Constructors
		public SearchViewController(bool alreadyShowing, string existingSearchTerm, bool pushedScanFromHome=false) : base( GroceryIOC.Resolve<ISearchController>(), GroceryIOC.Resolve<ISearchController>(), null, null, new GroceryNavBar() ,false ,true)
		{
			// The base constructor receives the resolved search controller twice, plus a new
			// navigation bar. The fields below only record the launch options, which are read
			// later in the lifecycle.
			this.alreadyShowing = alreadyShowing;
			this.existingSearchTerm = existingSearchTerm;
			this.pushedScanFromHome = pushedScanFromHome;
		}


		public override void ViewWillAppear(bool animated)
		{
			base.ViewWillAppear (animated);

			// The resign handler is detached around the push, so the field losing focus while the
			// scanner takes over does not fire HandleSearchButtonClicked with whatever text is in
			// the field.
			if (pushedScanFromHome) {
				AddResignTextHandler (false);
				HandleScanPressed (null, null);
				AddResignTextHandler (true);
				// Cleared after the push, so HandleScanPressed animates any later scanner pushes
				// from this screen.
				pushedScanFromHome = false;
			}
		}


		public override void ViewDidAppear(bool animated)
		{
			base.ViewDidAppear (animated);

			GroceryIOC.Resolve<IAnalyticsController> ().TrackPageName ("Search", false);
			isLeaving = false;
			// Deferred text search queued by SearchWithTermWhenAppear; the field shows the term in
			// title case while the raw term is what gets searched.
			if (searchOnAppear) {
                //Search with product search term key word
                searchBarView.SearchTextField.Text = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(searchOnAppearTerm);

                searchOnAppear = false;

                // SearchWithTerm clears lastSearchFromBarcode when it runs locally, so the barcode
                // origin is captured first and restored afterwards. That keeps the back button
                // returning to the scanner.
                bool barcodeFlag = currentSearchFromBarcode;

                SearchWithTerm (searchOnAppearTerm);

                lastSearchFromBarcode = barcodeFlag;
                    
            } else if (currentSearchFromBarcode) {
                //Barcode Search
                searchBarView.SearchTextField.Text = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(searchOnAppearTerm);

                // The focused field is resigned with the EditingDidEnd handler detached, otherwise
                // resigning would start a second search with the field text.
                if(searchBarView.SearchTextField.IsFirstResponder){

                    AddResignTextHandler (false);
                    searchBarView.SearchTextField.ResignFirstResponder();
                    AddResignTextHandler (true);
                }

                SearchWithTerm (searchOnAppearTerm);

                // Set after SearchWithTerm, which would otherwise have reset it, so that back
                // navigation from these results goes to the scanner.
                lastSearchFromBarcode = true;
            }
		}

        /// <summary>
        /// Detaches every subscription this controller made on shared controllers and the basket
        /// bar before the outlets are released. Those objects outlive this screen and would
        /// otherwise keep calling into a disposed controller.
        /// </summary>
        protected override void Dispose(bool disposing)
		{
			Console.WriteLine ("Disposing search");
			if (disposing) {
				Console.WriteLine ("Disposing search for real");
				// remove this entry as it will fail on garbage collection for ihis object
				AddEventHandlers (false);
				GetBasketBarView ().BasketGuidePriceLabelFrameUpdate -= BasketGuidePriceLabelFrameUpdateHandling;

				// unsubscribe important to avoid memory leaks
				if (alreadyShowing == false) {
					// Resetting manager sepecifically if it's NOT the previously instantiated one, otherwise we may call Reset() on a completely new search when opening the old one after performing a search
					GroceryIOC.Resolve<ISearchController>().Reset();
				}

				searchManagerInstance = null;
				ReleaseDesignerOutlets ();
			}
			base.Dispose (disposing);

			BugSenseHandler.Instance.ClearBreadCrumbs ();
		}

		// do not show message as for Grocery products, a search is made straight away
		public override bool SearchRequired()
		{
			// False once a barcode has been scanned here, so the base class does not ask for a
			// search term in barcode mode.
			return !barcodeSearch;
		}

		/// <summary>
		/// Attaches or detaches this controller's handlers on the shared predictive and history
		/// controllers. Passing the current state again does nothing, so ViewDidLoad and Dispose
		/// can call it freely.
		/// </summary>
		private void AddEventHandlers(bool addHandlers)
		{
			if (eventHandlersAdded != addHandlers) {
				ISearchHistoryController searchHistoryManager = GroceryIOC.Resolve<ISearchHistoryController> ();
				IPredictiveSearchController predictiveSearchController = GroceryIOC.Resolve<IPredictiveSearchController> ();

				if (addHandlers) {
					predictiveSearchController.PredictiveItemsUpdated += HandlePredicativeItemsUpdated;
					searchHistoryManager.SearchHistoryItemsUpdated += HandleSearchHistoryItemsUpdated;
				} else {
					predictiveSearchController.PredictiveItemsUpdated -= HandlePredicativeItemsUpdated;
					searchHistoryManager.SearchHistoryItemsUpdated -= HandleSearchHistoryItemsUpdated;
				}
				eventHandlersAdded = addHandlers;
			}
		}

		/// <summary>
		/// Attaches or detaches HandleSearchButtonClicked on the field's EditingDidEnd event.
		/// Callers detach it around programmatic resigns that must not start a search.
		/// </summary>
		private void AddResignTextHandler(bool addHandler)
		{


			if (resignTextHanderAdded != addHandler) {

				if (addHandler) {
					searchBarView.SearchTextField.EditingDidEnd += HandleSearchButtonClicked;
				} else {
					searchBarView.SearchTextField.EditingDidEnd -= HandleSearchButtonClicked;

				}
				resignTextHanderAdded = addHandler;
			}
		}




		/// <summary>
		/// Builds the search bar, wires the text field events, sizes the tables and dresses the
		/// history and scan sections. The nib-loaded search bar must exist before
		/// InitialiseBarView, which adds it to the navigation bar view.
		/// </summary>
		public override void ViewDidLoad()
		{

			base.ViewDidLoad();



			searchManagerInstance = GroceryIOC.Resolve<ISearchController>();


			this.NavigationItem.TitleView = null;

			this.View.BackgroundColor = UIColorExtensions.GaltatiaGreyBackground();

            searchBarView = UIViewExtensions.LoadViewFromNib("SearchBarView", this.View) as SearchBarView;		        
			searchBarView.Initialise ();

			// set the default to be a clear back ground. Various listeners will update this as appropriate
			searchTableView.BackgroundColor = UIColor.Clear;
			predictiveTableView.BackgroundColor = UIColor.Clear;

			InitialiseBarView ();

			searchBarView.SearchTextField.EditingDidBegin += this.HandlePredicateSearchStarted;

			searchBarView.SearchTextField.EditingChanged += this.HandleTextChanged;

			searchBarView.SearchTextField.RightViewMode = UITextFieldViewMode.WhileEditing;

			searchBarView.SearchTextField.RightViewRect (new RectangleF(0.0f, 0.0f, 15.0f, 15.0f));

			searchBarView.SearchTextField.SetAccessibilityId ("SearcEditText");

			// Return only dismisses the keyboard. The search itself comes from the EditingDidEnd
			// handler attached next.
			searchBarView.SearchTextField.ShouldReturn = delegate(UITextField textfield)
			{
				textfield.ResignFirstResponder();

				return true;
			};


			AddResignTextHandler(true);
			AddEventHandlers (true);

			// nasty way to get the keyboard to show up straight away but it works.
			searchBarView.SearchTextField.BecomeFirstResponder ();





			// do the search if we have one already set.
			if (!string.IsNullOrEmpty (existingSearchTerm))
            {

                // Runs predictive lookup for the passed term immediately, as if the user had typed
                // it.
                searchBarView.SearchTextField.Text = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(existingSearchTerm);

                HandleTextChanged (null, EventArgs.Empty);
			}

			// get the inital frame of the predictive table view and update it to make the height of the tableview be to the height of the remaining space, minus the key board height
			RectangleF frame = predictiveTableView.Frame;
			// The table height is reduced by 216 points; for example, a 400 point table becomes
			// 184 points tall.
			predictiveTableView.Frame = new RectangleF (frame.Left, frame.Top, frame.Width, frame.Height-216);


			frame = searchTableView.Frame;
			// In amend order mode 73 points are given back. For example, a 400 point table becomes
			// 400 - 216 + 73 = 257 points.
			if (groceryController.IsInAmendOrderMode ()) {			
				searchTableView.Frame = new RectangleF (frame.Left, frame.Top, frame.Width,
					frame.Height - 216 + 73.0f);
			} else {
				searchTableView.Frame = new RectangleF (frame.Left, frame.Top, frame.Width,
				frame.Height - 216);
			}

			// Fills the history table and sets the frequent-search section visibility on first
			// load, since the history event only fires on later changes.
			HandleSearchHistoryItemsUpdated ();

			// header label
			historyHeaderLabel.Font = UIFontExtensions.HelveticaBoldFont (14.0f);
			historyHeaderLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey ();

			historyHeaderLabel.Text = GroceryResources.AVOCADO_SEARCH_HISTORY_HEADER;

			// scan button
			scanButton.SetTitle(GroceryResources.ScanIt, UIControlState.Normal);
			scanButton.SetTitleColor(UIColorExtensions.GaltatiaTextBlue(), UIControlState.Normal);
			scanButton.SetTitleColor (UIColorExtensions.GaltatiaMenuSelectedColour (), UIControlState.Highlighted);
			scanButton.Font = UIFontExtensions.HelveticaNeueMediumFont (14);
			// The scan button is disabled on devices without a camera, so HandleScanPressed cannot
			// be reached from it there.
			scanButton.Enabled = DeviceUtility.IsCameraAvailable ();
			scanButton.TouchUpInside += this.HandleScanPressed;
			scanButton.SetAccessibilityId ("scan_btn");
			scanView.AddSubview (scanButton);

			// listen for clear history pressed
			clearHistoryButton.TouchUpInside += HandleClearHistoryPressed;
			clearHistoryButton.SetAccessibilityId ("clear_searches_text");

			// The highlighted clear-history image is only set when the multiple languages option
			// is on.
			if (GroceryIOC.Resolve<IAppOptions> ().GetApplicationOption( ApplicationOption.SupportMultipleLanguages)) 
			{
				clearHistoryButton.SetImage (new UIImage ("Images/Search/highlighted_cancel_icon.png"), UIControlState.Highlighted);
			}

			// this will set teh views to deafult and hide the ui stuff depending upon the state
			ShowState (SearchState.None);

		}



		/// <summary>
		/// Empties the field and reruns the text change logic; with zero length this puts the
		/// screen back into the None state.
		/// </summary>
		void HandleClearText(object sender, EventArgs e)
		{
            searchBarView.SearchTextField.Text = string.Empty;
            HandleTextChanged(null, EventArgs.Empty);
		}



		/// <summary>
		/// The isLeaving guard ignores repeated taps until ViewDidAppear clears it. After a barcode
		/// search, back pushes a new scanner instead of closing the screen.
		/// </summary>
		protected override void HandleLeftBarButtonPressed (object sender, EventArgs e)
		{
			BugSenseHandler.Instance.LeaveBreadCrumb ("HandleLeftBarButtonPressed - Search");

			if (isLeaving == false) 
			{
				isLeaving = true;

				//Added for CCU-2900
				if (lastSearchFromBarcode) {

					BugSenseHandler.Instance.LeaveBreadCrumb ("HandleLeftBarButtonPressed - Search - Back to barcode scanner");

					lastSearchFromBarcode = false;
					//pressing the back button from a barcode search, takes you back to the barcode scanner
					HandleScanPressed (sender, e);
				} else {
					//default back
					BugSenseHandler.Instance.LeaveBreadCrumb ("HandleLeftBarButtonPressed - Search - Close the view controller");

					base.HandleLeftBarButtonPressed (sender, e);
				}
			}
		}

		/// <summary>
		/// Public entry to open the scanner, used by SwapSearchControllers on the controller it
		/// pops back to.
		/// </summary>
		public void PushScanController()
		{
			HandleScanPressed (null, null);
		}
			

		/// <summary>
		/// Pushes a new scanner with this controller as its delegate; results come back through
		/// BarcodeScanned and ShouldScan.
		/// </summary>
		void HandleScanPressed(object sender, EventArgs e) 
		{
			ScanSearchViewController scanSearchVC = new ScanSearchViewController(this);

			// ok, this is a bit of a hack. We don't want the full screen animation if pushed from the barcode search.
			// so in this case, turn off the animation. 
			this.NavigationController.PushViewController(scanSearchVC, !pushedScanFromHome);
		}






		void HandleClearHistoryPressed(object sender, EventArgs e)
		{
			// NO is the cancel button, at index 0, and YES is the only other button, at index 1,
			// which ClearHistoryConfirmation checks for.
			UIAlertView alert = new UIAlertView(string.Empty, GroceryResources.AVOCADO_SEARCH_CLEAR_ALL_HISTORY_MESSAGE, null, GroceryResources.NO, GroceryResources.YES);
			alert.Clicked += ClearHistoryConfirmation;
			alert.Show ();
		}

		void ClearHistoryConfirmation (object sender, UIButtonEventArgs e)
		{
			// if OK pressed, clear the full history
			if (e.ButtonIndex == 1) {
				// Clearing raises the history update event, which reloads the table and hides the
				// frequent-search section through HandleSearchHistoryItemsUpdated.
				GroceryIOC.Resolve<ISearchHistoryController>().ClearSearchHistory();
			}
		}




		protected override void HandleUserSignedIn()
		{
			// Super implementation updates the basket guide price display if visible
			base.HandleUserSignedIn();

			// Reruns the search with the field's current text, but only once results have been
			// loaded at least once.
			if (searchDataAvailable)
			{
				SearchWithTerm(LastSearchTerm());
			}
        }

		protected override void HandleUserSignedOut()
		{
			// Super implementation removes the basket guide price display if visible
			base.HandleUserSignedOut();

			if (searchDataAvailable)
			{
				// Same rerun as after sign-in, so the results are fetched again for the signed-out
				// user.
				SearchWithTerm(LastSearchTerm());
			}
		}


		// text has started to be filled in, want to show the predictive view to her with the user is going to be searching for.
		public void HandlePredicateSearchStarted(object sender, EventArgs e)
		{
			// Called when the field starts editing: any progress indicator is hidden and
			// suggestions replace the current view.
			this.ShowProgress (false, false);

			this.ShowState (SearchState.Predictive);
		}

		/// <summary>
		/// Queues a search for ViewDidAppear rather than running it now, because this controller
		/// may not be visible yet; SwapSearchControllers calls it on the controller it pops back
		/// to.
		/// </summary>
		public void SearchWithTermWhenAppear( string searchTerm, bool searchFromBarcode)
		{
			searchOnAppear = true;

			currentSearchFromBarcode = searchFromBarcode;
			searchOnAppearTerm = searchTerm;
		}



		/// <summary>
		/// When another search screen is already in the stack, the term is handed over to it.
		/// Otherwise the screen shows progress, enters Searching, sends the term with the barcode
		/// flag, and then clears both barcode flags.
		/// </summary>
		void SearchWithTerm(string searchTerm)
		{
			if (alreadyShowing)
			{
				SwapSearchControllers(searchTerm);
			}
			else
			{
				this.ShowProgress (true, false);

				this.ShowState (SearchState.Searching);

				currentSearchTerm = searchTerm;
				newSearchStarted = true;

				searchManagerInstance.Search(searchTerm, currentSearchFromBarcode);

				currentSearchFromBarcode = false;
				lastSearchFromBarcode = false;
			}
		}

		/// <summary>
		/// Scans the navigation stack from the bottom and stops at the first controller whose type
		/// name matches this class; it may be this controller itself. It pops back to it without
		/// animation and then either opens its scanner or queues the term for its ViewDidAppear.
		/// </summary>
		void SwapSearchControllers(string searchTerm)
		{
			for (int i=0; i<this.NavigationController.ViewControllers.Count(); i++)
			{
				UIViewController viewController = this.NavigationController.ViewControllers[i];
				
				if (viewController.GetType().Name.Equals(typeof(SearchViewController).Name))
				{
					// Calabash call already started view controller we need to push new search to the navigation stack
					this.NavigationController.PopToViewController(viewController, false);
				
					if (pushedScanFromHome == true)
					{
						(viewController as SearchViewController).PushScanController();

					}
					else
					{
						(viewController as SearchViewController).SearchWithTermWhenAppear(searchTerm, this.currentSearchFromBarcode);
					}
					break;
				}
			}
		}

		/// <summary>
		/// Returns an empty string instead of null when the search bar, field or text is missing,
		/// so callers can pass the result straight to SearchWithTerm.
		/// </summary>
		public string LastSearchTerm()
		{
			string searchTermValue = string.Empty;
			
			if ((searchBarView != null) && (searchBarView.SearchTextField != null) && (searchBarView.SearchTextField.Text != null))
			{
				searchTermValue = searchBarView.SearchTextField.Text;
			}
			
			return searchTermValue;
		}
		
		/// <summary>
		/// Hooked to EditingDidEnd, so resigning the field by any path lands here. A non-empty
		/// field refreshes predictions and then searches; an empty field does nothing. The closing
		/// flag is cleared in every case.
		/// </summary>
		public void HandleSearchButtonClicked(object sender, EventArgs e)
		{
			// dont catch the closing action

			// we should do a search with what is in the TextBox if the term is valid, even though we havent selected from the predictive list.
			if ( (closing == false) )
			{
				if (!string.IsNullOrEmpty(searchBarView.SearchTextField.Text))
				{
					HandleTextChanged(null,EventArgs.Empty);

					SearchWithTerm(searchBarView.SearchTextField.Text);
				}
			}

			closing = false;
		}




		protected override string AnalyticPageName()
		{
			return "Search";
		}


		/// <summary>
		/// Only the first page updates the title, the state and analytics; later pages only go
		/// through the base handler. For example, 42 total products on page 1 give the title "42 "
		/// followed by the results label.
		/// </summary>
		protected override void HandleProviderUpdated(ActionResponse response)
		{
			base.HandleProviderUpdated(response);

			if ((productProvider.ProductList() != null) && (productProvider.ProductCount() > 0))
			{
				searchDataAvailable = true;

				if ((productProvider as SortFilterPagedProductProvider).CurrentPage () <= 1) {

					sortFilterView.Title = (productProvider as SortFilterPagedProductProvider).TotalProductCount ().ToString () + " " + GroceryResources.AVOCADO_SEARCH_RESULTS_LABEL;

					// A response that arrives in None or Predictive keeps the product table and
					// sort bar hidden instead of switching to Results.
					if ((state == SearchState.Searching) || (state == SearchState.Results))
					{
						productTableView.ContentOffset = new PointF(0.0f, 0.0f);
						this.ShowState(SearchState.Results);
					}
					else
					{
						// need this hear as HandleProviderUpdated gets called if searching for the second time
						productTableView.Hidden = true;
						sortFilterView.Hidden = true;
					}

					if (newSearchStarted)
					{
						GroceryIOC.Resolve<IAnalyticsController>().TrackSearchResult(currentSearchTerm, lastSearchFromBarcode);
					}
				}
			}
			else 
			{

				// An empty list on the first page shows the no-products view and resets sorting
				// and filters, instead of showing an alert.
				if ((productProvider as SortFilterPagedProductProvider).CurrentPage () <= 1) {
					sortFilterView.ProviderResultError ();

					// as Avocado doesnt provide the facility to show dialog when searching with no results, we have to do this here
					GroceryIOC.Resolve<IAnalyticsController>().TrackNoSearchResult(currentSearchTerm, lastSearchFromBarcode);

					ShowState (SearchState.Results);
					ShowErrorState();
					sortFilterView.ResetSortFilterState ();
				}
			}
		
			// Cleared after every update, so only the first response of a search counts as new.
			newSearchStarted = false;
		}

		/// <summary>
		/// A NoProducts status on a fresh or empty search shows the empty view without an alert.
		/// Any other failure raises an alert, either OK/Retry for retryable statuses or a plain OK
		/// alert. A signed-out user hitting an anonymous-not-allowed status gets a sign-in alert
		/// instead.
		/// </summary>
		protected override void HandleProviderUpdateError(ActionResponse response)
		{
			ShowProgress (false, false);

			sortFilterView.ProviderResultError ();

			bool showAlerts = false;

			if ((productProvider.ProductCount() == 0) || newSearchStarted)
			{
				if (response.ResponseVO.StatusCode == (int)ApplicationMessages.NoProducts)
				{
					GroceryIOC.Resolve<IAnalyticsController>().TrackNoSearchResult(currentSearchTerm, lastSearchFromBarcode);

					ShowState(SearchState.Results);
					ShowErrorState();
				}
				else
				{
					RemoveErrorState();
					showAlerts = true;
				}
			}
			else
			{
				// When products are already listed and this is not a fresh search, the base class
				// handles the failure first, for example of a later page, and an alert is still
				// shown.
				base.HandleProviderUpdateError(response);
				showAlerts = true;
			}
		
			if (showAlerts) 
			{
				if (AppDelegate.Instance().ReTryNeededForResponseStatusCode(response.ResponseVO.StatusCode))
				{
					AppDelegate.Instance().ShowOkRetryAlert(response, ApiErrorContext.ProductSearch, sortFilterView.SortFilterApplied() ? ApplicationContext.ProductSearchWithFilters : ApplicationContext.ProductSearch, HandleSearchFailRetryAlert);
				}
				else
				{
					GroceryIOC.Resolve<IAnalyticsController>().TrackNoSearchResult(currentSearchTerm, lastSearchFromBarcode);

					ApiErrorContext errorContext = ApiErrorContext.ProductSearch;

					if (response.ResponseVO.StatusCode == (int)ApplicationMessages.AnonymousUserNotAllowedOperation
					    && (groceryController.SignedIn ()==false))
					{
						//when searching as anonymous user
						errorContext = ApiErrorContext.ProductSearch_Anonymous;
						//Close Modal VC HERE
						if(AppDelegate.Instance().ModalNavController != null)
						{
							AppDelegate.Instance().CloseModalViewController(false);
						}
						AppDelegate.Instance().ShowErrorAlert(response, errorContext, sortFilterView.SortFilterApplied() ? ApplicationContext.ProductSearchWithFilters : ApplicationContext.ProductSearch, GroceryResources.OK, new String[]{GroceryResources.Sign_In}, HandleSignInAlert);
					}
					else
					{
						AppDelegate.Instance().ShowOkAlert(response, errorContext, sortFilterView.SortFilterApplied() ? ApplicationContext.ProductSearchWithFilters : ApplicationContext.ProductSearch, HandleSearchFailNormalAlert);
					}
				}
			}

			newSearchStarted = false;
			sortFilterView.ResetSortFilterState ();
		}
			
		/// <summary>
		/// After an OK alert, the empty view reflects whether any products are listed.
		/// </summary>
		void HandleSearchFailNormalAlert(object sender, UIButtonEventArgs e)
		{
			if (productProvider.ProductCount() == 0)
			{
				ShowErrorState();
			}
			else
			{
				RemoveErrorState();
			}
		}


		void HandleSignInAlert(object sender, UIButtonEventArgs e)
		{
			// Index 1 is the extra Sign In button passed to ShowErrorAlert; index 0 is the OK
			// button.
			if( e.ButtonIndex == 1)
			{
				//Sign In
				GroceryIOC.Resolve<IUserManager>().ShowLogin();
			}
		}


		void HandleSearchFailRetryAlert(object sender, UIButtonEventArgs e)
		{
			if (e.ButtonIndex == 1)
			{
				// Index 1 asks the provider to repeat the failed request; any other button only
				// updates the empty view.
				productProvider.Retry();
			}
			else
			{
				if (productProvider.ProductCount() == 0)
				{
					ShowErrorState();
				}
				else
				{
					RemoveErrorState();
				}
			}
		}


		/// <summary>
		/// Each edit asks the predictive controller for suggestions; those arrive later through
		/// HandlePredicativeItemsUpdated. Clearing the field returns to the None state.
		/// </summary>
		void HandleTextChanged(object sender, EventArgs e)
		{
			if (searchOnAppear == false) {
				if (searchBarView.SearchTextField.Text.Length > 0) {

					GroceryIOC.Resolve<IPredictiveSearchController>().PredictiveSearch (searchBarView.SearchTextField.Text);
				} else {
					ShowState (SearchState.None);
				}
			}
		}



		/// <summary>
		/// The suggestion table source is created on first use. Suggestions only switch the screen
		/// from None to Predictive and never pull it out of Searching or Results.
		/// </summary>
		public void HandlePredicativeItemsUpdated() 
		{
			if (predictiveTableView.Source == null) {
				predictiveTableView.Source = new PredictiveTableViewSource (this);
			}

			if (state == SearchState.None) {
				ShowState (SearchState.Predictive);
			}

			predictiveTableView.ReloadData ();
		}



		/// <summary>
		/// Reloads the history table, creating its source on first use, and then rechecks whether
		/// the frequent-search section should show.
		/// </summary>
		public void HandleSearchHistoryItemsUpdated() 
		{
			if (searchTableView.Source == null) {
				searchTableView.Source = new SearchHistoryTableViewSource (this);
				}

				searchTableView.ReloadData ();

			CheckSearchHisoryViewShouldShow ();
		}







			



		/// <summary>
		/// Puts the Cancel button on the right and a 240 by 44 point container holding the search
		/// bar on the left. It also subscribes to basket price label changes, which Dispose
		/// unsubscribes.
		/// </summary>
		void InitialiseBarView()
		{
			cancelBarButton = GaltatiaButtonExtensions.GaltatiaBlueButton(GroceryResources.Cancel, CancelButtonSize);
			cancelBarButton.TouchUpInside += HandleCancelClicked;
			cancelBarButton.Frame = new RectangleF(0.0f, 0.0f, CancelButtonSize.Width, CancelButtonSize.Height);
			cancelBarButton.Font = UIFontExtensions.HelveticaNeueMediumFont (14);
			cancelBarButton.SetAccessibilityId ("cancel_search");
			SetRightButton(cancelBarButton);

			barView = new UIView(new RectangleF(0, 0, 240.0f, 44.0f));
			barView.BackgroundColor = UIColor.Clear;

			barView.AddSubview (searchBarView);
			SetLeftButton(barView);
			GetBasketBarView().BasketGuidePriceLabelFrameUpdate += BasketGuidePriceLabelFrameUpdateHandling;

		}

		void BasketGuidePriceLabelFrameUpdateHandling(RectangleF newBasketGuidePriceLabelFrame)
		{
			// In Results the search bar narrows by the label change plus 12 points; for example, a
			// change of 20 gives 170 - 32 = 138 points wide. In other states it stays 170 points
			// wide.
			float basketGuidePriceLabelChangedWidth = ChangedGuidePriceLabel () + 12.0f;

			//hack-ish approach to checking if the results/searching screen is showing ... as this method isn't really specific to this screen
			if (state == SearchState.Results) {
				searchBarView.Frame = new RectangleF (leftNavigationButton.Frame.Left + leftNavigationButton.Frame.Width + 10.0f, 0.0f, 170.0f - basketGuidePriceLabelChangedWidth, 44.0f);

			} else {
				searchBarView.Frame = new RectangleF (leftNavigationButton.Frame.Left + leftNavigationButton.Frame.Width + 10.0f, 0.0f, 170.0f, 44.0f);
			}
		}


		/// <summary>
		/// With no results loaded yet, Cancel restores the navigation bar look and leaves the
		/// screen. Otherwise it puts back the term of the current search and returns to the
		/// results.
		/// </summary>
		void HandleCancelClicked(object sender, EventArgs e)
		{
			closing = true; // dont catch the closing search.

			if (!searchDataAvailable) 
			{
				if (GaltatiaAppDelegate.Instance().IOSVersion >= 7.0f)
				{
					this.NavigationController.NavigationBar.Translucent = false;
					this.NavigationController.NavigationBar.BarTintColor = DefaultNavigationBackgroundColour;
				}
				else
				{
					this.NavigationController.NavigationBar.SetBackgroundImage (UIImage.FromBundle ("Galtatia.UI/TitleBar/header_background.png"), UIBarMetrics.Default);
				}

				this.NavigationController.PopViewControllerAnimated(true);
			}
			else 
			{
				// Setting closing first means this resign does not start a new search through
				// HandleSearchButtonClicked.
				searchBarView.SearchTextField.Text = searchManagerInstance.SearchTerm();

				searchBarView.SearchTextField.ResignFirstResponder ();

				ShowState (SearchState.Results);
			}

		}



		/// <summary>
		/// None and Predictive give the search bar nearly the whole left area, 235 of 240 points,
		/// with no back button. Searching and Results place the back button at the left and the
		/// search bar 10 points after it.
		/// </summary>
		void UpdateBarView()
		{
			// we want to be able to cancel the current search even if there is no data.
			if ( (state == SearchState.None) ||
			    (state == SearchState.Predictive))
			{
                if (GaltatiaAppDelegate.Instance().IOSVersion >= 7.0f)
                {
                    this.NavigationController.NavigationBar.Translucent = false;
                    this.NavigationController.NavigationBar.BarTintColor = DefaultNavigationBackgroundColour;
                }
                else
                {
                    this.NavigationController.NavigationBar.SetBackgroundImage(UIImage.FromBundle("Galtatia.UI/TitleBar/header_background.png"), UIBarMetrics.Default);
                }

				leftNavigationButton.RemoveFromSuperview ();

				barView.Frame = new RectangleF (0.0f, 0.0f, 240.0f, 44.0f);
				searchBarView.Frame = new RectangleF (0.0f, 0.0f, 235.0f, 44.0f);

				SetRightButton(cancelBarButton);				

				searchBarView.UpdateState (SearchBarView.SearchBarViewState.NotSearching);
                
			}
			else if ((state == SearchState.Results) ||
			         (state == SearchState.Searching))
			{
				showTitle = true;

				searchBarView.UpdateState (SearchBarView.SearchBarViewState.Searching);
                
                if (GaltatiaAppDelegate.Instance().IOSVersion >= 7.0f)
                {
                    this.NavigationController.NavigationBar.Translucent = false;
                    this.NavigationController.NavigationBar.BarTintColor = DefaultNavigationBackgroundColour;
                }
                else
                {
                    this.NavigationController.NavigationBar.SetBackgroundImage(UIImage.FromBundle("Galtatia.UI/TitleBar/header_background.png"), UIBarMetrics.Default);
                }
			
				barView.AddSubview (leftNavigationButton);
                
				// A button centred at x 15 and 30 points wide has its left edge at 0, so the
				// search bar below starts at 0 + 30 + 10 = 40.
				leftNavigationButton.Center = new PointF (15.0f, 22.0f);
				leftNavigationButton.Alpha = 1.0f;

				// This path narrows the bar by the label change plus 5 points, while the basket
				// frame handler uses plus 12.
				float basketGuidePriceLabelChangedWidth = ChangedGuidePriceLabel () + 5.0f;

				if (state == SearchState.Results) {
					searchBarView.Frame = new RectangleF (leftNavigationButton.Frame.Left + leftNavigationButton.Frame.Width + 10.0f, 0.0f, 170.0f - basketGuidePriceLabelChangedWidth, 44.0f);
				} else {
					searchBarView.Frame = new RectangleF (leftNavigationButton.Frame.Left + leftNavigationButton.Frame.Width + 10.0f, 0.0f, 170.0f, 44.0f);
				}

				// The basket guide price is only refreshed for a signed-in user with a basket.
				if (groceryController.SignedIn ()) {
					if (GroceryIOC.Resolve<IBasketController>().Basket() != null) {
						UpdateBasketGuidePrice ();
					}
				}			
			}
		}

		/// <summary>
		/// Called on the first scan. It swaps the wide search container for an empty 30 point view,
		/// so the search field leaves the bar, and sets a bold title to the scan result text.
		/// </summary>
		public void ChangeLeftBarItem()
		{
			barView = new UIView(new RectangleF(0, 0, 30.0f, 44.0f));
			barView.BackgroundColor = UIColor.Clear;
			
			SetLeftButton(barView);

			var titleTextAttributes = new UITextAttributes() {
				TextColor = UIColorExtensions.GaltatiaTitleTextColour(),
				TextShadowOffset = new UIOffset(0,0),
				TextShadowColor = UIColor.White,
				Font = UIFontExtensions.GaltatiaBoldFont(23)
			};

			this.NavigationController.NavigationBar.SetTitleTextAttributes (titleTextAttributes);
			this.Title = GroceryResources.AVOCADO_SCAN_RESULT_TITLE;

		}


		public override bool ShouldAllowLHNDrag()
		{
			// The side menu may be dragged open only in Searching and Results, not while the user
			// is typing or browsing history.
			return ((state != SearchState.None) && (state != SearchState.Predictive));
		}

		void ShowState(SearchState showState)
		{
			// Does nothing when the state is unchanged, so UpdateBarView only runs on real
			// transitions.
			if (state != showState)
			{
				state = showState;

				if (state == SearchState.None)
				{
					// historyView is shown before the frequent-search check, because that check
					// hides the section whenever historyView is hidden.
					historyView.Hidden = false;
					CheckSearchHisoryViewShouldShow();

					scanView.Hidden = false;
					searchTableView.Hidden = false;
					predictiveTableView.Hidden = true;
					productTableView.Hidden = true;
					headerView.Hidden = true;
					sortFilterView.Hidden = true;

					RemoveErrorState();

					ShowBasket = false;
				}
				else if (state == SearchState.Predictive)
				{
					frequentSearchView.Hidden = true;
					historyView.Hidden = true;
					scanView.Hidden = true;
					searchTableView.Hidden = true;
					predictiveTableView.Hidden = false;
					productTableView.Hidden = true;
					headerView.Hidden = true;
					sortFilterView.Hidden = true;

					RemoveErrorState();

					ShowBasket = false;
				}
				else if (state == SearchState.Searching)
				{
					historyView.Hidden = true;
					frequentSearchView.Hidden = true;
					scanView.Hidden = true;
					searchTableView.Hidden = true;
					predictiveTableView.Hidden = true;
					productTableView.Hidden = true;
					headerView.Hidden = true;
					sortFilterView.Hidden = true;

					RemoveErrorState();

					ShowBasket = false;
				}
				else if (state == SearchState.Results)
				{
					historyView.Hidden = true;
					frequentSearchView.Hidden = true;
					scanView.Hidden = true;
					searchTableView.Hidden = true;
					predictiveTableView.Hidden = true;
					productTableView.Hidden = false;
					headerView.Hidden = true;
					sortFilterView.Hidden = false;

					ShowBasket = true;
				}

				UpdateBarView();
			}
		}





		/// <summary>
		/// Resigning the field fires EditingDidEnd, which runs HandleSearchButtonClicked and
		/// searches the title-cased term.
		/// </summary>
		public void PredictiveTermSelected(string predictiveTerm)
		{
            searchBarView.SearchTextField.Text = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(predictiveTerm);
            searchBarView.SearchTextField.ResignFirstResponder();
		}

		/// <summary>
		/// Same flow as a predictive pick: the history term is searched through the end-of-editing
		/// handler.
		/// </summary>
		public void HistoryTermSelected(string historyTerm)
		{
            searchBarView.SearchTextField.Text = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(historyTerm);
            searchBarView.SearchTextField.ResignFirstResponder();
		}




		/// <summary>
		/// Stores the code and pops the scanner; ViewDidAppear then runs the barcode search. The
		/// search option and left bar item are only changed on the first scan.
		/// </summary>
		public void BarcodeScanned(string barcode)
		{
			searchOnAppearTerm = barcode;
			currentSearchFromBarcode = true;

			if (!barcodeSearch)
			{
				barcodeSearch = true;
				this.ShowSearchOption(false);
				ChangeLeftBarItem();
			}

			RemoveErrorState();

			this.NavigationController.PopViewControllerAnimated(true);
		}


		/// <summary>
		/// The scanner delegate is always told to keep scanning.
		/// </summary>
		public bool ShouldScan()
		{
			return true;
		}

		public void ShowErrorState()
		{
			if (emptyStateView == null)
			{
				searchTableView.Hidden = true;
				predictiveTableView.Hidden = true;
				productTableView.Hidden = true;
				sortFilterView.Hidden = true;
				// The 170 point tall empty view is centred vertically; for example, a 480 point
				// view height gives a top of 240 - 85 = 155.
				RectangleF errorFrame = new RectangleF (0, (this.View.Frame.Height/2)-(170.0F/2), 320, 170);
				emptyStateView = UIViewExtensions.LoadViewFromNib("EmptyStateView", this.View) as EmptyStateView;
				emptyStateView.Initialise(UIImage.FromBundle(ShopEmptyImagePath), GroceryResources.No_Products_Found_Message, null, false, errorFrame);
				this.View.AddSubview(emptyStateView);
			}
		}

		/// <summary>
		/// Clearing the field lets ShowErrorState build a fresh empty view next time.
		/// </summary>
		public void RemoveErrorState()
		{
			if (emptyStateView != null)
			{
				emptyStateView.RemoveFromSuperview();
				emptyStateView = null;
			}
		}

		void CheckSearchHisoryViewShouldShow()
		{
			ISearchHistoryController searchHistoryManager = GroceryIOC.Resolve<ISearchHistoryController> ();

			// CCU-2599, there were scenarios where the search history was not being displayed after a new search was launched on the popover... 
			// This was because we were only checking that the historyView was not hidden, to display the freqyquent search or "clear history" section
			// The initial if statement checks the historyView, but the below else if statement checks the searchHistoryManager for null or empty items count.
			if (historyView.Hidden || searchHistoryManager.SearchHistoryItems () == null || searchHistoryManager.SearchHistoryItems ().Count () < 1) {
				frequentSearchView.Hidden = true;
			} else {
				frequentSearchView.Hidden = false;
			}
		}


		public void ClearHistory()
		{
		}

		/// <summary>
		/// Disposes each designer outlet that is set and nulls it, so a second call does nothing.
		/// Dispose calls it after the event handlers have been detached.
		/// </summary>
		void ReleaseDesignerOutlets()
		{
			if (scanButtonBackgroundImage != null) {
				scanButtonBackgroundImage.Dispose ();
				scanButtonBackgroundImage = null;
			}

			if (headerView != null) {
				headerView.Dispose ();
				headerView = null;
			}

			if (historyHeaderLabel != null) {
				historyHeaderLabel.Dispose ();
				historyHeaderLabel = null;
			}

			if (historyView != null) {
				historyView.Dispose ();
				historyView = null;
			}
		
            if (predictiveTableView != null)
            {
                predictiveTableView.Dispose();
                predictiveTableView = null;
            }
			
			if (resultsLabel != null) {
				resultsLabel.Dispose ();
				resultsLabel = null;
			}
			
			if (scanBackgroundImageView != null) {
				scanBackgroundImageView.Dispose ();
				scanBackgroundImageView = null;
			}
			
			if (scanButton != null) {
				scanButton.Dispose ();
				scanButton = null;
			}
			
			if (scanView != null) {
				scanView.Dispose ();
				scanView = null;
			}

            if (searchTableView != null)
            {
                searchTableView.Dispose();
                searchTableView = null;
            }

			if (clearHistoryButton != null) {
				clearHistoryButton.Dispose ();
				clearHistoryButton = null;
			}

			if (frequentSearchView != null) {
				frequentSearchView.Dispose ();
				frequentSearchView = null;
			}
		}
	}
}
