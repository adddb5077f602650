using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using CCube.Grocery.Entity.Tactical;

using Grocery.Common;
using Galtatia.iOS.UI;

using SDWebImage;

using AddRemoveReuseableComponent;

namespace Grocery.iOS
{
	/// <summary>
	/// Table cell for product lists, search results and recipe search page.
	/// </summary>
	public class Grocery_ProductListCell : UITableViewCell, IAddRemoveDelegate
	{
		#region Definitions.
		public interface IGroceryProdcutCellDelegate
		{
			void AddPressed(string productID, int quantity);
			void RemovePressed(string productID, int quantity);
			void OfferSelected(string offerID);
			void CatchByWeightTapped(object sender, string productID);
		}
		private const string WhyNotTry 					= "Why not try";
		private const string noImage 					= "noimage";
		/// <summary>
		/// The nib and reuse key share the class name, so the XIB and the table registration must
		/// use the same string.
		/// </summary>
		public static readonly UINib Nib = UINib.FromName("Grocery_ProductListCell", NSBundle.MainBundle);
		public static readonly NSString Key = new NSString("Grocery_ProductListCell");
		#endregion

		#region Initialisation.
		public Grocery_ProductListCell (IntPtr handle) : base (handle)
		{
			
		}
		#endregion

		#region Methods.
		UIImage productImage;
		UIImageView cellBackgroundImageView;
		UIImageView productImageView;
		UIScrollView productTitleScroller;
		UILabel productTitleLabel;
		UIImageView offerOrNewImageView;
		UILabel whyNotTryLabel;
		UILabel productPricePerQuantity;
		UILabel productPrice;
		UIButton catchByweightButton;
		UILabel restrictedMessageLabel;
		UIImageView restrictedMessageImageView;
		UIImageView offerLabelBGImage;
		UIImageView cheveronImageView;
		UILabel catchweightLabel;
		UILabel offerPromotionLabel;
		ProductTableViewSource.IProductTableView productTableViewHandler;
		bool isWhyNotTryAvailable = false;
		bool isAvailable = false;
		public bool initialised = false;
		AddRemoveReuseableComponent.AddRemoveReusableComponent addAndRemoveComponentView;
		GaltatiaActivityView groceryActivity;
		string productId;
		string itemImagePath;
		bool shouldShowOffer = false;
		const string kCatchWeightProduct = "CatchWeightProduct";
		int index;
		bool isWNTWithUnavailableOnTop = false;

		// Images
		const string OfferBannerImagePath = "Images/PLP/offer_label.png";
		const string NewBannerImagePath = "Images/PLP/new_label.png";

		// Constants
		const float CellXStartOffset = 12.0f;
		const float CellYStartOffset = 12.0f;

		// Store the offer promotion and its computed size
		SizeF offerPromotionSize = new SizeF();
		string offerPromotion = string.Empty;

		// Animation Constants.
		const float OffsetInEditMode = 38.0f;
		const float CellWidth		= 320.0f;

		// Gesture Recogniser
		UITapGestureRecognizer tapRecogniserForImageView;
		UITapGestureRecognizer tapRecogniserForTextView;

		/// <summary>
		/// Add and remove act on the product ID from the most recent UpdateCell.
		/// </summary>
		public void AddButtonPressed()
		{
			productTableViewHandler.AddProductWithId(productId);
		}
		public void RemoveButtonPressed()
		{
			productTableViewHandler.RemoveProductWithId(productId);
		}

