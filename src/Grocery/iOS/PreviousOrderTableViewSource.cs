/*
 * Drives the favourites hub table: a fixed top cell, an optional shopping-lists section and a
 * recent-orders section. Every count and cell is read live from the injected delegates. Whether
 * any shopping lists exist decides the layout, so NumberOfSections, RowsInSection, GetCell,
 * GetViewForHeader and WillSelectRow each repeat the same NumberOfShoppingLists check and must
 * stay in step. The orders section shows a single status cell while the pending-order provider is
 * in Error or Updating, and otherwise shows up to five orders. Selecting a row hands its index
 * back to the delegates, which open the matching list or order, or expand the shopping lists.
 */
using System;
using System.Drawing;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using Grocery.Resources;
using Galtatia.iOS.UI;
using CCube.Grocery.Entity.Tactical;
using Galtatia.Common.Providers;
using CCube.Common;
using Galtatia.iOS.Utils;
using CCube.IOS.Core.Extensions;

namespace Grocery.iOS
{
    public class PreviousOrderTableViewSource : UITableViewSource
    {
        const string PreviousTableViewHeaderText = "My recent orders";

        /// <summary>
        /// Source of the orders list and the pending-order provider state; callers query it on each
        /// use rather than caching results, so every callback sees its current data.
        /// </summary>
        IPreviousOrderTableViewDelegate previousOrderTableViewDelegate;
        /// <summary>
        /// Source of the shopping list count, the list entities and the view-more flags; a non-zero
        /// count inserts the lists as section 1 and moves orders to section 2.
        /// </summary>
        IShoppingListsDelegate shoppingListsDelegate;
        FavouriteHubViewController parentViewController;
        /// <summary>
        /// Handed to each top cell that GetCell loads.
        /// </summary>
        IFavouritesUsualsStatusChangeDelegate statusChangeDelegate;

        FavouriteHubTopViewCell topCell;

        public PreviousOrderTableViewSource(IPreviousOrderTableViewDelegate previousOrderTableViewDelegate, IShoppingListsDelegate inShoppingListsDelegate,
            IFavouritesUsualsStatusChangeDelegate statusChangeDelegate)
        {
            this.previousOrderTableViewDelegate = previousOrderTableViewDelegate;
            this.shoppingListsDelegate = inShoppingListsDelegate;
            this.statusChangeDelegate = statusChangeDelegate;
        }

        public override int NumberOfSections(MonoTouch.UIKit.UITableView tableView)
        {
            // Three sections with lists (top, lists, orders), two without (top, orders).
            if (this.shoppingListsDelegate.NumberOfShoppingLists() != 0) // we have shopping lists
            {
                return 3;
            }
            else
            {
                return 2;
            }
        }

        /// <summary>
        /// Section 0 always has one row; the lists and orders sections derive their counts from the
        /// delegates as traced below.
        /// </summary>
        public override int RowsInSection(MonoTouch.UIKit.UITableView tableview, int section)
        {
            switch (section)
            {
                case 0:
                    return 1; //top view is always present
                case 1:
                    if (this.shoppingListsDelegate.NumberOfShoppingLists() != 0) // we have shopping lists
                    {
                        // While the lists are collapsed behind a view-more row, three rows show:
                        // lists 0 and 1, plus the view-more row at index 2, which GetCell,
                        // GetHeightForRow and WillSelectRow each recognise by Row == 2.
                        if (shoppingListsDelegate.ShouldShowViewMore() == true)
                        {
                            if (shoppingListsDelegate.IsViewMoreTapped() == false)
                            {
                                return 3;

                            }
                            else
                            {
                                return this.shoppingListsDelegate.NumberOfShoppingLists();
                            }
                        }
                        else
                        {
                            return this.shoppingListsDelegate.NumberOfShoppingLists();
                        }
                    }
                    else
                    {
                        // With no lists, section 1 holds the orders: one status row while loading
                        // or failed, otherwise up to five orders.
                        if (previousOrderTableViewDelegate.PendingOrderProviderState() == ProviderState.Error || previousOrderTableViewDelegate.PendingOrderProviderState() == ProviderState.Updating)
                        {
                            return 1;
                        }
                        else
                        {
                            return RowsInOrdersSection();
                        }
                    }
                case 2:
                    // Orders land here when lists occupy section 1; same rule as the orders case
                    // above.
                    if (previousOrderTableViewDelegate.PendingOrderProviderState() == ProviderState.Error || previousOrderTableViewDelegate.PendingOrderProviderState() == ProviderState.Updating)
                    {
                        return 1;
                    }
                    else
                    {
                        return RowsInOrdersSection();
                    }

                default:
                    return 0;
            }

        }

