/*
 * Runs one dashboard card that shows a carousel of products, taken either from favourites-style
 * lists or from special offers depending on the constructor flag, together with a header, a
 * three-segment filter, a view-all button, an info panel for the centred product, and empty, error
 * and loading views. ViewDidLoad picks or fetches a DashboardCarouselItems source, builds the
 * views, then ReloadCarouselItems asks that source for products; AddProducts and
 * FetchProductsFailed take a result and refresh the header, carousel data and info panel. Changing
 * the filter segment unregisters the current source, builds one for the new segment and reloads.
 * In offers mode the offer menu is fetched first and kept so each segment can be mapped to an
 * offer id. Basket and shopping-list events refresh the displayed quantity through guarded
 * subscribe helpers, and Dispose unsubscribes and releases the views.
 */
using System;
using System.Collections.Generic;

using System.Drawing;
using System.Linq;
using System.IO;

using I2H_ICarousel;
using MonoTouch.Dialog;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using MonoTouch.CoreAnimation;
using Grocery.Dashboard;
using Grocery.Common;
using Galtatia.iOS.UI;
using Grocery.Resources;
using CCube.Grocery.DataCmdParamVOs.Tactical;
using CCube.Grocery.DataCmdResponseVOs;
using CCube.Grocery.Entity.Tactical;
using CCube.Core.ActionVOs;
using AddRemoveReuseableComponent;
using CCube.Core.DataCmdParamVOs;
using CCube.Core.Controller;
using CCube.Core.Common;

namespace Grocery.iOS
{
	public partial class DashboardiPhoneFavouriteViewController : UIViewController, IAddRemoveDelegate, IDashboardCarouselItemDisplayer, IFavouritesCarouselSelectionDelegate
	{
		/// <summary>
		/// Created in SetupHeader; SetUpArrowAndHeaderInfo and SetTitle write the title text, so
		/// SetupHeader must run before either.
		/// </summary>
		UIImageView headerView;
		UILabel headerTitle;

		/// <summary>
		/// Holds the list last passed to AddProducts; the carousel data source receives the same
		/// list reference.
		/// </summary>
		List<ProductEntity> favouritesProductList = new List<ProductEntity>();
		/// <summary>
		/// Offer menu entries whose Name equals one of the three offer constants, appended on each
		/// successful menu response; CreateProviderRelatedToSpecialOffer looks entries up by name
		/// to get the offer id.
		/// </summary>
		List<ListSpecialOffersMenuEntity> specialOffersList = new List<ListSpecialOffersMenuEntity>();

		/// <summary>
		/// Records whether the four basket handlers are attached, so AddEventHandlers neither
		/// subscribes twice nor unsubscribes handlers that were never added.
		/// </summary>
		bool handlersAdded = false;
		/// <summary>
		/// False while a request is in flight and true once products, a failure or the offer menu
		/// have come back; SetUpArrowAndHeaderInfo uses it to choose between the loading header and
		/// the loaded header with filter and view-all button.
		/// </summary>
		bool hasCheckedForFavourites = false;
		/// <summary>
		/// Set once in the constructor; true selects the favourites, last order and usuals
		/// behaviour, false selects the special offers behaviour in every branch of this class.
		/// </summary>
		bool isFavouriteSection = true;
		string defaultButtonTitle = GroceryResources.Try_Again;
		string defaultLabelText = GroceryResources.AVOCADO_CONTEXTUAL_GENERIC_ERROR_MESSAGE;
		IDashboardiPhoneDelegate dashboardDelegate;
		AddRemoveReusableComponent addAndRemoveComponentView;
		UIImageView accessoryView;
		UIImageView accessoryArrow;

		/// <summary>
		/// These must equal the Name of the menu entries exactly. Segments map to them as 0
		/// HalfPrice, 1 Only1, 2 TopOffers.
		/// </summary>
		const string Only1 = "Only £1";
		const string HalfPrice = "Half Price";
		const string TopOffers = "Top Offers";

		/// <summary>
		/// The current product source; null when none has been chosen yet. A replaced source is
		/// always unregistered from events before the field is cleared.
		/// </summary>
		DashboardCarouselItems CarouselItems;

		GaltatiaActivityView activityView;
		GrocerySegmentedControl filterSegmentControl;

		UILabel emptyFavouriteInstructionLabel;
		UIImageView emptyStateImageview;

		UIButton retryButton;
		const string ErrorImagePath = "Images/Dashboard/carousel_error.png";
		UIImageView errorIconView;
		UILabel errorTextLabel;
		/// <summary>
		/// When the filters are hidden, the empty and error views are moved up by this amount and
		/// the whole view is given HeightWithoutFilters as its height.
		/// </summary>
		const float OffsetWithoutFilters = 40f;
		const float HeightWithoutFilters = 242;

		IShoppingListsController ShoppingListController;
		/// <summary>
		/// Empty until HandleShoppingListUpdated stores an id; while non-empty, segment 1 and the
		/// order page use that shopping list instead of the last order.
		/// </summary>
		string XmasShoppinglistID = string.Empty;
		bool shoppingListHandlersAdded = false;
		/// <summary>
		/// True only while SpecialOffersReturned builds the provider, so that an offer missing from
		/// the menu does not trigger another menu fetch and start a request loop.
		/// </summary>
		bool isHandlingSpecialOffersResponse = false;

		UIButton viewAllButton;

		/// <summary>
		/// The shopping list controller is resolved here because ViewDidLoad may call Update on it
		/// before anything else uses it.
		/// </summary>
		public DashboardiPhoneFavouriteViewController(IDashboardiPhoneDelegate inSourceDelegate, bool inFavouriteSection = true) : base("DashboardiPhoneFavouriteViewController", null)
		{
			isFavouriteSection = inFavouriteSection;
			dashboardDelegate = inSourceDelegate; 
            ShoppingListController = GroceryIOC.Resolve<IShoppingListsController>();
		}

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();

			// Attach loading spinner to carousel while loading Favourites 
			activityView = new GaltatiaActivityView(GaltatiaActivityView.GaltatiaActivitySize.large);

			// Order Favourites PLP
			if (GroceryIOC.Resolve<IAppOptions>().GetApplicationOption(ApplicationOption.HideFavouritesFiltersAndHub)) 
			{
				// With filters hidden the card keeps its width and is cut to the shorter fixed
				// height.
				View.Frame = new RectangleF (0, 0, View.Frame.Width, HeightWithoutFilters);
			}

			// Only call shopping list endpoint if not sent from Hub
			if (isFavouriteSection) 
			{
				// The shopping list is only requested when both options are on; the handler is
				// attached before Update so a ProviderUpdated raised by it reaches
				// HandleShoppingListUpdated.
				if (GroceryIOC.Resolve<IAppOptions>().GetApplicationOption(ApplicationOption.ShowDashboardShoppingList)
				    && GroceryIOC.Resolve<IAppOptions>().GetApplicationOption(ApplicationOption.ShowXmasOrder))
				{
					AddShoppingListEventHandlers(true);
                    ShoppingListController.Update(true);
				}

				// Default to Favourites Carousel/filters for normal context card
				CarouselItems = new DashboardCarouselItems (this);
				// The single-argument DashboardCarouselItems is the favourites source, matching
				// segment 0, which is selected when the filter is first created.
				CarouselItems.RegisterForEvents ();

			}
			else
			{
				// Special offers: Fetch special offers strings 
				if (GroceryIOC.Resolve<IAppOptions>().GetApplicationOption(ApplicationOption.HideFavouritesFiltersAndHub))
				{
					// With filters hidden this takes the all-offers branch, which does not read
					// filterSegmentControl; that control is still null at this point.
					CreateProviderRelatedToSpecialOffer ();
					if (CarouselItems != null)
					{
						CarouselItems.RegisterForEvents ();
					}
				}
				else
				{
					// The provider cannot be chosen until the menu arrives, so CarouselItems stays
					// null and the ReloadCarouselItems call below does nothing;
					// SpecialOffersReturned does the reload.
					FetchSpecialOfferList ();
				}
			}

