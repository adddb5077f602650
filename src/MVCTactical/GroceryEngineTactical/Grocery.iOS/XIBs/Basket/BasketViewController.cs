/*
 * Shows the grocery basket as a list (table view) or a grid (collection view) beneath a
 * collapsible header. The header holds a summary view and a drop-down panel with "empty basket"
 * and "substitute all" buttons. Below the content sit a chosen-slot bar and a bottom checkout
 * banner. Basket data comes from IBasketController, resolved through GroceryIOC; the overridden
 * Handle… callbacks reload both views, refresh the summary and enable or disable buttons, and
 * CheckEmptyState then swaps in an empty-state view. Both views stay in the hierarchy:
 * basketToggleBarButton.Tag records which one is visible, and Scrolled, DropDownButtonPressed and
 * ShowSlotDetails keep their frames between the header bottom and the slot bar. ViewDidLoad reads
 * bottomBannerView and basketToggleBarButton, so CreateBottomBannerView and UpdateNavigationBar
 * must have run by the time base.ViewDidLoad returns.
 */
using CCube.Core.ActionVOs;
using CCube.Grocery.Entity.Tactical;
using CCube.IOS.Core.Extensions;
using MonoTouch.Foundation;
using Grocery.Common;
using Grocery.Resources;
using System;
using System.Drawing;
using System.Linq;
using Galtatia.iOS.UI;
using MonoTouch.UIKit;

namespace Grocery.iOS
{
	[Register ("BasketViewController")]
	public partial class BasketViewController : BasketBaseViewController, IBasketTableViewDelegate, IBookingSlotContinueDelegate
	{
		private readonly PointF ChosenSlotSummaryLocation = new PointF (0, 390);
		private BasketSummaryView basketSummaryView;
		private ChosenSlotSummaryView chosenSlotSummaryView;
		private GroceryProgressView progressView;
		private BottomBannerView bottomBannerView;
		private UIView headerView;
		/// <summary>
		/// Last horizontal pan translation seen by HandlePan; each new translation is compared with
		/// it to tell the direction of movement.
		/// </summary>
		private float lastOffset;
		/// <summary>
		/// True while progressView is on screen; lets ShowProgress add the overlay only once and
		/// remove it only once.
		/// </summary>
		private bool showingProgress = false;
		/// <summary>
		/// Whether the chosen-slot bar is raised above the banner; ChosenSlotSummaryTop and
		/// ShowSlotDetails read it, and only ShowSlotDetails changes it.
		/// </summary>
		private bool showingSlot = false;
		/// <summary>
		/// Direction of the last pan step: true when the translation shrank (finger moving left).
		/// It is handed to AppDelegate.ShowBasket when the gesture ends.
		/// </summary>
		private bool ShowBasket;
		private EmptyStateView emptyStateView;

		/// <summary>
		/// True while the drop-down panel with the two basket buttons is open under the summary.
		/// </summary>
		private bool dropDownFlag = false;

		private UIButton emptyBasketButton;
		private UIButton substituteAllButton;

		private const string TruckIconPath = "Images/Basket/truck_icon.png";
		private const string ClickAndCollectIconPath = "Images/Basket/truck_icon.png";

		private const string BasketEmptyImagePath = "Images/PLP/basket_empty_icon.png";

		private const string EmptyBasketGuidePrice = "£0.00";
		/// <summary>
		/// Height kept free at the bottom in amend-order mode; ChosenSlotSummaryTop measures from
		/// View height minus this instead of from the banner top.
		/// </summary>
		private const float AmendBarHeight = 72;

		private UIButton basketToggleBarButton;

		/// <summary>
		/// Set false once Scrolled starts pushing the header up, and true again when the header
		/// returns to Y 0; ResetBasketFramesOnNonScrollable only restores the header while it is
		/// false.
		/// </summary>
		private bool basketSummaryShow = true;

		/// <summary>
		/// Replaced on every ViewDidAppear and removed in ViewDidDisappear, so the navigation bar
		/// carries one such recognizer at a time.
		/// </summary>
		private UIPanGestureRecognizer navigationBarGesture = new UIPanGestureRecognizer ();

		/// <summary>
		/// Closed Y of dropDownView inside headerView. basketSummaryView is added after it and so
		/// sits on top, and headerView clips to its bounds, which keeps the closed panel out of
		/// sight.
		/// </summary>
		private const float InitialDropDownY = 11;

		private bool readyForCheckoutEventsAdded = false;
		private bool justCheckEventsAdded = false;

		private bool waitingForBookSlotJustChecking = false;

		private bool SurchargeManagerEventHandlerRegistered;
		private string surchargeHeaderText;
		private bool surchargeMessageTracked = false;

		/// <summary>
		/// Values stored in basketToggleBarButton.Tag to record the view currently shown: 0 for
		/// grid, 1 for list.
		/// </summary>
		public enum ToggleIndex
		{
			ToggleGrid = 0,
			ToggleList = 1
		}

		public BasketViewController () : base ("BasketViewController", null)
		{
		}

		public override void DidReceiveMemoryWarning ()
		{
			base.DidReceiveMemoryWarning ();
		}

		public override void ViewDidAppear (bool animated)
		{
			base.ViewDidAppear (animated);
			// Each appearance adds a fresh navigation-bar pan; ViewDidDisappear removes it again.
			AddPanGestureForNavigationbar ();
		}

		public override void ViewDidDisappear (bool animated)
		{
			base.ViewDidDisappear (animated);
			removePanGestureForNavigationbar ();
		}

        public override void ViewWillDisappear(bool animated)
        {
            base.ViewWillDisappear(animated);

            // Pairs with ViewWillAppear: the amend-order bar is shown only while this screen is
            // visible in amend mode.
            if (groceryController.IsInAmendOrderMode())
            {
                AppDelegate.Instance().ShowAmendOrderBar(false);
            }
        }

        public override void ViewWillAppear(bool animated)
        {
            base.ViewWillAppear(animated);

            if (groceryController.IsInAmendOrderMode())
            {
                AppDelegate.Instance().ShowAmendOrderBar(true);
            }
        }



		/// <summary>
		/// Set by Scrolled when it changes ContentOffset itself, so that the scroll callback this
		/// triggers is skipped once instead of moving the header again.
		/// </summary>
		private bool ignoreNext = false;

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();

			// The summary is built with the current basket, Clubcard points and multi-buy savings,
			// plus the handler that opens and closes the drop-down.
			basketSummaryView = Galtatia.iOS.UI.UIViewExtensions.LoadViewFromNib ("BasketSummaryView", View) as BasketSummaryView;
			basketSummaryView.Initialise (GroceryIOC.Resolve<IBasketController>().Basket (), GroceryIOC.Resolve<IBasketController> ().TotalClubcardPoints (), GroceryIOC.Resolve<IBasketController>().MultiBuySavings(), new EventHandler (DropDownButtonPressed));

