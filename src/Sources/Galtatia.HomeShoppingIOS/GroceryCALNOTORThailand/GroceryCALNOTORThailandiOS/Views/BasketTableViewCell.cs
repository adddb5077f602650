/*
 * Shows one basket line item as a table cell: product image, title, guide price, per-quantity
 * price, a remark message, substitution and picker-note buttons, and a quantity stepper. A cell
 * comes from the nib through Create, then InitialiseCellWithDelegate must run once to build every
 * subview and store the source interface, before SetUpFields, SetMessageLabelSize or UpdateCell
 * touch those subviews. UpdateCell binds an item and index path, which the tap and button handlers
 * read later to report the row or product id back to the source interface. Stepper presses arrive
 * through the IAddRemoveDelegate callbacks and are forwarded the same way.
 */
using System;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using CCube.Grocery.DataCmdParamVOs.Tactical;
using CCube.Grocery.Entity.Tactical;
using Galtatia.iOS.UI;
using Grocery.Common;
using SDWebImage;
using System.Drawing;
using System.Linq;
using AddRemoveReuseableComponent;

namespace Grocery.iOS
{
	/// <summary>
	/// Acts as its own stepper delegate, so AddButtonPressed and RemoveButtonPressed are called by
	/// the AddRemoveReusableComponent created in InitialiseCellWithDelegate.
	/// </summary>
	public class BasketTableViewCell : UITableViewCell,IAddRemoveDelegate
	{
		/// <summary>
		/// Message layout values: the label and its yellow background share a fixed origin and
		/// width, and only their height comes from SetMessageLabelSize.
		/// </summary>
		UIImageView basketCellBG;
		UIImageView productMessageBG;
		float productMessageXOrigin = 10f;
		float productMessageYOrigin = 121f;
		float productMessageWidth = 300f;
		float productMessageBGXOrigin = 4.75f;
		float productMessageBGYOrigin = 121f;
		float productMessageBGWidth = 311f;

		UIImageView productImageView;
		UIScrollView productTitleScroller;
		/// <summary>
		/// Set by UpdateCell; every tap handler reads its Row, so UpdateCell must run before any
		/// tap.
		/// </summary>
		NSIndexPath indexPath;
		UIImage productImage;
        UILabel productTitleLabel;
        UILabel productMessage;
        UILabel guidePriceLabel;
        UILabel productPricePerQuantity;
        UIButton substitutionButton;
        UIButton pickerNoteButton;
		string itemImagePath;
        string productId;
		AddRemoveReusableComponent addAndRemoveComponentView;
		IBasketTableViewSourceInterface basketCellTableViewSourceInterface;

		/// <summary>
		/// Any LargeImagePath containing this substring is treated as having no image and gets the
		/// bundled placeholder.
		/// </summary>
		const string noImage = "noimage";
        public bool initialised = false;
		GaltatiaActivityView groceryActivity;
		BasketLineItemEntity currentItem;
		
		public BasketTableViewCell (nint handle) : base (handle)
		{
		}

		public static BasketTableViewCell Create ()
		{
			// Instantiate returns the nib's top-level objects; the cell is expected to be the
			// first one.
			return (BasketTableViewCell)Nib.Instantiate(null, null)[0];
		}

