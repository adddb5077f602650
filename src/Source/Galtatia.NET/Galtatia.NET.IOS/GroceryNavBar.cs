/*
 * Builds and maintains the right-hand content of a grocery screen's navigation bar: a search
 * header view and a basket bar view that shows the basket guide price. The result is handed to the
 * owning view controller through its RightButtonView callback. InitialiseNavigationBar stores the
 * controller, item and bar references and the display flags, then lays the views out through
 * UpdateNavigationBarButtons, ShowSearch and SetNarbarItemFrame. Only after that does it subscribe
 * to the basket controller's events, which refresh the basket bar. When the basket bar reports a
 * new price label frame, the search view is resized and the right view is rebuilt.
 * DestroyNavBarViews or Dispose must run to detach the handlers and release both views.
 */
using System;
using MonoTouch.UIKit;
using MonoTouch.Foundation;
using System.Drawing;
using CCube.IOS.Core.Extensions;
using Galtatia.iOS.UI;
using CCube.Core.Common;
using CCube.Core.ActionVOs;
using Grocery.Common;
using System.IO;

namespace Grocery.iOS
{
	public class GroceryNavBar : IGroceryNavBarView, IDisposable
	{
		protected SearchHeaderBarView searchBarHeaderView;
		/// <summary>
		/// Search header frame reused each time the search view is laid out; its width starts at
		/// 160 and is changed by UpdateSearchFrame when the price label changes size while no
		/// search view exists.
		/// </summary>
		RectangleF searchFrame = new RectangleF(0, 0, 160, 44);
		BasketBarView basketBarView;

		protected bool showSearch = false;
		protected bool showBasket = false;
		protected bool showLogo = false;
		protected bool showTitle = false;
		/// <summary>
		/// How far the basket price label has grown beyond its 100-point base width; it is only
		/// updated when the label is wider than 100, so it keeps its last value when the label
		/// shrinks back.
		/// </summary>
		public  float  changedGuidePriceLabelWidth = 0;
		protected bool showTitleLogo = false;
		protected string DefaultNavigationLogoImage = "Galtatia.UI/TitleBar/header_galtatia_logo.png";

		UINavigationController navigationController;
		UINavigationItem navigationItem;
		UINavigationBar navigationBar;
		IGroceryViewController groceryViewControllerDelegate;
		/// <summary>
		/// True while the five basket controller handlers are attached; guards against attaching
		/// them twice.
		/// </summary>
		protected bool basketHandlersAdded = false;

		public GroceryNavBar ()
		{
		}

		// This method is used to manage BasketManager event handlers and keep track of whether they have been added or removed
		protected void UpdateBasketManagerHandlers(bool add){
			// Without this state check, a second add would attach each handler again and every
			// basket event would update the bar twice; a remove when nothing is attached is
			// likewise skipped.
			if (basketHandlersAdded != add) { // Only proceed if there is a change in state
				if (add) { // Need to add all event handlers
					GroceryIOC.Resolve<IBasketController>().BasketUpdated += HandleBasketUpdated;
					GroceryIOC.Resolve<IBasketController>().BasketReset += HandleBasketReset;
					GroceryIOC.Resolve<IBasketController>().BasketItemUpdating += HandleBasketItemUpdating;
					GroceryIOC.Resolve<IBasketController>().BasketItemUpdated += HandleBasketItemUpdated;
					GroceryIOC.Resolve<IBasketController>().BasketItemsUpdated += HandleBasketItemsUpdated;
				} else { // Need to remove all event handlers
					GroceryIOC.Resolve<IBasketController>().BasketUpdated -= HandleBasketUpdated;
					GroceryIOC.Resolve<IBasketController>().BasketReset -= HandleBasketReset;
					GroceryIOC.Resolve<IBasketController>().BasketItemUpdating -= HandleBasketItemUpdating;
					GroceryIOC.Resolve<IBasketController>().BasketItemUpdated -= HandleBasketItemUpdated;
					GroceryIOC.Resolve<IBasketController>().BasketItemsUpdated -= HandleBasketItemsUpdated;
				}
				basketHandlersAdded = add;
			}
		}

		/// <summary>
		/// The three item-level events only ask the basket bar to re-check its updating state; they
		/// do nothing before the bar exists or while the basket is hidden.
		/// </summary>
		protected void HandleBasketItemsUpdated(ActionResponse response){
			if (basketBarView != null && showBasket) { 
				basketBarView.CheckUpdating ();
			}
		}

		protected void HandleBasketItemUpdated(string productId){
			if (basketBarView != null && showBasket) { 
				basketBarView.CheckUpdating ();
			}
		}