			// headerView wraps the summary and the drop-down and starts with the summary's frame.
			// Because it clips, the drop-down stays hidden until DropDownButtonPressed makes
			// headerView taller.
			headerView = new UIView (basketSummaryView.Frame);
			headerView.BackgroundColor = UIColor.Clear;
			headerView.AddSubview (dropDownView);
			headerView.AddSubview (basketSummaryView);
			headerView.ClipsToBounds = true;

			View.AddSubview (headerView);

			basketTableView.ClipsToBounds = false;
			basketGridCollectionView.ClipsToBounds = false;
			chosenSlotSummaryView = Galtatia.iOS.UI.UIViewExtensions.LoadViewFromNib ("ChosenSlotSummaryView", View) as ChosenSlotSummaryView;
			chosenSlotSummaryView.Initialise (null, new EventHandler (HandleSlotPressed));
			// The starting Y comes from ChosenSlotSummaryTop, which reads bottomBannerView.Frame,
			// so the banner must already exist at this point.
			chosenSlotSummaryView.Frame = new RectangleF (0, ChosenSlotSummaryTop (showingSlot), chosenSlotSummaryView.Frame.Size.Width, chosenSlotSummaryView.Frame.Size.Height);

			// Placed above both the list and the grid so the slot bar overlays whichever of them
			// is visible.
			View.InsertSubviewAbove (chosenSlotSummaryView, basketTableView);
			View.InsertSubviewAbove (chosenSlotSummaryView, basketGridCollectionView);

			basketTableView.Source = new BasketTableViewSource (this);
			basketTableView.RegisterClassForCellReuse (typeof(BasketTableViewCell), new NSString ("BasketTableViewCell"));



            // The grid uses a plain flow layout; its cells and its surcharge section header come
            // from nibs, registered under the identifiers given here.
            UICollectionViewFlowLayout layout = new UICollectionViewFlowLayout ();


			UINib nib = UINib.FromName ("BasketGridViewCell", null);
			basketGridCollectionView.RegisterNibForCell (nib, new NSString ("BasketGridViewCell"));
            basketGridCollectionView.RegisterNibForSupplementaryView (UINib.FromName ("SurchargeViewGridCell", null), UICollectionElementKindSection.Header, new NSString ("SurchargeViewGridCell"));

            basketGridCollectionView.SetCollectionViewLayout (layout, false);
			basketGridCollectionView.Source = new BasketGridViewSource(this);
			basketGridCollectionView.Delegate = new BasketGridViewDelegate (this);
     
            // Both buttons sit side by side in dropDownView, 152 points wide each, at x 5 and x
            // 163 (5 + 152 + a 6 point gap).
            emptyBasketButton = GaltatiaButtonExtensions.GaltatiaGreyBoldButton(GroceryResources.Avocado_Empty_basket, new SizeF (310,30));
			emptyBasketButton.Frame = new RectangleF (5, 6, 152, 30);
			dropDownView.AddSubview (emptyBasketButton);
			emptyBasketButton.TouchUpInside += EmptyBasket;
            substituteAllButton = GaltatiaButtonExtensions.GaltatiaGreyBoldButton (GroceryResources.BasketChangeAllSubstitution, new SizeF (310,30));
			substituteAllButton.Frame = new RectangleF (163, 6, 152, 30);
			dropDownView.AddSubview (substituteAllButton);
			substituteAllButton.TouchUpInside += ChangeAllSubstitution;

			// When the app option hides substitutions, the substitute button is hidden and the
			// empty-basket button widens to 296 points at x 12 to fill the row.
			if (GroceryIOC.Resolve<IAppOptions> ().GetApplicationOption (ApplicationOption.HideSubstituteAndPickerNote)) {
				substituteAllButton.Hidden = true;
				emptyBasketButton.Frame = new RectangleF (12, 6, 296, 30);
			} else {
				substituteAllButton.Hidden = false;
				emptyBasketButton.Frame = new RectangleF (5, 6, 152, 30);
			}

			leftBarButton.AccessibilityLabel = GroceryResources.AVOCADO_ACCESSIBILITY_CLOSE_BASKET;
			// Uses bottomBannerView and basketToggleBarButton, which CreateBottomBannerView and
			// UpdateNavigationBar create, so both must have run first.
			AddAccessibilityIDs ();
		}

		private void AddAccessibilityIDs()
		{
			emptyBasketButton.SetAccessibilityId("empty_basket");
			substituteAllButton.SetAccessibilityId("substitution_btn");
			bottomBannerView.SetBannerButtonAccessibilityID("check_out_btn");
			chosenSlotSummaryView.SetAccessibilityIDs("slot_info_layout");
			basketToggleBarButton.SetAccessibilityId("ViewToggler");
			leftBarButton.SetAccessibilityId("action_bar_up_navigation");
			View.SetAccessibilityId("Basket_home_accessibility_id");
		}

		public override void CreateBottomBannerView ()
		{
			// The banner is built only once until DestroyBottomBannerView clears it. It is pinned
			// to the bottom of View, and both content views are cut so their bottoms meet its top.
			// Example: View height 568 and banner height 60 put the banner at Y 508, so a table at
			// Y 100 becomes 408 high.
			if (bottomBannerView == null) {
				bottomBannerView = Galtatia.iOS.UI.UIViewExtensions.LoadViewFromNib ("BottomBannerView", View) as BottomBannerView;
				bottomBannerView.Initialise (GroceryResources.CHECKOUT, new EventHandler (CheckoutPressed), false);
				bottomBannerView.Frame = new RectangleF (0, this.View.Frame.Height - bottomBannerView.Frame.Height, bottomBannerView.Frame.Width, bottomBannerView.Frame.Height);
				basketTableView.Frame = new RectangleF (basketTableView.Frame.X, basketTableView.Frame.Y, basketTableView.Frame.Width, bottomBannerView.Frame.Top - basketTableView.Frame.Y);
				basketGridCollectionView.Frame = new RectangleF (basketGridCollectionView.Frame.X, basketGridCollectionView.Frame.Y, basketGridCollectionView.Frame.Width, bottomBannerView.Frame.Top - basketGridCollectionView.Frame.Y);
				View.AddSubview (bottomBannerView);

			}
		}

		public override void DestroyBottomBannerView ()
		{
			if (bottomBannerView != null) {
				bottomBannerView.RemoveFromSuperview ();
				bottomBannerView.Dispose ();
				bottomBannerView = null;
			}
		}