        public override UITableViewCell GetCell(MonoTouch.UIKit.UITableView tableView, MonoTouch.Foundation.NSIndexPath indexPath)
        {
            // A top cell is loaded from its nib and given the status delegate on every call,
            // before the section is known; only section 0 returns it.
            FavouriteHubTopViewCell topViewCell = ((FavouriteHubTopViewCell)ViewExtensions.LoadViewFromNib("FavouriteHubTopViewCell", tableView));

            topViewCell.InitialiseCellWithDelegate(this.statusChangeDelegate);

            // The reused cell serves list and order rows; when the reuse queue is empty, one is
            // loaded from its nib. Status and view-more rows return their own cells instead.
            PreviousOrderTableViewCell cell = tableView.DequeueReusableCell(PreviousOrderTableViewCell.Key) as PreviousOrderTableViewCell;

            if (cell == null)
            {
                cell = ((PreviousOrderTableViewCell)ViewExtensions.LoadViewFromNib("PreviousOrderTableViewCell", tableView));
            }
            switch (indexPath.Section)
            {
                case 0:
                    topViewCell.updateCell();  
                    return topViewCell;
                case 1:
                    if (this.shoppingListsDelegate.NumberOfShoppingLists() != 0) // we have shopping lists
                    {
                        // The view-more row is a plain cell built here, 40 points high to match
                        // GetHeightForRow.
                        if (shoppingListsDelegate.ShouldShowViewMore() && shoppingListsDelegate.IsViewMoreTapped() == false && indexPath.Row == 2)
                        {
                            UITableViewCell viewmoreCell = new UITableViewCell();
                            viewmoreCell.TextLabel.Text = GroceryResources.SHOPPINGLIST_VIEWMORE;
                            viewmoreCell.TextLabel.Font = UIFontExtensions.HelveticaNeueMediumFont(14);
                            viewmoreCell.TextLabel.TextAlignment = UITextAlignment.Center;
                            viewmoreCell.TextLabel.TextColor = UIColorExtensions.GaltatiaBlue();
                            viewmoreCell.Frame = new System.Drawing.RectangleF(viewmoreCell.Frame.X, viewmoreCell.Frame.Y, viewmoreCell.Frame.Width, 40);

                            return viewmoreCell;

                        }
                        else
                        {
                            // The row index maps straight to the list index; in collapsed mode
                            // only rows 0 and 1 reach here.
                            ShoppingListEntity shoppingListObject = shoppingListsDelegate.GetShoppingList(indexPath.Row);
                            UIImageView cellBackgroundImage = new UIImageView(UIImage.FromFile("Images/Favourites/last_order_individual_panel.png"));
                            cell.UpdateCell(shoppingListObject.Name, shoppingListObject.ItemsCount.ToString(), cellBackgroundImage, CellType.ShoppingListCell);
                        }
                    }
                    else
                    {
                        // A loading or failed state takes precedence over the orders count and
                        // yields the single status cell, with noPreviousOrders false.
                        if (previousOrderTableViewDelegate.PendingOrderProviderState() == ProviderState.Error || previousOrderTableViewDelegate.PendingOrderProviderState() == ProviderState.Updating)
                        {
                            return GetPreviousOrderErrorCell(tableView, false);
                        }
                        else if (previousOrderTableViewDelegate.GetPreviousOrders().Count == 0)
                        {
                            // An empty orders list after loading gets the same status cell, with
                            // noPreviousOrders true.
                            return GetPreviousOrderErrorCell(tableView, true);
                        }
                        else
                        {
                            // Every order row first gets the individual panel, and the last
                            // visible row is then redrawn with the bottom panel. With 7 orders
                            // only 5 rows show, so row 4 gets the bottom panel.
                            UIImageView cellBackgroundImage = new UIImageView(UIImage.FromFile("Images/Favourites/last_order_individual_panel.png"));
                            cell.UpdateCell(previousOrderTableViewDelegate.GetPreviousOrders()[indexPath.Row].OrderDate, previousOrderTableViewDelegate.GetPreviousOrders()[indexPath.Row].GuidePrice, cellBackgroundImage, CellType.OrderCell);
                            if (indexPath.Row == this.RowsInSection(tableView, indexPath.Section) - 1)
                            {
                                cellBackgroundImage = new UIImageView(UIImage.FromFile("Images/Favourites/last_order_bottom_panel.png"));
                                cell.UpdateCell(previousOrderTableViewDelegate.GetPreviousOrders()[indexPath.Row].OrderDate, previousOrderTableViewDelegate.GetPreviousOrders()[indexPath.Row].GuidePrice, cellBackgroundImage, CellType.OrderCell);
                            }
                        }
                    }

                    break;
                case 2:

                    // Orders section when shopping lists occupy section 1; same logic as the
                    // orders branch above.
                    if (previousOrderTableViewDelegate.PendingOrderProviderState() == ProviderState.Error || previousOrderTableViewDelegate.PendingOrderProviderState() == ProviderState.Updating)
                    {
                        return GetPreviousOrderErrorCell(tableView, false);
                    }
                    else if (previousOrderTableViewDelegate.GetPreviousOrders().Count == 0)
                    {
                        return GetPreviousOrderErrorCell(tableView, true);
                    }
                    else
                    {
                        UIImageView cellBackgroundImage = new UIImageView(UIImage.FromFile("Images/Favourites/last_order_individual_panel.png"));
                        cell.UpdateCell(previousOrderTableViewDelegate.GetPreviousOrders()[indexPath.Row].OrderDate, previousOrderTableViewDelegate.GetPreviousOrders()[indexPath.Row].GuidePrice, cellBackgroundImage, CellType.OrderCell);
                        if (indexPath.Row == this.RowsInSection(tableView, indexPath.Section) - 1)
                        {
                            cellBackgroundImage = new UIImageView(UIImage.FromFile("Images/Favourites/last_order_bottom_panel.png"));
                            cell.UpdateCell(previousOrderTableViewDelegate.GetPreviousOrders()[indexPath.Row].OrderDate, previousOrderTableViewDelegate.GetPreviousOrders()[indexPath.Row].GuidePrice, cellBackgroundImage, CellType.OrderCell);
                        }
                    }

                    break;
            }

            // Reached only by list and order rows; every other path returns earlier.
            return cell;
        }

