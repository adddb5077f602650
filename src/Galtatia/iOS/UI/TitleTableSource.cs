/*
 * Table source for the title picker. It shows every entry of the app delegate's
 * registerUser.TitleList in one section of 44-point rows. It marks the entry whose Value matches
 * registerUser.TitleInfo with red text and a selected background image. Choosing a row stores that
 * entry as TitleInfo and then calls back into the owning RegistrationTableSource.
 */
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using CCube.Grocery.Entity;

namespace Galtatia.iOS.UI
{
	public class TitleTableSource : UITableViewSource
	{
		private RegistrationTableSource _source;
		
		public TitleTableSource(RegistrationTableSource source)
		{
			_source = source;
		}
		
		#region implemented abstract members of UITableViewSource
		
		public override UITableViewCell GetCell (UITableView tableView, NSIndexPath indexPath)
		{
			// Cells are reused under the fixed "titleCell" identifier. Font, selection style and
			// background view are set only when a new cell is created.
			UITableViewCell cell = tableView.DequeueReusableCell("titleCell");
			if (cell == null)
			{
				cell = new UITableViewCell(UITableViewCellStyle.Default, "titleCell");
				cell.TextLabel.Font = UIFontExtensions.HelveticaNeueMediumFont(16);
				cell.SelectionStyle = UITableViewCellSelectionStyle.None;
				
				// Only new cells get an image view as background, so the cast below works for
				// every cell created here. Any other cell keeps its old text and image.
				cell.BackgroundView = new UIImageView();
			}
				
			UIImageView backgroundView = cell.BackgroundView as UIImageView;
			if (backgroundView != null)
			{
				var item = GaltatiaAppDelegate.Instance().registerUser.TitleList[indexPath.Row];
				cell.TextLabel.Text = item.Text;
						
				TextValueEntity selectedTitle = GaltatiaAppDelegate.Instance().registerUser.TitleInfo;
				
				// Matching is by Value, not by reference, so an equal entry from another list
				// instance still shows as selected.
				if (selectedTitle != null && selectedTitle.Value == item.Value)
				{
					cell.TextLabel.TextColor = UIColorExtensions.GaltatiaRed();
					backgroundView.Image= UIImage.FromBundle("Galtatia.UI/Registration/registration_title_picker_selected.png");
				}
				else
				{
					cell.TextLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
					backgroundView.Image = UIImage.FromBundle("Galtatia.UI/Registration/registration_title_picker.png");
				}
				
			}
			
			cell.SetAccessibilityId("spinnerTarget");
			return cell;
		}
		
		public override int RowsInSection (UITableView tableview, int section)
		{
			return GaltatiaAppDelegate.Instance().registerUser.TitleList.Count;
		}

		public override int NumberOfSections (UITableView tableView)
		{
			return 1;
		}
		
		public override float GetHeightForRow (UITableView tableView, NSIndexPath indexPath)
		{
			return 44;
		}
		
		public override void RowSelected (UITableView tableView, NSIndexPath indexPath)
		{
			// The row index maps straight into TitleList, so the list must not change between
			// drawing and selection.
			var item = GaltatiaAppDelegate.Instance().registerUser.TitleList[indexPath.Row];

			GaltatiaAppDelegate.Instance().registerUser.TitleInfo = item;
			// TitleInfo is assigned first so that ValidateFields sees the new title. Only then is
			// the keyboard resigned and the list hidden.
			_source.ValidateFields();
			_source.GracefullResign();
			_source.HidesTitleList();
		}
	
		#endregion
	}
}
