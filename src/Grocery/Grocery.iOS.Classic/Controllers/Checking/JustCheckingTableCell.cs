/*
 * A product row cell in a table that builds its subviews in code, fills them from a product entity
 * and the basket controller, and forwards the user's actions to a table source interface.
 * InitialiseCellWithDelegate must run first, because every subview field stays null until it does.
 * UpdateCell is then called for each row to bind data. The SetUp and Set methods adjust styling
 * and frames. SetJustCheckingCellBG stores the background path that the frame methods later reload
 * as a resizable image. Add, remove and choose-item taps are sent back to the source with the
 * stored product id, shelf id and index path.
 */
using System;
using System.Drawing;
using MonoTouch.UIKit;
using MonoTouch.Foundation;
using System.Collections.Generic;
using Grocery.Common;
using CCube.Grocery.Entity.Tactical;
using AddRemoveReuseableComponent;
using MonoTouch.Dialog.Utilities;
using SDWebImage;
using Galtatia.iOS.UI;

namespace Grocery.iOS
{
    /// <summary>
    /// The cell passes itself to the add/remove component as that component's delegate, so the
    /// component's add and remove presses come back to this class through IAddRemoveDelegate.
    /// </summary>
    public class JustCheckingTableCell : UITableViewCell,IAddRemoveDelegate
    {
        /// <summary>
        /// Nib loaded from the main bundle under the cell's own name; Create instantiates it.
        /// </summary>
        public static readonly UINib Nib = UINib.FromName ("JustCheckingTableCell", NSBundle.MainBundle);
        public static readonly NSString Key = new NSString ("JustCheckingTableCell");

        #region Private Variables

        private UIImageView justCheckingCellBG;
        private UIImageView productImageView;
        private UIScrollView productTitleScroller;

        private UILabel productTitleLabel;

        private UIImageView productMessageBG;
        private UILabel productMessage;

        private UIImageView offerOrNewImageView;

        private UILabel productPrice;
        private UILabel productPricePerQuantity;
     
        private UIImageView chooseItemBG;
        private UILabel chooseItem;
        private UIImageView chooseItemArrow;
        
        /// <summary>
        /// Receiver of add, remove and rest-of-shelf requests; set once in
        /// InitialiseCellWithDelegate.
        /// </summary>
        IJustCheckingTableViewSourceInterface justCheckingCellTableViewSourceInterface;
        
        private string itemImagePath;
        private string cellBGPath;
        
        private UIImage productImage;

        /// <summary>
        /// The index path, shelf id and product id are captured in UpdateCell so that later taps
        /// can report which row and product they belong to.
        /// </summary>
        private NSIndexPath indexPath;
        private string shelfID;
        private string productId;
        AddRemoveReusableComponent addAndRemoveComponentView;

        #endregion

        #region Private Constants

        /// <summary>
        /// Any image URL containing this text is treated as having no image, and the bundled
        /// placeholder is shown instead.
        /// </summary>
        private const string NoImage = "noimage";
        private Galtatia.iOS.UI.GaltatiaActivityView groceryActivity;
        private const string OfferBannerImagePath = "Images/PLP/offer_label.png";

        #endregion Private Constants

        public bool initialised = false;

        #region Constructors and Disposables

        /// <summary>
        /// Native-handle constructor used by the runtime when the cell is created from the nib or
        /// reused; it builds no subviews.
        /// </summary>
        public JustCheckingTableCell (IntPtr handle) : base (handle)
		{
            
        }
        public UILabel ChooseItem
        {
            get
            {
                return this.chooseItem;
            }
        }
        
        /// <summary>
        /// Takes the first top-level object of the nib and casts it, so the nib's first object must
        /// be this cell type or the cast throws.
        /// </summary>
        public static JustCheckingTableCell Create ()
        {
            return (JustCheckingTableCell)Nib.Instantiate (null, null) [0];
        }
        