		protected void HandleBasketItemUpdating(string productId){
			if (basketBarView != null && showBasket) { 
				basketBarView.CheckUpdating ();
			}
		}

		/// <summary>
		/// A reset shows a guide price of 0 instead of reading the basket.
		/// </summary>
		public void HandleBasketReset()
		{
			if (basketBarView != null && showBasket) { 
				basketBarView.BasketUpdated (0);
			}
		}

		public void HandleBasketUpdated (ActionResponse response)
		{
			try {
				// Both a success and a failed basket change refresh the price from the
				// controller's current basket; any other status code leaves the bar as it is.
				if (response.ResponseVO.StatusCode == (int)GroceryResponseCodes.GROC_S_IM_OK || response.ResponseVO.StatusCode == (int)GroceryResponseCodes.GROC_E_FAILEDTOALTERBASKET) {
					if (showBasket 
						&& GroceryIOC.Resolve<IBasketController>().Basket() != null) {
						basketBarView.BasketUpdated (GroceryIOC.Resolve<IBasketController>().Basket().BasketGuidePrice);
					}
				}
			} catch (Exception ex) {
				CoreContext.CoreContextManager.Logger.LogMessage(CCube.Core.Logger.LogTypes.CORE_LOG_UI|CCube.Core.Logger.LogTypes.CORE_LOG_ERROR,
					CCube.Core.Logger.LogLevels.CORE_LOG_INFORMATION, string.Format("*** Exception in GroceryViewController On BasketUpdated event handler :{0}",ex.Message));
			}
		}

		/// <summary>
		/// navigationController must be non-null because its NavigationBar is read here. The views
		/// are built first, with the title logo off, and basket events are subscribed last, so the
		/// basket bar already exists when the first event arrives if showBasketButton is set.
		/// </summary>
		public void InitialiseNavigationBar(IGroceryViewController groceryViewControllerDelegate,
			UINavigationController navigationController, UINavigationItem navigationItem, bool showSearch, bool inShowLogo, 
			bool inShowTitle, bool showShopButton, bool showBasketButton)
		{
			this.groceryViewControllerDelegate = groceryViewControllerDelegate;

			this.showSearch = showSearch;
			this.showBasket = showBasketButton;
			this.navigationController = navigationController;
			this.navigationBar = navigationController.NavigationBar;
			this.showLogo = inShowLogo;
			this.showTitle = inShowTitle;
			this.navigationItem = navigationItem;

			UpdateNavigationBarButtons (this.showSearch, showTitle, false,showBasket);

			UpdateBasketManagerHandlers (true);
		}

		public void ResetNavBar()
		{
		}

		public void UpdateAmendBarStyle()
		{
		}

		/// <summary>
		/// Overwrites the display flags and rebuilds the whole right view; showLogo keeps the value
		/// set by InitialiseNavigationBar.
		/// </summary>
		public void UpdateNavigationBarButtons(bool showSearch, bool showTitle, bool showTitleLogo, bool showBasketView)
		{
			this.showSearch = showSearch;
			this.showBasket = showBasketView;
			this.showTitle = showTitle;
			this.showTitleLogo = showTitleLogo;
			ShowSearch ();
		}

		public void SetTitle(string title)
		{
		}

		public 	float ChangedGuidePriceLabelWidth(){
			return changedGuidePriceLabelWidth;
		}

		/// <summary>
		/// Requires both the basket bar and the controller's basket to exist; unlike the event
		/// handlers, it checks neither.
		/// </summary>
		public void UpdateBasketGuidePrice(){
			basketBarView.BasketUpdated (GroceryIOC.Resolve<IBasketController>().Basket().BasketGuidePrice);
		}

		public BasketBarView GetBasketBarView(){
			return basketBarView;
		}