		/// <summary>
		/// Pan on the whole view. CloseBasketSwipe lets only touches in the left tenth of the width
		/// start it, e.g. x below 32 on a 320-wide view.
		/// </summary>
		public override void AddPanGesture()
		{
			var gesture = new UIPanGestureRecognizer();
			gesture.AddTarget(() => HandlePan(gesture));
			gesture.ShouldReceiveTouch += CloseBasketSwipe;
			View.AddGestureRecognizer(gesture);
		}

		private bool CloseBasketSwipe(UIGestureRecognizer r, UITouch t)
		{
			return t.LocationInView(View).X < View.Frame.Width / 10;
		}

		private void AddPanGestureForNavigationbar()
		{
			// Stored in the field so that removePanGestureForNavigationbar removes this same
			// instance.
			navigationBarGesture = new UIPanGestureRecognizer();
			navigationBarGesture.AddTarget(() => HandlePan(navigationBarGesture));
			navigationBarGesture.ShouldReceiveTouch += CloseBasket;
			NavigationController.NavigationBar.AddGestureRecognizer(navigationBarGesture);

		}
		/// <summary>
		/// Same left-tenth rule as CloseBasketSwipe, but measured in the navigation bar's
		/// coordinates.
		/// </summary>
		private bool CloseBasket(UIGestureRecognizer r, UITouch t)
		{
			return t.LocationInView(NavigationController.NavigationBar).X < NavigationController.NavigationBar.Frame.Width / 10;
		}

		private void removePanGestureForNavigationbar()
		{
			NavigationController.NavigationBar.RemoveGestureRecognizer(navigationBarGesture);
		}

		/// <summary>
		/// Turns a horizontal pan into basket panning. Began records the starting translation. Each
		/// later move strictly between 0 and 320 that differs from the last one updates ShowBasket
		/// and is forwarded to HandleBasketPanning. Ended passes the final ShowBasket to
		/// AppDelegate.ShowBasket. Example: translations 50 then 40 give ShowBasket true; 40 then
		/// 60 give false.
		/// </summary>
		public override void HandlePan (UIPanGestureRecognizer recognizer)
		{
			float offsetX = recognizer.TranslationInView (View).X;

			if (recognizer.State == UIGestureRecognizerState.Began) {
				lastOffset = offsetX;
			} else if (recognizer.State == UIGestureRecognizerState.Ended) {
				AppDelegate.Instance ().ShowBasket (ShowBasket);
			} else if (recognizer.State != UIGestureRecognizerState.Cancelled || recognizer.State != UIGestureRecognizerState.Possible || recognizer.State != UIGestureRecognizerState.Failed) {
				// Translations at or below 0 or at or above 320 are ignored, and a repeated value
				// is skipped, so HandleBasketPanning runs only on real movement inside that range.
				if (offsetX > 0 && offsetX < 320) {
					if (offsetX != lastOffset) {
						if (offsetX < lastOffset) {
							ShowBasket = true;
						} else {
							ShowBasket = false;
						}

						lastOffset = offsetX;

						AppDelegate.Instance ().HandleBasketPanning (offsetX);
					}
				}
			}
		}

		/// <summary>
		/// Resets the screen each time the basket is about to be shown: the drop-down is closed,
		/// both views scroll to the top, the downloaded flag is cleared, and the slot and items are
		/// refreshed.
		/// </summary>
		public override void ShowBasketPrerequisites ()
		{
			HideDropDownControls ();

			basketTableView.SetContentOffset (PointF.Empty, false);
			basketGridCollectionView.SetContentOffset (PointF.Empty, false);

			basketItemsProductsDownloaded = false;

			slotController.RefreshChosenSlot ();
			GroceryIOC.Resolve<IBasketController> ().RefreshBasketItems ();
			BasketEntity entity = GroceryIOC.Resolve<IBasketController> ().Basket ();

			// The progress overlay and a second item refresh happen when there is nothing to show
			// yet: there is no basket, the basket counts items but the item list is empty, or the
			// basket has zero items. A basket with items already loaded refreshes with no overlay.
			if (entity == null) {
				AppDelegate.Instance ().ShowProgress (true);
				GroceryIOC.Resolve<IBasketController> ().RefreshBasketItems ();
			} 
			else {
				if (entity.TotalItemsCount > 0)
				{
					if (GroceryIOC.Resolve<IBasketController> ().BasketItems ().Count () == 0) {
						AppDelegate.Instance ().ShowProgress (true);
						GroceryIOC.Resolve<IBasketController> ().RefreshBasketItems ();
					}
				}
				else
				{
					AppDelegate.Instance ().ShowProgress (true);
					GroceryIOC.Resolve<IBasketController> ().RefreshBasketItems ();
				}
			}

            if (groceryController.IsInAmendOrderMode())
            {
                AppDelegate.Instance().ShowAmendOrderBar(true);
            }
            else
            {
                AppDelegate.Instance().ShowAmendOrderBar(false);
            }

			// The previous page name is kept before "Basket" is tracked as the new page.
			GroceryIOC.Resolve<IAnalyticsController> ().KeepPreviousPageName ();
			GroceryIOC.Resolve<IAnalyticsController> ().TrackPageName ("Basket", false);


			// The flag and text stored here are what ShouldShowSurcharge and SurchargeHeaderText
			// return later.
			if (surchargeController.IsSurchargeApplied () ) {
				GroceryIOC.Resolve<IAnalyticsController> ().TrackSurchargeMessage();
                surchargeMessageTracked = true;

				this.shouldShowSurchargeHeader = true;
				this.surchargeHeaderText = surchargeController.SurchargeMessage();
			} else
				this.shouldShowSurchargeHeader = false;

			// The slot bar is placed again because amend mode, and with it the bottom reference,
			// may have changed since the last showing.
			float yPosition = ChosenSlotSummaryTop (showingSlot);
			chosenSlotSummaryView.Frame = new RectangleF (chosenSlotSummaryView.Frame.X, yPosition, chosenSlotSummaryView.Frame.Width, chosenSlotSummaryView.Frame.Height);
		}

		/// <summary>
		/// Returns the Y for the top of the slot bar. It starts at the banner top, uses View height
		/// minus AmendBarHeight in amend mode, and when showing subtracts the bar's height.
		/// Example: View 568, amend mode, bar 50, showing gives 568 - 72 - 50 = 446.
		/// </summary>
		private float ChosenSlotSummaryTop(bool showing)
		{
			float yPosition = bottomBannerView.Frame.Top;

			if (groceryController.IsInAmendOrderMode())
			{
				yPosition = View.Frame.Height - AmendBarHeight;
			}

			if (showing)
			{
				yPosition = yPosition - chosenSlotSummaryView.Frame.Height;
			}
			return yPosition;
		}

