/*
 * Feeds the product list table. It builds cells, row heights, section headers and row counts from
 * the handler's product provider, and passes drag and scroll events back to the handler. When the
 * handler wants a banner, section 0 holds one banner row, products move to section 1 and the
 * loading header to section 2. Without a banner, products sit in section 0 and the header in
 * section 1. RowsInSection rebuilds displayMappingForRow, which GetCellFromIndex and
 * GetRowHeightForIndexPath use to turn a visible row into a product-list index. An empty provider
 * gives five placeholder rows.
 */
using System;
using MonoTouch.UIKit;
using MonoTouch.Foundation;
using Grocery.Common;
using Galtatia.iOS.UI;
using CCube.Grocery.Entity.Tactical;
using Grocery.Resources;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using iOSHelper = Galtatia.iOS.UI.UIViewExtensions;
using iOSFontHelper = Galtatia.iOS.UI.UIFontExtensions;
using iOSColorHelper = Galtatia.iOS.UI.UIColorExtensions;

namespace Grocery.iOS
{
    public class ProductTableViewSource : UITableViewSource
    {
        /// <summary>
        /// Interface the owning view implements. The source reads the provider, banner settings and
        /// section count through it, and reports drags and scrolls to it; product cells are
        /// initialised with it as their delegate.
        /// </summary>
        public interface IProductTableView
        {
            IProductProvider ProductProvider();
            
            void DraggingStarted();
            
            void Scrolled(float lastOffset, float newOffset);
            
            void ProductSelected(int index);
            
            void AddProductWithId(string productId);

            void RemoveProductWithId(string productId);

            void ShowOfferForProductWithId(string productId);

            void ShowCatchWeightForProductWithId(string productId, PointF position);

            float CatchWeightForProductWithId(string productId);

            void UpdateCatchWeightForProductWithId(string productId, float catchWeight);
            
            int NumberOfSection();
            
            void ShowCatchWeightForiPadProductWithId(string productId, RectangleF position, int index);
            
            bool ShouldShowBanner();
            
            string BannerTitle();

            int WhyNotTryCount();
            
            string SettingHeaderText();

            bool IsPreviousOrder();
        }
        
        /// <summary>
        /// Set in GetCellFromIndex when an available why-not-try product follows an unavailable
        /// one, then passed to the cell.
        /// </summary>
        private bool isWNTWithUnavailableOnTop;
        protected IProductTableView tableViewSourceHandler;
        /// <summary>
        /// Vertical content offset from the previous scroll event; starts at 0.
        /// </summary>
        private float lastOffset = 0f;
        /// <summary>
        /// Base heights for GetRowHeightForIndexPath. Several cases add to them, e.g. 120 + 17 =
        /// 137 or 147 + 14 = 161.
        /// </summary>
        private float normalCellheight = 120f;
        private float offerCellheight = 147;
        /// <summary>
        /// Maps each visible row to its index in the provider's list, e.g. [0, 2] when the item at
        /// index 1 is a hidden why-not-try product.
        /// </summary>
        public List<int> displayMappingForRow;
        /// <summary>
        /// Row count of the product section. GetCellFromIndex and GetRowHeightForIndexPath use it
        /// to spot the last row.
        /// </summary>
        private int numberOfRows = 0;
        private int whyNotTryCount = 0;

        public ProductTableViewSource(IProductTableView tableViewSourceHandler)
        {
            this.tableViewSourceHandler = tableViewSourceHandler;
        }

        /// <summary>
        /// Read through the handler on every access, so whatever provider the handler returns at
        /// that moment is used.
        /// </summary>
        protected IProductProvider ProductProvider
        {
            get {
                return tableViewSourceHandler.ProductProvider();
            }
        }
        