		/// <summary>
		/// Updates the cell UI with the product details.
		/// </summary>
		/// <param name="item">Product details.</param>
		/// <param name="catchWeight">Catch weight.</param>
		/// <param name="indexPathRow">table view index path row</param>
		public void UpdateCell(ProductEntity item, float catchWeight, int indexPathRow, bool isWNTWithUnavailableOnTop, bool hideAddRemoveComponent)
		{
			this.isWNTWithUnavailableOnTop = isWNTWithUnavailableOnTop;
			index = indexPathRow;
			this.productId = item.ProductId; 
			// Reused cells keep the last row's state, so every optional view is hidden here before
			// the checks below decide what to show again.
			whyNotTryLabel.Hidden = true;
			isWhyNotTryAvailable = item.IsWhyNotTry;
			restrictedMessageLabel.Hidden = true;
			catchByweightButton.Hidden = true;
			catchweightLabel.Hidden = true;
			offerOrNewImageView.Hidden = true;
			restrictedMessageImageView.Hidden = true;
			productPrice.Hidden = true;

			catchByweightButton.SetAccessibilityId("pro_catch_wt_price");
			this.SetAccessibilityId("productlist_cell");

			int basketIndex = GroceryIOC.Resolve<IBasketController>().IndexOfBasketItemWithProductId(item.ProductId);
			// A return value of -1 means the product is not in the basket.
			var isInBasket = basketIndex != -1;
			isAvailable = item.IsAvailable;

			if (item.IsAvailable)
			{
				// Show the price of the product.
				productPrice.Hidden = false;

				var productType = item.ProductType;
				// The product type is matched by an exact, case-sensitive string comparison.
				if(productType == Grocery_ProductListCell.kCatchWeightProduct) 
				{
					// Get the catch weight
					List<CatchWeight> catchWeights = item.CatchWeightList;

					// if we have a list
					if(catchWeights != null)
					{
						// Set the default string
						string catchProductString = null;

						//loop through it
						for(int x =0; x<catchWeights.Count; x++)
						{
							// get the catch weight
							CatchWeight weight = catchWeights[x];

							// check the weightOption value.
							float weightValue = (float) weight.Weight;

							// if the values are the same
							if(weightValue == catchWeight) 
							{
								// get the product string
								catchProductString = string.Format("{0}{1}/{2}",weight.Weight,item.UnitType,weight.Price);

								break;
							}

						}
						// if we have default value
						if(catchProductString != null)
						{
							catchweightLabel.Text = catchProductString;
							catchweightLabel.Hidden = false;
							catchByweightButton.Hidden = false;
						}

					}

				}

				// Show messagebox if available
				string message = item.Message;
				// A null or empty message leaves the restricted message and its panel hidden.
				if (!string.IsNullOrEmpty (message))
				{
					restrictedMessageLabel.Hidden = false;
					restrictedMessageImageView.Hidden = false;
					restrictedMessageLabel.Text =  message;
				}

				if(item.IsWhyNotTry)
				{
					whyNotTryLabel.Hidden = false;
					whyNotTryLabel.Text = Grocery.Resources.GroceryResources.Avocado_Why_not_try_message;
				}
			}

			productTitleLabel.Text = item.Name;

			// Set the product title scroller.
			productTitleScroller.Frame = new RectangleF(84.0f, 8.0f, 230.0f, 38.0f);
			// The title is measured in a 230 point wide box with a very tall height, then its
			// height is capped at 42.
			SizeF productTitleNeededSize = StringSize(productTitleLabel.Text, productTitleLabel.Font, new SizeF(230f, 1000));
			// ^ This is being calculated twice (here and in LayoutSubViews)
			if (productTitleNeededSize.Height > 42f)
				productTitleNeededSize.Height = 42f;


			productTitleScroller.ContentSize = productTitleNeededSize;

			productPrice.Text = GroceryFormatter.FormatCurrency(item.Price);
			NSString productPriceString = new NSString(productPrice.Text);
			var range = productPriceString.GetSizeUsingAttributes(new UIStringAttributes{ Font = productPrice.Font});
			RectangleF original = productPrice.Frame;
			// The frame keeps its right edge and shrinks to the text width. For example, a right
			// edge at 311 with text 60 wide gives X = 251.
			productPrice.Frame = new RectangleF(original.Right - range.Width, original.Top, range.Width, original.Height);

			// Remove brackets for product unit price
			var unitPrice = item.PriceDescription;
			// Brackets and all spaces are removed, so "(1.20 / kg)" becomes "1.20/kg".
			unitPrice = unitPrice.Replace("(", string.Empty);
			unitPrice = unitPrice.Replace(")", string.Empty);
			unitPrice = unitPrice.Replace(" ", string.Empty);
			productPricePerQuantity.Text = unitPrice;
			// The spinner is hidden first so a reused cell shows it only while a download is
			// running.
			groceryActivity.Alpha = 0.0f;
			// Set product image.
			if (!string.IsNullOrEmpty (item.LargeImagePath) && !item.LargeImagePath.Contains (noImage))
			{
				groceryActivity.Alpha = 1.0f;
				groceryActivity.StartAnimating ();
				// The completion handler hides the spinner whether the download succeeds or fails.
				productImageView.SetImage(new NSUrl(item.LargeImagePath), HandleSDWebImageCompletionHandler);
			}
			else
			{
				productImageView.Image = UIImage.FromBundle ("Images/PLP/image_unvailable_thumbnail_small.png");
			}

			// Set the offer promotion text and cache the string size
			offerPromotion = item.OfferPromotion;

			// The size is measured even when the offer is not shown, so SubviewsLayout can read
			// the cached width without measuring again.
			offerPromotionSize = StringSize (offerPromotion, offerPromotionLabel.Font, new SizeF (1000, offerPromotionLabel.Frame.Height));

			// An offer takes priority over the New banner; the New banner is shown only when no
			// offer is displayed.
			if(shouldShowOffer && !string.IsNullOrEmpty( offerPromotion))
			{
				offerPromotionLabel.Hidden = false;
				offerLabelBGImage.Hidden = false;
				cheveronImageView.Hidden = false;

				offerPromotionLabel.Text = offerPromotion;
				offerOrNewImageView.Hidden = false;
				// The offer banner path is localised, while the New banner path is used as is.
				offerOrNewImageView.Image = UIImage.FromBundle (ImageLocaleHelper.FilenameForLocale(OfferBannerImagePath));
			}
			else 
			{
				offerPromotionLabel.Hidden = true;
				offerLabelBGImage.Hidden = true;
				cheveronImageView.Hidden = true;

				if(item.IsProductNew)
				{
					offerOrNewImageView.Hidden = false;
					offerOrNewImageView.Image = UIImage.FromBundle (NewBannerImagePath);
				}
			}

			productImageView.SetAccessibilityId("pro_img");
			offerPromotionLabel.SetAccessibilityId("pro_offer_lay");
			productPrice.SetAccessibilityId("product_price");

			// Add and remove
			int quantity = GroceryIOC.Resolve<IBasketController>().BasketQuantityForProductWithId(item.ProductId);
			// The displayed quantity is the basket quantity plus any pending update for the same
			// product, so a change still in flight already shows in the stepper.
			quantity+= GroceryIOC.Resolve<IBasketController>().BasketItemUpdateQuantityWithId(item.ProductId);

			if (item.IsAvailable)
			{
				HideAddRemoveView(false);

				// The colours are set again because a reused cell may still carry the grey of an
				// unavailable product.
				productTitleLabel.TextColor = UIColorExtensions.GaltatiaTextBlue ();	
				productPrice.TextColor = UIColorExtensions.GaltatiaDarkGrey ();
				productPricePerQuantity.Hidden = false;

				bool isBasketUpdating = GroceryIOC.Resolve<IBasketController>().IsBasketItemUpdatingWithId(item.ProductId);
				addAndRemoveComponentView.UpdateQuantity(quantity, item.MaximumPurchaseQuantity, isBasketUpdating, item.IsAvailable);
			}
			else
			{
				// Unavailability overrides the offer: these views are hidden even if the offer
				// branch above just showed them.
				offerPromotionLabel.Hidden = true;
				offerLabelBGImage.Hidden = true;
				cheveronImageView.Hidden = true;

				productTitleLabel.TextColor = UIColorExtensions.GaltatiaMediumGrey ();	
				productPrice.TextColor = UIColorExtensions.GaltatiaMediumGrey ();
				productPricePerQuantity.Hidden = true;
				offerPromotionLabel.Text = Grocery.Resources.GroceryResources.Unavailable_Message;
				// An unavailable item never shows the updating state, whatever the basket
				// controller reports.
				addAndRemoveComponentView.UpdateQuantity(quantity, item.MaximumPurchaseQuantity, false, item.IsAvailable);
				// Only unavailable products honour hideAddRemoveComponent; available ones always
				// show the stepper.
				HideAddRemoveView(hideAddRemoveComponent);
			}

			// A product already in the basket takes its add and remove button states from its
			// basket line; otherwise the states come from the product entity.
			if (basketIndex >= 0)
			{
				// basketIndex comes from IndexOfBasketItemWithProductId earlier in this same call;
				// the basket is expected not to change between the two lookups, or ElementAt could
				// return another line or throw.
				BasketLineItemEntity product = GroceryIOC.Resolve<IBasketController>().BasketItems().ElementAt(basketIndex);
				addAndRemoveComponentView.SetAddButtonState(product.IsAddEnabled);
				addAndRemoveComponentView.SetRemoveButtonState(product.IsDeleteEnabled);
			}
			else
			{
				addAndRemoveComponentView.SetAddButtonState(item.IsAddEnabled);
				addAndRemoveComponentView.SetRemoveButtonState(item.IsDeleteEnabled);
			}

			// The background covers the full cell bounds as they are when UpdateCell runs.
			cellBackgroundImageView.Frame = new RectangleF(Bounds.X, Bounds.Y, Bounds.Size.Width, Bounds.Size.Height);
		}