			//draw the view first and then it will be resized 
			activityView.Center = new PointF (View.Bounds.Width / 2, View.Bounds.Height / 2 + 10);  
			// The spinner is added hidden; ReloadCarouselItems and FetchSpecialOfferList show it
			// and the reload methods hide it again.
			View.AddSubview (activityView);
			activityView.Hidden = true;
			AddEventHandlers (addHandlers: true);
			// Order matters here: SetupHeader creates the header title and view-all button,
			// AddTopLineToPanel sets accessoryArrow, and InitialiseWithDelegate installs the data
			// source that CurrentlySelectedProduct casts, all before they are read by the calls
			// below.
			SetupHeader();
			AddTopLineToPanel ();
			InitialiseWithDelegate ();
			ReloadCarouselItems ();
			// On first load hasCheckedForFavourites is false, so this shows the loading header
			// with an empty title.
			SetUpArrowAndHeaderInfo ();
			// Both empty and error views are created hidden; HandleEmptyState and HandleErrorState
			// show them later.
			SetUpEmptyState ();
			SetUpErrorState ();
		}

		public override void ViewWillAppear (bool animated)
		{
			base.ViewWillAppear (animated);
			// Re-reads basket quantities for the centred product each time the view appears, so
			// the add/remove control and panel colour match the basket.
			DisplayCurrentProductDetails ();
		}

		/// <summary>
		/// Switches the header between the loading state and the loaded state; in the loaded state
		/// it shows the view-all button and creates the filter on first use.
		/// </summary>
		void SetUpArrowAndHeaderInfo ()
		{
			SetHeaderBackgroundColor(DashboardUIColorExtensions.DashboardContextualCellHeaderBackground());

			if (hasCheckedForFavourites)
			{
				viewAllButton.Hidden = false;

				headerTitle.Text = GroceryResources.DASHBOARD_SHOP_YOUR_FAVORITES;

				if (filterSegmentControl == null)
				{
					// The filter is created lazily on the first loaded result, so the segment 1
					// title reflects whatever XmasShoppinglistID holds at that moment.
					CreateSegmentController ();

					filterSegmentControl.ResizeWidthToFitSegments ();
					filterSegmentControl.Center = View.Center;

					// After centring on the view, the control is nudged 2 points right and pinned
					// at y 53 with height 30, keeping the width computed from its segments.
					filterSegmentControl.Frame = new RectangleF (filterSegmentControl.Frame.X+2, 53 ,
						filterSegmentControl.Frame.Width, 30);
					filterSegmentControl.ValueChanged += HandleFilterChanged;
					View.AddSubview (filterSegmentControl);
					filterSegmentControl.SelectedSegment = 0;
				}

				// Offers mode restyles the button, arrow and title in red after the favourites
				// styling above has been applied.
				if (isFavouriteSection is false)
				{
					viewAllButton.SetTitleColor (Galtatia.iOS.UI.UIColorExtensions.GaltatiaRed (), UIControlState.Normal);
					viewAllButton.SetTitleColor (Galtatia.iOS.UI.UIColorExtensions.GaltatiaRedTapped (), UIControlState.Highlighted);

					// Set arrow icon here
					viewAllButton.SetImage (UIImage.FromBundle ("Images/Dashboard/red_arrow.png"), UIControlState.Normal);
					viewAllButton.SetImage (UIImage.FromBundle ("Images/Dashboard/offer_arrow_icon_tap.png"), UIControlState.Highlighted);

					headerTitle.Text = GroceryResources.DASHBOARD_SHOP_SPECIAL_OFFERS;

					headerTitle.TextColor = Galtatia.iOS.UI.UIColorExtensions.GaltatiaRed ();
				}
			} 
			else 
			{
				SetHeaderBackgroundColor(DashboardUIColorExtensions.DashboardContextualCellHeaderBackgroundLoading());
				headerTitle.Text = string.Empty;
			}
		}

		// Setting up the Filter
		public void CreateSegmentController()
		{
			if (isFavouriteSection) 
			{
				filterSegmentControl = new GrocerySegmentedControl (SegmentControlColor.Blue, 98.333336f);
				filterSegmentControl.InsertSegment (GroceryResources.Favourites_Title, 0, false);
				// When the Xmas list id is set later, HandleShoppingListUpdated retitles this
				// segment in place.
				filterSegmentControl.InsertSegment (string.IsNullOrEmpty (XmasShoppinglistID) ? GroceryResources.Last_Order_Title : GroceryResources.DashboardXmasTitleForiPhone, 1, false);
				filterSegmentControl.InsertSegment (GroceryResources.Avocado_My_usuals_Title, 2, false);
			} 
			else 
			{
				filterSegmentControl = new GrocerySegmentedControl (SegmentControlColor.Red, 98.333336f);
				filterSegmentControl.InsertSegment (GroceryResources.DASHBOARD_OFFERS_HALFPRICE_LABEL, 0, false);
				filterSegmentControl.InsertSegment (GroceryResources.DASHBOARD_OFFERS_ONLY1_LABEL, 1, false);
				filterSegmentControl.InsertSegment (GroceryResources.DASHBOARD_OFFERS_TOPOFFERS_LABEL, 2, false);
			}

			// Hide filters if configured
			if (GroceryIOC.Resolve<IAppOptions>().GetApplicationOption(ApplicationOption.HideFavouritesFiltersAndHub))
			{
				// The control is still built when hidden because other methods read its
				// SelectedSegment.
				filterSegmentControl.Hidden = true;
			}
		}

		/// <summary>
		/// Favourites mode navigates by the selected segment; offers mode hands the tap to the
		/// dashboard delegate.
		/// </summary>
		public void HandleViewAllTapped(object sender, EventArgs e)
		{
			if (isFavouriteSection) 
			{
				ViewAllForFavourites();
			}
			else
			{
				dashboardDelegate.ShowAllSpecialOffers();
			}
		}

		/// <summary>
		/// With SkipFavouritesHub set, segment 0 opens the favourites list, segment 2 the usuals
		/// list and segment 1 the order page; otherwise segments 0 and 2 both open the hub, pushed
		/// without animation. filterSegmentControl exists here because the view-all button is only
		/// shown once the loaded header has created it.
		/// </summary>
		public void ViewAllForFavourites ()
		{
			if (GroceryIOC.Resolve<IAppOptions> ().GetApplicationOption (ApplicationOption.SkipFavouritesHub)) 
			{
				if (filterSegmentControl.SelectedSegment == 0) 
				{
					//Show this is the Favourites PLP - no hub
					FavouritesViewController plpview = new FavouritesViewController (new FavouritesProvider ());
					GaltatiaAppDelegate.Instance ().NavController.PushViewController (plpview, animated: true);
                }  
                else if(filterSegmentControl.SelectedSegment == 2)
                { 
                    // Show this is the My Usuals PLP - no hub
                    MyUsualsViewController plpview = new MyUsualsViewController(new UsualsProvider());
                    GaltatiaAppDelegate.Instance().NavController.PushViewController(plpview, animated: true);
                }
                else 
				{
					ShowOrderPLP ();
				}
			} 
			else 
			{
				if (filterSegmentControl.SelectedSegment == 0 || filterSegmentControl.SelectedSegment == 2) 
				{
					//Show this is the Hub (the saved list, freq bought etc
					FavouriteHubViewController favouriteHubview = new FavouriteHubViewController ();
					GaltatiaAppDelegate.Instance ().NavController.PushViewController (favouriteHubview, animated: false);
				} 
				else 
				{
					ShowOrderPLP ();
				}
			}
		}