        public override UITableViewCell GetCell (UITableView tableView, NSIndexPath indexPath)
        {
            // In banner mode, section 0 shows the banner when there are products and the empty
            // placeholder when there are none; section 1 shows products. Any other section returns
            // null and has zero rows.
            if (tableViewSourceHandler.ShouldShowBanner())
            {
                if (indexPath.Section == 0)
                {
                    if(tableViewSourceHandler.ProductProvider().ProductCount()>0)
                    {
                        var cellBanner = tableView.DequeueReusableCell("validityCell");
                        // The banner's backdrop, label and text are built only when a new cell is
                        // created, so a reused cell keeps what it was built with.
                        if (cellBanner == null) 
                        {
                            cellBanner = new UITableViewCell(UITableViewCellStyle.Default,"validityCell");
                            cellBanner.BackgroundColor = UIColor.Clear;
                            
                            var shadow = new UIView();
                            shadow.BackgroundColor = UIColorExtensions.GaltatiaYellow();
                            
                            var label = new UILabel();
                            label.BackgroundColor = UIColor.Clear;
                            
                            if (tableViewSourceHandler.IsPreviousOrder())
                            {
                                shadow.Frame = new RectangleF (5, 6, 310, 40);
                                label.Frame = new RectangleF (15, 12, 290, 27);
                                label.Font = iOSFontHelper.HelveticaNeueRegularFont(11f);
                                label.Lines =2;
                            }
                            else
                            {
                                shadow.Frame = new RectangleF (5, 5, 310, 25);
                                label.Frame = new RectangleF (5, 12, 310, 12);
                                label.Font = iOSFontHelper.HelveticaNeueRegularFont(12f);
                            }
                            
                            label.TextAlignment = UITextAlignment.Center;
                            label.TextColor = UIColorExtensions.GaltatiaDarkGrey();
                            label.Text = tableViewSourceHandler.BannerTitle();
                            
                            cellBanner.ContentView.AddSubview(shadow);
                            cellBanner.ContentView.AddSubview(label);

                            cellBanner.SelectionStyle = UITableViewCellSelectionStyle.None;
                        }
                        return cellBanner;
                    }
                    else
                    {
                       return GetCellFromIndex(tableView, indexPath);
                    }
                }
                else if (indexPath.Section == 1)
                {
                    return GetCellFromIndex(tableView, indexPath);
                }
            }
            else
            {
                if (indexPath.Section == 0 || indexPath.Section == 1)
                {
                    return GetCellFromIndex(tableView, indexPath);
                }
            }
           return null;
        }
        