		// Download completed event handler
		private void HandleSDWebImageCompletionHandler (UIImage image, NSError error, SDImageCacheType cacheType, NSUrl imageUrl)
		{
			if (groceryActivity != null) {
				// The spinner is updated on the main thread because UIKit views must not be
				// changed from a download callback thread.
				InvokeOnMainThread (delegate () {
					groceryActivity.Alpha = 0.0f;
					groceryActivity.StopAnimating ();
				});
			}
		}
		private void HandleSDWebImageDownloaderProgressHandler (int receivedSize, int expectedSize)
		{
			if (groceryActivity != null) {
				InvokeOnMainThread (delegate () {
					groceryActivity.Alpha = 1.0f;
					groceryActivity.StartAnimating ();
				});
			}
		}
		/// <summary>
		/// Initialiseds the cell.
		/// </summary>
		/// <param name="delegate">Delegate.</param>
		public void InitialiseCellWithDelegate(ProductTableViewSource.IProductTableView cellDelegate, bool showOffer)
		{
			// This method creates every subview, so it must run once before UpdateCell or
			// SubviewsLayout. Calling it again would add a second set of subviews.
			groceryActivity = new GaltatiaActivityView (GaltatiaActivityView.GaltatiaActivitySize.small);
			ContentView.AddSubview (groceryActivity);
			productTableViewHandler = cellDelegate;
			shouldShowOffer = showOffer;

			addAndRemoveComponentView = new AddRemoveReuseableComponent.AddRemoveReusableComponent ();

			cellBackgroundImageView = new UIImageView ();
			ContentView.AddSubview (cellBackgroundImageView);

			addAndRemoveComponentView.Frame = new RectangleF (170.0f, 85.0f, 140.0f, 30.0f);
			ContentView.AddSubview(addAndRemoveComponentView);
			addAndRemoveComponentView.Initialise(this, 0, 99, false, false);

			productImageView = new UIImageView ();
			ContentView.AddSubview (productImageView);

			productTitleScroller = new UIScrollView ();
			ContentView.AddSubview (productTitleScroller);

			productTitleLabel = new UILabel ();
			productTitleLabel.Font = UIFontExtensions.HelveticaNeueMediumFont (16.0f);
			productTitleLabel.Lines = 2;
			// The title sits inside a scroller with scrolling turned off, so the scroller only
			// bounds where the label can draw.
			productTitleScroller.AddSubview (productTitleLabel);

			offerOrNewImageView = new UIImageView ();
			ContentView.AddSubview (offerOrNewImageView);

			whyNotTryLabel = new UILabel ();
			whyNotTryLabel.Font = UIFontExtensions.HelveticaNeueFont (13);
			ContentView.AddSubview (whyNotTryLabel);

			productPricePerQuantity = new UILabel ();
			productPricePerQuantity.Font = UIFontExtensions.HelveticaNeueFont (13.0f);
			ContentView.AddSubview (productPricePerQuantity);

			productPrice = new UILabel ();
			productPrice.Font = UIFontExtensions.HelveticaNeueBoldFont (19.0f);
			productPrice.TextAlignment = UITextAlignment.Right;
			ContentView.AddSubview (productPrice);

			catchByweightButton = new UIButton ();
			catchByweightButton.SetBackgroundImage (UIImage.FromBundle ("Images/PLP/catchweight_dropdown_background.png"), UIControlState.Normal);
			catchByweightButton.TouchUpInside += new EventHandler (CatchWeightTapped);
			catchByweightButton.Font = UIFontExtensions.HelveticaNeueRegularFont (14);
			catchByweightButton.SetTitleColor (UIColorExtensions.CreateColor (51, 51, 51), UIControlState.Normal);
			ContentView.AddSubview (catchByweightButton);

			catchweightLabel = new UILabel ();
			catchweightLabel.Font = UIFontExtensions.HelveticaNeueRegularFont (14);
			catchweightLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey ();
			ContentView.AddSubview (catchweightLabel);

			restrictedMessageImageView = new UIImageView ();
			UIImage restrictedMessageImage = UIImage.FromBundle ("Images/PLP/panel_yellow_restricted_delivery_stretchable.png").CreateResizableImage (new UIEdgeInsets (3, 3, 3, 3));
			restrictedMessageImageView.Image = restrictedMessageImage;
			ContentView.AddSubview (restrictedMessageImageView);

			restrictedMessageLabel = new UILabel ();
			restrictedMessageLabel.Font = UIFontExtensions.HelveticaNeueFont (13.0f);
			restrictedMessageLabel.Lines = 2;
			ContentView.AddSubview (restrictedMessageLabel);

			offerLabelBGImage = new UIImageView ();
			ContentView.AddSubview (offerLabelBGImage);

			cheveronImageView = new UIImageView ();
			// offerLabelBGImage has no frame yet, so this gives X = -13. SubviewsLayout positions
			// the chevron later.
			cheveronImageView.Frame = new RectangleF (offerLabelBGImage.Frame.X + offerLabelBGImage.Frame.Width - 13, 70.0f, 7.0f, 11.0f);
			cheveronImageView.Image = UIImage.FromBundle ("Images/PLP/offer_text_arrow.png");
			ContentView.AddSubview (cheveronImageView);

			offerPromotionLabel = new UILabel ();
			offerPromotionLabel.Font = UIFontExtensions.HelveticaNeueFont (12.0f);
			ContentView.AddSubview (offerPromotionLabel);


			// Set all colours
			productTitleLabel.TextColor = UIColorExtensions.GaltatiaTextBlue ();

			productTitleLabel.SetAccessibilityId("pro_title");
			offerPromotionLabel.Font = UIFontExtensions.HelveticaNeueRegularFont (12);
			offerPromotionLabel.TextColor = UIColorExtensions.GaltatiaRed ();
			whyNotTryLabel.TextColor = UIColorExtensions.GaltatiaRed ();
			whyNotTryLabel.Text = Grocery.Resources.GroceryResources.Avocado_Why_not_try_message;
			restrictedMessageLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey ();
			restrictedMessageLabel.HighlightedTextColor = UIColorExtensions.GaltatiaDarkGrey ();

			productPrice.TextColor = UIColorExtensions.GaltatiaDarkGrey ();
			productPricePerQuantity.TextColor = UIColorExtensions.GaltatiaDarkGrey ();

			// Make sure views receive user interaction
			productImageView.UserInteractionEnabled = true;
			productTitleScroller.UserInteractionEnabled = true;
			offerPromotionLabel.UserInteractionEnabled = true;
			productTitleLabel.UserInteractionEnabled = true;
			restrictedMessageLabel.UserInteractionEnabled = true;

			productTitleScroller.ScrollEnabled = false;

			// Set up gesture recognisers.
			tapRecogniserForImageView = new UITapGestureRecognizer();
			// These two recognisers are attached only by SubviewsLayout when the cell is not
			// editing.
			tapRecogniserForImageView.AddTarget(() => OnViewTapped(tapRecogniserForImageView));
			tapRecogniserForTextView = new UITapGestureRecognizer();
			tapRecogniserForTextView.AddTarget(() => OnViewTapped(tapRecogniserForTextView));

			UITapGestureRecognizer tapRecogniserForOffer = new UITapGestureRecognizer ();
			tapRecogniserForOffer.AddTarget (() => OfferTapped (tapRecogniserForOffer));
			offerPromotionLabel.AddGestureRecognizer (tapRecogniserForOffer);

			UITapGestureRecognizer tapRecogniserForRestictedMessageLabel = new UITapGestureRecognizer ();
			tapRecogniserForRestictedMessageLabel.AddTarget (() => OnViewTapped (tapRecogniserForRestictedMessageLabel));
			restrictedMessageLabel.AddGestureRecognizer (tapRecogniserForRestictedMessageLabel);

			UILongPressGestureRecognizer longpressGestureRecogniser = new UILongPressGestureRecognizer ();
			productTitleLabel.AddGestureRecognizer (longpressGestureRecogniser);

		}