		public void InitialiseCellWithDelegate(IBasketTableViewSourceInterface basketCellInterface)
        {
			// The background starts 6 points shorter than the cell, leaving a gap between rows;
			// SetMessageLabelSize later resizes it to the full cellRect.
			basketCellBG = new UIImageView (new RectangleF (this.Bounds.X, this.Bounds.Y, this.Bounds.Size.Width, this.Bounds.Height - 6));
			ContentView.AddSubview (basketCellBG);

			productMessageBG = new UIImageView ();
			ContentView.AddSubview (productMessageBG);


			productImageView = new UIImageView (new RectangleF (12, 12, 65, 65));
            ContentView.AddSubview(productImageView);

			// Sits 73 points right of the image and 4 above it: with the image at (12, 12) the
			// scroller lands at (85, 8), 222 wide and 42 high.
			productTitleScroller = new UIScrollView (new RectangleF (productImageView.Frame.X + 73, productImageView.Frame.Y - 4, 222, 42));
			ContentView.AddSubview (productTitleScroller);

			productTitleLabel = new UILabel ();
			productTitleLabel.Lines = 2;
			productTitleScroller.AddSubview (productTitleLabel);

			productMessage = new UILabel ();
			productMessage.Lines = 3;
			ContentView.AddSubview (productMessage);

			// Placed at x 85 + 142 = 227 and y 8 + 42 + 2 = 52, so its right edge is 308;
			// UpdateCell shrinks it to the text width while keeping that right edge.
			guidePriceLabel = new UILabel (new RectangleF (productTitleScroller.Frame.X + 142 , productTitleScroller.Frame.Bottom + 2 , 81 , 21));
            guidePriceLabel.TextAlignment = UITextAlignment.Right;
			ContentView.AddSubview(guidePriceLabel);

			productPricePerQuantity = new UILabel (new RectangleF (productTitleScroller.Frame.X, guidePriceLabel.Frame.Y + 2, 114 ,21));
			productPricePerQuantity.TextAlignment = UITextAlignment.Left;
			ContentView.AddSubview (productPricePerQuantity);

			substitutionButton = new UIButton(UIButtonType.Custom);
			// Substitution at (12, 84) and picker note 69 points to its right at (81, 84), both on
			// the same row as the stepper at y 84.
			substitutionButton.Frame = new RectangleF (productImageView.Frame.X , productImageView.Frame.Y + 72,65, 30); 
			substitutionButton.Font = UIFontExtensions.HelveticaNeueMediumFont (12);
			substitutionButton.SetTitleColor (UIColorExtensions.GaltatiaTextBlue (), UIControlState.Normal);
			ContentView.AddSubview (substitutionButton);

			pickerNoteButton = new UIButton(UIButtonType.Custom);
			pickerNoteButton.Frame = new RectangleF (substitutionButton.Frame.X + 69 , productImageView.Frame.Y + 72,65, 30); 
			pickerNoteButton.Font = UIFontExtensions.HelveticaNeueMediumFont (12);
			pickerNoteButton.SetTitleColor (UIColorExtensions.GaltatiaTextBlue (), UIControlState.Normal);
			ContentView.AddSubview (pickerNoteButton);

			groceryActivity = new GaltatiaActivityView (GaltatiaActivityView.GaltatiaActivitySize.small);
			// Roughly centred over the 65-point image so it shows while the image downloads.
			groceryActivity.Frame = new RectangleF (34, 35, 20, 20);
			ContentView.AddSubview (groceryActivity);

			basketCellTableViewSourceInterface = basketCellInterface;

			addAndRemoveComponentView = new AddRemoveReusableComponent ();
			addAndRemoveComponentView.Frame = new RectangleF (168,84,140,30);
			ContentView.AddSubview (addAndRemoveComponentView);

			// Passing this cell as delegate routes the stepper's add and remove presses to
			// AddButtonPressed and RemoveButtonPressed below.
			addAndRemoveComponentView.Initialise (this, 0, 99, false,false);

			// UIImageView and UILabel ignore touches by default, so the tap recognisers added
			// below need this enabled.
			productImageView.UserInteractionEnabled = true;
			productTitleScroller.ScrollEnabled = false;
			productTitleLabel.UserInteractionEnabled = true;

			var tapRecogniserForImageView = new UITapGestureRecognizer ();
			// The lambda captures the recogniser so ShowProductDetail receives it as sender.
			tapRecogniserForImageView.AddTarget (() => ShowProductDetail (tapRecogniserForImageView));
			productImageView.AddGestureRecognizer (tapRecogniserForImageView);

			var tapRecogniserForLabel = new UITapGestureRecognizer ();
			tapRecogniserForLabel.AddTarget (() => ShowProductDetail (tapRecogniserForLabel));
			productTitleLabel.AddGestureRecognizer (tapRecogniserForLabel);

			substitutionButton.SetTitle ("Sub", UIControlState.Normal);
			substitutionButton.TitleEdgeInsets = new UIEdgeInsets (0, 0, 0, 20);
			pickerNoteButton.SetTitle ("Note", UIControlState.Normal);
			pickerNoteButton.TitleEdgeInsets = new UIEdgeInsets (0, 4, 0, 20);

			substitutionButton.TouchUpInside += SubstitutionButtonTapped;
			pickerNoteButton.TouchUpInside += PickerNoteButtonTapped;
        }
		private void PickerNoteButtonTapped (object sender, EventArgs e)
		{
			// Passes an empty rectangle as the popup anchor and the row bound by the last
			// UpdateCell.
			basketCellTableViewSourceInterface.ShowPickerNotePopUP(currentItem, RectangleF.Empty, indexPath.Row);
		}
		private void SubstitutionButtonTapped (object sender, EventArgs e)
		{
			basketCellTableViewSourceInterface.ShowSubstitutionPopUP(currentItem, RectangleF.Empty, indexPath.Row);
		}
		/// <summary>
		/// Applies fonts and colours; the background image set here is replaced by UpdateCell,
		/// which picks one from availability and quantity.
		/// </summary>
		public void SetUpFields()
        {
            guidePriceLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey ();
			guidePriceLabel.Font = UIFontExtensions.HelveticaNeueBoldFont (19);

			productPricePerQuantity.TextColor = UIColorExtensions.GaltatiaDarkGrey ();
			productPricePerQuantity.Font = UIFontExtensions.HelveticaNeueFont (13);

			productTitleLabel.TextColor = UIColorExtensions.GaltatiaTextBlue ();
			productTitleLabel.Font = UIFontExtensions.HelveticaNeueMediumFont (16);

			productMessage.TextColor = UIColorExtensions.GaltatiaDarkGrey ();
			productMessage.BackgroundColor = UIColor.White;
			productMessage.Font = UIFontExtensions.HelveticaNeueFont (13);

			basketCellBG.Image = UIImage.FromBundle ("Images/PLP/product_added_to_basket_panel.png").CreateResizableImage (new UIEdgeInsets(5,5,5,5));

		}