        /// <summary>
        /// The top section has no header; the others get a 33-point header from GetViewForHeader.
        /// </summary>
        public override float GetHeightForHeader(UITableView tableView, int section)
        {
            if (section == 0)
                return 0;
            else
                return 33;
        }

        /// <summary>
        /// Heights are 251 for the top cell, 40 for the collapsed view-more row and 61 for
        /// everything else, status cells included.
        /// </summary>
        public override float GetHeightForRow(UITableView tableView, NSIndexPath indexPath)
        {
            if (indexPath.Section == 0)
            {
                return 251;
            }
            else if (indexPath.Section == 1)
            {
                if (shoppingListsDelegate.ShouldShowViewMore() && shoppingListsDelegate.IsViewMoreTapped() == false && indexPath.Row == 2)
                {
                    return 40;
                }

            }

            return 61;
        }

        /// <summary>
        /// Section 1 is titled for shopping lists only when lists exist. Every other case,
        /// including section 0 whose header height is zero, uses the recent-orders title.
        /// </summary>
        public override UIView GetViewForHeader(UITableView tableView, int section)
        {
            TableViewHeaderView headerView;
            if (section == 1)// shopping lists
            {
                if (shoppingListsDelegate.NumberOfShoppingLists() != 0) // we have shopping lists
                {
                    headerView = new TableViewHeaderView(GroceryResources.SHOPPINGLIST_HEADER_TITLE);
                }
                else
                {
                    headerView = new TableViewHeaderView(GroceryResources.Avocado_My_Recent_Orders_Title);
                }

            }
            else
            {
                headerView = new TableViewHeaderView(GroceryResources.Avocado_My_Recent_Orders_Title);
            }
            headerView.Initialise();
            return headerView;

        }