		/// <summary>
		/// Catch the weight tapped event. Send tap event to table view with my reference and information.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">E.</param>
		public void CatchWeightTapped(object sender, EventArgs e)
		{
			// get the button back by type casting
			UIButton v = sender as UIButton;

			// get the button's position in window coordinates
			PointF center = (v.Superview).ConvertPointToView (v.Frame.Location, null);

			// Show selector
			productTableViewHandler.ShowCatchWeightForProductWithId(productId, center);
		}

		public void OfferTapped(UIGestureRecognizer sender)
		{
			// Show selector
			productTableViewHandler.ShowOfferForProductWithId(productId);
		}

		/// <summary>
		/// Lay out subviews to dynamically handle editing state changes.
		/// </summary>
		public void SubviewsLayout()
		{
			// UITableViewCell layout
			float width;
			if (Editing)
			{
				productTitleScroller.UserInteractionEnabled = false;
				// The select gestures are detached while editing, so taps on the image or title do
				// not select the product. OnViewTapped also checks Editing.
				productImageView.RemoveGestureRecognizer (tapRecogniserForImageView);
				productTitleLabel.RemoveGestureRecognizer (tapRecogniserForTextView);

				// Edit mode narrows the usable width to 320 - 38 = 282, and every width-relative
				// frame below follows it.
				width = CellWidth - OffsetInEditMode;
				UIView.Animate(0.3, 
				               0.0, 
				               UIViewAnimationOptions.CurveEaseIn,
				               () => {
					addAndRemoveComponentView.Alpha = 0;
				},
				               () => {});
				catchByweightButton.Hidden = Editing;
				catchweightLabel.Hidden = Editing;
				offerPromotionLabel.Hidden = Editing;
				offerLabelBGImage.Hidden = Editing;
				cheveronImageView.Hidden = Editing;
			}
			else
			{
				productTitleScroller.UserInteractionEnabled = true;
				productImageView.AddGestureRecognizer (tapRecogniserForImageView);
				productTitleLabel.AddGestureRecognizer (tapRecogniserForTextView);

				width = CellWidth;
				// The stepper fades back in after a 0.6 second delay; on entering edit mode it
				// fades out with no delay.
				UIView.Animate(0.3, 
				               	0.6, 
				               	UIViewAnimationOptions.CurveEaseIn,
				               	() => {
					addAndRemoveComponentView.Alpha = 1;
				},
				               	() => {});
			}


			// This is the default offer background frame. At width 320 it is 200 wide; the
			// branches below change its width and, in some cases, its Y.
			RectangleF offerFrame = new RectangleF (84, 53, width - 120, 25);
			RectangleF initialOfferFrame = offerFrame;
			UIImage bgOfferImage = UIImage.FromBundle ("Images/PLP/bg_offer.png").CreateResizableImage(new UIEdgeInsets(2,2,2,2));

			// The base layout runs here, after width is chosen and before the custom frames are
			// set, so these frames are applied last.
			base.LayoutSubviews ();



			if (isWNTWithUnavailableOnTop)
			{
				// Update the new label.
				offerOrNewImageView.Frame 
					= new RectangleF (4.0f, -2f, 45.0f, 45.0f);

				// Product image.
				groceryActivity.Frame = new RectangleF(33.0f, 29.0f, 20.0f, 20.0f);
				productImageView.Frame 
					= new RectangleF (12.0f, 7.0f, 65.0f, 65.0f);

				// Grocery online line 1;  WNT label.
				whyNotTryLabel.Frame 
					= new RectangleF (84.0f, 5.0f, 79.0f, 16.0f);


				productTitleScroller.Frame 
					= new RectangleF (84.0f, 20.0f, width - 90.0f, 38.0f);
				SizeF productTitleNeededSize 
					= this.StringSize (productTitleLabel.Text, productTitleLabel.Font, new SizeF (width - 90.0f, 1000.0f));
				// The measured title height is capped at 39 here, against 42 in UpdateCell. The
				// value set here is the one left in place after layout.
				if (productTitleNeededSize.Height > 39.0f) {
					productTitleNeededSize.Height = 39.0f;
				}

				int offsetLabelInPointsTooTheLeft = 0;
				// Before iOS 7, the title label's Y is set to -1 instead of 0.
				if (AppDelegate.Instance().IOSVersion < 7.0f)
					offsetLabelInPointsTooTheLeft--;
				
				productTitleScroller.ContentSize 
					= new SizeF (width - 90.0f, productTitleNeededSize.Height);
				productTitleLabel.Frame 
					= new RectangleF (0.0f, offsetLabelInPointsTooTheLeft, width - 95.0f, productTitleNeededSize.Height);


				// Grocery online line 2.
				// Elements below a title on the second line.
				if (shouldShowOffer && !string.IsNullOrEmpty (offerPromotion))
				{
					// Grocery online line 2:  Offers Percentage.
					if (offerPromotionSize.Width > width - (12 + 100 + 7) - 12)
					{
						// Set width to its fullest; that is, will use up as much width as possible.
						this.offerPromotionLabel.Frame 
												= new RectangleF (
													91.0f, 
													67.0f,
													width - (12 + 85 + 7) - 12.0f, 16.0f);

						// Set starting x-coordinate as close to the average as possible.
						offerFrame.Width 
							= width - 12 - 85.0f;
						offerFrame.Y 
							= 63.0f;
					}
					else
					{
						// Set the width to include whole offer promotion string.
						this.offerPromotionLabel.Frame
												= new RectangleF (
													91.0f, 
													67.0f,
													this.offerPromotionSize.Width + 20.0f, 16.0f);

						// Set the offer promotion label to be 25 points more than what is needed for the string width.
						offerFrame.Width 
							= offerPromotionSize.Width + 25.0f;
						offerFrame.Y 
							= 63.0f;
					}


					// Set the image for the offer promotion label
					this.offerLabelBGImage.Image = bgOfferImage;
					this.offerLabelBGImage.Frame = offerFrame;

					// Position the greater than icon.
					this.cheveronImageView.Frame = new RectangleF (
												offerLabelBGImage.Frame.X + offerLabelBGImage.Frame.Width - 13, 
												70.0f, 
												cheveronImageView.Frame.Width,
												cheveronImageView.Frame.Height);



					// per unit.
					productPricePerQuantity.Frame 
						= new RectangleF (84.0f, 94.0f,
							96.0f, 19.0f);

					// Product price.
					productPrice.Frame 
						= new RectangleF (width - 140, 91, 129.0f, 21.0f);

					// Catch weight.
					catchByweightButton.Frame 
						= new RectangleF (12.0f, 118.0f, 137.0f, 30.0f);
					catchweightLabel.Frame 
						= new RectangleF (17.0f, 118.0f, 95.0f, 30.0f);
							
					// Add and remove.
					addAndRemoveComponentView.Frame 
						= new RectangleF (width - 152.0f, 118.0f, 140.0f, 30.0f);

					// Restricted message label.
					restrictedMessageLabel.Frame
						= new RectangleF (
							10.0f, 
							158.0f, 
							300.0f, 
							37.0f);

					restrictedMessageImageView.Frame
						= new RectangleF (
							4.75f, 
							159.0f, 
							311.0f, 
							37.0f);
					
				}
				else
				{
				// Grocery online line 2.
					// per unit.
					productPricePerQuantity.Frame 
						= new RectangleF (84.0f, 57.0f,
							96.0f, 19.0f);

					// Product price.
					productPrice.Frame 
						= new RectangleF (width - 140, 54, 129.0f, 21.0f);
					
					// Catch weight.
					catchByweightButton.Frame 
						= new RectangleF (12.0f, 81.0f, 137.0f, 30.0f);
					catchweightLabel.Frame 
						= new RectangleF (17.0f, 81.0f, 95.0f, 30.0f);
							
					// Add and remove.
					addAndRemoveComponentView.Frame 
						= new RectangleF (width - 152.0f, 81.0f, 140.0f, 30.0f);

					restrictedMessageLabel.Frame
						= new RectangleF (10.0f, 117.0f, 300.0f, 37.0f);
					
					restrictedMessageImageView.Frame
						= new RectangleF (4.75f, 118.0f, 311.0f, 37.0f);

				}
			}
			else
			{
				float productImageViewYPosition = CellYStartOffset; 
				float offerOrNewImageViewYPosition = 4;
				float productScrollerYPosition = 7.0f;
				float catchWeightTopYPosition = 43.0f;
				float offerLabelTopYPosition = 59.0f;

				// Set this so all measurements are correct
				groceryActivity.Frame = new RectangleF (33.0f, 34.0f, 20.0f, 20.0f);

				whyNotTryLabel.Frame 
					= new RectangleF (84.0f, 11.0f, 79.0f, 16.0f);

				// Adjust offsets to accommodate WNT 
				if (!isWhyNotTryAvailable) 
				{
					// Offset box so it's right under product title
					productScrollerYPosition = 10.0f;
					
					catchWeightTopYPosition = 49.0f;
					
					if (shouldShowOffer && !string.IsNullOrEmpty (offerPromotion))
					{
						// Grocery online line 2:  Offers Percentage.
						if (offerPromotionSize.Width > width - (12 + 100 + 7) - 12)
						{
							// Set width to its fullest; that is, will use up as much width as possible.
							this.offerPromotionLabel.Frame 
													= new RectangleF (
														91, 
														58,
														width - (12 + 85 + 7) - 12, 
														16);

							// Set starting x-coordinate as close to the average as possible.
							offerFrame.Width 
								= width - 12 - 85.0f;
						}
						else
						{
							// Set the width to include whole offer promotion string.
							this.offerPromotionLabel.Frame
													= new RectangleF (
														91, 
														58,
														this.offerPromotionSize.Width + 20.0f, 16.0f);

							// Set the offer promotion label to be 25 points more than what is needed for the string width.
							offerFrame.Width 
								= offerPromotionSize.Width + 25.0f;
						}


						// Set the image for the offer promotion label
						this.offerLabelBGImage.Image = bgOfferImage;
						this.offerLabelBGImage.Frame = offerFrame;

						// Position the greater than icon.
						this.cheveronImageView.Frame = new RectangleF (
							offerLabelBGImage.Frame.X + offerLabelBGImage.Frame.Width - 13, 
							60.0f, 
							cheveronImageView.Frame.Width,
							cheveronImageView.Frame.Height);
					}
				}
				// Changing elements on the second line for the top of the cell.
				// Pushing the elements on the second line down.
				else 
				{
					productScrollerYPosition = 27.0f;

					catchWeightTopYPosition = 64.0f;


					if (shouldShowOffer && !string.IsNullOrEmpty (offerPromotion))
					{
						// Grocery online line 2:  Offers Percentage.
						if (offerPromotionSize.Width > width - (12 + 100 + 7) - 12)
						{
							// Set width to its fullest; that is, will use up as much width as possible.
							this.offerPromotionLabel.Frame 
													= new RectangleF (
						                 				91, 
						                 				72,
						                 				width - (12 + 85 + 7) - 12, 
						                 				16);

							// Set starting x-coordinate as close to the average as possible.
							offerFrame.Width 
								= width - 12 - 85.0f;
						}
						else
						{
							// Set the width to include whole offer promotion string.
							this.offerPromotionLabel.Frame
													= new RectangleF (
						                                 91, 
						                                 72,
						                                 this.offerPromotionSize.Width + 20.0f, 16.0f);

							// Set the offer promotion label to be 25 points more than what is needed for the string width.
							offerFrame.Width 
								= offerPromotionSize.Width + 25.0f;
						}


						// Set the image for the offer promotion label
						this.offerLabelBGImage.Image = bgOfferImage;
						// Only the why-not-try layout moves the background down; the other layout
						// keeps Y = 53 from the default frame.
						offerFrame.Y = 69f;
						this.offerLabelBGImage.Frame = offerFrame;

						// Position the greater than icon.
						this.cheveronImageView.Frame = new RectangleF (
							offerLabelBGImage.Frame.X + offerLabelBGImage.Frame.Width - 13, 
							76.0f, 
							cheveronImageView.Frame.Width,
							cheveronImageView.Frame.Height);
					}
				}

				// Unavailable items use the offer-free positions even when an offer string exists,
				// because UpdateCell hides the offer views for them.
				if (shouldShowOffer && !string.IsNullOrEmpty (offerPromotion) && isAvailable)
				{
					catchByweightButton.Frame 
						= isWhyNotTryAvailable 
						? new RectangleF (12.0f, 122.0f, 137.0f, 31.0f)
						: new RectangleF (12.0f, 108.0f, 137.0f, 31.0f);

					catchweightLabel.Frame 
						= isWhyNotTryAvailable 
						? new RectangleF (16.0f, 122.0f, 95.0f, 30.0f)
						: new RectangleF (16.0f, 108.0f, 95.0f, 30.0f);

					addAndRemoveComponentView.Frame 
						= isWhyNotTryAvailable 
						? new RectangleF (width - 152.0f, 122.0f, 140.0f, 30.0f)
						: new RectangleF (width - 152.0f, 108.0f, 140.0f, 30.0f);


					restrictedMessageLabel.Frame
						= isWhyNotTryAvailable 
						? new RectangleF (10.0f, 162.0f, 300.0f, 37.0f)
						: new RectangleF (10.0f, 146.0f, 300.0f, 37.0f);

					restrictedMessageImageView.Frame
						= isWhyNotTryAvailable 
						? new RectangleF (4.75f, 163.0f, 311.0f, 37.0f)
						: new RectangleF (4.75f, 147.0f, 311.0f, 37.0f);
									

				}				
				// If not available, slightly more top offset
				else
				{
					catchByweightButton.Frame 
						= isWhyNotTryAvailable 
						? new RectangleF (12.0f, 98.0f, 137.0f, 31.0f)
						: new RectangleF (12.0f, 81.0f, 137.0f, 31.0f);


					catchweightLabel.Frame 
						= isWhyNotTryAvailable 
						? new RectangleF (16.0f, 98.0f, 95.0f, 30.0f)
						: new RectangleF (16.0f, 81.0f, 85.0f, 30.0f);

					
					addAndRemoveComponentView.Frame 
						= isWhyNotTryAvailable 
						? new RectangleF (width - 152.0f, 98.0f, 140.0f, 30.0f)
						: new RectangleF (width - 152.0f, 81.0f, 140.0f, 30.0f);

					restrictedMessageLabel.Frame
						= isWhyNotTryAvailable 
						? new RectangleF (10.0f, 138.0f, 300.0f, 37.0f)
						: new RectangleF (10.0f, 122.0f, 300.0f, 37.0f);
					
					restrictedMessageImageView.Frame
						= isWhyNotTryAvailable 
						? new RectangleF (4.75f, 139.0f, 311.0f, 37.0f)
						: new RectangleF (4.75f, 123.0f, 311.0f, 37.0f);
					
				}

				// Shift the elements on the first line down if 
				// there is a restricted message displayed.
				if (!restrictedMessageLabel.Hidden) 
				{
					productImageViewYPosition += 2;

					offerOrNewImageViewYPosition += 1;
					productScrollerYPosition += 2;

					catchWeightTopYPosition += 2;
					offerLabelTopYPosition += 2;

					offerFrame = this.offerPromotionLabel.Frame;
					offerFrame.Y += 2;
				}

				productImageView.Frame = new RectangleF (CellXStartOffset, productImageViewYPosition, 65, 65);

				offerOrNewImageView.Frame 
					= new RectangleF (4.0f, offerOrNewImageViewYPosition, 45.0f, 45.0f);

				// Position the product scroller, the label that is scrolled by the scroller, the offer or newness flag, 
				// and the product price labels.
				productTitleScroller.Frame 
					= new RectangleF (84.0f, productScrollerYPosition, width - 90.0f, 38.0f);
				SizeF productTitleNeededSize 
					= this.StringSize (productTitleLabel.Text, 
					                   productTitleLabel.Font, 
					                   new SizeF (width - 90f, 1000.0f));
				if (productTitleNeededSize.Height > 39.0f) {
					productTitleNeededSize.Height = 39.0f;
				}

				int offsetLabelInPointsTooTheLeft = 0;
				if (AppDelegate.Instance().IOSVersion < 7.0f)
					offsetLabelInPointsTooTheLeft--;

				productTitleScroller.ContentSize 
					= new SizeF (width - 90.0f, productTitleNeededSize.Height);
				
				productTitleLabel.Frame 
					= new RectangleF (0.0f, offsetLabelInPointsTooTheLeft, width - 95.0f, productTitleNeededSize.Height);

				if (shouldShowOffer && !string.IsNullOrEmpty (offerPromotion))
				{
					// Position for price:  has offer, is why not try
					if ( isWhyNotTryAvailable) {
						productPricePerQuantity.Frame 
							= new RectangleF (84.0f, 100.0f,
							                  96.0f, 19.0f);

						productPrice.Frame 
							= new RectangleF (width - 140, 97, 129, 21);

					} else {
						// Position for price:  has offers, not why not try
						productPricePerQuantity.Frame 
							= new RectangleF (84.0f, 84.0f, 96.0f, 19.0f);

						productPrice.Frame 
							= new RectangleF (width - 140, 81, 129, 21);

					}

				} else {
					// No offer
					// Position of the per unit label and the product price label,
					// depending on whether it is a why not try
					if (isWhyNotTryAvailable) {
						productPricePerQuantity.Frame 
							= new RectangleF (84.0f, 74.0f,
							                  96.0f, 19.0f);

						productPrice.Frame 
							= new RectangleF (width - 140, 71, 129, 21);
					} else {
						productPricePerQuantity.Frame 
							= new RectangleF (84.0f, 57.0f, 96.0f, 19.0f);

						productPrice.Frame 
							= new RectangleF (width - 140, 54, 129, 21);
					}
				}
			}

			// In edit mode the price labels always use the basic row position, whichever layout
			// branch ran above.
			if (Editing)
			{
				productPricePerQuantity.Frame 
					= new RectangleF (84.0f, 57.0f, 96.0f, 19.0f);

				productPrice.Frame 
					= new RectangleF (width - 140, 54, 129, 21);
			}
		}