		/// <summary>
		/// A non-zero height gets one extra point, e.g. 40 becomes 41; a height of 0 stays 0, so
		/// the message and its background collapse. The background (x 4.75, width 311) is slightly
		/// wider than the label (x 10, width 300) so it frames the text.
		/// </summary>
		public void SetMessageLabelSize(SizeF messageSize, RectangleF cellRect)
		{

			if (messageSize.Height != 0) 
			{
				messageSize.Height = messageSize.Height + 1;
			}

			productMessageBG.Frame = new RectangleF (productMessageBGXOrigin, productMessageBGYOrigin, productMessageBGWidth, messageSize.Height);
			
			UIImage bgMessageImage = UIImage.FromBundle ("Images/PLP/panel_yellow_restricted_delivery_stretchable.png").CreateResizableImage (new UIEdgeInsets (3, 3, 3, 3));
			productMessageBG.Image = bgMessageImage;
			productMessageBG.BackgroundColor = UIColor.Clear;

			productMessage.BackgroundColor = UIColor.Clear;
			productMessage.Frame = new RectangleF (productMessageXOrigin, productMessageYOrigin, productMessageWidth, messageSize.Height);


			basketCellBG.Frame = new RectangleF (basketCellBG.Frame.X, basketCellBG.Frame.Y, cellRect.Width, cellRect.Height);

		}