        public UITableViewCell GetCellFromIndex (UITableView tableView, NSIndexPath indexPath)
        {
            // When the provider is empty, all five placeholder rows share this style, and only row
            // 4 shows the no-products message.
            if (ProductProvider.ProductCount () == 0)
            {
                var emptyCell = tableView.DequeueReusableCell("nilCell");
                if(emptyCell==null)
                    emptyCell = new UITableViewCell (UITableViewCellStyle.Default, "SuperDepartmentCell");
            
                emptyCell.TextLabel.Text = string.Empty;
            
                if (indexPath.Row == 4)
                {
                    emptyCell.TextLabel.Text = GroceryResources.No_Products_Found_Message;
                }
            
                emptyCell.TextLabel.TextAlignment = UITextAlignment.Center;
                emptyCell.TextLabel.TextColor = UIColor.FromRGB(0.478f,0.478f,0.478f);
                emptyCell.TextLabel.Font = UIFont.BoldSystemFontOfSize(16);
                emptyCell.BackgroundColor = UIColor.Clear;
                return emptyCell;
            }
            
            // Dequeuing with an index path needs the Grocery_ProductListCell identifier registered
            // with the table. The initialised flag runs the delegate and offer setup once per cell
            // instance, however often the cell is reused.
            Grocery_ProductListCell cell = (Grocery_ProductListCell)tableView.DequeueReusableCell(new NSString("Grocery_ProductListCell"), indexPath);
            if (!cell.initialised)
            {
                cell.initialised = true;
                cell.InitialiseCellWithDelegate(tableViewSourceHandler, ProductProvider.IncludeOffers());
                cell.BackgroundColor = UIColor.Clear;
                cell.ClipsToBounds = true;
            }
            
            // Gray selection highlight only when the subclass says the list is editable.
            if (IsEditable())
            {
                cell.SelectionStyle = UITableViewCellSelectionStyle.Gray;
            }
            else
            {
                cell.SelectionStyle = UITableViewCellSelectionStyle.None;
            }

            var row = indexPath.Row;
            var productList = ProductProvider.ProductList();
            // Goes through displayMappingForRow, so hidden why-not-try items are skipped but list
            // positions are kept.
            var product = productList.ElementAt(displayMappingForRow.ElementAt(row));
            
            // Quantity is the basket quantity plus any pending update quantity. A positive total
            // picks the added-to-basket version of each panel.
            var itemQuantity = GroceryIOC.Resolve<IBasketController>().BasketQuantityForProductWithId(product.ProductId);
            itemQuantity = itemQuantity + GroceryIOC.Resolve<IBasketController>().BasketItemUpdateQuantityWithId(product.ProductId);
            
            // Reset on every call because the field outlives each cell.
            isWNTWithUnavailableOnTop = false;
            bool isWNTUnavailable = false;
            if (product.IsAvailable == true)
            {
                if (product.IsWhyNotTry)
                {
                    // An available why-not-try product directly after an unavailable one gets the
                    // why-not-try panel. Anywhere else it gets the same panels as an ordinary
                    // available product.
                    if (row != 0 && !productList.ElementAt(displayMappingForRow.ElementAt(row - 1 )).IsAvailable)
                    {
                        isWNTWithUnavailableOnTop = true;
                        if (itemQuantity > 0)
                        {
                            cell.SetBackgroundImageTo(UIImage.FromBundle("Images/PLP/product_why_not_try_added_panel.png"));
                        }
                        else
                        {
                            cell.SetBackgroundImageTo(UIImage.FromBundle("Images/PLP/product_why_not_try_panel.png"));
                        }

                    }
                    else
                    {
                        if (itemQuantity > 0)
                        {
                            cell.SetBackgroundImageTo(UIImage.FromBundle("Images/PLP/product_added_to_basket_panel.png"));
                        }
                        else
                        {
                            cell.SetBackgroundImageTo(UIImage.FromBundle("Images/PLP/product_default_panel.png"));
                        }
                    }
                }
                else
                {
                    if (itemQuantity > 0)
                    {
                        cell.SetBackgroundImageTo(UIImage.FromBundle("Images/PLP/product_added_to_basket_panel.png"));
                    }
                    else
                    {
                        cell.SetBackgroundImageTo(UIImage.FromBundle("Images/PLP/product_default_panel.png"));
                    }
                }
            }
            else
            {
                // For an unavailable product, these two checks keep row + 1 inside both the
                // provider's list and the visible rows before the next product is read.
                if (row != productList.Count() - 1 && row != numberOfRows - 1)
                {
                    var nextProduct = productList.ElementAt(displayMappingForRow.ElementAt(row + 1));
                    
                    var nextIitemQuantity = GroceryIOC.Resolve<IBasketController>().BasketQuantityForProductWithId(nextProduct.ProductId);
                    nextIitemQuantity = nextIitemQuantity + GroceryIOC.Resolve<IBasketController>().BasketItemUpdateQuantityWithId(nextProduct.ProductId);
                    // When the next product is why-not-try, this unavailable cell uses panel3 or
                    // panel2, chosen by the next product's basket quantity rather than its own.
                    if(nextProduct.IsWhyNotTry)
                    {
                        isWNTUnavailable = true;
                        if (nextIitemQuantity > 0)
                        {
                            cell.SetBackgroundImageTo(UIImage.FromBundle("Images/PLP/product_unavailable_panel3.png"));
                        }
                        else
                        {
                            cell.SetBackgroundImageTo(UIImage.FromBundle("Images/PLP/product_unavailable_panel2.png"));
                        }
                    }
                    else
                    {
                        cell.SetBackgroundImageTo(UIImage.FromBundle("Images/PLP/product_unavailable_panel.png"));
                    }
                }
                else
                {
                    cell.SetBackgroundImageTo(UIImage.FromBundle("Images/PLP/product_unavailable_panel.png"));
                }
            }
            
            // The cell gets the handler's catch weight, its row and both flags, and a new grey
            // selected-background view is set on every call.
            cell.UpdateCell (product, tableViewSourceHandler.CatchWeightForProductWithId (product.ProductId), indexPath.Row, isWNTWithUnavailableOnTop, isWNTUnavailable);
            cell.SubviewsLayout();
            var bgView = new UIView();
            bgView.BackgroundColor = UIColorExtensions.GaltatiaGreyBackground();
            cell.SelectedBackgroundView = bgView;
            return cell;
        }
        
