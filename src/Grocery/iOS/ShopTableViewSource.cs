/*
 * Presents one level of the shop range hierarchy (super department, department or aisle) as a
 * single section of names taken from the delegate's RangeList. GetHeightForHeader reads the
 * current level from the delegate and caches it in shopHirerachy; GetCell, WillSelectRow and
 * RowSelected then act on that cached value. Selecting a row records the chosen super department
 * or department name and passes the row index to the delegate. When a header button is tapped, it
 * removes the sub-navigation button from its superview and notifies the delegate.
 */
using System;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using CCube.Grocery.Entity.Tactical;
using System.Drawing;
using Galtatia.Common.Providers;
using CCube.Common;
using Galtatia.iOS.UI;
using Galtatia.iOS.Utils;
using Grocery.Resources;
using CCube.IOS.Core.Extensions;

namespace Grocery.iOS
{
    public class ShopTableViewSource : UITableViewSource
    {
        private IShopViewDelegate theSourceDelegate;

        /// <summary>
        /// Zero-sized view returned as every section header; the visible height comes from
        /// GetHeightForHeader, not from this frame.
        /// </summary>
        private UIView headerView = new UIView (new RectangleF(0, 0, 0, 0));
		private UIButton showAllCategories = new UIButton (UIButtonType.Custom);
		private UIButton subNav = new UIButton (UIButtonType.Custom);
		private UILabel presentSelection = new UILabel ();
		private UIImageView labelBackgroundImage = new UIImageView(UIImage.FromFile ("Images/ShopNavigation/shop_nav_panel_top.png"));

		/// <summary>
		/// Values 0, 1 and 2 line up with the integer GetShopHierarchy returns, which
		/// GetHeightForHeader casts directly into this enum.
		/// </summary>
		public enum ShopHierarchy { superDepartment, department, aisle };
		/// <summary>
		/// Starts at superDepartment and changes only in GetHeightForHeader.
		/// </summary>
		private ShopHierarchy shopHirerachy = ShopHierarchy.superDepartment;

		/// <summary>
		/// Names captured in WillSelectRow at the super department and department levels.
		/// </summary>
		private string superDepartment;
		private string department;
		
		public ShopTableViewSource (IShopViewDelegate theSourceDelegate)
		{
            this.theSourceDelegate = theSourceDelegate;

            showAllCategories.Frame = new RectangleF (0, 0, 320, 44);
			showAllCategories.SetTitle(GroceryResources.Avocado_Shop_all_categories_Header,UIControlState.Normal);
			showAllCategories.Font = UIFontExtensions.HelveticaNeueBoldFont(16);
			showAllCategories.SetTitleColor(UIColorExtensions.GaltatiaTextBlue(), UIControlState.Normal);
			showAllCategories.SetTitleColor(UIColorExtensions.GaltatiaTextBlue(), UIControlState.Highlighted);
			showAllCategories.TitleEdgeInsets = new UIEdgeInsets(0, 14, 0, 0);
			showAllCategories.HorizontalAlignment = UIControlContentHorizontalAlignment.Left;
			showAllCategories.TouchUpInside += HandleShopAllItemsPressed;

			subNav.Font = UIFontExtensions.HelveticaNeueBoldFont(16);
			subNav.TitleEdgeInsets = new UIEdgeInsets(0, 14, 0, 0);
			subNav.HorizontalAlignment =UIControlContentHorizontalAlignment.Left;
			subNav.SetTitleColor(UIColorExtensions.GaltatiaTextBlue(), UIControlState.Normal);
			subNav.SetTitleColor(UIColorExtensions.GaltatiaRed(), UIControlState.Highlighted);
			subNav.SetBackgroundImage(UIImage.FromBundle("Images/ShopNavigation/shop_nav_panel_onstate.png"), UIControlState.Normal);
			subNav.SetBackgroundImage(UIImage.FromBundle("Images/ShopNavigation/shop_nav_panel_onstate.png"), UIControlState.Highlighted);
			subNav.TouchUpInside += HandleDepartmentPressed;

			presentSelection.Font = UIFontExtensions.HelveticaNeueBoldFont(16);
			presentSelection.TextColor = UIColor.White;
			presentSelection.BackgroundColor = UIColor.Clear;
		}

		/// <summary>
		/// Both handlers detach subNav first, then notify the delegate.
		/// </summary>
		public void HandleShopAllItemsPressed(object sender, EventArgs e){
			subNav.RemoveFromSuperview ();
            theSourceDelegate.ShopAllCategories();
		}