		/// <summary>
		/// Each show loads a new overlay covering View's frame, and each hide disposes it. The
		/// showingProgress guard makes repeated calls with the same value do nothing.
		/// </summary>
		public override void ShowProgress(bool show)
		{
			if (show) {
				if (!showingProgress) {
					progressView = (GroceryProgressView)CCube.IOS.Core.Extensions.ViewExtensions.LoadViewFromNib ("GroceryProgressView");
					progressView.Frame = View.Frame;
					View.AddSubview (progressView);
					progressView.ShowProgress (true);
					showingProgress = true;
				}
			}
			else {
				if (showingProgress) {
					progressView.ShowProgress (false);
					progressView.RemoveFromSuperview ();
					progressView.Dispose ();
					progressView = null;
					showingProgress = false;
				}
			}
		}

        /// <summary>
        /// index counts positions in BasketItems; unavailable items open no details. Otherwise a
        /// product built from the basket line is pushed in a details screen.
        /// </summary>
        public override void ShowProductDetailForIndex(int index)
        {
            BasketLineItemEntity item = GroceryIOC.Resolve<IBasketController>().BasketItems().ElementAt(index);
            if (item.IsAvailable)
            {
                if (item != null)
                {
                    ProductDetailsViewController productDetails = new ProductDetailsViewController(new ProductDetailProvider(GroceryIOC.Resolve<IBasketController>().CreateProductFromBasketItem(item)), true, false, true);
                    NavigationController.PushViewController(productDetails, true);
                }
            }
        }


		/// <summary>
		/// Slides the header up while content scrolls down and back down while it scrolls up. The
		/// visible view's top follows the header bottom, so the content gains the header's space.
		/// The visible view is picked from the toggle button's Tag.
		/// </summary>
		public override void Scrolled (float lastOffset, float newOffset)
		{
			if (ignoreNext) {
				ignoreNext = false;
				return;
			}

            UIScrollView view = null;
            int toggleIndex = this.basketToggleBarButton.Tag;
            if (toggleIndex == (int)ToggleIndex.ToggleGrid)
            {
                view = basketGridCollectionView;
            }
            else
            {
                view = basketTableView;
            }
            // Nothing moves when the content fits in the view plus header height while the header
            // is fully shown. Example: frame 400, header 80, content 450 is less than 480, so the
            // method returns.
            if (headerView == null || (view.ContentSize.Height < view.Frame.Height + headerView.Frame.Height && headerView.Frame.Y >= 0))
                return;

            // Positive when the offset grew, i.e. the content scrolled down.
            var diff = newOffset - lastOffset;

			if (lastOffset < newOffset) {
				// Scrolling down
				if (headerView.Frame.Top > -headerView.Frame.Height) {
					// Scroll it up out of view
					if (view.ContentOffset.Y > 0) {
						// The header moves up by diff and is clamped at minus its height, so it
						// stops once fully hidden.
						var frame = new RectangleF (headerView.Frame.X, headerView.Frame.Y - diff,
							headerView.Frame.Width, headerView.Frame.Height);
						basketSummaryShow = false;

						if (frame.Y < -(headerView.Frame.Height)) {
							frame.Y = -(headerView.Frame.Height);
						}	

						if (headerView.Frame.Y != frame.Y) {
							headerView.Frame = frame;
							// The view's top follows the header bottom while its bottom stays put,
							// so its height grows by however far the header moved.
							view.Frame = new RectangleF (view.Frame.X, frame.Bottom, view.Frame.Width, view.Frame.Bottom - frame.Bottom);
							ignoreNext = true;
							// Subtracting diff from the offset holds the content in place on
							// screen while the view itself moves; ignoreNext stops the resulting
							// callback from moving the header a second time.
							view.ContentOffset = new PointF (view.ContentOffset.X, view.ContentOffset.Y - diff);
                            if(toggleIndex == (int)ToggleIndex.ToggleGrid)
                            {
                                // After its frame changes, the grid has its data reloaded; the
                                // list does not.
                                basketGridCollectionView.ReloadData();
                            }
						}
					}
				}
			}
			else if (lastOffset > newOffset) {

				// Scrolling up
				if (headerView.Frame.Top < 0) {
					// Scroll it down into view
					if (view.ContentOffset.Y < view.ContentSize.Height - view.Frame.Height) {
						var frame = new RectangleF (headerView.Frame.X, headerView.Frame.Y - diff,
							headerView.Frame.Width, headerView.Frame.Height);

						// Clamped at 0; reaching the top marks the summary as shown again.
						if (frame.Y > 0) {
							frame.Y = 0;
							basketSummaryShow = true;
						}

						if (headerView.Frame.Y != frame.Y) {
							headerView.Frame = frame;
							view.Frame = new RectangleF (view.Frame.X, frame.Bottom, view.Frame.Width, view.Frame.Bottom - frame.Bottom);
							ignoreNext = true;
							view.ContentOffset = new PointF (view.ContentOffset.X, view.ContentOffset.Y - diff);

                            if(toggleIndex == (int)ToggleIndex.ToggleGrid)
                            {
                                basketGridCollectionView.ReloadData();
                            }
						}
					}
				}
			}
		}

		/// <summary>
		/// Shows the substitution popup for the product as a modal through AppDelegate.
		/// </summary>
		public override void ShowSubstitutionPopUP(BasketLineItemEntity Product, RectangleF  position, int index)
		{
			SubstituteItemViewController popup = new SubstituteItemViewController (Product);
			AppDelegate.Instance ().ShowModalViewController (popup, true, false);
		}

		public override void ShowPickerNotePopUP(BasketLineItemEntity Product, RectangleF position, int index)
		{
			PickernoteViewController popup = new PickernoteViewController (Product);
			AppDelegate.Instance ().ShowModalViewController (popup, true, false);
		}

		/// <summary>
		/// Returns the flag set by ShowBasketPrerequisites, ShowSurchageMessageView or
		/// HideSurchageMessageView.
		/// </summary>
		public override bool ShouldShowSurcharge ()
		{
			return shouldShowSurchargeHeader;
		}

		public override string SurchargeHeaderText ()
		{
			return surchargeHeaderText;
		}

		/// <summary>
		/// Swaps subscriptions, from sign-out to sign-in, then returns to list mode and lowers the
		/// slot bar.
		/// </summary>
		public override void HandleUserSignedOut ()
		{
			groceryController.UserSignedOut -= HandleUserSignedOut;
			groceryController.UserSignedIn += HandleUserSignedIn;

			ResetToggleToDefault ();
			ShowSlotDetails (false);
		}