        public override int NumberOfSections (UITableView tableView)
        {
            // The handler's section count plus one for the banner, e.g. 2 becomes 3.
            int numberOfSections = tableViewSourceHandler.NumberOfSection();
            if (tableViewSourceHandler.ShouldShowBanner ())
            {
                numberOfSections++;
            }
            
            return numberOfSections;
        }
        
        public override float GetHeightForHeader (UITableView tableView, int section)
        {
            float headerHeight = 0;
            
            // Only the section after the products gets a 34 pt header: section 2 with a banner,
            // section 1 without.
            if (tableViewSourceHandler.ShouldShowBanner())
            {
                if(section==2)
                    headerHeight = 34f;
            }
            else
            {
                if(section==1)
                    headerHeight = 34f;
            }
            
            return headerHeight;
        }
        
        public override UIView GetViewForHeader (UITableView tableView, int section)
        {
            UIView returnView = null;
            
            if (tableViewSourceHandler.ShouldShowBanner())
            {
                // With a banner, section 1 (products) has no header view, section 2 gets the
                // loading header and every other section a zero-height view.
                switch (section)
                {
                    case 1: 
                        break;
                    case 2:
                        returnView = GetHeader();
                        break;
                    default:
                        returnView = GetEmptyHeader();
                        break;
                }
            }
            else
            {
                if(section==1)
                    returnView = GetHeader();
                else
                    returnView = GetEmptyHeader();
            }
            return returnView;
        }
        
        private UIView GetHeader()
        {
            // A clear 320 x 40 view with a small spinning activity indicator centred in it.
            var f = new RectangleF (0, 0, 320, 40);
            var returnView = new UIView (f);
            returnView.BackgroundColor = UIColor.Clear;
            
            var textFieldHeader = new UIImageView (UIImage.FromBundle ("Images/PLP/product_default_panel.png").CreateResizableImage (new UIEdgeInsets (10, 10, 10, 10)));
            textFieldHeader.Frame = new RectangleF (0, 0, 320, 34);

            var activityView = new  GaltatiaActivityView(GaltatiaActivityView.GaltatiaActivitySize.small);
            activityView.Center = returnView.Center;
            
            activityView.StartAnimating();

            returnView.AddSubview (activityView);
            
            return returnView;
        }
        
        private UIView GetEmptyHeader()
        {
            return new UIView (new RectangleF (0, 0, 320, 0));
        }

