/*
 * Shows one product supplied by an IProductViewInterface host and keeps its add/remove quantity
 * control, catch-weight picker, offer ribbon and restriction message in step with the basket
 * controller. Setup must be called first. It stores the host, styles the outlets, seeds the
 * quantity control and default catch weight from the basket, then lays out the title, offers and
 * messaging, while UpdateProductDetails fills the name, image, price and embedded web view. Basket
 * events are subscribed from construction until Dispose, and each one re-reads quantity,
 * enablement and weight for the selected product. Layout works by shifting frames by fixed point
 * offsets relative to where earlier steps left them, so the order of these calls matters. Extended
 * information is shown in a UIWebView whose height comes from its loaded content and in turn sets
 * the scroll panel's content size.
 */
namespace Grocery.iOS
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Linq;
	using CCube.Core.Common;
	using CCube.Grocery.Entity.Tactical;
	using Grocery.Common;
	using Grocery.Resources;
	using MonoTouch.CoreGraphics;
	using MonoTouch.Dialog;
	using MonoTouch.Foundation;
	using MonoTouch.UIKit;
	using SDWebImage;
	using Galtatia.iOS.UI;

	/// <summary>
	/// Registers the class with the native runtime under this name, so an interface file can create
	/// it through the IntPtr constructor.
	/// </summary>
	[Register("ProductDetailView")]
	public class ProductDetailView : UIView, AddRemoveReuseableComponent.IAddRemoveDelegate, ICatchWeightTableViewDelegate
	{
		private const string FoodLabelHeaderPath = "Images/PLP/food_labels.png";
		private const string PlaceHolderBigImagePath = "Images/general/taxonomy_placeholder_big.png";
		private const string LineDividerPath = "Images/PLP/lines_dividers.png";
		private const string TickButtonImagePath = "Images/product_details/productdetails_button_tick.png";
		private const string PlusButtonImagePath = "Images/product_details/productdetails_button_plus.png";
		private const string kOfferBannerImagePath = "Images/PLP/plp_ribbon_offer.png";
		private const string kNewBannerImagePath = "Images/PLP/ribbon_new.png";
		private const string kOfferArrowImagePath = "Images/PLP/offer_text_arrow.png";
		private const string kOfferBGImagePath = "Images/PLP/bg_offer.png";
		private const string SixtyGramContains = "N/A";
		/// <summary>
		/// Substring that marks a large image path as having no real picture. UpdateProductDetails
		/// shows the bundled unavailable image for any path containing it.
		/// </summary>
		private const string noImage = "noimage";
		private GaltatiaActivityView groceryActivity;
		private IDelegate productDelegate;
		private string plpProductOfferMessage;
		/// <summary>
		/// Flipped on each tap of addedButton by HandleAddItems.
		/// </summary>
		private bool addItem;
		/// <summary>
		/// ProductType value for products sold by a chosen weight. Only such products, and only
		/// when available, get the catch-weight label and button.
		/// </summary>
		private const string kCatchWeightProduct = "CatchWeightProduct";
		/// <summary>
		/// Makes sure the 72-point amend-mode shrink in ScrollPanelFrameReset is applied at most
		/// once per view instance, however often layout is recomputed.
		/// </summary>
		private bool isScrollPanelResetOnAmendMode = false;

		/// <summary>
		/// Add/remove control hosted inside addedButton. Its quantity and button enablement are
		/// refreshed from the basket controller in Setup and in each basket event handler.
		/// </summary>
		private AddRemoveReuseableComponent.AddRemoveReusableComponent addAndRemoveComponentView;

		/// <summary>
		/// Host that supplies the selected product and opens the offer screen. It is set in Setup,
		/// and almost every other method dereferences it, so Setup has to run before them.
		/// </summary>
		private IProductViewInterface productViewInterface;

		/// <summary>
		/// Created lazily by CreateDetailWebView and null until the first UpdateProductDetails,
		/// which is why UpdateWebViewFrame checks it before measuring.
		/// </summary>
		private UIWebView detailWebView;

		/// <summary>
		/// Spinner shown over the web view area while content loads. It stops when loading
		/// finishes, or when LoadHTMLInWebView receives empty HTML.
		/// </summary>
		private GaltatiaActivityView webActivityView;

		/// <summary>
		/// Weight currently chosen for a catch-weight product, where 0 means none. AddButtonPressed
		/// adds by weight when it is non-zero; for example, picking 0.5 from the list leads to
		/// AddToBasket(product, 0.5).
		/// </summary>
		private float defaultCatchWeight = 0.0f;

		#region Constructors

		/// <summary>
		/// Used when the view is created from its native handle. Basket events are subscribed here,
		/// so they stay live from creation until Dispose.
		/// </summary>
		public ProductDetailView(IntPtr handle)
			: base(handle)
		{
			AddEventHandlers(true);
		}

		#endregion

		/// <summary>
		/// On explicit disposal, the basket handlers are detached before the outlets are released,
		/// so the long-lived basket controller stops calling into this view.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				AddEventHandlers(false);
				ReleaseDesignerOutlets();
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Records whether the basket handlers are attached, which makes AddEventHandlers
		/// idempotent.
		/// </summary>
		private bool eventHandlersAdded = false;

		/// <summary>
		/// Subscribes (true) or unsubscribes (false) the three basket controller handlers. The
		/// controller is resolved again for each line, so detaching only works if GroceryIOC hands
		/// back the same instance the handlers were attached to.
		/// </summary>
		private void AddEventHandlers(bool addEventHandlers)
		{
			// Repeated calls with the same flag do nothing; for example, two calls with true still
			// attach each handler once, so each event fires it once.
			if (eventHandlersAdded != addEventHandlers)
			{
				if (addEventHandlers)
				{
					GroceryIOC.Resolve<IBasketController>().BasketItemsUpdated += HandleBasketItemsUpdated;
					GroceryIOC.Resolve<IBasketController>().BasketItemUpdating += HandleBasketItemUpdating;
					GroceryIOC.Resolve<IBasketController>().BasketItemUpdated += HandleBasketItemUpdated;
				}
				else
				{
					GroceryIOC.Resolve<IBasketController>().BasketItemsUpdated -= HandleBasketItemsUpdated;
					GroceryIOC.Resolve<IBasketController>().BasketItemUpdated -= HandleBasketItemUpdated;
					GroceryIOC.Resolve<IBasketController>().BasketItemUpdating -= HandleBasketItemUpdating;
				}

				eventHandlersAdded = addEventHandlers;
			}
		}

		/// <summary>
		/// Called through IAddRemoveDelegate when the control's add button is tapped. When the
		/// order switcher applies, it presents that screen modally with the product and current
		/// weight and does not add anything itself. Otherwise it records the analytics action and
		/// adds directly. A null selected product makes the method do nothing.
		/// </summary>
		public void AddButtonPressed()
		{
			CCube.Grocery.Entity.Tactical.ProductEntity currentProduct = productViewInterface.SelectedProduct();

			if (currentProduct != null)
			{
				if (OrderSwitcherHelper.ShouldShowOrderSwitcher())
				{
					OrderSwitcherViewController orsVC = new OrderSwitcherViewController(currentProduct, defaultCatchWeight);
					AppDelegate.Instance().ShowModalViewController(orsVC, true, true);
					orsVC.NavigationController.NavigationBarHidden = true;
				}
				else
				{
					// A zero weight means a plain quantity add tracked as Quantity. Any other
					// value, such as 0.25 picked from the list, is passed to the basket and
					// tracked as Weight.
					if (defaultCatchWeight == 0)
					{
						GroceryIOC.Resolve<IAnalyticsController>().TrackBasketAction(currentProduct.ProductId, "scAdd", "Quantity", string.Empty);
						GroceryIOC.Resolve<IBasketController>().AddToBasket(currentProduct);
					}
					else
					{
						GroceryIOC.Resolve<IAnalyticsController>().TrackBasketAction(currentProduct.ProductId, "scAdd", "Weight", string.Empty);
						GroceryIOC.Resolve<IBasketController>().AddToBasket(currentProduct, defaultCatchWeight);
					}
				}
			}
		}

		/// <summary>
		/// Called through IAddRemoveDelegate when the control's remove button is tapped. It removes
		/// by product alone with no weight argument and always records a Quantity action; it does
		/// nothing when no product is selected.
		/// </summary>
		public void RemoveButtonPressed()
		{
			CCube.Grocery.Entity.Tactical.ProductEntity currentProduct = productViewInterface.SelectedProduct();

			if (currentProduct != null)
			{
				GroceryIOC.Resolve<IAnalyticsController>().TrackBasketAction(currentProduct.ProductId, "scRemove", "Quantity", string.Empty);
				GroceryIOC.Resolve<IBasketController>().RemoveFromBasket(currentProduct);
			}
		}

		/// <summary>
		/// Entry point that binds the view to its host. It styles the outlets, wires the taps,
		/// seeds quantity and weight from the basket, and fills the content. It then sizes the name
		/// label, moves the detail container under it, and applies offers and messaging, which
		/// shift frames relative to the positions set here.
		/// </summary>
		public void Setup(IProductViewInterface productViewInterface)
		{
			this.productViewInterface = productViewInterface;

			nameLabel.TextColor = UIColorExtensions.GaltatiaTextBlue();
			nameLabel.Lines = 0;
			priceDescriptionLabel.Font = UIFont.SystemFontOfSize(12);
			priceDescriptionLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
			checkByWeightButton.SetTitleColor(UIColorExtensions.GaltatiaDarkGrey(), UIControlState.Normal);
			checkByWeightButton.TouchUpInside += this.HandleCatchWeightTapped;
			catchweightLabel.Font = UIFontExtensions.HelveticaNeueRegularFont(14.0f);
			catchweightLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
			productInformationTitle.Font = UIFontExtensions.HelveticaNeueMediumFont(16.0f);
			productInformationTitle.Text = GroceryResources.Avocado_ProductDetails_Title;
			productInformationTitle.TextColor = UIColorExtensions.GaltatiaDarkGrey();
			productInformationTitle.Hidden = false;
			productInfoBackgroundImageView.Hidden = true;

			priceLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
			offerLabel.TextColor = UIColorExtensions.GaltatiaRed();
			offerValidLabel.TextColor = UIColorExtensions.GaltatiaRed();

			addedButton.Font = UIFont.BoldSystemFontOfSize(21);
			addedButton.SetTitleColor(UIColor.DarkGray, UIControlState.Normal);
			addedButton.SetTitleColor(UIColor.LightGray, UIControlState.Highlighted);
			addedButton.TouchUpInside += HandleAddItems;

			this.scrollPanel.DraggingStarted += new EventHandler(HandleDraggingStarted);

			// A custom activity view takes the place of the outlet spinner: it is centred on it
			// and added to the same superview, and the outlet is hidden.
			groceryActivity = new GaltatiaActivityView(GaltatiaActivityView.GaltatiaActivitySize.small);
			groceryActivity.Center = activiryIndicator.Center;

			this.activiryIndicator.Superview.AddSubview(groceryActivity);
			activiryIndicator.Hidden = true;

			this.addAndRemoveComponentView = new AddRemoveReuseableComponent.AddRemoveReusableComponent();
			this.addAndRemoveComponentView.Frame = new RectangleF(0.0f, 0.0f, 140.0f, 32.0f);

			// Passes this view as the delegate, which is how the control's taps reach
			// AddButtonPressed and RemoveButtonPressed.
			this.addAndRemoveComponentView.Initialise(this, 0, 99, false, false);
			addedButton.AddSubview(this.addAndRemoveComponentView);

			ProductEntity selectedProductPLP = this.productViewInterface.SelectedProduct();
			// The offer text is captured once here. ShowOffers later reads this stored copy
			// instead of going back to the product.
			this.plpProductOfferMessage = selectedProductPLP.OfferPromotion;

			// The shown quantity is the basket quantity plus any quantity still being updated; for
			// example, 2 in the basket and 1 in flight displays 3.
			int quantity = GroceryIOC.Resolve<IBasketController>().BasketQuantityForProductWithId(selectedProductPLP.ProductId);
			quantity += GroceryIOC.Resolve<IBasketController>().BasketItemUpdateQuantityWithId(selectedProductPLP.ProductId);

			bool isUpdating = GroceryIOC.Resolve<IBasketController>().IsBasketItemUpdatingWithId(selectedProductPLP.ProductId);
			this.addAndRemoveComponentView.UpdateQuantity(quantity, selectedProductPLP.MaximumPurchaseQuantity, isUpdating, selectedProductPLP.IsAvailable);

			// The index is -1 when the product has no basket line. A basket line, when present,
			// decides add/remove enablement ahead of the product's own flags.
			int basketItemIndex = GroceryIOC.Resolve<IBasketController>().IndexOfBasketItemWithProductId(selectedProductPLP.ProductId);
			if (basketItemIndex >= 0)
			{
				BasketLineItemEntity productLineItem = GroceryIOC.Resolve<IBasketController>().BasketItems().ElementAt(basketItemIndex);
				this.addAndRemoveComponentView.SetAddButtonState(productLineItem.IsAddEnabled);
				this.addAndRemoveComponentView.SetRemoveButtonState(productLineItem.IsDeleteEnabled);
			}
			else
			{
				this.addAndRemoveComponentView.SetAddButtonState(selectedProductPLP.IsAddEnabled);
				this.addAndRemoveComponentView.SetRemoveButtonState(selectedProductPLP.IsDeleteEnabled);
			}

			// Weight precedence: a non-zero basket weight wins over the product default. For
			// example, with a product default of 0.5, a basket weight of 1.0 gives 1.0, while a
			// basket weight of 0 leaves 0.5. A zero result keeps defaultCatchWeight at 0.
			float productCatchweight = selectedProductPLP.CatchWeight;

			// Basket Item Has Checkbyweightsection so need to update that
			float updatedCatchWeightFromBasket = GroceryIOC.Resolve<IBasketController>().CatchWeightForProductWithId(selectedProductPLP.ProductId);

			if (updatedCatchWeightFromBasket != 0)
			{
				productCatchweight = updatedCatchWeightFromBasket;
			}

			if (productCatchweight != 0)
			{
				defaultCatchWeight = productCatchweight;
			}
			else
			{
				defaultCatchWeight = 0.0f;
			}

			// Fills nameLabel.Text, which the title measurement further down depends on. The call
			// at the end of Setup repeats it after offers and messaging have moved frames; by then
			// the web view already exists.
			this.UpdateProductDetails(null);

			string offerLabelString = this.plpProductOfferMessage;

			if (string.IsNullOrEmpty(offerLabelString))
			{
				offerLabelString = selectedProductPLP.OfferPromotion;
			}

			// With an offer, the ribbon uses a locale-specific file. The name label narrows to x
			// 42 and width 240 when validity text exists, and spans x 12, width 296 when it does
			// not. The label texts are cleared here and filled in by ShowOffers.
			if (!string.IsNullOrEmpty(offerLabelString))
			{
				offerOrNewBannerImage.Hidden = false;
				offerOrNewBannerImage.Image = UIImage.FromBundle(ImageLocaleHelper.FilenameForLocale(kOfferBannerImagePath));
				this.offersPanel.Hidden = false;
				offerLabel.Text = string.Empty;

				string offerValidityString = selectedProductPLP.OfferValidity;
				if (!string.IsNullOrEmpty(offerValidityString))
				{
					offerValidLabel.Hidden = false;
					offerValidLabel.Text = string.Empty;

					nameLabel.Frame = new RectangleF(42.0f, 6.0f, 240.0f, 51.0f);
				}
				else
				{
					offerValidLabel.Text = string.Empty;
					offerValidLabel.Hidden = true;
					nameLabel.Frame = new RectangleF(12.0f, 6.0f, 296.0f, 51.0f);
				}
			}
			else
			{
				// Without an offer, price, add button, message, title, weight controls and
				// background all move up 40 points to close the gap left by the hidden panel.
				// ShowOffers moves them back down only if the panel is still hidden when an offer
				// appears.
				this.ResetFrameOfUIComponent(false);
				offerLabel.Text = string.Empty;
				offerValidLabel.Text = string.Empty;
				this.offersPanel.Hidden = true;
				this.offerOrNewBannerImage.Hidden = true;
				// New products get the new ribbon and the same narrowed name frame as offers. This
				// ribbon path is not passed through the locale helper.
				if (selectedProductPLP.IsProductNew)
				{
					offerOrNewBannerImage.Hidden = false;
					offerOrNewBannerImage.Image = UIImage.FromBundle(kNewBannerImagePath);
					nameLabel.Frame = new RectangleF(42.0f, 6.0f, 240.0f, 51.0f);
				}
				else
				{
					offerOrNewBannerImage.Hidden = true;
					nameLabel.Frame = new RectangleF(12.0f, 6.0f, 296.0f, 51.0f);
				}
			}

			// Taps on either the offer label or the validity label call OfferTapped, which opens
			// the offer screen with the offer text.
			UITapGestureRecognizer tapRecogniserForOffer = new UITapGestureRecognizer();
			tapRecogniserForOffer.AddTarget(() => this.OfferTapped(tapRecogniserForOffer));
			offerLabel.AddGestureRecognizer(tapRecogniserForOffer);
			offerLabel.Enabled = true;
			offerLabel.UserInteractionEnabled = true;

			UITapGestureRecognizer tapRecogniserForOfferValid = new UITapGestureRecognizer();
			tapRecogniserForOfferValid.AddTarget(() => this.OfferTapped(tapRecogniserForOfferValid));
			offerValidLabel.AddGestureRecognizer(tapRecogniserForOfferValid);
			offerValidLabel.Enabled = true;
			offerValidLabel.UserInteractionEnabled = true;

			// The name height is measured at its frame width with a 1000-point cap, so a
			// multi-line name pushes the detail container down. For example, a name 40 points high
			// at Y 6 puts the container at Y 6 + 40 + 15 = 61.
			SizeF sizeOfTitleString = StringSize(nameLabel.Text, nameLabel.Font, new SizeF(this.nameLabel.Frame.Width, 1000));

			RectangleF frameOfTitleLable = this.nameLabel.Frame;
			frameOfTitleLable.Height = sizeOfTitleString.Height;
			this.nameLabel.Frame = frameOfTitleLable;

			RectangleF productViewFrame = this.productDetailView.Frame;
			productViewFrame.Y = frameOfTitleLable.Y + frameOfTitleLable.Height + 15.0f;
			this.productDetailView.Frame = productViewFrame;

			// Both calls adjust frames relative to the positions set above, so they must come
			// after the title and container are placed.
			this.ShowOffers();

			this.ShowProductMessaging(selectedProductPLP.Message);

			this.UpdateProductDetails(null);
			this.AddAccessibilityIDs();
		}

		private void AddAccessibilityIDs()
		{
			nameLabel.SetAccessibilityId("nameLabel");
			offerLabel.SetAccessibilityId("offer_txt");
			offerValidLabel.SetAccessibilityId("offer_validity");
			catchweightLabel.SetAccessibilityId("pro_catch_wt_price");
			checkByWeightButton.SetAccessibilityId("pro_catch_wt_button");
		}

		/// <summary>
		/// Scrolling the panel closes any open catch-weight picker.
		/// </summary>
		private void HandleDraggingStarted(object sender, EventArgs e)
		{
			this.HideCatchWeightList();
		}

		/// <summary>
		/// Converts the button origin into window coordinates (a null target view) so
		/// ShowCatchWeightList can compare it with the screen height.
		/// </summary>
		private void HandleCatchWeightTapped(object sender, EventArgs e)
		{
			UIButton button = sender as UIButton;
			PointF locationInView = button.Superview.ConvertPointToView(button.Frame.Location, null);
			this.ShowCatchWeightList(locationInView.Y);
		}

		/// <summary>
		/// Picker callback from ICatchWeightTableViewDelegate. It stores the chosen weight for the
		/// next add, refreshes the label and closes the picker.
		/// </summary>
		public void DidSelectCatchWeight(double catchWeight)
		{
			this.defaultCatchWeight = (float)catchWeight;
			this.UpdateCatchWeightWithUpdatedValue();

			this.HideCatchWeightList();
		}

		/// <summary>
		/// Finds the list entry whose weight equals defaultCatchWeight and shows it as weight, unit
		/// type, slash, price; for example, weight 500, unit g and price 1.20 give "500g/1.20". If
		/// no entry matches, the label and button keep their previous text and visibility. A null
		/// list hides both.
		/// </summary>
		private void UpdateCatchWeightWithUpdatedValue()
		{
			ProductEntity selectedProductPLP = productViewInterface.SelectedProduct();

			List<CatchWeight> catchweightList = selectedProductPLP.CatchWeightList;

			if (catchweightList != null)
			{
				string catchWeight = null;
				for (int i = 0; i < catchweightList.Count; i++)
				{
					CatchWeight tempWeight = catchweightList[i];

					// Both sides are cast to float, the same way DidSelectCatchWeight stores the
					// picked double, so a weight picked from this list compares equal.
					if ((float)tempWeight.Weight == this.defaultCatchWeight)
					{
						catchWeight = string.Format("{0}{1}/{2}", tempWeight.Weight, selectedProductPLP.UnitType, tempWeight.Price);
						break;
					}
				}

				if (catchWeight != null)
				{
					catchweightLabel.Text = catchWeight;
					catchweightLabel.Hidden = false;
					checkByWeightButton.Hidden = false;
				}
			}
			else
			{
				checkByWeightButton.Hidden = true;
				catchweightLabel.Hidden = true;
			}
		}

		/// <summary>
		/// Returns the selected product's weight list as held on the product, which can be null.
		/// </summary>
		public List<CatchWeight> GetCatchWeightList()
		{
			ProductEntity selectedProductPLP = productViewInterface.SelectedProduct();

			return selectedProductPLP.CatchWeightList;
		}

		/// <summary>
		/// Toggles the picker: if it is already shown it is removed; otherwise it opens at x 12,
		/// size 135 by 91. If the tap Y plus 120 exceeds the screen height it opens 154 points
		/// above, otherwise 35 above. For example, with a 568 screen, Y 500 puts it at 346 and Y
		/// 300 puts it at 265.
		/// </summary>
		public void ShowCatchWeightList(float yAxis)
		{
			if (catchWeightTableView.Superview != null)
			{
				catchWeightTableView.RemoveFromSuperview();
			}
			else
			{
				ProductEntity selectedProductPLP = productViewInterface.SelectedProduct();

				if (yAxis + 120.0f > UIScreen.MainScreen.Bounds.Size.Height)
				{
					yAxis -= 154.0f;
				}
				else
				{
					yAxis -= 35.0f;
				}

				this.catchWeightTableView.Frame = new RectangleF(12.0f, yAxis, 135.0f, 91.0f);

				this.AddSubview(this.catchWeightTableView);
				// A new source is built on each open, so it gets the unit type and
				// defaultCatchWeight current at that moment.
				this.catchWeightTableView.Source = new CatchWeightTableViewSource(this, selectedProductPLP.UnitType, this.defaultCatchWeight);
				this.catchWeightTableView.ReloadData();

				this.catchWeightTableView.FlashScrollIndicators();
			}
		}

		/// <summary>
		/// Does nothing when the picker is not on screen, so scroll and selection handlers can call
		/// it freely.
		/// </summary>
		public void HideCatchWeightList()
		{
			if (catchWeightTableView.Superview != null)
			{
				catchWeightTableView.RemoveFromSuperview();
			}
		}

		/// <summary>
		/// A non-empty message is shown wrapped at width 296 and sized to fit. A null or empty
		/// message hides and clears the label. ResetProductDetailUI then moves the title by the
		/// label height, relative to its current position, so each call shifts it again.
		/// </summary>
		public void ShowProductMessaging(string message)
		{
			if ((message != null && message != string.Empty))
			{
				restrictedMessageLabel.Hidden = false;
				restrictedMessageLabel.Text = message;

				var frame = restrictedMessageLabel.Frame;

				restrictedMessageLabel.Frame = new RectangleF(frame.X, frame.Y, 296.0f, frame.Height);

				restrictedMessageLabel.Lines = 0;
				restrictedMessageLabel.LineBreakMode = UILineBreakMode.WordWrap;
				this.restrictedMessageLabel.SizeToFit();
				this.ResetProductDetailUI(true);
			}
			else
			{
				this.restrictedMessageLabel.Hidden = true;
				this.restrictedMessageLabel.Text = string.Empty;

				var frame = restrictedMessageLabel.Frame;

				restrictedMessageLabel.Frame = new RectangleF(frame.X, frame.Y, 296.0f, frame.Height);

				this.restrictedMessageLabel.Lines = 0;
				this.restrictedMessageLabel.LineBreakMode = UILineBreakMode.WordWrap;
				this.restrictedMessageLabel.SizeToFit();
				this.ResetProductDetailUI(false);
			}
		}

		/// <summary>
		/// Moves the title down by the message height when a message exists and up by it otherwise;
		/// for example, a 34-point label moves a title at 234 to 268. It then refits the web view
		/// under the title and applies the amend-mode shrink.
		/// </summary>
		public void ResetProductDetailUI(bool isMessageAvailable)
		{
			float offsetValue = 0.0f;

			if (!isMessageAvailable)
			{
				offsetValue = -this.restrictedMessageLabel.Frame.Height;
			}
			else
			{
				offsetValue = this.restrictedMessageLabel.Frame.Height;
			}

			var frame = this.productInformationTitle.Frame;
			this.productInformationTitle.Frame = new RectangleF(frame.X, frame.Y + offsetValue, frame.Width, frame.Height);

			this.UpdateWebViewFrame();
			this.ScrollPanelFrameReset();
		}

		/// <summary>
		/// Takes the page height from document.height and falls back to the scroll view's content
		/// height when that text does not parse as a float. The web view goes directly below the
		/// title, the container grows to end at the web view's bottom, and the scroll content
		/// height becomes the container's bottom. For example, title bottom 300 and content 800
		/// give container height 1100, and with container Y 61, scroll height 1161.
		/// </summary>
		private void UpdateWebViewFrame()
		{
			if (detailWebView != null)
			{
				float contentHeight;

				if (!float.TryParse(detailWebView.EvaluateJavascript("document.height"), out contentHeight))
				{
					contentHeight = detailWebView.ScrollView.ContentSize.Height;
				}

				this.detailWebView.Frame = new RectangleF(this.detailWebView.Frame.X, this.productInformationTitle.Frame.Bottom, this.detailWebView.Frame.Width, contentHeight);
				this.productDetailView.Frame = new RectangleF(this.productDetailView.Frame.X, this.productDetailView.Frame.Y, this.productDetailView.Frame.Width, detailWebView.Frame.Y + detailWebView.Frame.Height);

				SizeF sizeOfScrollPanel = new SizeF(this.scrollPanel.ContentSize.Width, this.productDetailView.Frame.Y + this.productDetailView.Frame.Height);
				this.scrollPanel.ContentSize = sizeOfScrollPanel;
			}
		}

		/// <summary>
		/// In amend-order mode with the basket shown, the scroll panel loses 72 points of height,
		/// but only once per view thanks to the flag. In every other case the frame is written back
		/// unchanged.
		/// </summary>
		public void ScrollPanelFrameReset()
		{
			RectangleF frame = this.scrollPanel.Frame;

			if ((GroceryIOC.Resolve<IGroceryController>().IsInAmendOrderMode() && !isScrollPanelResetOnAmendMode)
				&& AppDelegate.Instance().IsBasketShown())
			{
				frame.Height -= 72.0f;
				isScrollPanelResetOnAmendMode = true;
			}

			this.scrollPanel.Frame = frame;
		}

		/// <summary>
		/// Moves seven views by 40 points: up when no offer exists, down when one does. The moves
		/// are relative, so a false call must be balanced by a true call, as Setup and ShowOffers
		/// do, or the layout drifts. The web view is refitted afterwards.
		/// </summary>
		public void ResetFrameOfUIComponent(bool isOfferAvailable)
		{
			float offSetValue = 0.0f;

			if (!isOfferAvailable)
			{
				offSetValue = -40.0f;
			}
			else
			{
				offSetValue = 40.0f;
			}

			var frameOfPrice = priceLabel.Frame;
			this.priceLabel.Frame = new RectangleF(frameOfPrice.X, frameOfPrice.Y + offSetValue, frameOfPrice.Width, frameOfPrice.Height);

			var frameOfAddItem = addedButton.Frame;
			this.addedButton.Frame = new RectangleF(frameOfAddItem.X, frameOfAddItem.Y + offSetValue, frameOfAddItem.Width, frameOfAddItem.Height);

			var frameOfMessageLabel = this.restrictedMessageLabel.Frame;
			this.restrictedMessageLabel.Frame = new RectangleF(frameOfMessageLabel.X, frameOfMessageLabel.Y + offSetValue, frameOfMessageLabel.Width, frameOfMessageLabel.Height);

			var frameOfInformationTitle = productInformationTitle.Frame;
			this.productInformationTitle.Frame = new RectangleF(frameOfInformationTitle.X, frameOfInformationTitle.Y + offSetValue, frameOfInformationTitle.Width, frameOfInformationTitle.Height);

			var frameOfCatchCheckByWeight = this.checkByWeightButton.Frame;
			this.checkByWeightButton.Frame = new RectangleF(frameOfCatchCheckByWeight.X, frameOfCatchCheckByWeight.Y + offSetValue, frameOfCatchCheckByWeight.Width, frameOfCatchCheckByWeight.Height);

			var frameOfCatchWeightLabel = this.catchweightLabel.Frame;
			this.catchweightLabel.Frame = new RectangleF(frameOfCatchWeightLabel.X, frameOfCatchWeightLabel.Y + offSetValue, frameOfCatchWeightLabel.Width, frameOfCatchWeightLabel.Height);

			var frameOfProductInformationBackgroundImageView = productInfoBackgroundImageView.Frame;
			this.productInfoBackgroundImageView.Frame = new RectangleF(frameOfProductInformationBackgroundImageView.X, frameOfProductInformationBackgroundImageView.Y + offSetValue, frameOfProductInformationBackgroundImageView.Width, frameOfProductInformationBackgroundImageView.Height);

			this.UpdateWebViewFrame();
		}

		#region AddRemoveComponent Delegate Methods

		/// <summary>
		/// Toggles addItem on each tap of addedButton.
		/// </summary>
		public void HandleAddItems(object sender, EventArgs e)
		{
			addItem = !addItem;
		}

		/// <summary>
		/// For the selected product, the weight is recomputed. With no basket line it takes the
		/// product default. With a line, a non-zero basket weight wins, then the current value,
		/// then the product default; for example, a basket weight of 0 and a current weight of 0
		/// give the product default.
		/// </summary>
		public void HandleBasketItemUpdated(string productId)
		{
			var selectedProduct = this.productViewInterface.SelectedProduct();

			if (productId == selectedProduct.ProductId)
			{
				int basketItemIndex = GroceryIOC.Resolve<IBasketController>().IndexOfBasketItemWithProductId(productId);

				if (basketItemIndex == -1)
				{
					this.defaultCatchWeight = selectedProduct.CatchWeight;
				}
				else
				{
					float updatedCatchWeightFromBasket = GroceryIOC.Resolve<IBasketController>().CatchWeightForProductWithId(productId);
					if (updatedCatchWeightFromBasket != 0)
					{
						defaultCatchWeight = updatedCatchWeightFromBasket;
					}

					if (this.defaultCatchWeight == 0)
					{
						this.defaultCatchWeight = selectedProduct.CatchWeight;
					}
				}

				this.UpdateCatchWeightWithUpdatedValue();
			}

			// This part runs for any product id, so every basket update refreshes the selected
			// product's quantity and button states.
			int quantity = GroceryIOC.Resolve<IBasketController>().BasketQuantityForProductWithId(selectedProduct.ProductId);
			quantity += GroceryIOC.Resolve<IBasketController>().BasketItemUpdateQuantityWithId(selectedProduct.ProductId);

			bool isUpdating = GroceryIOC.Resolve<IBasketController>().IsBasketItemUpdatingWithId(selectedProduct.ProductId);
			this.addAndRemoveComponentView.UpdateQuantity(quantity, selectedProduct.MaximumPurchaseQuantity, isUpdating, selectedProduct.IsAvailable);

			int basketItemIndexForAdded = GroceryIOC.Resolve<IBasketController>().IndexOfBasketItemWithProductId(selectedProduct.ProductId);
			if (basketItemIndexForAdded >= 0)
			{
				BasketLineItemEntity productLineItem = GroceryIOC.Resolve<IBasketController>().BasketItems().ElementAt(basketItemIndexForAdded);
				this.addAndRemoveComponentView.SetAddButtonState(productLineItem.IsAddEnabled);
				this.addAndRemoveComponentView.SetRemoveButtonState(productLineItem.IsDeleteEnabled);
			}
			else
			{
				this.addAndRemoveComponentView.SetAddButtonState(selectedProduct.IsAddEnabled);
				this.addAndRemoveComponentView.SetRemoveButtonState(selectedProduct.IsDeleteEnabled);
			}
		}

		/// <summary>
		/// Called while a basket change is in flight. It refreshes only the quantity (basket plus
		/// pending) and the updating flag and enablement; the catch weight is left alone.
		/// </summary>
		private void HandleBasketItemUpdating(string productId)
		{
			var selectedProduct = this.productViewInterface.SelectedProduct();

			int quantity = GroceryIOC.Resolve<IBasketController>().BasketQuantityForProductWithId(selectedProduct.ProductId);
			quantity += GroceryIOC.Resolve<IBasketController>().BasketItemUpdateQuantityWithId(selectedProduct.ProductId);

			bool isUpdating = GroceryIOC.Resolve<IBasketController>().IsBasketItemUpdatingWithId(selectedProduct.ProductId);
			this.addAndRemoveComponentView.UpdateQuantity(quantity, selectedProduct.MaximumPurchaseQuantity, isUpdating, selectedProduct.IsAvailable);

			int basketItemIndex = GroceryIOC.Resolve<IBasketController>().IndexOfBasketItemWithProductId(selectedProduct.ProductId);
			if (basketItemIndex >= 0)
			{
				BasketLineItemEntity productLineItem = GroceryIOC.Resolve<IBasketController>().BasketItems().ElementAt(basketItemIndex);
				this.addAndRemoveComponentView.SetAddButtonState(productLineItem.IsAddEnabled);
				this.addAndRemoveComponentView.SetRemoveButtonState(productLineItem.IsDeleteEnabled);
			}
			else
			{
				this.addAndRemoveComponentView.SetAddButtonState(selectedProduct.IsAddEnabled);
				this.addAndRemoveComponentView.SetRemoveButtonState(selectedProduct.IsDeleteEnabled);
			}
		}

		/// <summary>
		/// Handle the update of basket lin items event
		/// </summary>
		/// <param name="response">response from the server</param>
		private void HandleBasketItemsUpdated(CCube.Core.ActionVOs.ActionResponse response)
		{
			// The response is not inspected: any batch update is treated as an update of the
			// selected product, and nothing happens when no product is selected.
			ProductEntity selectedProductPLP = this.productViewInterface.SelectedProduct();

			if (selectedProductPLP != null)
			{
				HandleBasketItemUpdated(selectedProductPLP.ProductId);
			}
		}

		#endregion

		/// <summary>
		/// Re-applies the offer layout and product messaging for the selected product. Both move
		/// frames relative to their current positions.
		/// </summary>
		public void showProductExtendedDetails(ProductDetailEntity productDetail)
		{
			CCube.Grocery.Entity.Tactical.ProductEntity selectedProduct = this.productViewInterface.SelectedProduct();

			this.ShowOffers();
			this.ShowProductMessaging(selectedProduct.Message);
		}

		/// <summary>
		/// Sets absolute positions rather than offsets. When an offer or validity exists, the
		/// background goes to Y 269 and the title to 275; otherwise they go to 228 and 234. Either
		/// way the title sits 6 points below the background.
		/// </summary>
		public void ResetFrameOfSomeProperty()
		{
			CCube.Grocery.Entity.Tactical.ProductEntity selectedProuct = this.productViewInterface.SelectedProduct();
			if (!string.IsNullOrEmpty(selectedProuct.OfferPromotion) || !string.IsNullOrEmpty(selectedProuct.OfferValidity))
			{
				var frameOfProductInformationBackgroundImageView = this.productInfoBackgroundImageView.Frame;
				frameOfProductInformationBackgroundImageView.Y = 269f;
				this.productInfoBackgroundImageView.Frame = frameOfProductInformationBackgroundImageView;

				var frameOfProductInformationTitle = this.productInformationTitle.Frame;
				frameOfProductInformationTitle.Y = 275.0f;
				this.productInformationTitle.Frame = frameOfProductInformationTitle;
			}
			else
			{
				var frameOfProductInformationBackgroundImageView = this.productInfoBackgroundImageView.Frame;
				frameOfProductInformationBackgroundImageView.Y = 228.0f;
				this.productInfoBackgroundImageView.Frame = frameOfProductInformationBackgroundImageView;

				var frameOfProductInformationTitle = this.productInformationTitle.Frame;
				frameOfProductInformationTitle.Y = 234.0f;
				this.productInformationTitle.Frame = frameOfProductInformationTitle;
			}
		}

		/// <summary>
		/// Lays out the offer panel from the stored offer text, or shows the new ribbon or nothing
		/// when there is none, and finally resizes the name and moves the detail container under
		/// it.
		/// </summary>
		public void ShowOffers()
		{
			ProductEntity selectedProduct = productViewInterface.SelectedProduct();

			string offerLabelString = this.plpProductOfferMessage;

			if (!string.IsNullOrEmpty(offerLabelString))
			{
				// A hidden panel means the earlier 40-point upward shift is still in place, so
				// views move back down before the panel is shown.
				if (offersPanel.Hidden)
				{
					this.ResetFrameOfUIComponent(true);
				}

				offerOrNewBannerImage.Hidden = false;
				offerOrNewBannerImage.Image = UIImage.FromBundle(ImageLocaleHelper.FilenameForLocale(kOfferBannerImagePath));
				offersPanel.Hidden = false;

				offerLabel.Text = offerLabelString;

				UIImage offerBackgroundImage = UIImage.FromBundle(kOfferBGImagePath).CreateResizableImage(new UIEdgeInsets(2, 2, 2, 2));
				offerIndicationImageView.Image = offerBackgroundImage;

				// Two measurements are taken: at 13-point with a 1000-point width cap to size the
				// single-line background, and at 12-point system font with no limit to decide
				// whether the text needs wrapping.
				SizeF offerLabelSize = StringSize(offerLabelString, UIFontExtensions.HelveticaNeueFont(13.0f), new SizeF(1000.0f, offerLabel.Frame.Height));
				SizeF offerLabelSizeActual = offerLabel.StringSize(offerLabelString, UIFont.SystemFontOfSize(12.0f), new SizeF(Single.MaxValue,Single.MaxValue), UILineBreakMode.WordWrap);

				float moveDownVal = 0;

				// Wrapping case, when the text is wider than the view minus 40 (for example, over
				// 280 on a 320 view). The label becomes 280 by 35 on two lines and the background
				// 300 by 36. Price and button move down 25, and the weight controls and picker
				// move down 10 + 15 = 25.
				if (offerLabelSizeActual.Width > this.Frame.Size.Width - 40.0f)
				{
					RectangleF offerIndicationImageViewFrame = new RectangleF(this.offerIndicationImageView.Frame.X, this.offerIndicationImageView.Frame.Y, this.Frame.Size.Width - 20.0f, 36.0f);
					this.offerLabel.Frame = new RectangleF(this.offerLabel.Frame.X, this.offerLabel.Frame.Y, this.Frame.Size.Width - 40.0f, 35.0f);
					this.offerIndicationImageView.Frame = offerIndicationImageViewFrame;
					this.offerLabel.LineBreakMode = UILineBreakMode.WordWrap;
					this.offerLabel.Lines = 0;

					var offerPriceLabelFrame = priceLabel.Frame;
					offerPriceLabelFrame.Y += 25.0f;
					priceLabel.Frame = offerPriceLabelFrame;

					var offerAddbuttonFrame = addedButton.Frame;
					offerAddbuttonFrame.Y += 25.0f;
					addedButton.Frame = offerAddbuttonFrame;

					moveDownVal = 10.0f;

					var offerCatchWeightFrame = catchweightLabel.Frame;
					offerCatchWeightFrame.Y += moveDownVal + 15.0f;
					catchweightLabel.Frame = offerCatchWeightFrame;

					var catchWeightTableViewFrame = catchWeightTableView.Frame;
					catchWeightTableViewFrame.Y += moveDownVal + 15.0f;
					catchWeightTableView.Frame = catchWeightTableViewFrame;

					var offerCheckByWeightButtonFrame = checkByWeightButton.Frame;
					offerCheckByWeightButtonFrame.Y += moveDownVal + 15.0f;
					checkByWeightButton.Frame = offerCheckByWeightButtonFrame;

				}
				else
				{
					// Single-line case: the background width is the measured width plus 28 and the
					// label width is the measured width plus 8; for example, 150 gives 178 and
					// 158. Price, button, weight controls and picker move down 15.
					RectangleF offerIndicationImageViewFrame = new RectangleF(this.offerIndicationImageView.Frame.X, this.offerIndicationImageView.Frame.Y, this.offerIndicationImageView.Frame.Width, this.offerIndicationImageView.Frame.Height);
					offerIndicationImageViewFrame.Width = offerLabelSize.Width + 28.0f;
					this.offerLabel.Frame = new RectangleF(this.offerLabel.Frame.X, this.offerLabel.Frame.Y, offerLabelSize.Width + 8.0f, this.offerLabel.Frame.Height);
					this.offerIndicationImageView.Frame = offerIndicationImageViewFrame;

					var offerPriceLabelFrame = priceLabel.Frame;
					offerPriceLabelFrame.Y += 15.0f;
					priceLabel.Frame = offerPriceLabelFrame;

					var offerAddbuttonFrame = addedButton.Frame;
					offerAddbuttonFrame.Y += 15.0f;
					addedButton.Frame = offerAddbuttonFrame;

					var offerCatchWeightFrame = catchweightLabel.Frame;
					offerCatchWeightFrame.Y += 15.0f;
					catchweightLabel.Frame = offerCatchWeightFrame;

					var catchWeightTableViewFrame = catchWeightTableView.Frame;
					catchWeightTableViewFrame.Y += 15.0f;
					catchWeightTableView.Frame = catchWeightTableViewFrame;

					var offerCheckByWeightButtonFrame = checkByWeightButton.Frame;
					offerCheckByWeightButtonFrame.Y += 15.0f;
					checkByWeightButton.Frame = offerCheckByWeightButtonFrame;
				}

				// The arrow is placed 13 points inside the background's right edge and centred
				// vertically on its height; for example, a background at x 10 with width 178 puts
				// the arrow at x 175.
				UIImage offerIndicationImage = UIImage.FromBundle(kOfferArrowImagePath);
				offerImage.Image = offerIndicationImage;
				offerImage.Frame = new RectangleF(this.offerIndicationImageView.Frame.X + offerIndicationImageView.Frame.Width - 13, this.offerIndicationImageView.Frame.Size.Height / 2 - this.offerImage.Frame.Size.Height / 2, offerIndicationImage.Size.Width, offerIndicationImage.Size.Height);

				// Null validity counts as empty, and the text is trimmed before its first letter
				// is upper-cased; for example, " valid until sunday" becomes "Valid until sunday".
				// The emptiness check guarantees index 0 exists.
				string validityString = selectedProduct.OfferValidity;
				validityString = (validityString ?? string.Empty).Trim();
				if (!string.IsNullOrEmpty(validityString))
				{
					offerValidLabel.Hidden = false;
					offerValidLabel.Text = char.ToUpper(validityString[0]) + validityString.Substring(1);

					nameLabel.Frame = new RectangleF(42.0f, 6.0f, 240.0f, 51.0f);

					// The validity label moves down by moveDownVal (10 when wrapping, 0 otherwise)
					// and widens by 20 on each call.
					var frameBeforeAdjust = this.offerValidLabel.Frame;
					frameBeforeAdjust.Y += moveDownVal;
					frameBeforeAdjust.Width += 20;
					this.offerValidLabel.Frame = frameBeforeAdjust;
				}
				else
				{
					offerValidLabel.Text = string.Empty;
					offerValidLabel.Hidden = true;
					nameLabel.Frame = new RectangleF(12.0f, 6.0f, 296.0f, 51.0f);
				}
			}
			else
			{
				offerLabel.Text = string.Empty;
				offerValidLabel.Text = string.Empty;
				this.offersPanel.Hidden = true;
				this.offerOrNewBannerImage.Hidden = true;
				if (selectedProduct.IsProductNew)
				{
					offerOrNewBannerImage.Hidden = false;
					offerOrNewBannerImage.Image = UIImage.FromBundle(kNewBannerImagePath);
					nameLabel.Frame = new RectangleF(42.0f, 6.0f, 240.0f, 51.0f);
				}
				else
				{
					offerOrNewBannerImage.Hidden = true; 
					nameLabel.Frame = new RectangleF(12.0f, 6.0f, 296.0f, 51.0f);
				}
			}

			// The title is measured again because the name frame width may have changed in this
			// method.
			SizeF sizeOfTitleString = StringSize(nameLabel.Text, nameLabel.Font, new SizeF(this.nameLabel.Frame.Width, 1000));

			RectangleF frameOfTitleLable = this.nameLabel.Frame;
			frameOfTitleLable.Height = sizeOfTitleString.Height;
			this.nameLabel.Frame = frameOfTitleLable;

			RectangleF productViewFrame = this.productDetailView.Frame;
			productViewFrame.Y = frameOfTitleLable.Y + frameOfTitleLable.Height + 15.0f;
			this.productDetailView.Frame = productViewFrame;
		}

		/// <summary>
		/// Refreshes the name, catch-weight controls, image, price and description, then creates
		/// the web view if needed and starts loading its content.
		/// </summary>
		public void UpdateProductDetails(ProductDetailEntity productDetail)
		{
			CoreContext.CoreContextManager.Logger.LogTrace("Begin --- UpdateProductDetails", "UpdateProductDetails");

			CCube.Grocery.Entity.Tactical.ProductEntity selectedProduct = productViewInterface.SelectedProduct();
			nameLabel.Text = selectedProduct.Name;

			// Cleared first so no earlier image stays visible while the new one loads
			// asynchronously.
			imageView.Image = null;
			//inventory code
			if (selectedProduct.IsAvailable)
			{
				// Catch-weight controls appear only for an available product of the catch-weight
				// type; all other cases hide them.
				string productType = selectedProduct.ProductType;
				if (productType == kCatchWeightProduct)
				{
					// Changes related to highlighting default catchweight in Product detail
					UpdateCatchWeightWithUpdatedValue();
				}
				else
				{
					checkByWeightButton.Hidden = true;
					catchweightLabel.Hidden = true;
				}
			}
			else
			{
				checkByWeightButton.Hidden = true;
				catchweightLabel.Hidden = true;
			}

			groceryActivity.Alpha = 0.0f;

			bool isImageAvaliable = false;

			// A remote image is used only when the path is non-empty and does not contain the
			// no-image marker; otherwise the bundled unavailable image is shown.
			if (!string.IsNullOrEmpty(selectedProduct.LargeImagePath))
			{
				if (!selectedProduct.LargeImagePath.Contains(noImage))
				{
					isImageAvaliable = true;
					imageView.SetImage(new NSUrl(selectedProduct.LargeImagePath));
				}
			}

			if (!isImageAvaliable)
			{
				imageView.Image = UIImage.FromBundle("Images/PLP/image_unvailable_thumbnail_big.png");
			}

			priceLabel.Text = GroceryFormatter.FormatCurrency(selectedProduct.Price);

			string priceDescriptionString = selectedProduct.PriceDescription;

			// PriceDescription must not be null here, since Replace is called on it directly. The
			// brackets are stripped, so "(1.20 per kg)" becomes "1.20 per kg".
			priceDescriptionString = priceDescriptionString.Replace("(", string.Empty);
			priceDescriptionString = priceDescriptionString.Replace(")", string.Empty);

			priceDescriptionLabel.Text = priceDescriptionString.Trim();

			productInformationTitle.Hidden = false;
			productInformationTitle.Text = GroceryResources.Avocado_ProductDetails_Title;

			this.CreateDetailWebView();

			this.LoadPDPWebView();

			CoreContext.CoreContextManager.Logger.LogTrace("End --- UpdateProductDetails", "UpdateProductDetails");
		}

		/// <summary>
		/// Created only once: 10 points high just below the title, at the container's width. The
		/// spinner is centred on the web view's width at three quarters of this view's height (360
		/// for a 480 view) and animates until loading ends.
		/// </summary>
		private void CreateDetailWebView()
		{
			if (detailWebView == null)
			{
				detailWebView = new UIWebView(new RectangleF(0.0f, this.productInformationTitle.Frame.Y + this.productInformationTitle.Frame.Height, this.productDetailView.Frame.Width, 10));
				productDetailView.AddSubview(detailWebView);

				webActivityView = new GaltatiaActivityView(GaltatiaActivityView.GaltatiaActivitySize.medium);
				webActivityView.Center = new PointF(detailWebView.Frame.Width / 2, (Frame.Height / 4) * 3);
				productDetailView.AddSubview(webActivityView);
				webActivityView.StartAnimating();
			}
		}

		/// <summary>
		/// When the product detail API option is off, a remote page is requested with the product
		/// id as the query value. When it is on, nothing loads here, and the web view stays empty
		/// until LoadHTMLInWebView supplies HTML.
		/// </summary>
		private void LoadPDPWebView()
		{
			if (!GroceryIOC.Resolve<IAppOptions>().GetApplicationOption(ApplicationOption.UseProductDetailAPI))
			{
				detailWebView.LoadRequest(new NSUrlRequest(new NSUrl(string.Format("https://mobile.shop.example/groceryapi/ProductExtendedInfo.aspx?SEARCHTEXT={0}&isanonymous=y", productViewInterface.SelectedProduct().ProductId))));
			}

			detailWebView.LoadFinished += HandleLoadFinished;
			detailWebView.ShouldStartLoad += HandleShouldStartLoad;
		}

		/// <summary>
		/// Once the page has loaded, its content height is known, so the frames are refitted and
		/// the spinner is removed.
		/// </summary>
		private void HandleLoadFinished(object sender, EventArgs e)
		{
			UpdateWebViewFrame();
			webActivityView.StopAnimating();
			webActivityView.Hidden = true;
		}

		/// <summary>
		/// Allows every navigation, including taps on links inside the page.
		/// </summary>
		private bool HandleShouldStartLoad(UIWebView webView, NSUrlRequest request, UIWebViewNavigationType navigationType)
		{
			return true;
		}

		/// <summary>
		/// Crops from the top-left to the image view's aspect ratio, keeping the full width. For
		/// example, a 200 by 100 view (ratio 0.5) and an image 800 wide keep the top 800 by 400.
		/// </summary>
		private void SetProductImage(UIImage image)
		{
			float imageRatio = imageView.Frame.Height / imageView.Frame.Width;

			RectangleF rectangle = new RectangleF(0, 0, image.Size.Width, image.Size.Width * imageRatio);
			CGImage imageRef = image.CGImage.WithImageInRect(rectangle);

			UIImage croppedImage = UIImage.FromImage(imageRef);

			imageView.Image = croppedImage;
		}

		/// <summary>
		/// Passes the label's current text, which ShowOffers set from the stored offer message.
		/// </summary>
		public void OfferTapped(UIGestureRecognizer sender)
		{
			productViewInterface.PushOfferController(offerLabel.Text);
		}

		/// <summary>
		/// Non-empty HTML is loaded on a light grey background with no base URL, and the spinner
		/// stops in HandleLoadFinished. Empty or null HTML stops and hides the spinner at once and
		/// leaves the web view blank.
		/// </summary>
		public void LoadHTMLInWebView(string htmlString)
		{
			if (!string.IsNullOrEmpty(htmlString))
			{
				detailWebView.BackgroundColor = UIColor.LightGray;
				detailWebView.LoadHtmlString(htmlString, null);
			}
			else
			{
				webActivityView.StopAnimating();
				webActivityView.Hidden = true;
			}
		}

		#region Outlets

		/// <summary>
		/// Outlets are connected by name from the interface file; ReleaseDesignerOutlets disposes
		/// and clears each one.
		/// </summary>
		[Outlet]
		private UIActivityIndicatorView activiryIndicator { get; set; }

		[Outlet]
		private UIButton addedButton { get; set; }

		[Outlet]
		private UILabel catchweightLabel { get; set; }

		[Outlet]
		private UITableView catchWeightTableView { get; set; }

		[Outlet]
		private UIButton checkByWeightButton { get; set; }

		[Outlet]
		private UIImageView cheveronImageView { get; set; }

		[Outlet]
		private UILabel descriptionLabel { get; set; }

		[Outlet]
		private UIImageView imageView { get; set; }

		[Outlet]
		private UILabel nameLabel { get; set; }

		[Outlet]
		private UIImageView offerImage { get; set; }

		[Outlet]
		private UIImageView offerIndicationImageView { get; set; }

		[Outlet]
		private UILabel offerLabel { get; set; }

		[Outlet]
		private UIImageView offerOrNewBannerImage { get; set; }

		[Outlet]
		private UIView offersPanel { get; set; }

		[Outlet]
		private UILabel offerValidLabel { get; set; }

		[Outlet]
		private UILabel priceDescriptionLabel { get; set; }

		[Outlet]
		private UILabel priceLabel { get; set; }

		[Outlet]
		private UIView productDetailView { get; set; }

		[Outlet]
		private UIImageView productInfoBackgroundImageView { get; set; }

		[Outlet]
		private UIImageView productInformationBackground { get; set; }

		[Outlet]
		private UILabel productInformationTitle { get; set; }

		[Outlet]
		private UILabel restrictedMessageLabel { get; set; }

		[Outlet]
		private UIScrollView scrollPanel { get; set; }

		/// <summary>
		/// Called from Dispose(true). It disposes each outlet that is set and nulls it, so any
		/// method that touches an outlet must not run after disposal.
		/// </summary>
		private void ReleaseDesignerOutlets()
		{
			if (activiryIndicator != null)
			{
				activiryIndicator.Dispose();
				activiryIndicator = null;
			}

			if (addedButton != null)
			{
				addedButton.Dispose();
				addedButton = null;
			}

			if (catchweightLabel != null)
			{
				catchweightLabel.Dispose();
				catchweightLabel = null;
			}

			if (catchWeightTableView != null)
			{
				catchWeightTableView.Dispose();
				catchWeightTableView = null;
			}

			if (checkByWeightButton != null)
			{
				checkByWeightButton.Dispose();
				checkByWeightButton = null;
			}

			if (cheveronImageView != null)
			{
				cheveronImageView.Dispose();
				cheveronImageView = null;
			}

			if (descriptionLabel != null)
			{
				descriptionLabel.Dispose();
				descriptionLabel = null;
			}

			if (imageView != null)
			{
				imageView.Dispose();
				imageView = null;
			}

			if (nameLabel != null)
			{
				nameLabel.Dispose();
				nameLabel = null;
			}

			if (offerImage != null)
			{
				offerImage.Dispose();
				offerImage = null;
			}

			if (offerIndicationImageView != null)
			{
				offerIndicationImageView.Dispose();
				offerIndicationImageView = null;
			}

			if (offerLabel != null)
			{
				offerLabel.Dispose();
				offerLabel = null;
			}

			if (offerOrNewBannerImage != null)
			{
				offerOrNewBannerImage.Dispose();
				offerOrNewBannerImage = null;
			}

			if (offersPanel != null)
			{
				offersPanel.Dispose();
				offersPanel = null;
			}

			if (offerValidLabel != null)
			{
				offerValidLabel.Dispose();
				offerValidLabel = null;
			}

			if (priceDescriptionLabel != null)
			{
				priceDescriptionLabel.Dispose();
				priceDescriptionLabel = null;
			}

			if (priceLabel != null)
			{
				priceLabel.Dispose();
				priceLabel = null;
			}

			if (productDetailView != null)
			{
				productDetailView.Dispose();
				productDetailView = null;
			}

			if (productInfoBackgroundImageView != null)
			{
				productInfoBackgroundImageView.Dispose();
				productInfoBackgroundImageView = null;
			}

			if (productInformationBackground != null)
			{
				productInformationBackground.Dispose();
				productInformationBackground = null;
			}

			if (productInformationTitle != null)
			{
				productInformationTitle.Dispose();
				productInformationTitle = null;
			}

			if (restrictedMessageLabel != null)
			{
				restrictedMessageLabel.Dispose();
				restrictedMessageLabel = null;
			}

			if (scrollPanel != null)
			{
				scrollPanel.Dispose();
				scrollPanel = null;
			}
		}

		#endregion

		/// <summary>
		/// Contract for a host that can return the current product; the productDelegate field has
		/// this type.
		/// </summary>
		public interface IDelegate
		{
			ProductEntity CurrentSelectedProduct();
		}

		/// <summary>
		/// Host contract: SelectedProduct is the source of all the data this view displays, and
		/// PushOfferController receives the offer text when an offer label is tapped.
		/// </summary>
		public interface IProductViewInterface
		{
			void PushOfferController(string offerText);
			ProductEntity SelectedProduct();
			ProductEntity SelectedProductInPLP();
		}
	}
}