        /// <summary>
        /// Builds every subview once and stores the source interface; calling it again on the same
        /// cell would add a second set of views on top of the first. Positions are derived from
        /// earlier frames: the title scroller sits at X 12+73=85, Y 12-4=8, with size 222x42.
        /// </summary>
        public void InitialiseCellWithDelegate(IJustCheckingTableViewSourceInterface justCheckingCellInterface)
        {
            // Background covers the whole cell at creation; SetUpChooseItemFrame and
            // SetMessageLabelSize later resize it to the final row height.
            this.justCheckingCellBG = new UIImageView(new RectangleF(this.Bounds.X, this.Bounds.Y,this.Bounds.Size.Width,this.Bounds.Height));
            this.ContentView.AddSubview(this.justCheckingCellBG);
            this.productImageView = new UIImageView(new RectangleF(12.0f,  12.0f,65, 65));
            this.ContentView.AddSubview(this.productImageView);
            this.offerOrNewImageView = new UIImageView(new RectangleF(4.0f,  4.0f,45, 45));
            this.ContentView.AddSubview(this.offerOrNewImageView);  
            this.productTitleScroller = new UIScrollView( new RectangleF(this.productImageView.Frame.X + 73.0f, this.productImageView.Frame.Y - 4, 222.0f,42.0f));
            this.ContentView.AddSubview(this.productTitleScroller);
            this.productTitleLabel = new UILabel();
            this.productTitleLabel.Lines =2;
            this.productTitleScroller.AddSubview(this.productTitleLabel);
            this.productMessageBG = new UIImageView();
            // The message background starts with zero height at the bottom edge of the cell, so it
            // shows nothing until SetMessageLabelSize gives it a height and
            // ReduceMessageLabelYCoord moves it.
            this.productMessageBG.Frame = new RectangleF( 5, this.Bounds.Height, (this.Bounds.Width -9), 0);
            this.ContentView.AddSubview(this.productMessageBG);
            this.productMessage = new UILabel();
            this.productMessage.Frame= new RectangleF(this.productMessageBG.Frame.X + 5, this.Bounds.Height, this.productMessageBG.Frame.Width - 11, 0.0f);
            this.productMessage.Lines=4;
            this.ContentView.AddSubview(this.productMessage);
            // Price is right-aligned at X 85+143=228, Y 50+11=61, width 81, so it ends at X 309
            // beside the title column.
            this.productPrice = new UILabel(new RectangleF(this.productTitleScroller.Frame.X + 143.0f, this.productTitleScroller.Frame.Bottom + 11, 81.0f,21.0f));
            this.productPrice.TextAlignment = UITextAlignment.Right;
            this.ContentView.AddSubview(this.productPrice);
            // Price-per-quantity sits 7 points above the price, at X 85, Y 54.
            this.productPricePerQuantity = new UILabel(new RectangleF( this.productTitleScroller.Frame.X, this.productPrice.Frame.Y - 7, 160, 21 ));
            this.productPricePerQuantity.TextAlignment =  UITextAlignment.Left;
            this.ContentView.AddSubview(this.productPricePerQuantity);
            // Choose-item panel also starts with zero height near the bottom and is sized later by
            // SetUpChooseItemFrame.
            this.chooseItemBG = new UIImageView (new RectangleF (5,(Bounds.Height - 3), Bounds.Width -9, 0));
            // Image views and labels ignore touches by default, so interaction must be on for the
            // tap recognisers below to fire.
            this.chooseItemBG.UserInteractionEnabled = true;
            this.ContentView.AddSubview (chooseItemBG);
            this.chooseItem = new UILabel ();
            this.chooseItem.UserInteractionEnabled = true;
            this.chooseItemBG.AddSubview (this.chooseItem);
            this.chooseItemArrow = new UIImageView (new RectangleF (295, 23, 10, 16));
            this.chooseItemArrow.Image = UIImage.FromBundle ("Galtatia.UI/General/blue_chevron.png");
            this.chooseItemBG.AddSubview (chooseItemArrow);
            this.groceryActivity = new Galtatia.iOS.UI.GaltatiaActivityView(Galtatia.iOS.UI.GaltatiaActivityView.GaltatiaActivitySize.small);
            // Spinner frame 34,35 with size 20x20 sits roughly in the centre of the 65x65 product
            // image.
            this.groceryActivity.Frame = new RectangleF(this.productImageView.Frame.X + 22f, this.productImageView.Frame.Y + 23, 20, 20);
            this.ContentView.AddSubview(groceryActivity);
            this.BackgroundColor = UIColor.Clear;
            this.justCheckingCellTableViewSourceInterface = justCheckingCellInterface;
            this.addAndRemoveComponentView = new AddRemoveReusableComponent();
            this.addAndRemoveComponentView.Frame = new RectangleF(168f, 85.0f, 140f, 32f);
            this.ContentView.AddSubview(this.addAndRemoveComponentView);
            this.addAndRemoveComponentView.Initialise(this, 0, 99, false, false);

            this.productImageView.UserInteractionEnabled = true;
            this.productTitleScroller.ScrollEnabled = false;
            this.productTitleLabel.UserInteractionEnabled = true;

            // Separate recognisers on the label and on its panel, so a tap on either one opens the
            // rest-of-shelf view.
            UITapGestureRecognizer tapRecogniserForChooseItem = new UITapGestureRecognizer ();
            tapRecogniserForChooseItem.AddTarget (delegate {
                OnChooseItemTapped (tapRecogniserForChooseItem);
            });
            this.chooseItem.AddGestureRecognizer (tapRecogniserForChooseItem);

            UITapGestureRecognizer tapRecogniserForChooseItemBG = new UITapGestureRecognizer ();
            tapRecogniserForChooseItemBG.AddTarget (delegate {
                OnChooseItemTapped (tapRecogniserForChooseItemBG);
            });
            this.chooseItemBG.AddGestureRecognizer (tapRecogniserForChooseItemBG);
            
        }