		/// <summary>
		/// Binds an item to the cell, reading live quantity and update state from the basket
		/// controller rather than from the item itself.
		/// </summary>
		public void UpdateCell(BasketLineItemEntity item, NSIndexPath indexPath)
        {
            this.indexPath = indexPath;
            currentItem = item;
			bool hideNoteButton = false;
			bool hideSubstitutionButton = false;

			var quantityInBasket = GroceryIOC.Resolve<IBasketController> ().BasketQuantityForProductWithId (item.ProductId);
			// Shown quantity is the basket quantity plus the pending update quantity, e.g. 2 in
			// basket and 1 pending shows 3; a positive total selects the added-to-basket panel
			// below.
			quantityInBasket = quantityInBasket + GroceryIOC.Resolve<IBasketController> ().BasketItemUpdateQuantityWithId (item.ProductId);

			UIImage backgroundImage = null;

			bool updating = GroceryIOC.Resolve<IBasketController>().IsBasketItemUpdatingWithId(item.ProductId);
			addAndRemoveComponentView.UpdateQuantity (quantityInBasket, item.MaximumPurchaseQuantity, updating, item.IsAvailable);

			// Unavailable items hide the price and both buttons, grey out the title and use the
			// unavailable panel regardless of quantity.
			if(item.IsAvailable)
			{
				guidePriceLabel.Hidden = false;
				productTitleLabel.TextColor = UIColorExtensions.GaltatiaTextBlue ();

				if (quantityInBasket > 0) 
				{
					backgroundImage = UIImage.FromBundle ("Images/PLP/product_added_to_basket_panel.png").CreateResizableImage (new UIEdgeInsets(5,5,5,5));
				}
				else 
				{
					backgroundImage = UIImage.FromBundle ("Images/PLP/product_default_panel.png").CreateResizableImage (new UIEdgeInsets (5,5,5,5));
				}

			}
			else
			{
				hideSubstitutionButton = true;
				hideNoteButton = true;
				guidePriceLabel.Hidden = true;
				productTitleLabel.TextColor = UIColorExtensions.GaltatiaMediumGrey ();
				backgroundImage = UIImage.FromBundle ("Images/PLP/product_unavailable_panel.png").CreateResizableImage (new UIEdgeInsets(5,5,5,5));
			}

			basketCellBG.Image = backgroundImage;
			productId = item.ProductId;

			string remarkText = string.Empty;

			// Joins Message and ToolTip: both present gives "Message. ToolTip.", otherwise
			// whichever one is non-empty, or empty when neither is.
			if (string.IsNullOrEmpty(item.Message))
			{
				if(!string.IsNullOrEmpty(item.ToolTip))
				{
					remarkText = item.ToolTip;
				}
			}
			else
			{
				if(string.IsNullOrEmpty(item.ToolTip))
				{
					remarkText = item.Message;
				}
				else
				{
					remarkText = item.Message + ". " + item.ToolTip + ".";
				}
			}

			// Trims, then uppercases only the first character, e.g. " only today" becomes "Only
			// today"; the rest is left as is.
			if (!string.IsNullOrEmpty (remarkText)) {
				remarkText = remarkText.Trim ();
				var c = remarkText.First();

				remarkText = c.ToString().ToUpper() + String.Join("",remarkText.Skip(1));
			}

			productMessage.Text = remarkText;
            productTitleLabel.Text = item.Name;
			guidePriceLabel.Text = GroceryFormatter.FormatCurrency(item.BasketLineGuidePrice);

			NSString guidePriceString = new NSString (guidePriceLabel.Text);
			UIStringAttributes guidePriceAttributes = new UIStringAttributes {Font = guidePriceLabel.Font};

			// Measures the formatted price so the label can hug the text: a width of 50 moves it
			// to x 308 - 50 = 258, keeping it right-aligned.
			SizeF guidePriceSize = guidePriceString.GetSizeUsingAttributes (guidePriceAttributes);
			RectangleF guidePriceFrame = guidePriceLabel.Frame;

			guidePriceLabel.Frame = new RectangleF(guidePriceFrame.Right - guidePriceSize.Width, guidePriceFrame.Top, guidePriceSize.Width, guidePriceFrame.Height);


			// Strips parentheses and spaces, e.g. "(12.50 / kg)" becomes "12.50/kg"; a null
			// description clears the label.
			if (item.PriceDescription != null) 
			{
				string priceDescription = item.PriceDescription;

				priceDescription = priceDescription.Replace ("(", string.Empty);
				priceDescription = priceDescription.Replace (")", string.Empty);
				priceDescription = priceDescription.Replace (" ", string.Empty);

				productPricePerQuantity.Text = priceDescription;
			}
			else
			{
				productPricePerQuantity.Text = string.Empty;
			}

			// Spinner stays hidden unless a download starts; the completion handler hides it
			// again.
			groceryActivity.Alpha = 0;

			if (!string.IsNullOrEmpty(item.LargeImagePath) && !item.LargeImagePath.Contains(noImage))
            {
				groceryActivity.Alpha = 1;
				groceryActivity.StartAnimating ();

				// Downloads through SDWebImage; the completion handler only stops the spinner and
				// does not look at the image or error.
				productImageView.SetImage (new NSUrl (item.LargeImagePath),HandleSDWebImageCompletionHandler);
			}
			else
			{
				productImageView.Image = UIImage.FromBundle ("Images/PLP/image_unvailable_thumbnail_small.png");
			}

			addAndRemoveComponentView.SetAddButtonState (item.IsAddEnabled);
			addAndRemoveComponentView.SetRemoveButtonState (item.IsDeleteEnabled);


			// Measures the title at the scroller's 222-point width and caps it at 39 points, about
			// two lines, matching the label's two-line limit.
			SizeF titleSize = StringSize (productTitleLabel.Text, productTitleLabel.Font, new SizeF (222, 1000)); 

			int offSetY = 0;

			if(titleSize.Height > 39)
			{
				titleSize.Height = 39;
			}
			// On iOS versions below 7 the title is raised by one point.
			if(AppDelegate.Instance().IOSVersion < 7.0f)
			{
				offSetY = offSetY - 1;
			}

			// Only the Keep option shows the active substitution background; every other value
			// shows the inactive one.
			if(item.SubstitutionValue == SubstitutionOption.Keep)
			{
				substitutionButton.SetBackgroundImage (UIImage.FromBundle("Images/Basket/bg_substitutions_active.png"),UIControlState.Normal);
			}
			else
			{

				substitutionButton.SetBackgroundImage (UIImage.FromBundle("Images/Basket/bg_substitutions_inactive.png"),UIControlState.Normal);
			}

			if(string.IsNullOrEmpty(item.NoteForPersonalShopper))
			{
				pickerNoteButton.SetBackgroundImage (UIImage.FromBundle("Images/Basket/bg_picker_notes_inactive.png"),UIControlState.Normal);
			}
			else
			{

				pickerNoteButton.SetBackgroundImage (UIImage.FromBundle("Images/Basket/bg_picker_notes_active.png"),UIControlState.Normal);
			}

			// Content size matches the label, and scrolling was disabled at setup, so the scroller
			// only clips the title.
			productTitleScroller.ContentSize = new SizeF(222, titleSize.Height);
			productTitleLabel.Frame = new RectangleF (0, offSetY, 222, titleSize.Height);

			AddAccessibilityIDs ();

			// The app option hides both buttons for every item; otherwise they are hidden only for
			// unavailable items.
			if (GroceryIOC.Resolve<IAppOptions>().GetApplicationOption(ApplicationOption.HideSubstituteAndPickerNote))
			{
				substitutionButton.Hidden = true;
				pickerNoteButton.Hidden = true;

			}
			else
			{
				substitutionButton.Hidden = hideSubstitutionButton;
				pickerNoteButton.Hidden = hideNoteButton;
			}
		}