        /// <summary>
        /// Selection side effects happen here rather than in a RowSelected override. The index path
        /// is returned on every path, so the table still selects the row.
        /// </summary>
        public override NSIndexPath WillSelectRow(UITableView tableView, NSIndexPath indexPath)
        {
            if (indexPath.Section == 0)
            {
                return indexPath;// there is no action required for the top cell.
            }
            else if (indexPath.Section == 1)
            {
                if (this.shoppingListsDelegate.NumberOfShoppingLists() != 0) // we have shopping lists
                {
                    // Tapping the view-more row expands the lists through the delegate instead of
                    // opening a list; the larger row count comes from RowsInSection the next time
                    // the table asks.
                    if (indexPath.Row == 2 && shoppingListsDelegate.ShouldShowViewMore() && shoppingListsDelegate.IsViewMoreTapped() == false)
                    {
                        shoppingListsDelegate.ViewMoreTapped();
                    }
                    else
                    {
                        this.shoppingListsDelegate.PushShoppingListPLP(indexPath.Row);
                    }
                }
                else
                {
                    // Order rows act only when orders exist, so a tap on the status cell opens
                    // nothing; status cells also have user interaction turned off.
                    if (previousOrderTableViewDelegate != null && previousOrderTableViewDelegate.GetPreviousOrders().Count > 0)
                    {
                        previousOrderTableViewDelegate.PushPreviousOrderPlp(indexPath.Row);
                    }
                }
            }
            else
            {
                if (previousOrderTableViewDelegate != null && previousOrderTableViewDelegate.GetPreviousOrders().Count > 0)
                {
                    previousOrderTableViewDelegate.PushPreviousOrderPlp(indexPath.Row);
                }
            }

            return indexPath;

        }

        /// <summary>
        /// Caps the orders at five: 3 orders give 3 rows, 8 give 5, and a null list gives 0.
        /// </summary>
        private int RowsInOrdersSection()
        {
            if (previousOrderTableViewDelegate.GetPreviousOrders() != null)
            {
                if (previousOrderTableViewDelegate.GetPreviousOrders().Count <= 5)
                {
                    return previousOrderTableViewDelegate.GetPreviousOrders().Count;
                }
                else
                {
                    return 5;
                }
            }
            else
                return 0;
        }

        /// <summary>
        /// Builds the non-interactive status cell. The indicator call receives the current provider
        /// state and whether the cause is an empty list rather than loading or an error.
        /// </summary>
        UITableViewCell GetPreviousOrderErrorCell(UITableView tableView, bool noPreviousOrders)
        {
            PreviousOrderErrorCell cell = (PreviousOrderErrorCell)ViewExtensions.LoadViewFromNib("PreviousOrderErrorCell", tableView);
            cell.UserInteractionEnabled = false;
            cell.Initialize();

            cell.ShowActivityIndicator(previousOrderTableViewDelegate.PendingOrderProviderState(),noPreviousOrders);

            return cell;

        }


    }

}