		/// <summary>
		/// Sets the title style and builds both bar buttons. basketToggleBarButton starts in list
		/// mode (Tag ToggleList) and sits at x 37 inside a 100 by 44 clear container on the right.
		/// </summary>
		public override void UpdateNavigationBar ()
		{
			Title = GroceryResources.Avocado_Basket_Title;

			var uiTextAttributes = new UITextAttributes();
			uiTextAttributes.TextColor = UIColorExtensions.GaltatiaTitleTextColour();
			uiTextAttributes.TextShadowOffset = new UIOffset(0, 0);
			uiTextAttributes.TextShadowColor = UIColor.White;
			uiTextAttributes.Font = UIFontExtensions.GaltatiaBoldFont(23f);


			NavigationController.NavigationBar.SetTitleTextAttributes (uiTextAttributes);

			leftBarButton = new UIButton (UIButtonType.Custom);
			UIImage image = UIImage.FromBundle ("Galtatia.UI/TitleBar/header_btn_back.png");
			leftBarButton.SetImage (image, UIControlState.Normal);
			leftBarButton.Frame = new RectangleF (0, 0, image.Size.Width, image.Size.Height);
			leftBarButton.BackgroundColor = UIColor.Clear;
			leftBarButton.TouchUpInside += BasketButtonsPressed;

			basketToggleBarButton = new UIButton (UIButtonType.Custom);
			image = UIImage.FromBundle ("Images/Basket/toggle_button_LIST.png");
			basketToggleBarButton.SetImage (image, UIControlState.Normal);

			basketToggleBarButton.SetImage (UIImage.FromBundle ("Images/Basket/toggle_button_press.png"), UIControlState.Highlighted);
			basketToggleBarButton.Frame = new RectangleF (37, 8, image.Size.Width, image.Size.Height);
			basketToggleBarButton.BackgroundColor = UIColor.Clear;
			basketToggleBarButton.Tag = (int)ToggleIndex.ToggleList;
			basketToggleBarButton.TouchUpInside += ToggleViews;

			var container = new UIView (new RectangleF (0, 0, 100, 44));
			container.BackgroundColor = UIColor.Clear;
			container.AddSubviews (basketToggleBarButton);


			SetLeftButton (leftBarButton);
			SetRightButton (container);
		}

		/// <summary>
		/// Back to list mode: the list becomes opaque and the grid fully transparent; both stay in
		/// the view hierarchy.
		/// </summary>
		public void ResetToggleToDefault ()
		{
			basketToggleBarButton.Tag = (int)ToggleIndex.ToggleList;

			var image = UIImage.FromBundle ("Images/Basket/toggle_button_LIST.png");
			basketToggleBarButton.SetImage (image, UIControlState.Normal);
			basketToggleBarButton.Frame = new RectangleF (37, 8, image.Size.Width, image.Size.Height);
			basketTableView.Alpha = 1;
			basketGridCollectionView.Alpha = 0;
			basketTableView.ReloadData();
		}

		/// <summary>
		/// Flips between list and grid according to Tag, swaps the button image to match the new
		/// mode and tracks the chosen mode in analytics. Switching to the grid first restores the
		/// header if the grid's content fits without scrolling.
		/// </summary>
		private void ToggleViews(object sender, EventArgs e)
		{
			int tableViewAlpha = 0, gridViewAlpha = 0;
			int toggleId = basketToggleBarButton.Tag;

			UIImage image = null;
			if (toggleId != (int)ToggleIndex.ToggleGrid)
			{
				tableViewAlpha = 0;
				gridViewAlpha = 1;
                toggleId = (int)ToggleIndex.ToggleGrid;
				image = UIImage.FromBundle("Images/Basket/toggle_button_GRID.png");
				GroceryIOC.Resolve<IAnalyticsController>().TrackBasketView(BasketViewType.GridView);
                ResetBasketFramesOnNonScrollable(basketGridCollectionView);
			}
			else
			{
				tableViewAlpha = 1;
				gridViewAlpha = 0;
                toggleId = (int)ToggleIndex.ToggleList;
				GroceryIOC.Resolve<IAnalyticsController>().TrackBasketView(BasketViewType.ListView);
				image = UIImage.FromBundle("Images/Basket/toggle_button_LIST.png");
			}

			basketToggleBarButton.Tag = toggleId;
			basketToggleBarButton.Frame = new RectangleF(37, 8, image.Size.Width, image.Size.Height);
			basketToggleBarButton.SetImage(image, UIControlState.Normal);
			
			// tableViewAlpha equals 1 (ToggleList) exactly when switching to the list, so the view
			// coming in always takes the frame of the view going out, keeping any header offset
			// applied by Scrolled.
			if (tableViewAlpha == (int)ToggleIndex.ToggleList)
			{
				basketTableView.Frame = basketGridCollectionView.Frame;
			}
			else
			{
				basketGridCollectionView.Frame = basketTableView.Frame;

			}

			// A 0.3 second linear crossfade of the alphas, with both views reloaded.
			UIView.Animate(0.3, 0, UIViewAnimationOptions.CurveLinear, () =>
				{
					basketTableView.Alpha = tableViewAlpha;
					basketGridCollectionView.Alpha = gridViewAlpha;
					basketTableView.ReloadData();
					basketGridCollectionView.ReloadData();

				},
				() => { });
		}

		/// <summary>
		/// When the view plus header height holds all the content and the header is partly hidden,
		/// the content cannot scroll far enough to bring the header back. The header is then reset
		/// to Y 0, and both views fill from its bottom to the slot bar top. Example: frame 400,
		/// header 80, content 450, and 480 is at least 450.
		/// </summary>
		public void ResetBasketFramesOnNonScrollable(UIScrollView view)
		{
            if (view.Frame.Height + headerView.Frame.Height >= view.ContentSize.Height && headerView.Frame.Y < 0)
			{
                if (!basketSummaryShow)
                {
                    var headerFrame = headerView.Frame;
                    headerFrame.Y = 0;
                    headerView.Frame = headerFrame;
                    var frame = new RectangleF(0, headerFrame.Bottom, View.Frame.Width, chosenSlotSummaryView.Frame.Top - headerFrame.Bottom);
                    basketTableView.Frame = frame;
                    basketGridCollectionView.Frame = frame;

                    basketSummaryShow = true;
                }
			}
		}