		/// <summary>
		/// Opens the last order page when no Xmas list id is known, otherwise a shopping list page
		/// titled with the name of the list whose id matches.
		/// </summary>
		void ShowOrderPLP ()
		{
			if (string.IsNullOrEmpty (XmasShoppinglistID)) 
			{
				LastOrderViewController lastOrderPlpview = new LastOrderViewController (new ListLastOrderProvider ());
				GaltatiaAppDelegate.Instance ().NavController.PushViewController (lastOrderPlpview, animated: true);
			} 
			else 
			{
				ShoppingListProductsProvider csProvider = new ShoppingListProductsProvider (XmasShoppinglistID);

				ShoppingListEntity chosenList = ShoppingListController.EntityList ().ToList ().Find (p => p.ShoppingListId.Equals (XmasShoppinglistID));
				ShoppingListViewController cs = new ShoppingListViewController (csProvider, chosenList.Name);

				GaltatiaAppDelegate.Instance ().NavController.PushViewController (cs, animated: true);
			}
		}

		/// <summary>
		/// The old source is unregistered before being dropped so its events stop reaching this
		/// controller. If the new offers segment has no menu entry,
		/// CreateProviderRelatedToSpecialOffer starts a menu fetch instead, CarouselItems stays
		/// null and SpecialOffersReturned does the reload.
		/// </summary>
		public void HandleFilterChanged (object sender, System.EventArgs e)
		{
			if (CarouselItems != null) 
			{
				CarouselItems.UnregisterForEvents ();
				CarouselItems = null;
			}

			if (isFavouriteSection) 
			{
				CreateProviderRelatedToFavourite ();
			} 
			else 
			{
				CreateProviderRelatedToSpecialOffer ();
			}

			if (CarouselItems != null) 
			{
				CarouselItems.RegisterForEvents ();
				ReloadCarouselItems ();
			}
		}

		/// <summary>
		/// Example: segment 1 with an empty XmasShoppinglistID uses the last order provider; with
		/// an id it records a Christmas Order click and uses the dashboard shopping list provider
		/// for that id.
		/// </summary>
		void CreateProviderRelatedToFavourite()
		{
			switch (filterSegmentControl.SelectedSegment)
			{
                case 0:
                    // default product list is favourites
                    CarouselItems = new DashboardCarouselItems(this);
				    break;
				case 1:

				if (string.IsNullOrEmpty (XmasShoppinglistID)) 
				{
				    CarouselItems = new DashboardCarouselItems(new ListLastOrderProvider(), this);
					} 
				else 
				{
					GroceryIOC.Resolve<IAnalyticsController> ().TrackHomePageClick ("Christmas Order");
				    CarouselItems = new DashboardCarouselItems(new DashboardShoppingListProductsProvider (XmasShoppinglistID), this);
				}

				    break;
                case 2:
                    CarouselItems = new DashboardCarouselItems(new UsualsProvider(), this);
                    break;
			}
		}

		/// <summary>
		/// Marks the card as loading and shows the spinner; SpecialOffersReturned receives the
		/// response.
		/// </summary>
		public void FetchSpecialOfferList ()
		{
			hasCheckedForFavourites = false;
			activityView.Hidden = false;
			activityView.StartAnimating ();

			ListSpecialOffersMenuCmdParamVO cmdVO = new ListSpecialOffersMenuCmdParamVO ();
			CCube.Core.Controller.Controller.Instance ().ExecuteCommand (new ActionRequest ("ListSpecialOffersMenu", cmdVO, SpecialOffersReturned, false));
		}

		public void SpecialOffersReturned (ActionResponse response)
		{
			// The flag is set before branching so that both outcomes show the loaded header rather
			// than the loading one.
			GaltatiaStatus serverStatus = (GaltatiaStatus)response.ResponseVO.StatusCode;
			activityView.Hidden = true;
			hasCheckedForFavourites = true;
			if (serverStatus == GaltatiaStatus.Success) 
			{
				ListSpecialOffersMenuCmdResponse castResponseVo = response.ResponseVO as ListSpecialOffersMenuCmdResponse;
				List<ListSpecialOffersMenuEntity> allOffers = castResponseVo.ListSpecialOffersMenuList.ToList ();
				// Keeps only the three known offers. Example: a menu of Half Price, Clearance and
				// Top Offers adds two entries.
				for (int i = 0; i < allOffers.Count; i++) 
				{
					ListSpecialOffersMenuEntity offer = allOffers [i];
					if (offer.Name == Only1 || offer.Name == HalfPrice || offer.Name == TopOffers)
					{
						specialOffersList.Add (offer);
					}
				}

				// Any source built before the menu arrived is unregistered and dropped so the one
				// built below replaces it.
				if (CarouselItems != null)
				{
					CarouselItems.UnregisterForEvents ();
					CarouselItems = null;
				}

				// if your are in the offers section, controls are yet to be drawn
				if (filterSegmentControl == null) 
				{
					SetUpArrowAndHeaderInfo ();
				}

				// With the guard set, a selected offer missing from the menu leaves CarouselItems
				// null without fetching again; the spinner is already hidden and nothing is
				// reloaded.
				isHandlingSpecialOffersResponse = true;
				CreateProviderRelatedToSpecialOffer ();
				isHandlingSpecialOffersResponse = false;

				if (CarouselItems != null) 
				{
					CarouselItems.RegisterForEvents ();
					HandleErrorState (hiddenState: true);
					ReloadCarouselItems ();
				}
			}
			else
			{
				// On failure the header goes to its loaded state and the error views are shown;
				// with no source, the retry button fetches the menu again.
				SetUpArrowAndHeaderInfo ();
				HandleErrorState (hiddenState: false);
			}
		}

		/// <summary>
		/// With filters hidden, one provider covering all offers is used; otherwise the selected
		/// segment is mapped to an offer name and then to the menu entry's id.
		/// </summary>
		public void CreateProviderRelatedToSpecialOffer()
		{
			if (GroceryIOC.Resolve<IAppOptions>().GetApplicationOption(ApplicationOption.HideFavouritesFiltersAndHub))
			{
				// normal context card: show all offers
				IProductsForSpecialOfferProvider provider = GroceryIOC.Resolve<IProductsForSpecialOfferProvider> ();
				CarouselItems = new DashboardCarouselItems(provider, this);
			}
			else
			{
				string offerString = string.Empty;
				switch (filterSegmentControl.SelectedSegment)
				{
					case 0:
						offerString = HalfPrice;
						break;
					case 1:
						offerString = Only1;
						break;
					case 2:
						offerString = TopOffers;
						break;
				}

				// Find returns the first entry with that name, so duplicate entries from repeated
				// fetches give the same id.
				var offerInTheList = specialOffersList.Find (i => i.Name == offerString);

				if (offerInTheList != null) 
				{
					IProductsForSpecialOfferProvider provider = GroceryIOC.Resolve<IProductsForSpecialOfferProvider> ();
					// The provider is resolved from the container and given the offer id before
					// being wrapped in a DashboardCarouselItems.
					provider.InitialiseWithOfferId (offerInTheList.Id);
					CarouselItems = new DashboardCarouselItems(provider, this);
				} 
				else if (isHandlingSpecialOffersResponse is false)
				{
					FetchSpecialOfferList ();
				}
			}
		}