        public override int RowsInSection (UITableView tableview, int section)
        {
            var rowsInsection = 0;
            
            if (tableViewSourceHandler.ShouldShowBanner())
            {
                // Building the mapping here means every request for the product section's row
                // count refreshes it before cells and heights are fetched for those rows.
                switch (section)
                {
                    case 0:
                        rowsInsection = 1;
                        break;
                    case 1:
                        if (ProductProvider.ProductCount () == 0)
                        {
                            // Five placeholder rows when the provider is empty; GetCellFromIndex
                            // puts the message on row 4.
                            rowsInsection = 5;
                        }
                        else
                        {
                            CreateProductItemDisplayMapping();
                            rowsInsection = numberOfRows;
                        }
                        break;
                    default:
                        rowsInsection = 0;
                        break;
                }
            }
            else
            {
                if(section==0)
                {
                    if (ProductProvider.ProductCount () == 0)
                    {
                        rowsInsection = 5;
                    }
                    else
                    {
                        CreateProductItemDisplayMapping();
                        rowsInsection = numberOfRows;
                    }
                }
                else
                    rowsInsection = 0;
            }

            return rowsInsection;
        }
        
        public override float GetHeightForRow (UITableView tableView, NSIndexPath indexPath)
        {
            // Rows outside the banner and product sections get height 0.
            float height = 0;
            if (tableViewSourceHandler.ShouldShowBanner())
            {
                if (indexPath.Section == 0)
                {
                    // Banner row height matches the backdrop chosen in GetCell: 46 for previous
                    // orders, 31 otherwise.
                    if(tableViewSourceHandler.IsPreviousOrder())
                        height = 46f;
                    else
                        height = 31f;
                }
                else if (indexPath.Section == 1)
                {
                    height = GetRowHeightForIndexPath(tableView, indexPath);
                }
            }
            else
            {
                if (indexPath.Section == 0)
                {
                    height = GetRowHeightForIndexPath(tableView, indexPath);
                }
            }
            return height;
        }
        