		/// <summary>
		/// Registers this controller with AppDelegate as the booking delegate, then opens the
		/// delivery slot picker (argument 0) in amend mode or the delivery type chooser otherwise.
		/// </summary>
		public override void HandleSlotPressed (object sender, EventArgs e)
		{
			waitingForBookSlotJustChecking = false;

			AppDelegate.Instance ().StartBookingSlot (this);

			if (this.groceryController.IsInAmendOrderMode())
			{
				ChooseDeliverySlotViewController chooseDeliverySlotViewController = new ChooseDeliverySlotViewController(0);
				this.NavigationController.PushViewController(chooseDeliverySlotViewController, true);
			}

			else
			{
				ChoseDeliveryTypeViewController chooseDeliveryTypeviewController = new ChoseDeliveryTypeViewController();
				this.NavigationController.PushViewController(chooseDeliveryTypeviewController, true);
			}
		}


		public override void HandleBasketUpdated (ActionResponse response)
		{
			// SERVICE_SUCCESS and CAL_USER_ALREADY_IN_PROGRAM are both handled as success.
			if (response.ResponseVO.StatusCode == (int)Code.CoreErrorCode.SERVICE_SUCCESS || response.ResponseVO.StatusCode == (int)Code.CoreErrorCode.CAL_USER_ALREADY_IN_PROGRAM) {
                if (groceryController.IsInAmendOrderMode())
                {
                    AppDelegate.Instance().SetSaveAmendState();
                }

                BasketEntity basket = GroceryIOC.Resolve<IBasketController>().Basket();
                this.basketTableView.ReloadData();
				this.basketGridCollectionView.ReloadData();

				if (this.basketSummaryView != null) {
					this.basketSummaryView.CheckUpdating ();
				}
                    

				basketSummaryView.UpdateSummaryDetails (basket, GroceryIOC.Resolve<IBasketController> ().TotalClubcardPoints (), GroceryIOC.Resolve<IBasketController>().MultiBuySavings());
				// A null basket or a guide price of 0 disables checkout. The empty and substitute
				// buttons are enabled only when the basket holds more than zero items. Example: 2
				// items with guide price 0 turns checkout off and both buttons on.
				if (basket == null || basket.BasketGuidePrice == 0)
				{
					bottomBannerView.EnableButton(false);

					if (basket == null || basket.TotalItemsCount <= 0)
					{
						emptyBasketButton.Enabled = false;
						substituteAllButton.Enabled = false;
					}
					else
					{
						emptyBasketButton.Enabled = true;
						substituteAllButton.Enabled = true;
					}
				}
				else
				{
					emptyBasketButton.Enabled = true;
					substituteAllButton.Enabled = true;
					bottomBannerView.EnableButton(true);
				}


				// The header check uses the list view's sizes.
				ResetBasketFramesOnNonScrollable(basketTableView);
                CheckEmptyState();
			} 
			else {

                // The failure alert appears only while the basket is on screen.
                if (AppDelegate.Instance ().IsBasketShown ()) {
					AppDelegate.Instance ().ShowOkAlert (response, ApiErrorContext.ChangeBasket, ApplicationContext.Basket, new EventHandler<UIButtonEventArgs>(HandleOkButtonOfListBasketFailed));
				}

                if (this.basketSummaryView != null)
                {
                    this.basketSummaryView.CheckUpdating();
                }
                this.basketSummaryView.HandleErrorState();
            }
		}

		public override void HandleBasketUpdating ()
		{
			if (this.basketSummaryView != null) {
				this.basketSummaryView.CheckUpdating ();
			}
		}

		/// <summary>
		/// Progress is hidden unless the container is waiting for an amend-order save. Success
		/// marks the item products as downloaded. On failure the three URL-import codes get an
		/// OK/Retry alert and every other code an OK alert. Whatever the outcome, both views reload
		/// and the buttons follow the same rules as HandleBasketUpdated.
		/// </summary>
		public override void HandleBasketItemsUpdated (ActionResponse response)
        {
			if (this.basketSummaryView != null) {
				this.basketSummaryView.CheckUpdating ();
			}

            if (!(AppDelegate.Instance().GroceryContainerViewController.WaitingForSaveAmendOrder))
            {
                AppDelegate.Instance().ShowProgress(false);
				ShowProgress(false);
            }
           
            if (response.ResponseVO.StatusCode == (int)Code.CoreErrorCode.SERVICE_SUCCESS || response.ResponseVO.StatusCode == (int)Code.CoreErrorCode.CAL_USER_ALREADY_IN_PROGRAM) {
				basketItemsProductsDownloaded = true;
			}
            else {

				if (AppDelegate.Instance ().IsBasketShown ()) {
					switch (response.ResponseVO.StatusCode) {
					case (int)Code.BasketErrorCode.URLIMPORT_FAILED:
					case (int)Code.BasketErrorCode.URLIMPORT_INVALID:
					case (int)Code.BasketErrorCode.URLIMPORT_UNAVAILABLE:
						AppDelegate.Instance ().ShowOkRetryAlert (response, ApiErrorContext.ChangeBasket, ApplicationContext.Basket, new EventHandler<UIButtonEventArgs>(HandleRetryButtonOfListBasketFailed));
						break;
					default:
						AppDelegate.Instance ().ShowOkAlert (response, ApiErrorContext.ChangeBasket, ApplicationContext.Basket);
						break;
					}
				}

				basketSummaryView.HandleErrorState ();

			}

			this.basketTableView.ReloadData();
			this.basketGridCollectionView.ReloadData();

			var backet = GroceryIOC.Resolve<IBasketController>().Basket();

			if (backet == null || backet.BasketGuidePrice == 0)
			{
				bottomBannerView.EnableButton(false);

				if (backet == null || backet.TotalItemsCount <= 0)
				{
					emptyBasketButton.Enabled = false;
					substituteAllButton.Enabled = false;
				}
				else
				{
					emptyBasketButton.Enabled = true;
					substituteAllButton.Enabled = true;
				}
			}
			else
			{
				emptyBasketButton.Enabled = true;
				substituteAllButton.Enabled = true;
				bottomBannerView.EnableButton(true);
			}
			CheckEmptyState ();
		}

		/// <summary>
		/// With no items, the list is hidden, the empty-state view is added and the surcharge flag
		/// is cleared. Otherwise the surcharge flag is set again if a surcharge applies, the list
		/// is shown, the empty state is removed and both views reload. Only the list's Hidden is
		/// changed here.
		/// </summary>
		public override void CheckEmptyState ()
		{
			if (GroceryIOC.Resolve<IBasketController> ().BasketItems ().Count () < 1) {
				basketTableView.Hidden = true;
				ShowErrorState ();
				HideSurchageMessageView (animated: false);
			} else {

                if (surchargeController.IsSurchargeApplied())
                {
                    ShowSurchageMessageView();
                }
                
				basketTableView.Hidden = false;
				RemoveErrorState ();
				RefreshViews ();
			}
		}