        #endregion Constructors and Disposables

        #region Public Methods

        /// <summary>
        /// Hides or shows the arrow and the label together; the panel image behind them stays as it
        /// is.
        /// </summary>
        public void ShowChooseItemArrow(bool isShow)
        {
            this.chooseItemArrow.Hidden = !isShow;
            this.chooseItem.Hidden = !isShow;
        }        

        /// <summary>
        /// Sets a white label background; SetUpChooseItemFrame later clears it, so the order of the
        /// two calls decides the final background.
        /// </summary>
        public void SetUpChooseItem(string chooseItemText)
        {
            this.chooseItem.Text = chooseItemText;
            this.chooseItem.BackgroundColor = UIColor.White;

            this.chooseItem.TextColor = UIColorExtensions.GaltatiaTextBlue ();
            this.chooseItem.Font = UIFontExtensions.HelveticaNeueBoldFont (13);

            this.chooseItem.SetAccessibilityId ("change_lay");

        }

        /// <summary>
        /// Sizes the choose-item panel and the cell background to the computed row height. It needs
        /// SetJustCheckingCellBG to have run first, because it reloads the background from
        /// cellBGPath. The last row's background is 5 points shorter than cellRect.
        /// </summary>
        public void SetUpChooseItemFrame(RectangleF chooseItemFrame, RectangleF cellRect, bool isLastCell)
        {   
            this.chooseItem.BackgroundColor = UIColor.Clear;

            this.chooseItemBG.Image = UIImage.FromBundle ("Images/PLP/choose_different_panel.png");
            this.chooseItemBG.BackgroundColor = UIColor.Clear;
            this.chooseItemArrow.Frame = new RectangleF (this.chooseItemArrow.Frame.X, 23, this.chooseItemArrow.Frame.Width, this.chooseItemArrow.Frame.Height);
            this.chooseItemBG.Frame = new RectangleF(this.chooseItemBG.Frame.X, chooseItemFrame.Y, 310, chooseItemFrame.Height);
            // The label frame is in the panel's own coordinates, so X 5 is an inset within the
            // panel. The label is 10 points shorter than the panel and starts 12 points down.
            this.chooseItem.Frame = new RectangleF(this.chooseItemBG.Frame.X, 12, 300, (chooseItemFrame.Height - 10));

            if (isLastCell)
            {
                this.justCheckingCellBG.Frame = new RectangleF(this.justCheckingCellBG.Frame.X, this.justCheckingCellBG.Frame.Y, cellRect.Width, cellRect.Height - 5.0f);
            }
            else
            {
                this.justCheckingCellBG.Frame = new RectangleF(this.justCheckingCellBG.Frame.X, this.justCheckingCellBG.Frame.Y, cellRect.Width, cellRect.Height);
            }
            // Rebuilt as a resizable image with a 10-point top cap and 3-point side and bottom
            // caps, so the top edge of the artwork is not stretched at taller heights.
            UIImage productBGImage = UIImage.FromBundle ( cellBGPath).CreateResizableImage(new UIEdgeInsets(10.0f, 3.0f, 3.0f, 3.0f));

            this.justCheckingCellBG.Image = productBGImage;

        }
        