        private float GetRowHeightForIndexPath(UITableView tableView, NSIndexPath indexPath)
        {
            // In editing mode every row is 120, whatever its message or offer.
            if (tableView.Editing)
            {
                return normalCellheight;
            }
            else if (ProductProvider.ProductCount () == 0)
            {
                // Placeholder rows are 44 pt.
                return 44;
            }
            else
            {
                var row = indexPath.Row;
                var productList = ProductProvider.ProductList();
                var product = productList.ElementAt(displayMappingForRow.ElementAt(row));
                // The subtitle is the offer promotion; a non-empty one makes the cell taller, in
                // most branches only when offers are included.
                var subtitle = product.OfferPromotion;
                if (product.IsAvailable == true)
                {
                    String message = product.Message;
                    if (product.IsWhyNotTry)
                    {
                        // A why-not-try row after an unavailable row is 173 with a message.
                        // Without one it is 157 (147 + 10) when it has a promotion, and 120
                        // otherwise.
                        if (row != 0 && !productList.ElementAt(displayMappingForRow.ElementAt(row - 1 )).IsAvailable)
                        {
                        
                            if (!string.IsNullOrEmpty(message))
                            {
                                if(product.IsAvailable && product.IsWhyNotTry && row != 0 && !productList.ElementAt(displayMappingForRow.ElementAt(row - 1)).IsAvailable)
                                {
                                    return 173;
                                }
                                else
                                {
                                    return !string.IsNullOrEmpty(subtitle) ? 195:155;
                                }
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(subtitle))
                                {
                                    return offerCellheight + 10;
                                }
                                else{
                                    return normalCellheight;
                                }
                            }
                        
                        }
                        else
                        {
                            // Other why-not-try rows are 185 or 160 with a message, depending on
                            // whether offers are included and a promotion exists. Without a
                            // message they are 161 (147 + 14) or 137 (120 + 17).
                            if (!string.IsNullOrEmpty(message))
                            {
                                if (ProductProvider.IncludeOffers() && !string.IsNullOrEmpty(subtitle))
                                {
                                    return 185;
                                }
                                else
                                {
                                    return 160;
                                }
                            }
                            else
                            {
                                if (ProductProvider.IncludeOffers() && !string.IsNullOrEmpty(subtitle))
                                {
                                    return offerCellheight + 14;
                                }
                                else
                                {
                                        return normalCellheight + 17;
                                }
                            }
                        }
                    }
                    else
                    {
                        // An ordinary available product is 185 or 160 with a message. Without a
                        // message it is 147 when offers are included and a promotion exists, and
                        // 120 otherwise.
                        if (!string.IsNullOrEmpty(message))
                        {
                            if (ProductProvider.IncludeOffers() && !string.IsNullOrEmpty(subtitle))
                            {
                                return 185;
                            }
                            else
                            {
                                return 160;
                            }
                        }
                        else
                        {
                            if (ProductProvider.IncludeOffers() && !string.IsNullOrEmpty(subtitle))
                            {
                                if(product.IsWhyNotTry)
                                {
                                    return offerCellheight+ 14;
                                }
                                else
                                {
                                    return offerCellheight;
                                }
                            }
                            else
                            {
                                if(product.IsWhyNotTry)
                                {
                                    return normalCellheight+ 17;
                                }
                                else
                                {
                                    return normalCellheight;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // An unavailable row followed by a why-not-try product is 88, the same case
                    // that picks panel2 or panel3 in GetCellFromIndex. The last row and every
                    // other unavailable row are 120.
                    if (row != productList.Count() - 1 && row != numberOfRows - 1)
                    {
                        var nextProduct = productList.ElementAt(displayMappingForRow.ElementAt(row + 1));
                        if (nextProduct.IsWhyNotTry)
                        {
                            return 88;
                        }
                        else
                        {
                            return normalCellheight;
                        }
                    }
                    else
                    {
                        return normalCellheight;
                    }
                }
            }
        }
        
        public override void DraggingStarted(UIScrollView scrollView)
        {
            tableViewSourceHandler.DraggingStarted();
        }
        
        public override void Scrolled (UIScrollView scrollView)
        {
            // Sends the previous and current offsets, then stores the current one, so each call
            // gives the handler the change since the last scroll event.
            tableViewSourceHandler.Scrolled (lastOffset, scrollView.ContentOffset.Y);
            lastOffset = scrollView.ContentOffset.Y;	
        }
        
        /// <summary>
        /// Subclass hook, false by default. When true, product cells get a gray selection
        /// highlight.
        /// </summary>
        protected virtual bool IsEditable()
        {
            return false;
        }
        
        /// <summary>
        /// Subclass hook, true by default. Returning false removes why-not-try products from the
        /// visible rows.
        /// </summary>
        protected virtual bool ShouldShowWhyNotTryProducts()
        {
            return true;
        }
        
        /// <summary>
        /// Walks the provider's list once, counting why-not-try items and recording the list index
        /// of each row to be shown. The index moves past skipped items too, so the mapping keeps
        /// their original positions.
        /// </summary>
        private void CreateProductItemDisplayMapping()
        {
            whyNotTryCount =0;
            numberOfRows =0;
            displayMappingForRow = new List <int>();
            int index = 0;
            if (ProductProvider.ProductList() != null)
            {
                foreach (var productInList in ProductProvider.ProductList())
                {
                    if (productInList.IsWhyNotTry)
                    {
                        whyNotTryCount ++;
                    }
                    if (ShouldShowWhyNotTryProducts() == false  && productInList.IsWhyNotTry)
                    {
                        index++;
                        continue;
                    }
                    displayMappingForRow.Add(index);
                    numberOfRows ++;
                    index++;
                }
            }
            // numberOfRows is then taken from the provider's Count(), minus the why-not-try count
            // when those are hidden. E.g. [A, B why-not-try, C] with Count() of 3, hidden, gives
            // mapping [0, 2] and 2 rows.
            if (ShouldShowWhyNotTryProducts())
            {
                numberOfRows = ProductProvider.Count();
            }
            else
            {
                numberOfRows = ProductProvider.Count() - whyNotTryCount;
            }
        }
       
    }
}