		public void HandleDepartmentPressed(object sender, EventArgs e){
			subNav.RemoveFromSuperview ();
		    theSourceDelegate.SuperDeparmtentPressed();
		}
        
        public override int NumberOfSections(UITableView tableView)
		{
			return 1;
		}
        
        public override int RowsInSection(UITableView tableview, int section)
		{
			// No rows while the delegate is missing, is updating or has no list.
			if (theSourceDelegate != null && theSourceDelegate.IsUpdating() == false && theSourceDelegate.RangeList() != null) {
				return theSourceDelegate.RangeList().Count;
			}
			return 0;
		}
        
        public override UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath)
		{
			var cell = tableView.DequeueReusableCell(ShopTableViewCell.Key) as ShopTableViewCell;
			
			if (cell == null) 
            {
                cell = (ShopTableViewCell)ViewExtensions.LoadViewFromNib("ShopTableViewCell", tableView);
                cell.Initialise();
			}
            
			// Each call sets a stretchable selection background with 20-point caps and clears the
			// current selection with animation.
			cell.SelectedBackgroundView = new UIImageView (UIImage.FromBundle ("Galtatia.UI/General/subnav_background.png").CreateResizableImage (new UIEdgeInsets(20, 20, 20, 20))); 
			tableView.DeselectRow (tableView.IndexPathForSelectedRow, true);
			
			if (theSourceDelegate.RangeList() != null) 
            {
				// UpdateCell flags per level: super department (true, false), aisle (true, true),
				// and department, which takes the else branch, (false, false).
				if (shopHirerachy == ShopHierarchy.superDepartment)
                {
					cell.UpdateCell (theSourceDelegate.RangeList()[indexPath.Row].Name, true, false);
					return cell;
				} 
                else if (shopHirerachy == ShopHierarchy.aisle) 
                {
					cell.UpdateCell (theSourceDelegate.RangeList()[indexPath.Row].Name, true, true);
					return cell;
				} 
                else 
                {
					cell.UpdateCell (theSourceDelegate.RangeList()[indexPath.Row].Name, false, false);
					return cell;
				}
			} 
			
			return cell;
		}
		
		public override float GetHeightForHeader(UITableView tableView, int section)
        {
			if (theSourceDelegate != null && theSourceDelegate.RangeList() != null) 
            {
				// The cached level is refreshed only when the delegate has a list; otherwise the
				// previous level stays.
				shopHirerachy = (ShopHierarchy)theSourceDelegate.GetShopHierarchy();
			}
            
			// The header grows by 44 points per level: 44, 88 and 132.
			switch (shopHirerachy) 
            {
                case ShopHierarchy.superDepartment:
                    return 44;
                case ShopHierarchy.department:
                    return 88;
                case ShopHierarchy.aisle:
                    return 132;
			}

			return 0;    
		}
		
		public override UIView GetViewForHeader (UITableView tableView, int section)
        {
			return headerView;	
		}
        
        public override NSIndexPath WillSelectRow (UITableView tableView, NSIndexPath indexPath)
		{
			// Aisle selections store no name, but the delegate is told of every selection.
			switch (shopHirerachy) 
            {
                case ShopHierarchy.superDepartment:
                    superDepartment = theSourceDelegate.RangeList()[indexPath.Row].Name;
                    break;
                case ShopHierarchy.department:
                    department = theSourceDelegate.RangeList()[indexPath.Row].Name;
                    break;
			}
            
			theSourceDelegate.RangeSelected(indexPath.Row);
			return indexPath;	
		}
		
		public override float GetHeightForRow (UITableView tableView, NSIndexPath indexPath)
		{		
			return 44;
		}
		
		/// <summary>
		/// Selection stays highlighted only for aisle rows on iPad; every other row is deselected
		/// with animation.
		/// </summary>
		public override void RowSelected(UITableView tableView, NSIndexPath indexPath)
		{
		    switch (shopHirerachy)
		    {
		        case ShopHierarchy.superDepartment:
		            tableView.DeselectRow(indexPath, true);
		            break;
		        case ShopHierarchy.department:
		            tableView.DeselectRow(indexPath, true);
		            break;
		        default:
		            if (!iOSUtils.IsiPad)
		            {
		                 tableView.DeselectRow(indexPath, true);
		            }
                    break;
            }
		}
    }
}