        /// <summary>
        /// Remembers the path so that the frame methods can reload the same art as a resizable
        /// image once the row height is known.
        /// </summary>
        public void SetJustCheckingCellBG(string imagePath)
        {
            UIImage productBGImage = UIImage.FromBundle(imagePath);
            this.cellBGPath = imagePath;
            this.justCheckingCellBG.Image = productBGImage;
        }
        
        /// <summary>
        /// Applies the fixed fonts and colours to the price, title and message labels; it sets no
        /// text and changes no frames.
        /// </summary>
        public void SetUpFields()
        {
            
            //update price color
            this.productPrice.TextColor = UIColorExtensions.GaltatiaDarkGrey();
            //update price font
            this.productPrice.Font = UIFontExtensions.HelveticaNeueBoldFont(19);
            //update price per quantity color
            this.productPricePerQuantity.TextColor = UIColorExtensions.GaltatiaDarkGrey();
            //update price font
            this.productPricePerQuantity.Font = UIFontExtensions.HelveticaNeueFont(13);
            //update product title color
            this.productTitleLabel.TextColor = UIColorExtensions.GaltatiaTextBlue();
            //update product title font
            this.productTitleLabel.Font = UIFontExtensions.HelveticaNeueMediumFont(16);
            //update product message color
            this.productMessage.TextColor = UIColorExtensions.GaltatiaDarkGrey();
            //back ground
            this.productMessage.BackgroundColor = UIColor.White;
            //update product message font
            this.productMessage.Font = UIFontExtensions.HelveticaNeueFont(13);


        }
    

        /// <summary>
        /// Gives the message panel and label the measured height and the yellow stretchable art,
        /// then resizes the cell background as SetUpChooseItemFrame does, here with 10-point caps
        /// on all sides. It relies on cellBGPath having been set beforehand.
        /// </summary>
        public void SetMessageLabelSize(SizeF messageSize, RectangleF cellRect, bool isLastCell)
        {
            this.productMessageBG.Frame = new RectangleF(4.75f, this.productMessageBG.Frame.Y, this.productMessageBG.Frame.Width, messageSize.Height);
            UIImage productUpdatedBGImage = UIImage.FromBundle("Images/PLP/panel_yellow_restricted_delivery_stretchable.png").CreateResizableImage(new UIEdgeInsets(3.0f, 3.0f, 3.0f, 3.0f));
            this.productMessageBG.Image = productUpdatedBGImage;
            this.productMessageBG.BackgroundColor = UIColor.Clear;
            this.productMessage.BackgroundColor = UIColor.Clear;
            this.productMessage.Frame = new RectangleF(this.productMessage.Frame.X, this.productMessage.Frame.Y, messageSize.Width, messageSize.Height);
            if (isLastCell)
            {
                this.justCheckingCellBG.Frame = new RectangleF(this.justCheckingCellBG.Frame.X, this.justCheckingCellBG.Frame.Y, cellRect.Width, cellRect.Height - 5.0f);
            }
            else
            {
                this.justCheckingCellBG.Frame = new RectangleF(this.justCheckingCellBG.Frame.X, this.justCheckingCellBG.Frame.Y, cellRect.Width, cellRect.Height);
            }
            
            UIImage productBGImage = UIImage.FromBundle(cellBGPath).CreateResizableImage(new UIEdgeInsets(10.0f, 10.0f, 10.0f, 10.0f));
            
            this.justCheckingCellBG.Image = productBGImage;
            
        }