		protected override void Dispose (bool disposing)
		{
			// The basket handlers are removed so basket events stop calling into this controller
			// once it is disposed.
			base.Dispose (disposing);
			if (disposing)
			{
				ReleaseDesignerOutlets ();
				AddEventHandlers (addHandlers: false);

				if (ShoppingListController != null)
				{
					// Shopping list handlers are removed before the controller reference is
					// cleared, since removal needs that reference.
					AddShoppingListEventHandlers (addEvents: false);
					ShoppingListController = null;
				}

				if (CarouselItems != null)
				{
					CarouselItems.UnregisterForEvents ();
					CarouselItems = null;
				}

				if (activityView != null)
				{
					activityView.StopAnimating ();
					activityView.RemoveFromSuperview ();
					activityView.Dispose();
					activityView = null;
				}

				if (emptyFavouriteInstructionLabel != null)
				{
					emptyFavouriteInstructionLabel.RemoveFromSuperview ();
					emptyFavouriteInstructionLabel.Dispose ();
					emptyFavouriteInstructionLabel = null;
				}

				if (emptyStateImageview != null)
				{
					emptyStateImageview.RemoveFromSuperview ();
					emptyStateImageview.Dispose ();
					emptyStateImageview = null;
				}

				if (errorTextLabel != null)
				{
					errorTextLabel.RemoveFromSuperview ();
					errorTextLabel.Dispose ();
					errorTextLabel = null;
				}

				if (emptyStateImageview != null)
				{
					emptyStateImageview.RemoveFromSuperview ();
					emptyStateImageview.Dispose ();
					emptyStateImageview = null;
				}
			}
		}

		/// <summary>
		/// Initial Setup and state handling.
		/// </summary>
		void SetUpEmptyState()
		{
			string imagePath = string.Empty;
			float imageOffset = 0.0f;

			if (GroceryIOC.Resolve<IAppOptions>().GetApplicationOption(ApplicationOption.HideFavouritesFiltersAndHub))
			{
				imageOffset = OffsetWithoutFilters;
			}

			if (isFavouriteSection) 
			{
				imagePath = "Images/Dashboard/fav_empty.png";
			} 
			else 
			{
				imagePath = "Images/Dashboard/offers_empty.png";
			}

			// Set up imageview with the appropriate image

			UIImage imageFile = UIImage.FromFile (imagePath);
			emptyStateImageview = new UIImageView ();
			emptyStateImageview.Frame = new RectangleF (5f, OffsetWithoutFilters - imageOffset, imageFile.Size.Width, imageFile.Size.Height);
			emptyStateImageview.Image = imageFile;
			emptyStateImageview.BackgroundColor = UIColor.Clear;
			emptyStateImageview.Hidden = true;
			// Added to the background image view hidden; HandleEmptyState sets the text and
			// visibility.
			backgroundImageView.AddSubview (emptyStateImageview);

			// Label for no Favourites and special offers

			emptyFavouriteInstructionLabel = new UILabel();
			emptyFavouriteInstructionLabel.Frame = new RectangleF(61, 176 - imageOffset, 200, 45);
			emptyFavouriteInstructionLabel.BackgroundColor = UIColor.Clear;
			emptyFavouriteInstructionLabel.TextAlignment = UITextAlignment.Center;
			emptyFavouriteInstructionLabel.Lines = 2;
			emptyFavouriteInstructionLabel.Hidden = true;
			emptyFavouriteInstructionLabel.Font = UIFontExtensions.HelveticaNeueFont(13);
			emptyFavouriteInstructionLabel.TextColor = Galtatia.iOS.UI.UIColorExtensions.GaltatiaTimeGrey();
			backgroundImageView.AddSubview(emptyFavouriteInstructionLabel);
		}

		/// <summary>
		/// Builds the hidden icon, message and retry button, centred on the background view and
		/// raised by OffsetWithoutFilters when filters are hidden.
		/// </summary>
		void SetUpErrorState ()
		{
			float imageOffset = 0.0f;

			if (GroceryIOC.Resolve<IAppOptions>().GetApplicationOption(ApplicationOption.HideFavouritesFiltersAndHub))
			{
				imageOffset = OffsetWithoutFilters;
			}

			// Set up imageview with the appropriate image
			UIImage imageFile = UIImage.FromFile(ErrorImagePath);
			errorIconView = new UIImageView();
			// Example: a 320-wide background and a 40-wide icon give x = 160 - 20 + 1 = 141.
			errorIconView.Frame = new RectangleF(backgroundImageView.Frame.Width/2 - imageFile.Size.Width / 2 + 1, 75 - imageOffset, imageFile.Size.Width, imageFile.Size.Height);
			errorIconView.Image = imageFile;
			errorIconView.BackgroundColor = UIColor.Clear;
			errorIconView.Hidden = true;
			backgroundImageView.AddSubview(errorIconView);

			// Label for no Favourites and special offers

			errorTextLabel = new UILabel();
			errorTextLabel.BackgroundColor = UIColor.Clear;
			errorTextLabel.Frame = new RectangleF(5, 117 - imageOffset, 311, 45);
			errorTextLabel.BackgroundColor = UIColor.Clear;
			errorTextLabel.TextAlignment = UITextAlignment.Center;
			// Zero lines lets the label wrap over as many lines as the message needs within its
			// frame.
			errorTextLabel.Lines = 0;
			errorTextLabel.Text = defaultLabelText;
			errorTextLabel.Hidden = true;
			errorTextLabel.Font = UIFontExtensions.HelveticaNeueFont (14);
			errorTextLabel.TextColor = Galtatia.iOS.UI.UIColorExtensions.GaltatiaTimeGrey();
			backgroundImageView.AddSubview(errorTextLabel);

			// retry button
			SizeF sizeOfButton = new SizeF(136, 31);
			// Example: a 320-wide background and the 136-wide button give x = 160 - 68 = 92.
			PointF retryButtonPoint = new PointF(backgroundImageView.Frame.Width / 2 - sizeOfButton.Width / 2, 173 - imageOffset);
			retryButton = GaltatiaButtonExtensions.GaltatiaBlueBoldButton(defaultButtonTitle, sizeOfButton);
			retryButton.Frame = new RectangleF(retryButtonPoint, sizeOfButton);
			retryButton.Font = UIFontExtensions.HelveticaNeueMediumFont(14);
			retryButton.Hidden = true;
			retryButton.TouchUpInside += RetryButtonHandler;
			backgroundImageView.AddSubview(retryButton);
			backgroundImageView.BringSubviewToFront(retryButton);
		}

		/// <summary>
		/// With a source present it re-registers and reloads; without one, only offers mode
		/// retries, by fetching the menu, and favourites mode does nothing.
		/// </summary>
		void RetryButtonHandler(object sender, EventArgs e)
		{
			if (CarouselItems != null) {
				CarouselItems.RegisterForEvents();
				ReloadCarouselItems();
			}
			else
			{
				if (isFavouriteSection is false)
					FetchSpecialOfferList();
			}
		}

		// Show/hide message and retry button on Error State
		void HandleErrorState(bool hiddenState)
		{
			errorIconView.Hidden = hiddenState;
			errorTextLabel.Hidden = hiddenState;
			retryButton.Hidden = hiddenState;
		}

		/// <summary>
		/// Returns a layer that is not yet attached; the caller adds it. Its y is the view height
		/// plus the offset, so AddTopLineToPanel passes minus the height to get y 0. Example:
		/// height 80, offset -80 gives a line along the top edge.
		/// </summary>
		protected CALayer AddBorderLayer (UIView vw, float offsetBottomPosition, UIColor color, float height = 1f)
		{
			CALayer top = new CALayer ();
			top.Frame = new RectangleF (0f, vw.Frame.Size.Height + offsetBottomPosition, vw.Frame.Size.Width, height);
			top.BackgroundColor = color.CGColor;
			return top;
		}

		/// <summary>
		/// Does nothing without a source; otherwise marks the card as loading, shows the spinner
		/// and asks the source for products.
		/// </summary>
		public void ReloadCarouselItems ()
		{
			if (CarouselItems != null) 
			{
				hasCheckedForFavourites = false;
				activityView.Hidden = false;
				activityView.StartAnimating ();
				CarouselItems.SendFavouritesReq (false);
			}
		}