		/// <summary>
		/// Builds a right view sized to its content, with the search view first and the basket
		/// appended to its right by InitialiseBasket. Search, title logo and title are exclusive,
		/// checked in that order. The view goes to the delegate, and SetNarbarItemFrame then
		/// replaces it with the final layout.
		/// </summary>
		public void ShowSearch(){

			float width = 0;

			searchBarHeaderView = null;
			UIView rightView = new UIView(new RectangleF(0, 0, width, 44));

			if (showSearch) {// ensure only one set of SearchHeaderBarView views
				if (searchBarHeaderView == null) {
					searchBarHeaderView = ViewExtensions.LoadViewFromNib ("SearchHeaderBarView", null) as SearchHeaderBarView;
					searchBarHeaderView.Initialise (SearchPressed, groceryViewControllerDelegate.HandleScanPressed);
				}
				searchBarHeaderView.Frame = searchFrame;
				// With the default 160-wide frame the subview is resized by 0; after
				// UpdateSearchFrame has set the frame width to 130, it is resized by 30.
				searchBarHeaderView.ResizeSubView (160 - searchFrame.Width);

				width += searchBarHeaderView.Frame.Width;

				rightView.Frame = new RectangleF (rightView.Frame.X, rightView.Frame.Y, width, rightView.Frame.Height);
				if (showSearch && (searchBarHeaderView != null)) {
					rightView.AddSubview (searchBarHeaderView);
				}
			} else if (showTitleLogo) {
				// Splits the logo path into a directory-plus-name resource and an extension
				// without its dot, as NSBundle PathForResource takes them; the default gives
				// resource Galtatia.UI/TitleBar/header_galtatia_logo and type png.
				var imageName = Path.GetFileNameWithoutExtension (DefaultNavigationLogoImage);
				var extension = Path.GetExtension (DefaultNavigationLogoImage).TrimStart ('.');
				var directoryPath = Path.GetDirectoryName (DefaultNavigationLogoImage);
				var resource = Path.Combine (directoryPath, imageName);
				var path = NSBundle.MainBundle.PathForResource (resource, extension);
				UIImageView logo = new UIImageView (UIImage.FromFile (path));
				navigationItem.TitleView = logo;
			} else if (showTitle){
				// Only the title text style is set here, and only when the delegate returns a
				// non-empty header title.
				if (!string.IsNullOrEmpty (groceryViewControllerDelegate.HeaderTitle ())) {

					UITextAttributes textAtttributes = new UITextAttributes ();
					textAtttributes.TextColor = UIColorExtensions.GaltatiaTitleTextColour ();
					textAtttributes.TextShadowOffset = new UIOffset (0, 0);
					textAtttributes.TextShadowColor = UIColor.White;
					textAtttributes.Font = UIFontExtensions.GaltatiaBoldFont (23);

					navigationBar.SetTitleTextAttributes (textAtttributes);				
				}
			}

			if (showBasket) {
				InitialiseBasket (rightView);
			}
			groceryViewControllerDelegate.RightButtonView (rightView);
			SetNarbarItemFrame();
		}

		/// <summary>
		/// Lays out the final right view: as wide as the basket bar when a title or logo is shown,
		/// otherwise 270 points. The basket is pinned to the right edge, so a 120-wide basket in
		/// 270 sits at x 150. The search view is resized by the basket width minus 97, clamped at
		/// 0, so 120 gives 23. Adding the existing views here moves them out of the view built by
		/// ShowSearch.
		/// </summary>
		void SetNarbarItemFrame(){
			RectangleF narbarItemRect;
			if (showTitle||showLogo) {
				narbarItemRect = new RectangleF (0, 0, basketBarView == null ? 0 : basketBarView.Frame.Width, 44);
			} else {
				narbarItemRect = new RectangleF (0, 0, 270, 44); 
			}
			UIView rightView = new UIView(narbarItemRect);
			if (showSearch) {// ensure only one set of SearchHeaderBarView views
				if (searchBarHeaderView == null) {
					searchBarHeaderView = ViewExtensions.LoadViewFromNib ("SearchHeaderBarView", null) as SearchHeaderBarView;
					searchBarHeaderView.Initialise (SearchPressed, groceryViewControllerDelegate.HandleScanPressed);
				}
				float searchWidth = basketBarView == null ? 0 : basketBarView.Frame.Width-97;
				if (searchWidth < 0) searchWidth = 0;
				searchBarHeaderView.Frame = searchFrame;
				searchBarHeaderView.ResizeSubView (searchWidth);
				if (showSearch && (searchBarHeaderView != null)) {
					rightView.AddSubview (searchBarHeaderView);
				}
			}
			if (showBasket && (basketBarView != null)) {
				basketBarView.Frame = new RectangleF (rightView.Frame.Right - basketBarView.Frame.Width, 0, basketBarView.Frame.Width, basketBarView.Frame.Height);
				rightView.AddSubview (basketBarView);
			}

			groceryViewControllerDelegate.RightButtonView (rightView);
		}

