/*
 * Backs a paged favourites product list whose rows can be multi-selected while the table is in
 * editing mode. Selections are recorded in a public list of index paths, and the editing delegate
 * is told of each select and deselect. In editing mode WillDisplay takes over from the base class:
 * it decides when to page, then re-applies the recorded selection to cells as they scroll back
 * into view. Outside editing mode the base class handles display and selection is not kept. The
 * owner empties the record through ResetIndexpathsForSelectedRowsList.
 */
using System;
using System.Collections.Generic;
using MonoTouch.Foundation;
using Grocery.Common;
using MonoTouch.UIKit;
using static Grocery.iOS.PagedProductTableViewSource;

namespace Grocery.iOS
{
	public class FavouritesPagedTableViewSource : PagedProductTableViewSource
	{
		/// <summary>
		/// Gets the Selected and DeSelected notices, and supplies the edit-mode state and the
		/// suggestion count used in the paging threshold.
		/// </summary>
		FavouriteTableViewEditingDelegate favouriteTableViewEditingDelegate;
		/// <summary>
		/// Index paths selected during editing mode, kept so selection survives cell reuse; Remove
		/// deletes only the first matching entry.
		/// </summary>
		public List<NSIndexPath> indexpathsForSelectedRows = new List<NSIndexPath> ();

		public FavouritesPagedTableViewSource (IPagedProductTableViewSource tableViewSourceHandler, FavouriteTableViewEditingDelegate favouriteTableViewEditingDelegate) : base (tableViewSourceHandler)
		{
			this.favouriteTableViewEditingDelegate = favouriteTableViewEditingDelegate;
		}

		public override UITableViewCellEditingStyle EditingStyleForRow (UITableView tableView, NSIndexPath indexPath)
		{
			// In UIKit, Delete combined with Insert makes editing mode show selection circles
			// instead of delete controls.
			return UITableViewCellEditingStyle.Delete | UITableViewCellEditingStyle.Insert;
		}

		public override void RowSelected (UITableView tableView, NSIndexPath indexPath)
		{
			UITableViewCell cell = tableView.CellAt (indexPath);

			if (tableView.Editing) {
				// Recorded before the delegate is notified, so the delegate already sees the
				// updated list.
				indexpathsForSelectedRows.Add (indexPath);
				favouriteTableViewEditingDelegate.Selected ();
			} else {
				// Outside editing mode a tap leaves no row highlighted, and nothing is recorded.
				tableView.DeselectRow (indexPath, false);
			}
		}

		public override void RowDeselected (UITableView tableView, NSIndexPath indexPath)
		{
			// Deselection outside editing mode changes nothing here.
			if (tableView.Editing) {
				indexpathsForSelectedRows.Remove (indexPath);
				favouriteTableViewEditingDelegate.DeSelected ();
			}
		}

		public override float GetHeightForRow (UITableView tableView, NSIndexPath indexPath)
		{
			if (tableView.Editing == true) {
				return base.GetHeightForRow (tableView, indexPath);
			} else {
				return base.GetHeightForRow (tableView, indexPath);
			}
		}

		protected override bool IsEditable ()
		{
			return true;
		}

		protected override bool ShouldShowWhyNotTryProducts ()
		{
			// The suggested-products section is hidden while editing.
			return !favouriteTableViewEditingDelegate.IsInEditMode ();
		}

		public override void WillDisplay (UITableView tableView, UITableViewCell cell, NSIndexPath indexPath)
		{
			if (tableView.Editing == true) {
				if ((ProductProvider as IPagedProductProvider).ShouldPage ()) {
					// Paging starts once the displayed row reaches product count minus offset
					// minus suggestion count; e.g. 40 products, offset 1 and 3 suggestions give
					// row 36.
					if (ProductProvider.ProductCount () - PagingOffset - favouriteTableViewEditingDelegate.WhyNotTryCount () <= indexPath.Row) {
						if ((tableViewSourceHandler as IPagedProductTableViewSource).IsLoadedTableContent ()) {
							// If the handler's page number matches the provider's page, the
							// handler's number is reduced; otherwise the next page is loaded.
							if ((tableViewSourceHandler as IPagedProductTableViewSource).CurrentPageNumber () == (ProductProvider as IPagedProductProvider).CurrentPage ()) {
								(tableViewSourceHandler as IPagedProductTableViewSource).ReducePageNumber ();
								PagingOffset = 4;
							} else {
								PagingOffset = 1;
								(tableViewSourceHandler as IPagedProductTableViewSource).LoadNextPage ();
							}
						}
					}
				}

				//If we scroll above the paging cell and back down
				if (indexpathsForSelectedRows != null && indexpathsForSelectedRows.Count > 0) {
					// A reused cell comes back unselected, so both the cell and the table's
					// selection are set again.
					if (indexpathsForSelectedRows.Contains (indexPath)) {
						cell.SetSelected (true, false);
						tableView.SelectRow (indexPath, false, UITableViewScrollPosition.None);
					}
				}

			} else {
				base.WillDisplay (tableView, cell, indexPath);
			}
		}

		/// <summary>
		/// Nothing in this class calls this, so the owner decides when the recorded selection is
		/// dropped.
		/// </summary>
		public void ResetIndexpathsForSelectedRowsList ()
		{
			indexpathsForSelectedRows.Clear ();
		}
	}
}
