/*
 * Supplies the rows of a product list table: product cells when the delegate reports data, or five
 * placeholder rows with a status message when it reports none. Each row's background image and
 * height depend on whether the product is available, whether it is a why-not-try product, and the
 * basket quantity of it or of the row after it. An unavailable row followed by a why-not-try row
 * is drawn shorter, with its add/remove controls hidden. Button presses in a cell come back
 * through the cell delegate methods, which close any open catch-weight list and forward to the
 * basket controller. Basket events subscribed in the constructor and removed in Dispose trigger
 * refreshes of every row showing the updated product.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CCube.Core;
using CCube.Grocery.Entity;
using CCube.Grocery.Entity.Tactical;
using CCube.IOS.Core.Extensions;
using Grocery;
using Grocery.Common;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using Galtatia.iOS.UI;
using MonoTouch.CoreGraphics;
using System.Drawing;
using Grocery.Resources;

namespace Grocery.iOS
{
    public class Grocery_ProductListTableSource : GroceryLazyLoadTableViewSource, Grocery_ProductListCell.IGroceryProdcutCellDelegate
    {

        /// <summary>
        /// The single channel to the owning screen. It supplies the product list, counts, catch
        /// weights and download state, and receives selection, offer and row-refresh requests.
        /// </summary>
        private IProductListTableViewSource productListTableSourceInterface;
        private bool showOffer;//Values set while initialising class

        /// <summary>
        /// Compared with ProductType when a basket update arrives. Only products of this type that
        /// also carry a CatchWeightList get their stored catch weight recalculated.
        /// </summary>
        const string kCatchWeightProduct = "CatchWeightProduct";
        public Grocery_ProductListTableSource(IProductListTableViewSource tableSourceInterface, bool showOffer) : base(tableSourceInterface as IGroceryLazyLoadTableViewSourceDelegate, true)
        {
            productListTableSourceInterface = tableSourceInterface; 
            this.showOffer = showOffer;
            // Both handlers are detached in Dispose(true), so any subscription added here needs a
            // matching removal there.
            GroceryIOC.Resolve<IBasketController>().BasketItemsUpdated += HandleBasketItemsUpdated;
            GroceryIOC.Resolve<IBasketController>().BasketItemUpdated += HandleBasketItemUpdated;
		}

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                GroceryIOC.Resolve<IBasketController>().BasketItemsUpdated -= HandleBasketItemsUpdated;
                GroceryIOC.Resolve<IBasketController>().BasketItemUpdated -= HandleBasketItemUpdated;
            }
            base.Dispose(disposing);
        }

        public override UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath)
		{

            // With no data, RowsInSection reports five rows. Each one is a blank centred label,
            // and only the fifth (row 4) shows a message: no-products once the download has
            // finished, downloading otherwise.
            if (productListTableSourceInterface.GetTableDataCount() == 0){

                var noCell = tableView.DequeueReusableCell("nilCell");
                if (noCell == null){
                    noCell = new UITableViewCell(UITableViewCellStyle.Default, "SuperDepartmentCell");
                }

                noCell.TextLabel.Text = string.Empty;
                if (indexPath.Row == 4){

                    if (productListTableSourceInterface.IsProductDownloaded()){
                        noCell.TextLabel.Text = GroceryResources.No_Products_Found_Message;
                    }
                    else{
                        noCell.TextLabel.Text = GroceryResources.Downloading_products_Message;
                    }
                }

                noCell.TextLabel.TextAlignment = UITextAlignment.Center;
                noCell.TextLabel.TextColor = UIColor.FromRGB(0.478f, 0.478f, 0.478f);
                noCell.TextLabel.Font = UIFont.BoldSystemFontOfSize(16);
                return noCell;
            }
            else{

                Grocery_ProductListCell cell = tableView.DequeueReusableCell("Grocery_ProductListCell") as Grocery_ProductListCell;

                if (cell == null)
				{
                    // Selection style and clipping are set only when a cell is first loaded from
                    // the nib. Reused cells keep them.
                    cell = ((Grocery_ProductListCell)ViewExtensions.LoadViewFromNib("Grocery_ProductListCell", tableView));

                    cell.SelectionStyle = UITableViewCellSelectionStyle.None;

                    cell.ClipsToBounds = true;
                }
                int index = indexPath.Row;

                List<ProductEntity> products = productListTableSourceInterface.ProductList();


                ProductEntity product = products[index];


                // The catch weight is fetched by product id from the delegate, so the cell shows
                // the weight currently recorded there rather than one held by the entity.
                cell.UpdateCell(product, productListTableSourceInterface.getCatchWeightForProductID(product.ProductId), indexPath.Row, false, false);



                // Available rows get the added-to-basket panel when the basket holds any quantity
                // of the product, and the default panel otherwise. A why-not-try row below an
                // unavailable row gets the why-not-try panels instead. A why-not-try row at row 0
                // is treated like a normal row. A why-not-try row below an available row gets no
                // background from this method.
                if (product.IsAvailable)
                {

                    if (product.IsWhyNotTry)
                    {
                        if (index != 0)
                        {
                            var prevProduct = products[index - 1];

                            if (!prevProduct.IsAvailable)
                            {
                                if (GroceryIOC.Resolve<IBasketController>().BasketQuantityForProductWithId(product.ProductId) > 0)
                                {
                                    cell.SetBackgroundImageTo(UIImage.FromBundle("Images/PLP/product_why_not_try_added_panel.png"));
                                }
                                else
                                {
                                    cell.SetBackgroundImageTo(UIImage.FromBundle("Images/PLP/product_why_not_try_panel.png"));
                                }
                            }
                        }
                        else
                        {
                            if (GroceryIOC.Resolve<IBasketController>().BasketQuantityForProductWithId(product.ProductId) > 0)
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
                        if (GroceryIOC.Resolve<IBasketController>().BasketQuantityForProductWithId(product.ProductId) > 0)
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
                    // An unavailable row takes its look from the row below. If that row is
                    // why-not-try, the add/remove view is hidden and the panel depends on the next
                    // product's basket quantity. Example: [A unavailable, B why-not-try with
                    // quantity 2] gives A panel3 and B the why-not-try-added panel. With quantity
                    // 0, A gets panel2. The last row, or one followed by any other row, gets the
                    // plain unavailable panel.
                    if (index != (products.Count - 1))
                    {
                        var nextProduct = products[index + 1];

                        if (nextProduct.IsWhyNotTry)
                        {
                            cell.HideAddRemoveView(true);

                            if (GroceryIOC.Resolve<IBasketController>().BasketQuantityForProductWithId(nextProduct.ProductId) > 0)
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

                return cell;
            }
		}



		/// <summary>
		/// The five placeholder rows let GetCell place its status message in row 4.
		/// </summary>
		public override int RowsInSection(UITableView tableview, int section)
		{
            if (productListTableSourceInterface.GetTableDataCount() == 0){
                return 5;
            }
            return  productListTableSourceInterface.GetTableDataCount();
		}

		public override int NumberOfSections(UITableView tableView)
		{
			return 1;
		}

        /// <summary>
        /// The height rules mirror the background rules in GetCell, so the two must change
        /// together. Placeholders are 44. An available row is 140 if it is why-not-try or has a
        /// non-empty Message, and 125 otherwise. An unavailable row is 88 when the next row is
        /// why-not-try, and 125 otherwise, including when it is the last row. Example: [A
        /// unavailable, B why-not-try] gives heights 88 and 140.
        /// </summary>
        public override float GetHeightForRow(UITableView tableView, NSIndexPath indexPath)
        {
            if (productListTableSourceInterface.GetTableDataCount() == 0){
                return 44f;
            }

            int index = indexPath.Row;

            List<ProductEntity> products = productListTableSourceInterface.ProductList();


            var product = products[index];

            if (product.IsAvailable){
                
                if (product.IsWhyNotTry){
                    return 140f;

                }else if (!string.IsNullOrEmpty(product.Message)){
                    return 140f;
                }
                else{
                    return 125f;
                }
            }
            else{
                if (index != (products.Count - 1)){
                    var nextProduct = products[index + 1];

                    if (nextProduct.IsWhyNotTry){

                        return 88f;
                    }
                }

                return 125f;
            }
			
		}

		public override void RowSelected(UITableView tableView, NSIndexPath indexPath)
		{
            // Taps on placeholder rows are ignored. Any open catch-weight list is closed before
            // the selection is forwarded.
            if (productListTableSourceInterface.GetTableDataCount() != 0){

                productListTableSourceInterface.HideCatchWeightList();
                productListTableSourceInterface.ProductSelected(indexPath.Row);
            }
			
		}

		/// <summary>
		/// Scrolling would leave the catch-weight list away from the button that opened it, so it
		/// is hidden as soon as dragging begins.
		/// </summary>
		public override void DraggingStarted(UIScrollView scrollView)
		{
            productListTableSourceInterface.HideCatchWeightList();
		}

		#region IGroceryProdcutCellDelegate

		/// <summary>
		/// The product is looked up by id in the current list, and nothing happens if it is absent.
		/// A catch weight of exactly 0 means a plain add. Any other value is passed to the basket
		/// with the product.
		/// </summary>
		public void AddPressed (string productID, int quantity)
		{
            productListTableSourceInterface.HideCatchWeightList();

            var product = productListTableSourceInterface.ProductList().Where (i => i.ProductId.Equals (productID)).FirstOrDefault ();
            if (product != null) {

                float catchWeight = productListTableSourceInterface.getCatchWeightForProductID(productID);

                if (catchWeight == 0)
                {
                    GroceryIOC.Resolve<IBasketController>().AddToBasket(product);
                }
                else
                {
                    GroceryIOC.Resolve<IBasketController>().AddToBasket(product, catchWeight);
                }
			}
		}

		/// <summary>
		/// Mirrors AddPressed: the first product with the id is looked up, and a weight of 0
		/// chooses the plain removal.
		/// </summary>
		public void RemovePressed (string productID, int quantity)
		{
            productListTableSourceInterface.HideCatchWeightList();

            var product = productListTableSourceInterface.ProductList().Where (i => i.ProductId.Equals (productID)).FirstOrDefault ();
            if (product != null) {

                float catchWeight = productListTableSourceInterface.getCatchWeightForProductID(productID);

                if(catchWeight == 0){

                    GroceryIOC.Resolve<IBasketController>().RemoveFromBasket(product);
                }
                else{

                    GroceryIOC.Resolve<IBasketController>().RemoveFromBasket(product, catchWeight);
                }
			}
		}

		/// <summary>
		/// Signed-out users get the login screen instead. For signed-in users the offer is
		/// forwarded only when the id is in the current product list.
		/// </summary>
		public void OfferSelected (string productID)
		{
            productListTableSourceInterface.HideCatchWeightList();

            if(GroceryIOC.Resolve<IGroceryController>().SignedIn()){
                var product = productListTableSourceInterface.ProductList().Where (i => i.ProductId.Equals(productID)).FirstOrDefault ();
                if (product != null) {
                    productListTableSourceInterface.OfferSelected(productID);
                }
            }else{
                GroceryIOC.Resolve<Galtatia.iOS.UI.IUserManager>().ShowLogin();
            }
		}

		/// <summary>
		/// The button's frame is in its superview's coordinates, so its origin is converted from
		/// the superview. A null target view converts to window coordinates. The resulting Y lets
		/// the delegate place the catch-weight list level with the tapped button.
		/// </summary>
		public void CatchByWeightTapped (object sender, string productID)
		{
			var tappedItem = sender as UIButton;

            PointF convertedPoint = tappedItem.Superview.ConvertPointToView(tappedItem.Frame.Location, null);

            productListTableSourceInterface.ShowCatchWeightList(convertedPoint.Y, productID);
		}
        #endregion

        #region Basket Items

        /// <summary>
        /// The same product id can occupy several rows, so the loop refreshes each of them in turn.
        /// It first finds the first match, then searches from the row after the previous match. It
        /// ends when a search returns -1, or when the previous match was the last row. Example:
        /// with 7 rows and matches at 2 and 5, it visits 2, then 5, then a search from 6 finds
        /// nothing and the loop ends.
        /// </summary>
        private void HandleBasketItemUpdated(string productId)
        {
            //Call for each index as that becomes the current one

            var basketIndex = GroceryIOC.Resolve<IBasketController>().IndexOfBasketItemWithProductId(productId);

            // -1 means no match has been looked up yet, which is why the loop's first pass uses
            // the search over the whole list.
            int nextIndex = -1;
            do
            {
                if (nextIndex == -1)
                {
                    nextIndex = productListTableSourceInterface.ProductList().FindIndex(i => i.ProductId == productId);
                }
                else
                {
                    if (nextIndex < productListTableSourceInterface.ProductList().Count() - 1)
                    {
                        nextIndex = productListTableSourceInterface.ProductList().FindIndex(nextIndex + 1, i => i.ProductId == productId);
                    }
                    else
                    {
                        break;
                    }
                }

                if (nextIndex != -1)
                {
                    List<ProductEntity> products = productListTableSourceInterface.ProductList();

                    var product = products[nextIndex];

                    if (product.IsAvailable)
                    {
                        //For catch weights we need to update the price
                        if (product.ProductType == kCatchWeightProduct && product.CatchWeightList != null)
                        {
                            // The product's own weight is the default. If the item is in the
                            // basket (basketIndex not -1), the basket's weight is used instead,
                            // unless that weight is 0.
                            var initialCatchWeight = product.CatchWeight;

                            if (basketIndex != -1)
                            {
                                initialCatchWeight = GroceryIOC.Resolve<IBasketController>().CatchWeightForProductWithId(productId);

                                if (initialCatchWeight == 0)
                                {
                                    initialCatchWeight = product.CatchWeight;
                                }
                            }

                            // Recorded before the row refreshes below, so the refresh sees the new
                            // weight.
                            productListTableSourceInterface.UpdateDictionaryWithValue(productId, initialCatchWeight);
                        }

                        //The why not try panel sits next to the row above, so refresh it too
                        if (product.IsWhyNotTry)
                        {
                            if (nextIndex != 0)
                            {
                                // GetCell picks the row above's unavailable panel (panel2 or
                                // panel3) from this row's basket quantity, so that row is stale
                                // until it is redrawn.
                                productListTableSourceInterface.UpdateTableViewCellWithIndex(nextIndex - 1);
                            }
                        }
                    }

                    // Every matching row is redrawn, unavailable ones included, since their panels
                    // and add/remove state may depend on basket contents.
                    productListTableSourceInterface.UpdateTableViewCellWithIndex(nextIndex);
                }
            } while (nextIndex != -1);
        }

        void  HandleBasketItemsUpdated (CCube.Core.ActionVOs.ActionResponse response)
        {
        }
        #endregion
    }
 
}
