/*
 * Shows a two-section orders list, with pending orders in section 0 and previous orders in section
 * 1, both read from the delegate each time. Cells come from a nib and hand their cancel and amend
 * actions back through this source, which passes them on to the delegate. Scrolling is reported as
 * a pair of offsets, using the last offset the source stored.
 */
using System.Collections.Generic;
using CCube.Grocery.Entity.Tactical;
using CCube.IOS.Core.Extensions;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using Galtatia.iOS.UI;

namespace Grocery.iOS
{
	public class MyOrdersTableViewSource : UITableViewSource,IMyOrdersCellDelegate
	{


		private IMyOrdersTableViewSourceDelegate myOrdersDelegate;
		/// <summary>
		/// Vertical content offset from the previous Scrolled call, starting at 0.
		/// </summary>
		float lastOffset = 0;

		public MyOrdersTableViewSource(IMyOrdersTableViewSourceDelegate myOrdersDelegate)
		{

			this.myOrdersDelegate=myOrdersDelegate;
		}

		public override int NumberOfSections (UITableView tableView)
		{
			return 2;
		}

		public override int RowsInSection(UITableView tableview, int section)
		{
			switch (section)
			{
			case 0:
			{
				if (myOrdersDelegate.GetPendingOrders () != null)
				{
					// A null list gives the section zero rows.
					return myOrdersDelegate.GetPendingOrders ().Count;
				}
				break;    
			}
			case 1:
			{
				if (myOrdersDelegate.GetPreviousOrders () != null)
				{
					return myOrdersDelegate.GetPreviousOrders ().Count;
				}
				break;    
			}
			}
			return 0;
		}

		public override UITableViewCell GetCell (UITableView tableView, NSIndexPath indexPath)
		{
			// Reused cells keep the wiring they got at creation. Only newly loaded cells are
			// initialised with this source as their cell delegate.
			MyOrdersTableViewCell cell = tableView.DequeueReusableCell (MyOrdersTableViewCell.Key) as MyOrdersTableViewCell;
			if (cell == null)
			{
				cell = (MyOrdersTableViewCell)ViewExtensions.LoadViewFromNib ("MyOrdersTableViewCell", tableView);
				cell.Inititalise (this);
				cell.SelectionStyle = UITableViewCellSelectionStyle.None;
			}

			List<PendingOrderEntity> pendingOrders = myOrdersDelegate.GetPendingOrders ();
			List<PreviousOrderEntity>  previousOrders = myOrdersDelegate.GetPreviousOrders ();

			if (indexPath.Section == 0)
			{
				// Pending rows get a pending order and a null previous order, with the flag set to
				// true. Previous rows get the reverse.
				cell.UpdateCell (pendingOrders [indexPath.Row], null, true, new UIImageView (UIImage.FromFile ("Images/My_orders/my_orders_pending.png")), indexPath);
				cell.SetBackgroundImageForSectionZeroTo(UIImage.FromFile("Images/PLP/product_default_panel.png"));
			}
			else if (indexPath.Section == 1)
			{
				cell.UpdateCell (null, previousOrders [indexPath.Row], false,new UIImageView (UIImage.FromFile ("Images/My_orders/my_orders_previous.png")), indexPath);
				cell.SetBackgroundImageForSectionOneTo (UIImage.FromFile ("Images/My_orders/my_order_white_panel.png"));
			}
			cell.SetAccessibilityId ("date_slot_info_lay");
			return cell;
		}
		public override float GetHeightForRow (UITableView tableView, NSIndexPath indexPath)
		{
			// Previous-order rows are 97 points tall and pending rows are 131.
			if (indexPath.Section == 1)
			{
				return 97;
				}
			else
					return 131;
		}
		public override NSIndexPath WillSelectRow (UITableView tableView, NSIndexPath indexPath)
		{
			// Tapping a previous order opens its product list through the delegate. The index path
			// is still returned, so the selection goes ahead for every row.
			if (indexPath.Section == 1) {
				myOrdersDelegate.PushPreviousOrderPlp (indexPath.Row);
			}
			return indexPath;
		}

		#region IMyOrdersCell implementation
		public void CancelOrder(NSIndexPath index)
		{
			myOrdersDelegate.CancelOrder (index);
		}
		public void AmendOrder(NSIndexPath index)
		{
			myOrdersDelegate.AmendOrder (index);
		}

		public override void Scrolled (UIScrollView scrollView)
		{
			// Sends the old and new offsets, then stores the new one. For example, scrolling 0 →
			// 40 → 25 reports (0, 40) and then (40, 25).
			myOrdersDelegate.Scrolled (lastOffset, scrollView.ContentOffset.Y);
			lastOffset = scrollView.ContentOffset.Y;
		}

		#endregion
	}
}