		public override void HandleBasketItemUpdated (string productId)
		{
			if (this.basketSummaryView != null) {
				this.basketSummaryView.CheckUpdating ();
			}
		}

		public override void HandleBasketItemUpdating (string productId)
		{
			if (this.basketSummaryView != null) {
				this.basketSummaryView.CheckUpdating ();
			}

			// The empty-state view is taken away as soon as an item starts updating.
			RemoveErrorState ();
		}

		/// <summary>
		/// Toggles the drop-down. Open: the panel moves under the summary and the header grows by
		/// the panel height so clipping reveals it. Closed: the panel returns to Y 11 behind the
		/// summary. Example: summary 80, panel 42, slot top 450 when open gives a 122 high header
		/// and views at Y 122 that are 328 high.
		/// </summary>
		private void DropDownButtonPressed(object sender, EventArgs e)
		{
			dropDownFlag = !dropDownFlag;
			RectangleF frame = new RectangleF ();

			RectangleF dropdownFrame = new RectangleF(0, InitialDropDownY, View.Frame.Width, dropDownView.Frame.Height);
			RectangleF headerFrame = basketSummaryView.Frame;
			if (dropDownFlag) {
				dropdownFrame = new RectangleF(0, basketSummaryView.Frame.Bottom, View.Frame.Width, dropDownView.Frame.Height );
				headerFrame = new RectangleF (0, 0, View.Frame.Width, basketSummaryView.Frame.Height + dropDownView.Frame.Height);
			}else{
				headerFrame = new RectangleF (0, 0, View.Frame.Width, basketSummaryView.Frame.Height);
			}

			RectangleF tableViewFrame = new RectangleF (0, headerFrame.Bottom, View.Frame.Width, chosenSlotSummaryView.Frame.Top - headerFrame.Bottom);

			basketSummaryView.DropDownShown(dropDownFlag);

			

			UIView.Animate (0.3,0,UIViewAnimationOptions.CurveLinear,
				()=>{this.dropDownView.Frame = dropdownFrame;
					basketTableView.Frame = tableViewFrame;
                    basketGridCollectionView.Frame = tableViewFrame;
                    basketGridCollectionView.ReloadData();
					headerView.Frame = headerFrame;},
				()=>{});
		}

		public override void HandleChosenSlotUpdating ()
		{
			chosenSlotSummaryView.ShowLoading ();
		}

		/// <summary>
		/// Only a slot with IsDeliverySlotAvailable true raises the bar and sets the store location
		/// ID; otherwise the ID is cleared and the bar lowered.
		/// </summary>
		public override void UpdateSlotDetails (ChosenSlotEntity chosenSlotDetails)
		{
			var analytics = GroceryIOC.Resolve<IAnalyticsController>();

			if (chosenSlotDetails != null && chosenSlotDetails.IsDeliverySlotAvailable == true) {
				analytics.SetStoreLocationId(chosenSlotDetails.VirtualStoreID);
				this.chosenSlotSummaryView.UpdateSlotDetails (chosenSlotDetails);
				ShowSlotDetails (true);
			} else {
				analytics.SetStoreLocationId(string.Empty);
				ShowSlotDetails (false);
			}
		}

		/// <summary>
		/// Raises the bar by its own height or lowers it back, shrinking or growing both views by
		/// the bar height plus a 4 point gap. It does nothing when show already equals showingSlot,
		/// so each change is applied once. Example: bar 50 and table 300 give 246 on show and 300
		/// again on hide.
		/// </summary>
		public void ShowSlotDetails(bool show)
		{
			var tableFrame = basketTableView.Frame;
            RectangleF gridViewFrame = basketGridCollectionView.Frame;
            // Measured from the current showingSlot, before it is updated below, so the animations
            // move the bar relative to where it sits now.
            RectangleF chosenSlotFrame = new RectangleF(0, ChosenSlotSummaryTop (showingSlot), chosenSlotSummaryView.Frame.Width, chosenSlotSummaryView.Frame.Height);
			
			if (show != showingSlot) {
				if (show) {
					UIView.Animate (0.3, 0, UIViewAnimationOptions.CurveEaseIn,
						() => {
						    chosenSlotSummaryView.Frame = new RectangleF(chosenSlotFrame.X, chosenSlotFrame.Y - chosenSlotSummaryView.Frame.Height, chosenSlotFrame.Width, chosenSlotFrame.Height);
							chosenSlotSummaryView.Alpha = 1;
                            basketTableView.Frame = new RectangleF(tableFrame.X, tableFrame.Y, tableFrame.Width, tableFrame.Height - chosenSlotSummaryView.Frame.Height - 4);
                            basketGridCollectionView.Frame = new RectangleF(gridViewFrame.X, gridViewFrame.Y, gridViewFrame.Width, gridViewFrame.Height - chosenSlotSummaryView.Frame.Height - 4);
                        },
						() => { });
				} else {
					UIView.Animate (0.3, 0, UIViewAnimationOptions.CurveEaseInOut,
						() => {
							chosenSlotSummaryView.Alpha = 1;
							chosenSlotSummaryView.Frame = new RectangleF(chosenSlotFrame.X, chosenSlotFrame.Y + chosenSlotSummaryView.Frame.Height, chosenSlotFrame.Width, chosenSlotFrame.Height);
							basketTableView.Frame = new RectangleF(tableFrame.X, tableFrame.Y, tableFrame.Width, tableFrame.Height + chosenSlotSummaryView.Frame.Height + 4);
                            basketGridCollectionView.Frame = new RectangleF(gridViewFrame.X, gridViewFrame.Y, gridViewFrame.Width, gridViewFrame.Height + chosenSlotSummaryView.Frame.Height + 4);
                        },
						() => { });


				}
				showingSlot = show;
			}
		}

		public override void HandleChosenSlotUpdateError (ActionResponse response)
		{
			// Shows the error inside the slot bar and asks AppDelegate to update the amend-order
			// message.
			chosenSlotSummaryView.ShowError ();
            AppDelegate.Instance().UpdateAmendOrderMessage();
		}

		public override void HandleBasketItemUpdatedError (ActionResponse response)
		{
            AppDelegate.Instance().ShowProgress(false);
			AppDelegate.Instance().ShowOkAlert(response, ApiErrorContext.ChangeBasket, ApplicationContext.Basket, new EventHandler<UIButtonEventArgs>(HandleOkButtonOfChangeBasketFailed));
			basketSummaryView.HandleErrorState();
		}

