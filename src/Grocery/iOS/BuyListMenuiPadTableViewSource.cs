/*
 * A one-section table source for the buy-list menu. Its rows and titles come from an
 * IBuyListiPadTableView, and it reports the tapped row index back through that interface from
 * WillSelectRow. Every row shows the same seasonal icon in a BuyListiPadCell of fixed height.
 */
using System;

using MonoTouch.Foundation;
using MonoTouch.UIKit;
using CCube.IOS.Core.Extensions;
using Galtatia.iOS.UI;
using Galtatia.iOS.Utils;

namespace Grocery.iOS
{
	public class BuyListMenuiPadTableViewSource : UITableViewSource
	{
		/// <summary>
		/// The delegate in charge of managing table view data source methods
		/// </summary>
		private IBuyListiPadTableView tableViewDelegate;

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="BuyListMenuiPadTableViewSource"/> class.
		/// </summary>
		/// <param name='theDelegate'>
		/// The Delegate in charge of managing table view data source methods.
		/// </param>
		public BuyListMenuiPadTableViewSource(IBuyListiPadTableView theDelegate)
		{
			tableViewDelegate = theDelegate;
		}

		#endregion

		#region Overrides

		protected override void Dispose(bool disposing)
		{
			if (disposing == true)
			{
				tableViewDelegate = null;
			}
			base.Dispose(disposing);
		}

		public override int NumberOfSections(UITableView tableView)
		{
			return 1;
		}

		public override int RowsInSection(UITableView tableview, int section)
		{
			return tableViewDelegate.BuyListMenuCount();
		}

		public override UITableViewCell GetCell (UITableView tableView, NSIndexPath indexPath)
		{
			// Reused cells are dequeued by Key. Only a freshly loaded nib cell goes through
			// InitialiseCell, while UpdateCell runs for every row.
			BuyListiPadCell cell = tableView.DequeueReusableCell (BuyListiPadCell.Key) as BuyListiPadCell;
			if (cell == null) 
			{
				cell = ViewExtensions.LoadViewFromNib((string)BuyListiPadCell.Key, tableView) as BuyListiPadCell;
			
				cell.InitialiseCell();
			}

			UIViewExtensions.SetAccessibilityId (cell, "buylists_listcell");

			string buyListName =  tableViewDelegate.BuyListMenuWithIndex(indexPath.Row);

			string iconImageName = "Images/Icons/icon_seasonal_buy_list_menu.png";
			cell.UpdateCell(buyListName, iconImageName);

			return cell;
		}

		public override void RowSelected (UITableView tableView, NSIndexPath indexPath)
		{
			// On iPad the row stays selected to mark the current category. On other devices it is
			// deselected again with animation.
			if (iOSUtils.IsiPad == false)
			{
				tableView.DeselectRow (indexPath, true);
			}
		}

		public override float GetHeightForRow (UITableView tableView, NSIndexPath indexPath)
		{
			return BuyListiPadCell.CellHeight;
		}

		/// <summary>
		/// Selection is reported here, before the row becomes selected. Returning indexPath
		/// unchanged lets the selection go ahead.
		/// </summary>
		public override NSIndexPath WillSelectRow(UITableView tableView, NSIndexPath indexPath)
		{
			tableViewDelegate.BuyListMenuSelectedWithIndex(indexPath.Row);
			return indexPath;
		}
		#endregion

	}
}