        /// <summary>
        /// Moves the message panel and label together to a fixed Y: 95 when true, 125 when false.
        /// The add/remove control ends at 85+32=117, so only the 125 position clears it.
        /// </summary>
        public void ReduceMessageLabelYCoord(bool isRequied)
        {
            if (isRequied) {
                RectangleF tempProductMessageBGFrame = this.productMessageBG.Frame;
                tempProductMessageBGFrame.Y = 95f;
                this.productMessageBG.Frame = tempProductMessageBGFrame;

                RectangleF tempProductMessageFrame = this.productMessage.Frame;
                tempProductMessageFrame.Y = 95f;
                this.productMessage.Frame = tempProductMessageFrame;
            }
            else
            {
                RectangleF tempProductMessageBGFrame = this.productMessageBG.Frame;
                tempProductMessageBGFrame.Y = 125f;
                this.productMessageBG.Frame = tempProductMessageBGFrame;           

                RectangleF tempProductMessageFrame = this.productMessage.Frame;
                tempProductMessageFrame.Y = 125f;
                this.productMessage.Frame = tempProductMessageFrame;
            }

        }
        /// <summary>
        /// Binds one product to the reused cell: basket quantity and button states, split price
        /// text, availability, the image, the offer banner, and the title height. The offer banner
        /// is hidden first so that a reused cell does not keep the banner from a previous product.
        /// </summary>
        public void UpdateCell(JustCheckingProductEntity item, NSIndexPath indexPath, bool inUnavailable)
        {
            bool isNeedToHide = true;
            this.indexPath = indexPath;
            shelfID = item.RestOfShelf;

            this.offerOrNewImageView.Hidden = true;
            this.ChooseItem.UserInteractionEnabled = true;
            
            // Each call resolves the basket controller again; the quantity, the index and the item
            // list must all describe the same basket state.
            int quantityInBasket = GroceryIOC.Resolve<IBasketController>().BasketQuantityForProductWithId(item.ID);
            int itemIndex = GroceryIOC.Resolve<IBasketController>().IndexOfBasketItemWithProductId(item.ID);
            var basketItems = GroceryIOC.Resolve<IBasketController>().BasketItems() as List<BasketLineItemEntity>;
            
            // For a product already in the basket, the shown quantity adds
            // BasketItemUpdateQuantityWithId to the basket count (for example 2 plus 1 shows 3),
            // and the limits and button states come from the basket line.
            if (itemIndex >= 0)
            {
                BasketLineItemEntity basketProduct = basketItems[itemIndex];
                quantityInBasket = quantityInBasket + GroceryIOC.Resolve<IBasketController>().BasketItemUpdateQuantityWithId(item.ID);
                bool isUpdating = GroceryIOC.Resolve<IBasketController>().IsBasketItemUpdatingWithId(item.ID);
                
                addAndRemoveComponentView.UpdateQuantity(quantityInBasket, basketProduct.MaximumPurchaseQuantity, isUpdating, basketProduct.IsAvailable);
                addAndRemoveComponentView.SetAddButtonState(basketProduct.IsAddEnabled);
                addAndRemoveComponentView.SetRemoveButtonState(basketProduct.IsDeleteEnabled);
            }
            else
            {
                // Not in the basket: the maximum is fixed at 99, availability is assumed, add
                // stays enabled, and remove is enabled only when the quantity is above zero.
                bool isUpdating = GroceryIOC.Resolve<IBasketController>().IsBasketItemUpdatingWithId(item.ID);

                addAndRemoveComponentView.UpdateQuantity(quantityInBasket, 99, isUpdating, true);
                addAndRemoveComponentView.SetAddButtonState(true);
                addAndRemoveComponentView.SetRemoveButtonState(quantityInBasket > 0);
            }
            
            productMessage.Text = item.Message;
            
            // Splits at the first '(' only. For example, "1.50(3.00/kg)" gives price "1.50" and
            // per-quantity "3.00/kg" once the trailing ')' is trimmed. With no '(' present, both
            // labels show the whole string, and an empty string leaves both empty.
            string[] priceTypeArr = item.Price.Split(new char[]{'('}, 2);
            string pricePerQuantity = string.Empty;
            string price = string.Empty;

            if (priceTypeArr.Length > 1)
            {
                price = priceTypeArr[0];
                string productPerPrice = priceTypeArr[1];
                //Remove ')' bracket from the string
                pricePerQuantity = productPerPrice.TrimEnd(new char[] {')'});
            }
            else
            {
                if (priceTypeArr.Length > 0)
                {
                    price = priceTypeArr[0];
                    pricePerQuantity = priceTypeArr[0];
                }
            }
            // Available products show the price and the add/remove control. Because isNeedToHide
            // stays true, the else branch always hides both for unavailable products.
            if (!inUnavailable) {
                
                this.HideAddRemoveView (false);
                this.productPrice.Hidden = false;
                
            } else {
                
                if (inUnavailable == isNeedToHide) {
                    
                    this.HideAddRemoveView (true);
                    this.productPrice.Hidden = true;
                }
            }

            
            productId = item.ID; 
            this.productPricePerQuantity.Text = pricePerQuantity;
            this.productTitleLabel.Text = item.Name;
            this.productPrice.Text = price;
            // The spinner is hidden by default and shown only while a remote image loads. The
            // completion handler hides it again.
            this.groceryActivity.Alpha = 0;
            if (!String.IsNullOrEmpty(item.ImageURL) && !item.ImageURL.Contains(NoImage))
            {
                this.groceryActivity.Alpha = 1;
                this.groceryActivity.StartAnimating();
                this.productImageView.SetImage( new NSUrl(item.ImageURL), HandleSDWebImageCompletionHandler);
            }
            else
            {
                this.productImageView.Image = UIImage.FromBundle ("Images/PLP/image_unvailable_thumbnail_small.png");
            }      
        
            string offerOrNewImagePath = item.OfferID;

            if (!string.IsNullOrEmpty(offerOrNewImagePath))
            {
                //image_banner_offer
                this.offerOrNewImageView.Hidden = false;
                this.offerOrNewImageView.Image = UIImage.FromBundle(ImageLocaleHelper.FilenameForLocale(OfferBannerImagePath));
                
            }
            
            // Measures the title against a width of 222 and caps the height at 39 (two lines). For
            // example, a measured 57 becomes 39. Below iOS 7 the label is also raised by 1 point.
            SizeF titleSize =  StringSize(this.productTitleLabel.Text, this.productTitleLabel.Font, new SizeF(222.0f, 1000.0f));
            int adjustPixelForVersion = 0;

            if(titleSize.Height > 39f){
                titleSize.Height = 39f;
            }
            if (AppDelegate.Instance().IOSVersion < 7.0f) {
                adjustPixelForVersion = adjustPixelForVersion -1;
            }
            // The content size matches the label, and scrolling was disabled at creation, so the
            // scroller simply clips the title.
            this.productTitleScroller.ContentSize = new SizeF( 222.0f,titleSize.Height);
            this.productTitleLabel.Frame = new RectangleF(0, adjustPixelForVersion, 222, titleSize.Height);    
            
            this.AddAccessibilityIDs ();

        }
        