		/// <summary>
		/// The header is refreshed first because it creates the filter that HandleEmptyState,
		/// reached through ReloadCarouselData, reads.
		/// </summary>
		public void AddProducts (List<ProductEntity>  productList)
		{
			favouritesProductList = productList;
			hasCheckedForFavourites = true;
			SetUpArrowAndHeaderInfo ();
			ReloadCarouselData (favouritesProductList);
			DisplayCurrentProductDetails ();
			HandleErrorState (hiddenState: true);
		}

		/// <summary>
		/// Loading an empty list makes CurrentlySelectedProduct return null, so
		/// DisplayCurrentProductDetails hides the info panel beneath the error views.
		/// </summary>
		public void FetchProductsFailed()
		{
			hasCheckedForFavourites = true;
			SetUpArrowAndHeaderInfo ();
			HandleErrorState (hiddenState: false);
			ReloadCarouselDataForErrorState (new List<ProductEntity> ());
			DisplayCurrentProductDetails ();
		}

		/// <summary>
		/// Adds a hidden arrow above the info panel and a 3-point coloured line along the panel's
		/// top edge, blue in favourites mode and red with a different arrow image in offers mode;
		/// DisplayCurrentProductDetails shows the arrow when a product is centred.
		/// </summary>
		protected void AddTopLineToPanel()
		{
			float offsetBottomPosition = favouriteInfoDashView.Frame.Height * -1;
			string arrowPath = "Images/Dashboard/favouritesarrow.png";
			UIImage arrowImage = UIImage.FromFile(arrowPath);

			UIImageView arrowImageView = new UIImageView(arrowImage);
			// The arrow is centred with x = half the background width minus 7.
			float xpos = backgroundImageView.Frame.Width / 2 - 7;
			float ypos = favouriteInfoDashView.Frame.Y - arrowImageView.Frame.Height - 43; //magic number to ensure it's above hightlighted slot

			arrowImageView.Frame = new RectangleF(xpos, ypos, arrowImage.Size.Width, arrowImage.Size.Height);
			backgroundImageView.AddSubview (arrowImageView);
			backgroundImageView.BringSubviewToFront (arrowImageView);
			arrowImageView.Hidden = true;

			if (isFavouriteSection) 
			{
				CALayer bgtopBorderA = AddBorderLayer (favouriteInfoDashView, offsetBottomPosition, DashboardUIColorExtensions.FavouritesArrowColor(), height: 3);
				favouriteInfoDashView.Layer.AddSublayer (bgtopBorderA);
			} 
			else 
			{
				CALayer bgtopBorderA = AddBorderLayer (favouriteInfoDashView, offsetBottomPosition, 
					Galtatia.iOS.UI.UIColorExtensions.GaltatiaRed (), height:3);
				favouriteInfoDashView.Layer.AddSublayer (bgtopBorderA);
				arrowImageView.Image = UIImage.FromFile ("Images/Dashboard/offersarrow.png");
			}

			accessoryArrow = arrowImageView;
		}

		/// <summary>
		/// Clips the info panel to rounded corners, configures carousel scrolling, and styles the
		/// price, description and offer controls.
		/// </summary>
		protected void SetupFavouritesInfoPanel ()
		{
			// Rounded rectagle for carousel views
			CAShapeLayer maskLayer = new CAShapeLayer ();
			UIBezierPath path = UIBezierPath.FromRoundedRect (favouriteInfoDashView.Layer.Bounds, DashboardUIColorExtensions.DashboardCellOuterCornerRadius());
			maskLayer.Path = path.CGPath;

			AddTopLineToPanel ();

			favouriteInfoDashView.Layer.Mask = maskLayer;

			View.BackgroundColor = UIColor.Clear;
			favouriteInfoDashView.BackgroundColor = Galtatia.iOS.UI.UIColorExtensions.GaltatiaPaleBlueColor();

			favouritesCarouselView.Bounces = false;
			// then center it when selected
			favouritesCarouselView.CenterItemWhenSelected = true;
			// stopatitemboundary affects the CURRENTITEMView animation effect = true gives a long slide
			favouritesCarouselView.StopAtItemBoundary = true;
			// clip the carousel
			favouritesCarouselView.ClipsToBounds = true; 
			favouritesCarouselView.BackgroundColor = UIColor.Clear;
			favouritesCarouselView.ContentOffset = new SizeF(0, -2);
			favouritesCarouselView.DecelerationRate = 0.68f;

			productPriceLabel.TextColor = Galtatia.iOS.UI.UIColorExtensions.GaltatiaDarkGrey();
			productPriceLabel.TextAlignment = UITextAlignment.Right; // need to align baseline across labels

			productDescriptionButton.TitleLabel.Font = UIFontExtensions.HelveticaNeueMediumFont (16);
			productDescriptionButton.SetTitleColor (Galtatia.iOS.UI.UIColorExtensions.GaltatiaTextBlue (), UIControlState.Normal);
			productDescriptionButton.SetTitleColor (Galtatia.iOS.UI.UIColorExtensions.GaltatiaTextBlue (), UIControlState.Selected);
			productDescriptionButton.SetTitleColor (Galtatia.iOS.UI.UIColorExtensions.GaltatiaTextBlue (), UIControlState.Highlighted);
			productDescriptionButton.TitleLabel.TextAlignment = UITextAlignment.Left;
			productDescriptionButton.TitleLabel.LineBreakMode = UILineBreakMode.WordWrap;
			productDescriptionButton.TitleLabel.Lines = 2;
			productDescriptionButton.Enabled = true;

			productOfferButton.TitleLabel.Font = UIFontExtensions.GaltatiaFont (13);
			productOfferButton.SetTitleColor (Galtatia.iOS.UI.UIColorExtensions.GaltatiaRed (), UIControlState.Normal);
			productOfferButton.SetTitleColor (Galtatia.iOS.UI.UIColorExtensions.GaltatiaRed (), UIControlState.Highlighted);
			productOfferButton.SetTitleColor (Galtatia.iOS.UI.UIColorExtensions.GaltatiaRed (), UIControlState.Selected);
			productOfferButton.TitleLabel.TextAlignment = UITextAlignment.Left;

			// A tap on the offer button goes to OfferSelected, which checks sign-in before acting.
			var tap = new UITapGestureRecognizer();
            tap.AddTarget(() =>
            {
                OfferSelected();
            });
			productOfferButton.AddGestureRecognizer (tap);

			productDescriptionButton.TitleLabel.TextColor = Galtatia.iOS.UI.UIColorExtensions.GaltatiaDarkGrey ();
			productPricePerWeightLabel.TextColor = Galtatia.iOS.UI.UIColorExtensions.GaltatiaDarkGrey ();

			productPriceLabel.Font = UIFontExtensions.HelveticaNeueBoldFont (19);

		}


		public void ShowFavourites()
		{
			dashboardDelegate.ShowFavourites ();
		}

		/// <summary>
		/// Signed-out users are sent to login; signed-in users are forwarded only when the centred
		/// product exists and has a non-empty OfferID.
		/// </summary>
		public void OfferSelected()
		{
			ProductEntity currentProduct = CurrentlySelectedProduct ();
			if (GroceryIOC.Resolve<IGroceryController> ().SignedIn ()) {
				if (currentProduct != null && string.IsNullOrEmpty (currentProduct.OfferID) is false) {
					FavouritesCarouselOfferSelected (currentProduct);
				}
			} else 
			{
				GroceryIOC.Resolve<IUserManager> ().ShowLogin ();
			}
		}

		public void FavouritesCarouselOfferSelected(ProductEntity Product)
		{
			dashboardDelegate.FavouritesCarouselOfferSelected(Product);
		}

