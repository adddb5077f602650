/*
 * Lists up to ten collection points in one section under a fixed header, showing each point's name
 * with its distance on the right. The list is fetched again from the delegate on every call.
 * Selecting a row asks the delegate to push the collection slots for that row's index, and the row
 * is then deselected.
 */
using System;
using System.Drawing;
using MonoTouch.UIKit;
using Grocery.Common;
using Galtatia.iOS.UI;
using Grocery.Resources;

namespace Grocery.iOS
{
	public class ChooseCollectionPointsTableViewSource:UITableViewSource
	{
		IChooseCollectionPointSourceDelegate theSourceDelegate;
				
		public ChooseCollectionPointsTableViewSource (IChooseCollectionPointSourceDelegate theSourceDelegate)
		{
			this.theSourceDelegate = theSourceDelegate;
		}
		
		public override int NumberOfSections(UITableView tableView)
		{
			return 1;
		}
		
		public override int RowsInSection(UITableView tableview, int section)
		{
			// The row count is capped at 10. For example, 14 collection points give 10 rows, and
			// the rest are not shown.
			int retVal = theSourceDelegate.CollectionPointList().Count;
			if(retVal > 10)
			{
				retVal = 10;
			}
			return retVal;
		}
		
		public override UITableViewCell GetCell(UITableView tableView, MonoTouch.Foundation.NSIndexPath indexPath)
		{
			UITableViewCell cell = tableView.DequeueReusableCell("CollectionPointCell");
			if(cell == null)
			{
				// Value1 style puts TextLabel on the left and DetailTextLabel on the right, which
				// here hold the name and the distance.
				cell = new UITableViewCell(UITableViewCellStyle.Value1, "CollectionPointCell");
			}
			
			// Styling is reapplied on every call, including reused cells, so each call creates new
			// accessory and background image views.
			cell.AccessoryView = new UIImageView(UIImage.FromBundle("Images/Dashboard/blue_arrow.png"));
			cell.BackgroundView = new UIImageView(UIImage.FromBundle("Images/Search/nav_panel_default.png"));
			cell.SelectedBackgroundView = new UIImageView(UIImage.FromBundle("Images/ShopNavigation/shop_nav_panel_onstate.png"));
			
			cell.TextLabel.TextColor = UIColorExtensions.GaltatiaTextBlue();
			cell.TextLabel.HighlightedTextColor = UIColorExtensions.GaltatiaMenuSelectedColour();
			cell.TextLabel.Font = UIFontExtensions.HelveticaNeueRegularFont(16);
			cell.DetailTextLabel.TextColor = UIColorExtensions.GaltatiaGrey();
			cell.DetailTextLabel.HighlightedTextColor = UIColorExtensions.GaltatiaGrey();
			cell.DetailTextLabel.Font = UIFontExtensions.HelveticaNeueRegularFont(16);
			
			var arr = theSourceDelegate.CollectionPointList();
			// Row indexes map straight to positions in CollectionPointList. The cap of 10 keeps
			// the row index within the list.
			cell.TextLabel.Text = arr[indexPath.Row].Name;
			cell.DetailTextLabel.Text = arr[indexPath.Row].Distance; 
			cell.SetAccessibilityId("collection_point");
			
			return cell;
		}
		
		public override float GetHeightForRow(UITableView tableView, MonoTouch.Foundation.NSIndexPath indexPath)
		{
			return 44;
		}
		
		public override MonoTouch.Foundation.NSIndexPath WillSelectRow(UITableView tableView, MonoTouch.Foundation.NSIndexPath indexPath)
		{
			// The delegate pushes the slots before the row is selected. Returning the path
			// unchanged lets the selection go ahead.
			theSourceDelegate.PushCollectionSlots(indexPath.Row);
			return indexPath;
		}
		
		public override void RowSelected(UITableView tableView, MonoTouch.Foundation.NSIndexPath indexPath)
		{
			tableView.DeselectRow(indexPath, true);
		}
		
		public override float GetHeightForHeader(UITableView tableView, System.Int32 section)
		{
			return 34;
		}

		public override UIView GetViewForHeader(UITableView tableView, System.Int32 section)
		{
			// A new header view is built on every call, with its title taken from resources. Its
			// height is the fixed 34 above.
			TableViewHeaderView retVal = new TableViewHeaderView(GroceryResources.Avocado_Collection_Points_Header);
			retVal.Initialise();
			return retVal;
		}

	}
}
