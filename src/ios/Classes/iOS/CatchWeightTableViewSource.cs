/*
 * Lists a product's catch-weight options in one section styled as a drop-down. Each row shows the
 * weight, the unit and the price, and a checkmark marks the row whose weight equals the default
 * weight. The list comes from ICatchWeightTableViewDelegate on every call, and a selection hands
 * the chosen weight back to that delegate.
 */
using System.Collections.Generic;
using CCube.Grocery.Entity.Tactical;
using MonoTouch.UIKit;
using Galtatia.iOS.UI;
using Grocery.Resources;

namespace Grocery.iOS
{
	//The table source for the catch weight list.
	public class CatchWeightTableViewSource : UITableViewSource
	{
		#region Members
		/// <summary>
		/// The middle-row and bottom-row drop-down backgrounds. The last row uses the bottom image
		/// so the list has a closed end.
		/// </summary>
		const string KTitleCellBackgroundImagePath = "Galtatia.UI/General/button_selection_dropdown_middle.png";
		const string KTitleLastCellBackgroundImagePath = "Galtatia.UI/General/button_selection_dropdown_bottom.png";
		/// <summary>
		/// Set to the index path of the row whose weight matched the default when that row was
		/// built.
		/// </summary>
		MonoTouch.Foundation.NSIndexPath selectedPath = null;

		private float defaultCatchWeight;
		private string unitType;

		private ICatchWeightTableViewDelegate catchWeightDelegate =null;
			
		#endregion
		
		#region Constructors
		
		public CatchWeightTableViewSource(ICatchWeightTableViewDelegate catchWeightDelegate, string productUnitType, float defaultCatchWeight)
		{
			this.defaultCatchWeight = defaultCatchWeight;
			this.catchWeightDelegate = catchWeightDelegate;			
			this.unitType = productUnitType;
		}
		
		#endregion
		
		#region Utility Methods

		#region ITable Source Overrides
		
		public override UITableViewCell GetCell (UITableView tableView, MonoTouch.Foundation.NSIndexPath indexPath)
		{
			UITableViewCell cell = tableView.DequeueReusableCell ("titleCell");
			if (cell == null)
			{
				// The label colour, font, frame and background image view are set only when a cell
				// is created. Reused cells keep them, and only the image is swapped below.
				cell = new UITableViewCell (UITableViewCellStyle.Default, "titleCell");
				cell.TextLabel.TextColor = UIColorExtensions.CreateColor(51,51,51);
				cell.TextLabel.Font = UIFontExtensions.HelveticaNeueRegularFont(14);
				cell.TextLabel.BackgroundColor =  UIColor.Gray;
				cell.TextLabel.Frame = new System.Drawing.RectangleF(0,10,120,30);
				cell.BackgroundView = new UIImageView(UIImage.FromBundle(KTitleCellBackgroundImagePath).CreateResizableImage(new UIEdgeInsets(20,20,20,20)));
			}
			
			cell.TintColor = UIColorExtensions.GaltatiaBlue();
			cell.SetAccessibilityId("spinnerTarget");
			
			UIImageView imageView = cell.BackgroundView as UIImageView;
			
			List<CatchWeight>catchWeightList = catchWeightDelegate.GetCatchWeightList();
			// Only the last row gets the bottom background. A reused cell has its image reset
			// either way, so it never keeps the wrong end piece.
			if(indexPath.Row == catchWeightList.Count-1)
			{
				imageView.Image=UIImage.FromBundle(KTitleLastCellBackgroundImagePath).CreateResizableImage(new UIEdgeInsets(20,20,20,20));
			}
			else
			{
				imageView.Image=UIImage.FromBundle(KTitleCellBackgroundImagePath).CreateResizableImage(new UIEdgeInsets(20,20,20,20));
			}
			
			CatchWeight catchWeightEntity = catchWeightList[indexPath.Row];
			// The format is weight, then unit, then "/", then price. For example, weight 500, unit
			// "g" and price 1.20 give "500g/1.20".
			cell.TextLabel.Text = string.Format("{0}{1}/{2}", catchWeightEntity.Weight, unitType, catchWeightEntity.Price);

			// Weight is cast to float so it can be compared with the stored default. The accessory
			// is set in both branches so a reused cell drops an old checkmark.
			if((float)catchWeightEntity.Weight == this.defaultCatchWeight)
			{
				cell.Accessory = UITableViewCellAccessory.Checkmark;
				this.selectedPath = indexPath; 
			}
			else
			{
				cell.Accessory = UITableViewCellAccessory.None;
			}
			return cell;
		}

		public override int RowsInSection (UITableView tableview, int section)
		{
			return catchWeightDelegate.GetCatchWeightList().Count;
		}
		
		public override int NumberOfSections (UITableView tableView)
		{
			return 1;
		}
				

		#endregion
		
		#region Private Methods
		#region ITable Source Overrides
		
		public override float GetHeightForRow(UITableView tableView, MonoTouch.Foundation.NSIndexPath indexPath)
		{
			return 30;
		}
		
		public override void RowSelected(UITableView tableView, MonoTouch.Foundation.NSIndexPath indexPath)
		{
			List<CatchWeight> catchWeightList = catchWeightDelegate.GetCatchWeightList();
			// Only the selected weight is passed on. This source does not move the checkmark
			// itself.
			catchWeightDelegate.DidSelectCatchWeight(catchWeightList[indexPath.Row].Weight);
		}
		
		#endregion
		
		#endregion
		#endregion
	}
}