		/// <summary>
		/// Runs on success or failure alike and hops to the main thread because the spinner is a
		/// view.
		/// </summary>
		void HandleSDWebImageCompletionHandler (UIImage image, NSError error, SDImageCacheType cacheType, NSUrl imageUrl)
		{
			
			if (groceryActivity != null) 
			{
				this.InvokeOnMainThread (
					() => {

						groceryActivity.Alpha = 0;
						groceryActivity.StopAnimating ();
					}

				);
			}
		}

		/// <summary>
		/// Shows and starts the spinner on the main thread each time download progress is reported.
		/// </summary>
		void HandleSDWebImageDownloaderProgressHandler (int receivedSize, int expectedSize)
		{
			if (groceryActivity != null) 
			{
				this.InvokeOnMainThread (
					() => {

						groceryActivity.Alpha = 1;
						groceryActivity.StartAnimating ();
	
					}



				);

			}
		}

		/// <summary>
		/// Every cell receives the same identifiers, so they name the control type rather than a
		/// particular row.
		/// </summary>
		void AddAccessibilityIDs()
		{
			substitutionButton.SetAccessibilityId ("table_cell_substitute_item_btn");
			pickerNoteButton.SetAccessibilityId ("table_cell_pickernote_btn");
			productImageView.SetAccessibilityId ("pro_img");
			productTitleLabel.SetAccessibilityId ("pro_title");

		}
		/// <summary>
		/// Forwards the product id stored by the last UpdateCell, not the row.
		/// </summary>
		public void AddButtonPressed()
		{
			basketCellTableViewSourceInterface.AddButtonPressed(productId);
		}