		/// <summary>
		/// Sets the background image to image supplied.
		/// </summary>
		/// <param name="imageToSet">Image to set.</param>
		public void SetBackgroundImageTo(UIImage imageToSet)
		{
			cellBackgroundImageView.Image = imageToSet;
		}

		public void HideAddRemoveView(bool hide)
		{
			addAndRemoveComponentView.Hidden = hide;
		}

		static Grocery_ProductListCell Create ()
		{
			// This assumes the cell is the first top-level object in the nib.
			return (Grocery_ProductListCell)Nib.Instantiate (null, null) [0];
		}

		/// <summary>
		/// Releases the subviews of the cell.
		/// </summary>
		public new void Dispose()
		{
			if (cellBackgroundImageView != null)
			{
				cellBackgroundImageView.Dispose ();
				cellBackgroundImageView = null;
			}
			if (catchByweightButton != null)
			{
				catchByweightButton.Dispose ();
				catchByweightButton = null;
			}
			if (catchweightLabel != null)
			{
				catchweightLabel.Dispose ();
				catchweightLabel = null;
			}
			if (cheveronImageView != null)
			{
				cheveronImageView.Dispose ();
				cheveronImageView = null;
			}
			if (offerLabelBGImage != null)
			{
				offerLabelBGImage.Dispose ();
				offerLabelBGImage = null;
			}
			if (offerOrNewImageView != null)
			{
				offerOrNewImageView.Dispose ();
				offerOrNewImageView = null;
			}
			if (offerPromotionLabel != null)
			{
				offerPromotionLabel.Dispose ();
				offerPromotionLabel = null;
			}
			if (productImageView != null)
			{
				productImageView.Dispose ();
				productImageView = null;
			}
			if (productPrice != null)
			{
				productPrice.Dispose ();
				productPrice = null;
			}
			if (productPricePerQuantity != null)
			{
				productPricePerQuantity.Dispose ();
				productPricePerQuantity = null;
			}
			if (productTitleLabel != null)
			{
				productTitleLabel.Dispose ();
				productTitleLabel = null;
			}
			if (productTitleScroller != null)
			{
				productTitleScroller.Dispose ();
				productTitleScroller = null;
			}
			if (restrictedMessageImageView != null)
			{
				restrictedMessageImageView.Dispose ();
				restrictedMessageImageView = null;
			}
			if (restrictedMessageLabel != null)
			{
				restrictedMessageLabel.Dispose ();
				restrictedMessageLabel = null;
			}
			if (whyNotTryLabel != null)
			{
				whyNotTryLabel.Dispose ();
				whyNotTryLabel = null;
			}
		}

		#endregion
		#region Events.
		/// <summary>
		/// Handle the event when the user taps on the product title or image.
		/// Delegates to product table view to handle the action.
		/// </summary>
		/// <param name="sender">Sender.</param>
		protected void OnViewTapped(UIGestureRecognizer sender)
		{

			// Taps made while the table is editing are ignored.
			if (!Editing)
			{
				productTableViewHandler.ProductSelected(index);
			}
		}
		#endregion
	}
}