		/// <summary>
		/// Starts the carousel with an empty FavouritesCarouselDataSource, so
		/// CurrentlySelectedProduct returns null until data arrives; other methods cast DataSource
		/// to this type, so it must stay a FavouritesCarouselDataSource.
		/// </summary>
		public void InitialiseWithDelegate()
		{
			var products =  new List<ProductEntity>();

			favouritesCarouselView.Delegate = new FavouritesCarouselDelegate(this);
			favouritesCarouselView.DataSource = new FavouritesCarouselDataSource(products);

			View.ClipsToBounds = true;

			favouritesCarouselView.Type = iCarouselType.Linear;

			backgroundImageView.BackgroundColor = UIColor.White;
			backgroundImageView.UserInteractionEnabled = true;

			//sets up the card container to have a rounded corner. hides the "corners" of the first & last carousel cell
			SetupFavouritesInfoPanel();

			//allow our pdp to be brought up by tapping on the product info panel
			var pdpTapRecognizer = new UITapGestureRecognizer();
			pdpTapRecognizer.NumberOfTapsRequired = 1;
			// The selector string must match the Export attribute on DisplayCurrentPdp, or the tap
			// finds no method.
			pdpTapRecognizer.AddTarget(this, new MonoTouch.ObjCRuntime.Selector("DisplayCurrentPdp:"));
			productDescriptionButton.AddGestureRecognizer(pdpTapRecognizer);


			addAndRemoveComponentView = new AddRemoveReusableComponent ();
			addAndRemoveComponentView.Frame = new RectangleF (146, 50, 140, 30);
			favouritesInfoDashDataContainer.AddSubview (addAndRemoveComponentView);

			// Starts at quantity 0 with max 99; DisplayCurrentProductDetails later applies the
			// product's own maximum.
			addAndRemoveComponentView.Initialise(this, quantity:0, max:99);
		}

		[Export("DisplayCurrentPdp:")]
		public void DisplayCurrentPdp (UIGestureRecognizer sender)
		{
			List<ProductEntity> favourites = ((FavouritesCarouselDataSource)favouritesCarouselView.DataSource).TableItems;

			ProductEntity product = favourites[favouritesCarouselView.CurrentItemIndex];

			if (product != null)
			{
				DisplayPdpViewForProductAtIndex (favouritesCarouselView.CurrentItemIndex);
			}
		}

		/// <summary>
		/// Returns null for an empty carousel; otherwise the item at the carousel's current index.
		/// </summary>
		public ProductEntity CurrentlySelectedProduct()
		{
			List<ProductEntity> favourites = ((FavouritesCarouselDataSource)favouritesCarouselView.DataSource).TableItems;
			if (favourites.Count == 0)
			{
				return null;
			}

			return favourites[favouritesCarouselView.CurrentItemIndex];
		}

		/// <summary>
		/// The index must be inside the data source list; the product is handed to the dashboard
		/// delegate.
		/// </summary>
		public void DisplayPdpViewForProductAtIndex(int index)
		{
			List<ProductEntity> favourites = ((FavouritesCarouselDataSource)favouritesCarouselView.DataSource).TableItems;

			ProductEntity product = favourites[index];

			dashboardDelegate.FavouritesCarouselProductSelected (product);
		}

		/// <summary>
		/// Hides the panel, add/remove control and arrow when no product is centred; otherwise
		/// fills the labels and syncs the quantity control and panel colour with the basket.
		/// </summary>
		public void DisplayCurrentProductDetails()
		{
			ProductEntity product = CurrentlySelectedProduct ();

			if (product == null)
			{
				addAndRemoveComponentView.Hidden = true;
				favouriteInfoDashView.Hidden = true;
				favouritesInfoDashDataContainer.Hidden = true;
				accessoryArrow.Hidden = true;
			} 
			else
			{
				addAndRemoveComponentView.Hidden = false;
				favouriteInfoDashView.Hidden = false;
				favouritesInfoDashDataContainer.Hidden = false;

				productPriceLabel.Text = GroceryFormatter.FormatCurrency(product.Price);

				productDescriptionButton.SetTitle(product.Name, UIControlState.Normal);
				productDescriptionButton.SetNeedsLayout();

				productOfferButton.SetTitle(product.OfferPromotion, UIControlState.Normal);
				productOfferButton.SetNeedsLayout();

				// Brackets and spaces are removed. Example: "(£1.50 / kg)" becomes "£1.50/kg".
				string strippedPriceDescription = product.PriceDescription;
				strippedPriceDescription = strippedPriceDescription.Replace ("(", string.Empty);
				strippedPriceDescription = strippedPriceDescription.Replace (")", string.Empty);
				strippedPriceDescription = strippedPriceDescription.Replace (" ", string.Empty);
				productPricePerWeightLabel.Text = strippedPriceDescription;


				// The shown quantity adds any pending update to the basket quantity. Example: 2 in
				// the basket plus a pending 1 shows 3.
				int quantity = GroceryIOC.Resolve<IBasketController>().BasketQuantityForProductWithId(product.ProductId);
				quantity += GroceryIOC.Resolve<IBasketController> ().BasketItemUpdateQuantityWithId (product.ProductId);
				bool isUpdatingItem = GroceryIOC.Resolve<IBasketController> ().IsBasketItemUpdatingWithId (product.ProductId);
				addAndRemoveComponentView.UpdateQuantity(quantity: quantity,
					max: product.MaximumPurchaseQuantity,
					updating: isUpdatingItem,
					available: product.IsAvailable);

				//if basketlineitementity update with the latest details
				int indexOfBasketItem = GroceryIOC.Resolve<IBasketController>().IndexOfBasketItemWithProductId(product.ProductId);
				// When the product is already a basket line, that line's add and delete flags take
				// priority over the product's own flags.
				if (indexOfBasketItem >= 0)
				{
					BasketLineItemEntity basketLineItemEntity = GroceryIOC.Resolve<IBasketController>().BasketItems().ElementAt(indexOfBasketItem);
					addAndRemoveComponentView.SetAddButtonState(basketLineItemEntity.IsAddEnabled);
					addAndRemoveComponentView.SetRemoveButtonState(basketLineItemEntity.IsDeleteEnabled);
				}
				else
				{
					addAndRemoveComponentView.SetAddButtonState(product.IsAddEnabled);
					addAndRemoveComponentView.SetRemoveButtonState(product.IsDeleteEnabled);
				}

				// reset colour etc
				accessoryArrow.Hidden = false;
				// A product not in the basket gets the default panel colour, or pink in offers
				// mode; any quantity above zero gets the selected colour.
				if (quantity == 0)
				{
					favouriteInfoDashView.BackgroundColor = DashboardUIColorExtensions.DashboardCarouselInfoPanelBackgroundColor();
					if (isFavouriteSection is false)
					{
						favouriteInfoDashView.BackgroundColor = Galtatia.iOS.UI.UIColorExtensions.GaltatiaPink ();
					}
				} 
				else 
				{
					if (isUpdatingItem) 
					{
						favouriteInfoDashView.BackgroundColor = DashboardUIColorExtensions.DashboardCarouselInfoPanelBackgroundColorSelected();
					} 
					else 
					{
						favouriteInfoDashView.BackgroundColor = DashboardUIColorExtensions.DashboardCarouselInfoPanelBackgroundColorSelected();
					}
				}
			}
		}