		/// <summary>
		/// Creates the basket bar only once and subscribes to its label frame event at that moment,
		/// matching the single unsubscribe in DestroyBasketBarView.
		/// </summary>
		void InitialiseBasket(UIView theView)
		{
			if (showBasket) {
				if (basketBarView == null) {
					basketBarView = ViewExtensions.LoadViewFromNib ("BasketBarView", theView) as BasketBarView;
					basketBarView.Initialise(HandleBasketButtonPressed);
					basketBarView.BasketGuidePriceLabelFrameUpdate += BasketGuidePriceLabelFrameUpdateHandling;
				}

				// The guide price is filled in only when the user is signed in and a basket
				// exists; otherwise the bar keeps what it last showed.
				if (GroceryIOC.Resolve<IGroceryController>().SignedIn()) {
					if (GroceryIOC.Resolve<IBasketController>().Basket() != null) {
						basketBarView.BasketUpdated (GroceryIOC.Resolve<IBasketController>().Basket().BasketGuidePrice);
					}
				}
				// Appends the basket to the right of the current content and widens the view by
				// the basket's width: a 160-wide search view and a 120-wide basket give the basket
				// x 160 in a 280-wide view.
				basketBarView.Frame =new RectangleF (theView.Frame.Right, 0, basketBarView.Frame.Width, basketBarView.Frame.Height);
				theView.Frame = new RectangleF (0, 0, basketBarView.Frame.Width + theView.Frame.Width, 44);
				theView.AddSubview (basketBarView);
			}
		}

		public void HandleBasketButtonPressed(object sender,EventArgs e)
		{
			groceryViewControllerDelegate.BasketButtonPressed (sender, e);
		}

		/// <summary>
		/// Price label width beyond 100 is taken from the search view. A 130-wide label shrinks
		/// search to 130 and resizes its subview by 30, while a label under 100 gives a negative
		/// increment and a wider search. With no search view, the width is kept in searchFrame for
		/// the next ShowSearch.
		/// </summary>
		public void UpdateSearchFrame(RectangleF newBasketGuidePriceLabelFrame){
			float incrementedWidth = newBasketGuidePriceLabelFrame.Width - 100;
			if (searchBarHeaderView != null) {
				searchBarHeaderView.Frame = new RectangleF (searchBarHeaderView.Frame.X, searchBarHeaderView.Frame.Y, 160 - incrementedWidth, searchBarHeaderView.Frame.Height);
				searchBarHeaderView.ResizeSubView (incrementedWidth);
			} else {
				searchFrame = new RectangleF (searchFrame.X, searchFrame.Y, 160 - incrementedWidth , searchFrame.Height);
			}
			SetNarbarItemFrame ();
		}

		/// <summary>
		/// Reuses the last term of the first SearchViewController in the navigation stack, matched
		/// by type name, and tells the new controller to replace it; the push is not animated.
		/// </summary>
		protected virtual void SearchPressed(object sender,EventArgs e)
		{
			bool replacePrevious = false;
			string previousSearchTerm = string.Empty;

			foreach (UIViewController viewController in navigationController.ViewControllers) {
				if (viewController.GetType ().Name.Equals (typeof(SearchViewController).Name)) {
					previousSearchTerm = (viewController as SearchViewController).LastSearchTerm ();
					replacePrevious = true;
					break;
				}
			}
			navigationController.PushViewController(new SearchViewController(replacePrevious, previousSearchTerm, false),false);
		}

		/// <summary>
		/// Handlers are detached first; the views are then removed, disposed and nulled, so a later
		/// ShowSearch or InitialiseBasket loads fresh ones.
		/// </summary>
		public void DestroyNavBarViews()
		{
			UpdateBasketManagerHandlers (false);

			DestroySearchBarHeaderView ();
			DestroyBasketBarView ();
		}

		protected void DestroyBasketBarView()
		{
			if (basketBarView != null)
			{
				// Unsubscribing before disposal removes the basket bar's reference to this
				// object's handler.
				basketBarView.BasketGuidePriceLabelFrameUpdate -= BasketGuidePriceLabelFrameUpdateHandling;
				basketBarView.RemoveFromSuperview();
				basketBarView.Dispose();
				basketBarView = null;
			}
		}

		protected void DestroySearchBarHeaderView()
		{
			if (searchBarHeaderView != null)
			{
				searchBarHeaderView.RemoveFromSuperview();
				searchBarHeaderView.Dispose();
				searchBarHeaderView = null;
			}
		}

		/// <summary>
		/// After this the delegate and navigation references are null, so the layout methods must
		/// not be called again.
		/// </summary>
		public void Dispose()
		{
			DestroyNavBarViews();
			navigationBar = null;
			navigationController = null;
			navigationItem = null;
			groceryViewControllerDelegate = null;
		}

		public void ShowSearchHeader()
		{
		}

		/// <summary>
		/// Records the label's width beyond 100, then relays the new frame to UpdateSearchFrame,
		/// which rebuilds the layout.
		/// </summary>
		private void BasketGuidePriceLabelFrameUpdateHandling(RectangleF newBasketGuidePriceLabelFrame)
		{
			if(newBasketGuidePriceLabelFrame.Width > 100){
				changedGuidePriceLabelWidth = (newBasketGuidePriceLabelFrame.Width - 100);
			}
			UpdateSearchFrame(newBasketGuidePriceLabelFrame);
		}
	}
}