        #endregion Public Methods

        /// <summary>
        /// Runs when SDWebImage finishes, whatever the result. It only stops and hides the spinner
        /// on the main thread, because the image itself is set by SDWebImage.
        /// </summary>
        private void HandleSDWebImageCompletionHandler(UIImage image, NSError error, SDImageCacheType cacheType, NSUrl imageUrl)
        {
            if (this.groceryActivity != null) {
                InvokeOnMainThread(delegate {
                    this.groceryActivity.Alpha = 0;
                    this.groceryActivity.StopAnimating();
                    
                });
            }
        }

        /// <summary>
        /// Shows and restarts the spinner on the main thread while a download reports progress.
        /// </summary>
        private void HandleSDWebImageDownloaderProgressHandler(int receivedSize, int expectedSize)
        {
            if (this.groceryActivity != null) {
                InvokeOnMainThread(delegate {
                    this.groceryActivity.Alpha = 1;
                    this.groceryActivity.StartAnimating();
                    
                });
            }
        }

        #region Public Implemented Methods
        
        // Update cell throough image was selected handler
        public void UpdatedImage(Uri uri)
        {
            //Scan to ensure that the loaded image is for this cell..
            string keyString = this.itemImagePath.Replace("http://img.retailer.example", String.Empty);
            
            // Acts only when the loaded URI's path matches this cell's stored image path, so an
            // image that finishes late for a reused cell is ignored.
            if (keyString == uri.AbsolutePath) {
                this.groceryActivity.StopAnimating();
                this.groceryActivity.Alpha = 0;
                
                // Any exception from the loader is treated the same as no image, which shows the
                // bundled placeholder.
                try
                {
                    this.productImage = ImageLoader.DefaultRequestImage(uri, null);
                }
                catch (Exception)
                {
                    this.productImage =null;
                }
                
                if (productImage == null)
                {
                    this.productImageView.Image = UIImage.FromBundle ("Images/PLP/image_unvailable_thumbnail_small.png");
                }
                else
                {
                    this.productImageView.Image = this.productImage;
                }
            }
        }
        