		/// <summary>
		/// Picks the empty message from the mode and selected segment. It requires
		/// filterSegmentControl to exist, which holds because the loaded header is set up before
		/// the carousel is reloaded.
		/// </summary>
		void HandleEmptyState(bool hiddenState)
		{
			if (isFavouriteSection)
			{
				if (filterSegmentControl.SelectedSegment == 0) 
				{
					emptyFavouriteInstructionLabel.Text = GroceryResources.FAVOURITES_NO_FAVOURITES;
                }
                else if (filterSegmentControl.SelectedSegment == 1)
                {
                    emptyFavouriteInstructionLabel.Text = GroceryResources.LASTORDER_NO_LIST;
                }
                else if (filterSegmentControl.SelectedSegment == 2)
                {
                    emptyFavouriteInstructionLabel.Text = GroceryResources.USUALS_NO_USUALS;
                }
			} 
			else 
			{
				if (filterSegmentControl.SelectedSegment == 0) 
				{
					emptyFavouriteInstructionLabel.Text = GroceryResources.SPECIALOFFER_HALFPRICE_EMPTY;
                }
                else if (filterSegmentControl.SelectedSegment == 1)
				{
					emptyFavouriteInstructionLabel.Text = GroceryResources.SPECIALOFFER_ONLY1_EMPTY;
				} 
				else if (filterSegmentControl.SelectedSegment == 2)
				{
					emptyFavouriteInstructionLabel.Text = GroceryResources.SPECIALOFFER_TOPOFFER_EMPTY;
				}
			}

			emptyFavouriteInstructionLabel.Hidden = hiddenState;
			emptyStateImageview.Hidden = hiddenState;
		}

		/// <summary>
		/// Stops the spinner and swaps the list into the data source before reloading. An empty
		/// list hides the add/remove control and shows the empty state; otherwise the product
		/// details call shows it again for the centred item.
		/// </summary>
		public void ReloadCarouselData(List<ProductEntity> productList)
		{
			activityView.Hidden = true;
			activityView.StopAnimating ();

			((FavouritesCarouselDataSource)favouritesCarouselView.DataSource).TableItems = productList;
			favouritesCarouselView.ReloadData ();
			if (productList.Count < 1) {
				addAndRemoveComponentView.Hidden = true;
				HandleEmptyState (hiddenState: false);
			} 
			else 
			{
				//remove any empty state views
				UIView errorView = View.ViewWithTag(9988);
				if(errorView != null)
					errorView.RemoveFromSuperview();

				addAndRemoveComponentView.Hidden = true;
				favouriteInfoDashView.Hidden = false;
				favouritesInfoDashDataContainer.Hidden = false;

				HandleEmptyState (hiddenState: true);
				//one item still required "to lay the pipes", the others will be rendered then, need to select the first item on load
				DisplayCurrentProductDetails ();
			}
		}

		/// <summary>
		/// Puts the given list into the carousel and shows the error views without touching the
		/// empty state.
		/// </summary>
		public void ReloadCarouselDataForErrorState(List<ProductEntity> productList)
		{
			activityView.Hidden = true;
			activityView.StopAnimating ();

			((FavouritesCarouselDataSource)favouritesCarouselView.DataSource).TableItems = productList;
			favouritesCarouselView.ReloadData ();
			addAndRemoveComponentView.Hidden = true;
			HandleErrorState (hiddenState: false);
		}

		/// <summary>
		/// Called when the centred item's content has changed; refreshes the info panel from the
		/// current basket.
		/// </summary>
		public void UpdateCurrentItemData()
		{
			//call this to update the !! changed !! content in the sliding cell C
			DisplayCurrentProductDetails ();
		}

		/// <summary>
		/// The lookup only decides whether to act; the wobble is ended on the carousel's
		/// CurrentItemView, not on the view that was found.
		/// </summary>
		public void EndCurrentItemWobble(string productId)
		{
			UIView carouselItem = GetCarouselViewForProductId(productId);

			if (carouselItem != null)
			{
				((FavouritesCarouselItemView)favouritesCarouselView.CurrentItemView).EndItemViewWobble();
			}
		}

		/// <summary>
		/// Linear search over the data source list; returns the item view for the first product
		/// with a matching id, or null when none matches.
		/// </summary>
		public UIView GetCarouselViewForProductId(string productId)
		{
			UIView carouselView = null;
			List<ProductEntity> favourites = ((FavouritesCarouselDataSource)favouritesCarouselView.DataSource).TableItems;
			for (int i = 0; i < favourites.Count; i++)
			{
				ProductEntity product = favourites[i];
				if (product.ProductId == productId)
				{
					carouselView = favouritesCarouselView.ItemViewAtIndex(i);
					break;
				}
			}

			return carouselView;
		}

		/// <summary>
		/// Builds the header image, the title label inset 12 points from the left, and a full-width
		/// view-all button with its arrow placed after the title.
		/// </summary>
		public void SetupHeader()
		{
			string imageFile = "Images/Dashboard/dashboard_header.png";

			UIImage headerImage = UIImage.FromFile(imageFile);
			headerView = new UIImageView(headerImage);
			headerView.UserInteractionEnabled = true;

			headerView.Frame = new RectangleF(0, 0, headerImage.Size.Width, 44);
			View.AddSubview(headerView);

			RectangleF headerRect = headerView.Frame;
			headerRect.Height = headerImage.Size.Height - 1;
			// Example: a 320-wide header image gives a 290-wide title.
			headerRect.Width = headerImage.Size.Width - 2*15;
			headerRect.X = 12;
			headerRect.Y = 5;
			headerTitle = new UILabel(headerRect);
			headerTitle.BackgroundColor = UIColor.Clear;
			headerTitle.TextColor = Galtatia.iOS.UI.UIColorExtensions.GaltatiaBlue ();
			headerTitle.Font = Galtatia.iOS.UI.UIFontExtensions.GaltatiaBoldFont (18);
			View.AddSubview (headerTitle);

			AddAccessibilityIDs ();

			viewAllButton = new UIButton(UIButtonType.Custom);
			// The button covers the whole header strip, so a tap anywhere on it triggers view-all;
			// the content is aligned right.
			viewAllButton.Frame = new RectangleF(0, 1, 320, 44);
			viewAllButton.SetTitle(GroceryResources.DASHBOARD_VIEW_ALL, UIControlState.Normal);
			viewAllButton.Font = UIFontExtensions.HelveticaNeueMediumFont(14);
			viewAllButton.SetTitleColor (Galtatia.iOS.UI.UIColorExtensions.GaltatiaBlue (), UIControlState.Normal);
			viewAllButton.SetTitleColor (Galtatia.iOS.UI.UIColorExtensions.GaltatiaSegmentedBlueTapped (), UIControlState.Highlighted);

			// Set arrow icon here
			viewAllButton.SetImage (UIImage.FromBundle ("Images/Dashboard/blue_arrow.png"), UIControlState.Normal);
			viewAllButton.SetImage (UIImage.FromBundle ("Images/Dashboard/arrow_icon_tap.png"), UIControlState.Highlighted);

            // Add some space inbetween and fix it to the right
            viewAllButton.ImageEdgeInsets = new UIEdgeInsets(-1, 69, 0, 0);
            viewAllButton.TitleEdgeInsets = new UIEdgeInsets(0, 0, 0, 24);

			viewAllButton.BackgroundColor = UIColor.Clear;

			// Hide button while loading Favourites
			viewAllButton.Hidden = true;
			headerView.AddSubview(viewAllButton);

			viewAllButton.TouchUpInside += HandleViewAllTapped;
			viewAllButton.HorizontalAlignment = UIControlContentHorizontalAlignment.Right;

			// Measures the view-all title in the button font so the image inset can be sized to
			// it.
			NSString viewAllTitle = new NSString (GroceryResources.DASHBOARD_VIEW_ALL);
			UIStringAttributes attributes =  new UIStringAttributes ();
			attributes.Font = viewAllButton.Font;
			SizeF viewAllTitleSize = viewAllTitle.GetSizeUsingAttributes (attributes);

			// Make ImageRight wider than the actual Image bounds so it fits the title text
			viewAllButton.ImageEdgeInsets = new UIEdgeInsets (-1, 0 ,0, -(float)System.Math.Ceiling(viewAllTitleSize.Width - 10));
		}

