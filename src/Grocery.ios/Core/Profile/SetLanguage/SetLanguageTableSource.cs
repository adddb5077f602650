/*
 * Table data source for a language picker with one section of two fixed rows. Row 0 shows the
 * other language and row 1 shows the default language, each with a flag image and the name from
 * the language controller. A tap on a row is passed to the delegate as a DisplayLanguage built
 * from the row index.
 */
using MonoTouch.UIKit;
using MonoTouch.Foundation;

using Galtatia.iOS.UI;
using System.Drawing;
using Grocery.Common;
using Grocery.Resources;

namespace Grocery.iOS
{
	public class SetLanguageTableSource : UITableViewSource
	{
		const string selectedCellBackgroundImagePath = "Galtatia.UI/General/subnav_background.png";
		const string defaultCellBackgroundImagePath = "Images/Backgrounds/background_selectable_white_120px.png";
		const string OtherLanguageFlagImage = "Images/Flag/flag_other.png";
		const string DefaultLanguageFlagImage = "Images/Flag/flag_default.png";
		/// <summary>
		/// The two rows are handled by the switch in GetCell. Adding a row needs a matching case
		/// there, and a DisplayLanguage value it can map to.
		/// </summary>
		const int numberOfRows = 2;
		const int numberOfSections = 1;
		ISetLanguageTableSourceDelegate setLanguageTableSourceDelegate;

		public SetLanguageTableSource (ISetLanguageTableSourceDelegate tableSourceDelegate)
		{
			setLanguageTableSourceDelegate = tableSourceDelegate;
		}

		public override UITableViewCell GetCell (UITableView tableView, NSIndexPath indexPath)
		{
			// Reused cells keep the styling set when they were created. Only the image,
			// accessibility id and text are set again for each row.
			UITableViewCell cell = tableView.DequeueReusableCell ("SetLanguageCell");

			if (cell == null)
			{
				cell = new UITableViewCell (UITableViewCellStyle.Default, "SetLanguageCell");
				cell.AccessoryView = new UIImageView (new UIImage ("Images/Dashboard/blue_arrow.png"));
				cell.TextLabel.TextColor = UIColorExtensions.GaltatiaTextBlue();
				cell.TextLabel.HighlightedTextColor = UIColorExtensions.GaltatiaMenuSelectedColour();
				// The cap insets keep the bottom 2 points of the background image from stretching
				// when the cell is resized.
				cell.BackgroundView = new UIImageView (UIImage.FromBundle (defaultCellBackgroundImagePath).CreateResizableImage(new UIEdgeInsets(0.0f, 0.0f, 2.0f, 0.0f)));
				cell.SelectedBackgroundView = new UIImageView (UIImage.FromBundle (selectedCellBackgroundImagePath).CreateResizableImage(new UIEdgeInsets(0.0f, 0.0f, 2.0f, 0.0f)));
			}

			switch (indexPath.Row)
			{
				case 0:
					// The language controller is resolved from the container each time a cell is
					// configured.
					ILanguageController languageController = GroceryIOC.Resolve<ILanguageController>();
					Language otherLanguage = languageController.OtherLanguage();
					cell.ImageView.Image = new UIImage (OtherLanguageFlagImage);
					cell.SetAccessibilityId("set_language_other_accessibility_id");
					cell.TextLabel.Text = otherLanguage.DisplayName;
					break;
				case 1:
					ILanguageController languageControllerDefault = GroceryIOC.Resolve<ILanguageController>();
					Language defaultLanguage = languageControllerDefault.DefaultLanguage();
					cell.ImageView.Image = new UIImage (DefaultLanguageFlagImage);
					cell.SetAccessibilityId("set_language_other_accessibility_id");
					cell.TextLabel.Text = defaultLanguage.DisplayName;
					break;
				default:
				break;
			}

			return cell;
		}

		public override int RowsInSection (UITableView tableview, int section)
		{
			return numberOfRows;
		}

		public override int NumberOfSections (UITableView tableView)
		{
			return numberOfSections;
		}

		public override float GetHeightForRow (UITableView tableView, NSIndexPath indexPath)
		{
			// Every row has a fixed height of 44 points.
			return 44f;
		}

		public override void RowSelected (UITableView tableView, NSIndexPath indexPath)
		{
			UITableViewCell cell = tableView.CellAt(indexPath);
			// Casts the row index straight to DisplayLanguage. The enum's numeric values must line
			// up with the row order above, with 0 for the other language and 1 for the default.
			setLanguageTableSourceDelegate.LanguageSelected((DisplayLanguage)indexPath.Row);
		}
	}
}