        #endregion Public Implemented Methods
        #region Implemented Methods
        
        /// <summary>
        /// Called by the add/remove component; forwards the product id stored by the last
        /// UpdateCell.
        /// </summary>
        public void AddButtonPressed()
        {
            this.justCheckingCellTableViewSourceInterface.AddButtonPressed(productId);
        }
        
        
        public void RemoveButtonPressed()
        {
            this.justCheckingCellTableViewSourceInterface.RemoveButtonPressed(productId);
        }
        
        
        /// <summary>
        /// Also used by UpdateCell to hide the control for unavailable products.
        /// </summary>
        public void HideAddRemoveView(bool hide)
        {
            this.addAndRemoveComponentView.Hidden = hide;
        }   
        #endregion Implemented Methods

        #region Protected Methods

        /// <summary>
        /// Both tap recognisers end here and pass the product, shelf and index path from the last
        /// UpdateCell, with an empty string as the third argument.
        /// </summary>
        protected void OnChooseItemTapped (UIGestureRecognizer sender)
        {
            this.justCheckingCellTableViewSourceInterface.ShowRestOfShelfForItem(productId, shelfID, String.Empty, indexPath);
        }

        #endregion Protected Methods
        #region Private Methods

        /// <summary>
        /// Reapplied on every UpdateCell so that the identifiers stay on the reused views.
        /// </summary>
        private void AddAccessibilityIDs()
        {
            this.productImageView.SetAccessibilityId("pro_img");
            this.productTitleLabel.SetAccessibilityId("pro_title");
        }

        #endregion Private Methods

        #region Public Disposables

        /// <summary>
        /// Disposes the listed subviews and nulls their fields. After this call the layout and
        /// update methods would find those fields null, so no other method may run on this cell
        /// afterwards.
        /// </summary>
        public void Dispose()
        {
            if (this.productTitleScroller != null)
            {
                this.productTitleScroller.Dispose();
                this.productTitleScroller = null;
            }            
            
            if (this.productTitleLabel != null)
            {
                this.productTitleLabel.Dispose();
                this.productTitleLabel = null;
            }
            
            if (chooseItem != null)
            {
                this.chooseItem.Dispose();
                this.chooseItem = null;
            }
            
            if (chooseItemArrow != null)
            {
                this.chooseItemArrow.Dispose();
                this.chooseItemArrow = null;
            }
            
            if (chooseItemBG != null)
            {
                this.chooseItemBG.Dispose();
                this.chooseItemBG = null;
            }
            
            if (justCheckingCellBG != null)
            {
                this.justCheckingCellBG.Dispose();
                this.justCheckingCellBG = null;
            }
            
            if (offerOrNewImageView != null)
            {
                this.offerOrNewImageView.Dispose();
                this.offerOrNewImageView = null; 
            }
            
            if (productImageView != null)
            {
                this.productImageView.Dispose();
                this.productImageView = null;
            }
            
            if (productMessage != null)
            {
                this.productMessage.Dispose();
                this.productMessage = null;
            }
            
            if (productMessageBG != null)
            {
                this.productMessageBG.Dispose();
                this.productMessageBG = null;
            }
            
            if (productPrice != null)
            {
                this.productPrice.Dispose();
                this.productPrice = null;
            }
            
            if (this.productPricePerQuantity != null)
            {
                this.productPricePerQuantity.Dispose();
                this.productPricePerQuantity = null;
            }
        }
        #endregion Public Disposables

    }
}