		public void RemoveButtonPressed ()
		{
			basketCellTableViewSourceInterface.RemoveButtonPressed(productId);
		}
		public void HideAddRemoveView (bool hide)
		{
			this.addAndRemoveComponentView.Hidden = hide;
		}
		/// <summary>
		/// Ignores the sender and reports the row from the last UpdateCell.
		/// </summary>
		protected void ShowProductDetail (UIGestureRecognizer sender)
        {
            basketCellTableViewSourceInterface.ShowProductDetailForIndex(this.indexPath.Row);
		}

		/// <summary>
		/// Disposes the listed subviews and nulls each field, so a second call does nothing;
		/// UpdateCell and SetUpFields must not run afterwards because they use these fields.
		/// </summary>
		public void Dispose()
		{
			if(basketCellBG!=null)
			{
				basketCellBG.Dispose();
				basketCellBG = null;
			}
			if(guidePriceLabel!=null)
			{
				guidePriceLabel.Dispose();
				guidePriceLabel = null;
			}
			if(productImageView!=null)
			{
				productImageView.Dispose();
				productImageView = null;
			}
			if(productMessage!=null)
			{
				productMessage.Dispose();
				productMessage = null;
			}
			if(productMessageBG!=null)
			{
				productMessageBG.Dispose();
				productMessageBG = null;
			}
			if(productPricePerQuantity!=null)
			{
				productPricePerQuantity.Dispose();
				productPricePerQuantity = null;
			}
			if(productTitleLabel!=null)
			{
				productTitleLabel.Dispose();
				productTitleLabel = null;
			}
			if(productTitleScroller!=null)
			{
				productTitleScroller.Dispose();
				productTitleScroller = null;
			}
			if(substitutionButton!=null)
			{
				substitutionButton.Dispose();
				substitutionButton = null;
			}
			if(pickerNoteButton!=null)
			{
				pickerNoteButton.Dispose();
				pickerNoteButton = null;
			}
		}
		/// <summary>
		/// Loaded once from the main bundle by name and shared by every Create call.
		/// </summary>
		public static readonly UINib Nib = UINib.FromName("BasketTableViewCell", NSBundle.MainBundle);
		public readonly static NSString Key = new NSString("BasketTableViewCell");
	}
}