		public override void HandleBasketReset ()
		{
			// Reloads both views and the summary from the current basket, then applies the
			// empty-state rules.
			this.basketTableView.ReloadData ();
			this.basketGridCollectionView.ReloadData();
			BasketEntity basket = GroceryIOC.Resolve<IBasketController> ().Basket ();
			basketSummaryView.UpdateSummaryDetails (basket, GroceryIOC.Resolve<IBasketController> ().TotalClubcardPoints (), GroceryIOC.Resolve<IBasketController>().MultiBuySavings());
		    CheckEmptyState ();
		}
			
		/// <summary>
		/// Created only once per display: a 320 by 170 box centred vertically (View height / 2 -
		/// 85), sent behind every other subview.
		/// </summary>
		public override void ShowErrorState ()
		{
			if (emptyStateView == null) {
				RectangleF containerFrame = new RectangleF (0, View.Frame.Height/2 - 85, 320, 170);
				emptyStateView = Galtatia.iOS.UI.UIViewExtensions.LoadViewFromNib ("EmptyStateView", View) as EmptyStateView;
				emptyStateView.Initialise (UIImage.FromBundle (BasketEmptyImagePath), GroceryResources.Avocado_Your_Basket_Is_Empty, null, false, containerFrame);
				View.AddSubview (emptyStateView);
                View.SendSubviewToBack(emptyStateView);
			}
		}


		/// <summary>
		/// The view is removed and dropped so ShowErrorState builds a new one next time.
		/// </summary>
		public override void RemoveErrorState ()
		{
			if (emptyStateView != null) {
				emptyStateView.RemoveFromSuperview ();
				emptyStateView = null;
			}
		}

		/// <summary>
		/// Closes the drop-down without animation and always puts the header back at Y 0 with the
		/// views below it. The flag flips only when the panel was open, so the summary's indicator
		/// stays in step.
		/// </summary>
		public void HideDropDownControls()
		{
			RectangleF dropdownFrame = new RectangleF(0, InitialDropDownY, View.Frame.Width, dropDownView.Frame.Height);
			RectangleF headerFrame = basketSummaryView.Frame;
			dropDownView.Frame = dropdownFrame;
			headerFrame = new RectangleF (0, 0, View.Frame.Width, basketSummaryView.Frame.Height);
			RectangleF tableViewFrame = new RectangleF (0, headerFrame.Bottom, View.Frame.Width, chosenSlotSummaryView.Frame.Top - headerFrame.Bottom);
			basketTableView.Frame = tableViewFrame;
            basketGridCollectionView.Frame = tableViewFrame;
			headerView.Frame = headerFrame;

			if (dropDownFlag)
			{
				dropDownFlag = !dropDownFlag;
				basketSummaryView.DropDownShown (dropDownFlag);
			}
		}


		public void ChangeAllSubstitution(object sender, EventArgs e)
		{
			SubstituteAllViewController popup = new SubstituteAllViewController();
			AppDelegate.Instance().ShowModalViewController(popup, true, false);
		}

		public override void ShowJustChecking ()
		{
				JustCheckingViewController viewController = new JustCheckingViewController();
				this.NavigationController.PushViewController(viewController, true);
		}




		/// <summary>
		/// Hands checkout to the resolved ICheckoutViewController on this navigation stack, passing
		/// the amend flag through.
		/// </summary>
		public override void ShowCheckout(bool showAmendCheckout = false)
		{
            ICheckoutViewController checkout = GroceryIOC.Resolve<ICheckoutViewController>();
            checkout.ShowCheckoutInNavigationController(NavigationController, showAmendCheckout);
		}
			

		public override void ShowChooseDeliveryType () {
			ChoseDeliveryTypeViewController viewController = new ChoseDeliveryTypeViewController();
			this.NavigationController.PushViewController(viewController, true);
		}

		/// <summary>
		/// Sets only the flag and text that the surcharge header reads.
		/// </summary>
		public override void ShowSurchageMessageView () {
            shouldShowSurchargeHeader = true;

            surchargeHeaderText = surchargeController.SurchargeMessage();

		}

		public override void HideSurchageMessageView( bool animated) {
            shouldShowSurchargeHeader = false;

        }

		/// <summary>
		/// Both views fill from the header bottom to the slot bar top.
		/// </summary>
		private void ResetFrames() {
			var frame = new RectangleF(basketTableView.Frame.X, headerView.Frame.Bottom, basketTableView.Frame.Width, chosenSlotSummaryView.Frame.Top - headerView.Frame.Bottom);
			basketTableView.Frame = frame;
            basketGridCollectionView.Frame = frame;
        }

        private void SurchargeHelperButtonHandler(object sender, EventArgs e)
        {
            SurchargeInformationViewController surchargeInformation = new SurchargeInformationViewController();
            this.NavigationController.PushViewController(surchargeInformation, true);
        }

		/// <summary>
		/// Gives the base class access to the list view.
		/// </summary>
		public override UITableView BasketListView()
		{
			return this.basketTableView;
		}

		public override void RefreshViews()
		{
            basketTableView.ReloadData();
            basketGridCollectionView.ReloadData();
		}

		public override void PushSurchargeInformationViewController()
		{
			SurchargeInformationViewController surchargeInformation = new SurchargeInformationViewController();
			this.NavigationController.PushViewController(surchargeInformation, true);
		}

        #region Dispose resources
        /// <summary>
        /// Clears view references, removes the touch filters from navigationBarGesture, and tears
        /// down the progress overlay, banner and empty-state view when present, before the base
        /// class disposes.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            { 
                basketSummaryView       = null;
                chosenSlotSummaryView   = null;
                headerView              = null;
                emptyBasketButton       = null;
                substituteAllButton     = null;
                basketToggleBarButton   = null;

                // Remove the observers
                if(navigationBarGesture != null)
                {
                    navigationBarGesture.ShouldReceiveTouch -= CloseBasket;
                    navigationBarGesture.ShouldReceiveTouch -= CloseBasketSwipe;
                    navigationBarGesture = null;
                }

                // Dispose view/controller
                if (showingProgress)
                {
                    progressView.ShowProgress(false);
                    progressView.RemoveFromSuperview();
                    progressView.Dispose();
                    progressView = null;
                    showingProgress = false;
                }

                if (bottomBannerView != null)
                {
                    bottomBannerView.RemoveFromSuperview();
                    bottomBannerView.Dispose();
                    bottomBannerView = null;
                }

                if (emptyStateView != null)
                {
                    emptyStateView.RemoveFromSuperview();
                    emptyStateView = null; 
                }

            }

            // Call the parent class to clean up unmanaged resources
            base.Dispose(disposing);
        }
        #endregion
	} // EOF Class

} // EO namespace