		/// <summary>
		/// The description button is a designer outlet, so this must run after the view has loaded.
		/// </summary>
		void AddAccessibilityIDs ()
		{
			headerView.SetAccessibilityId("dashboard_context_card_title_bar");
			productDescriptionButton.SetAccessibilityId("dashboard_favourite_product_description");
		}

		public void SetTitle(string title)
		{
			headerTitle.Text = title;
		}

		public void SetHeaderBackgroundColor(UIColor headerColor)
		{
			headerView.BackgroundColor = UIColor.White;
		}

		// Populating response from Basket Endpoint
		void AddEventHandlers(bool addHandlers)
		{
			if (handlersAdded != addHandlers)
			{
				if (addHandlers)
				{	
					GroceryIOC.Resolve<IBasketController>().BasketUpdated += UpdateSlotDisplay;
					GroceryIOC.Resolve<IBasketController> ().BasketItemUpdated += UpdateCarouselDisplay;
					GroceryIOC.Resolve<IBasketController> ().BasketItemsUpdated += BasketWasReset;
					GroceryIOC.Resolve<IBasketController> ().BasketItemUpdatedError += AddItemToBasketError;
				} 
				else
				{
					GroceryIOC.Resolve<IBasketController>().BasketUpdated -= UpdateSlotDisplay;
					GroceryIOC.Resolve<IBasketController> ().BasketItemUpdated -= UpdateCarouselDisplay;
					GroceryIOC.Resolve<IBasketController> ().BasketItemsUpdated -= BasketWasReset;
					GroceryIOC.Resolve<IBasketController> ().BasketItemUpdatedError -= AddItemToBasketError;
				}

				handlersAdded = addHandlers;
			}
		}

		/// <summary>
		/// Same guard as AddEventHandlers, for the shopping list controller's ProviderUpdated
		/// event.
		/// </summary>
		void AddShoppingListEventHandlers (bool addEvents)
		{
			if (shoppingListHandlersAdded != addEvents)
			{
				if (addEvents)
				{
                    ShoppingListController.ProviderUpdated += HandleShoppingListUpdated;
				}
				else 
				{
					ShoppingListController.ProviderUpdated -= HandleShoppingListUpdated;
				}

				shoppingListHandlersAdded = addEvents;
			}
		}

		/// <summary>
		/// Stores the previous Xmas list id and retitles segment 1 if the filter already exists;
		/// otherwise CreateSegmentController picks the title from the id later. The carousel is not
		/// reloaded here.
		/// </summary>
		public void HandleShoppingListUpdated (ActionResponse response)
		{
			XmasShoppinglistID = ShoppingListController.PreviousXmasListID ();
			if (string.IsNullOrEmpty (XmasShoppinglistID) is false && filterSegmentControl != null)
			{
				filterSegmentControl.SetTitle (GroceryResources.DashboardXmasTitleForiPhone, 1);
			}
		}

		/// <summary>
		/// When the order switcher applies, it is shown modally and nothing is added here.
		/// Otherwise the product is added, tracked with a Christmas Order label only for segment 1
		/// with a list id, and the quantity control is refreshed just as in
		/// DisplayCurrentProductDetails.
		/// </summary>
		public void AddButtonPressed()
		{
			ProductEntity currentProduct = CurrentlySelectedProduct();

			if (currentProduct != null)
			{
				if (OrderSwitcherHelper.ShouldShowOrderSwitcher ()) 
				{
					OrderSwitcherViewController orderSwitcherViewController = new OrderSwitcherViewController (currentProduct, 0);
					AppDelegate.Instance().ShowModalViewController(orderSwitcherViewController, true, true);
					orderSwitcherViewController.NavigationController.NavigationBarHidden = true;
					return;
				}

				GroceryIOC.Resolve<IBasketController>().AddToBasket(currentProduct);
				// The && short-circuit means the filter is only read when a list id is set.
				if (string.IsNullOrEmpty (XmasShoppinglistID) is false && filterSegmentControl.SelectedSegment == 1) 
				{
					GroceryIOC.Resolve<IAnalyticsController> ().TrackBasketAction(currentProduct.ProductId, "scAdd", "Quantity", "Home - Christmas Order");
				}
				else
				{
					GroceryIOC.Resolve<IAnalyticsController> ().TrackBasketAction(currentProduct.ProductId, "scAdd", "Quantity", "");
				}

				int quantity = GroceryIOC.Resolve<IBasketController>().BasketQuantityForProductWithId(currentProduct.ProductId);
				quantity += GroceryIOC.Resolve<IBasketController> ().BasketItemUpdateQuantityWithId (currentProduct.ProductId);
				bool isUpdatingItem = GroceryIOC.Resolve<IBasketController> ().IsBasketItemUpdatingWithId (currentProduct.ProductId);
				addAndRemoveComponentView.UpdateQuantity(quantity:quantity,
					max: currentProduct.MaximumPurchaseQuantity,
					updating: isUpdatingItem,
					available: currentProduct.IsAvailable);

				//if basketlineitementity update with the latest details
				int indexOfBasketItem = GroceryIOC.Resolve<IBasketController>().IndexOfBasketItemWithProductId(currentProduct.ProductId);
				if (indexOfBasketItem >= 0)
				{
					BasketLineItemEntity basketLineItemEntity = GroceryIOC.Resolve<IBasketController>().BasketItems().ElementAt(indexOfBasketItem);
					addAndRemoveComponentView.SetAddButtonState(basketLineItemEntity.IsAddEnabled);
					addAndRemoveComponentView.SetRemoveButtonState(basketLineItemEntity.IsDeleteEnabled);
				}
				else
				{
					addAndRemoveComponentView.SetAddButtonState(currentProduct.IsAddEnabled);
					addAndRemoveComponentView.SetRemoveButtonState(currentProduct.IsDeleteEnabled);
				}

				favouriteInfoDashView.BackgroundColor = DashboardUIColorExtensions.DashboardCarouselInfoPanelBackgroundColorSelected();
			}
		}

		/// <summary>
		/// Tracks and removes one unit. The quantity display is not refreshed here; it changes when
		/// a basket event reaches UpdateCarouselDisplay.
		/// </summary>
		public void RemoveButtonPressed()
		{
			ProductEntity currentProduct = CurrentlySelectedProduct();
			if (currentProduct != null)
			{
				GroceryIOC.Resolve<IAnalyticsController> ().TrackBasketAction(currentProduct.ProductId, "scRemove", "Quantity", "");
				GroceryIOC.Resolve<IBasketController>().RemoveFromBasket(currentProduct);
			}
		}

		/// <summary>
		/// Attached to BasketUpdated but takes no action.
		/// </summary>
		public void UpdateSlotDisplay (ActionResponse response)
		{
		}

		/// <summary>
		/// The item id is not used by UpdateCarouselDisplay, so both of these handlers simply
		/// refresh the centred product.
		/// </summary>
		public void AddItemToBasketError (ActionResponse response)
		{
			UpdateCarouselDisplay (string.Empty);
		}

		public void BasketWasReset (ActionResponse response)
		{
			UpdateCarouselDisplay (null);
		}

		/// <summary>
		/// Ignores itemId and refreshes whichever product is currently centred.
		/// </summary>
		public void UpdateCarouselDisplay (string itemId)
		{
			// Known bug, cause crash that we can't reproduce. Therefore, to prevent crash we will try catch it!
			try 
			{
				UpdateCurrentItemData ();
			} 
			catch (Exception)
			{
				Console.WriteLine ("******************** Exception");
			}
		}
	}
}
