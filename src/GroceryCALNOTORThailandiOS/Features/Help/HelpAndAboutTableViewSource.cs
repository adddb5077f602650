/*
 * Supplies a two-section table with three rows in each section. Cells are built in code with one
 * shared reuse identifier. Each cell's label is picked by casting the section to HelpAndAbout and
 * the row to HelpAndSupport or About. Each section gets a dark separator header with its title.
 * Taps are passed on as row and section to the interface given to the constructor.
 */
using MonoTouch.CoreGraphics;
using MonoTouch.Foundation;
using Grocery.Resources;
using System;
using System.Drawing;
using Galtatia.iOS.UI;
using MonoTouch.UIKit;

namespace Grocery.iOS
{
	public class HelpAndAboutTableViewSource : UITableViewSource
	{
		/// <summary>
		/// Every row uses this identifier, so a dequeued cell may have been used before by any row,
		/// including the version row.
		/// </summary>
		const String CellIdentifier = "HomeAndAboutCell";
		const String KChevronImagePath = "Galtatia.UI/General/blue_chevron.png";

		HelpAboutTableViewSourceInterface helpAboutTableViewSourceInterface;

		public HelpAndAboutTableViewSource(HelpAboutTableViewSourceInterface helpAboutTableViewSourceInterface)
		{
			this.helpAboutTableViewSourceInterface = helpAboutTableViewSourceInterface;
		}

		public override int NumberOfSections(UITableView tableView)
		{
			return 2;
		}

		public override int RowsInSection(UITableView tableview, int section)
		{
			if (section == 0)
			{
				return 3;
			}
			else
				return 3;
		}

		public override UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath)
		{
			//We need to handle the cells with the code, because we need a header and a cell on the same Section
			UITableViewCell cell = tableView.DequeueReusableCell(CellIdentifier);

			// Styling runs only for a new cell; a reused cell keeps the background, font, colours
			// and chevron accessory it was given at creation.
			if (cell == null)
			{
				cell = new UITableViewCell(UITableViewCellStyle.Value1, CellIdentifier);
				cell.SelectedBackgroundView = new UIImageView(UIImage.FromBundle("Galtatia.UI/General/subnav_background.png").CreateResizableImage(new UIEdgeInsets(20, 20, 20, 20)));

				var uiview = new UIView(new RectangleF(0, 0, 320, 45));
				uiview.BackgroundColor = UIColor.White;
				cell.BackgroundView = uiview;
				cell.ContentView.BackgroundColor = UIColor.White;
				cell.TextLabel.Font = UIFontExtensions.HelveticaFont(16f);
				cell.TextLabel.TextColor = UIColorExtensions.GaltatiaTextBlue();
				cell.TextLabel.HighlightedTextColor = UIColorExtensions.GaltatiaTextBlue();
				cell.TextLabel.BackgroundColor = UIColor.Clear;

				var accessoryImageView = new UIImageView(UIImage.FromBundle(KChevronImagePath));
				accessoryImageView.Frame = new RectangleF(290, 14, 10, 16);
				cell.AccessoryView = accessoryImageView;
				cell.AccessoryView.BackgroundColor = UIColor.White;
			}

			// The label frame is reset on every call, whether the cell is new or reused, before
			// the text is set.
			cell.TextLabel.Frame = new RectangleF(10, 15, 300, 25);

			// The casts depend on the enums' numeric values matching the section and row indexes.
			// An index with no matching member hits a default branch that sets nothing, so the
			// cell keeps whatever text it already had.
			switch ((HelpAndAbout)indexPath.Section)
			{
				case HelpAndAbout.HelpAndSupport:
					{
						switch ((HelpAndSupport)indexPath.Row)
						{
							case HelpAndSupport.Help:
								cell.TextLabel.Text = GroceryResources.HELP_AND_ABOUT_HELP;
								cell.SetAccessibilityId("helpitem");
								break;
							case HelpAndSupport.ContactUs:
								cell.TextLabel.Text = GroceryResources.HELP_AND_ABOUT_CONTANT_US;
								cell.SetAccessibilityId("contactus");
								break;
							case HelpAndSupport.FeedbackOnThisApp:
								cell.TextLabel.Text = GroceryResources.HELP_AND_ABOUT_FEEDBACK_ON_THIS_APP;
								cell.SetAccessibilityId("feedback");
								break;
							default:
								break;
						}
						break;
					}
				case HelpAndAbout.About:
					{
						switch ((About)indexPath.Row)
						{
							case About.TermsAndCondition:
								cell.TextLabel.Text = GroceryResources.HELP_AND_ABOUT_TERMS_AND_CONDITION;
								cell.SetAccessibilityId("termscondition");
								break;
							case About.PrivacyAndCookies:
								cell.TextLabel.Text = GroceryResources.HELP_AND_ABOUT_PRIVACY_AND_COOKIES;
								cell.SetAccessibilityId("privacycook");
								break;
							// Only this row sets SelectionStyle to None and hides the accessory.
							case About.Version:
								// make the version cell unselectable and don't show the arrow
								cell.SelectionStyle = UITableViewCellSelectionStyle.None;

								cell.TextLabel.Text = GroceryResources.HELP_AND_ABOUT_VERSION;
								var versionLabel = new UILabel(new RectangleF(217, 15, 95, 16));
								versionLabel.Font = UIFontExtensions.HelveticaNeueFont(16f);
								versionLabel.TextColor = UIColorExtensions.GaltatiaTextBlue();
								versionLabel.TextAlignment = UITextAlignment.Right;
								// CFBundleVersion is the build version from the app's Info.plist,
								// shown right-aligned in a label placed where the chevron would
								// be.
								versionLabel.Text =
									NSBundle.MainBundle.ObjectForInfoDictionary("CFBundleVersion")
										.ToString();

								cell.AccessoryView.Hidden = true;
								cell.AddSubview(versionLabel);
								break;
							default:
								break;
						}
						break;
					}
			}

			// SizeToFit runs after the text is set, so the label is shrunk or grown to fit the
			// text chosen above.
			cell.TextLabel.SizeToFit();

			return cell;
		}

		/// <summary>
		/// Every section header is 35 points high and every row 44, whatever the section or row.
		/// </summary>
		public override float GetHeightForHeader(UITableView tableView, int section)
		{
			return 35;
		}

		public override float GetHeightForRow(UITableView tableView, NSIndexPath indexPath)
		{
			return 44;
		}

		/// <summary>
		/// Sections 0 and 1 each get a new dark separator header, initialised before it is
		/// returned; any other section gets null and so has no header view.
		/// </summary>
		public override UIView GetViewForHeader(UITableView tableView, int section)
		{
			if (section == 0)
			{
				TableViewHeaderDarkSeparator tableViewHeaderDarkSeparator = new TableViewHeaderDarkSeparator(GroceryResources.HELP_AND_ABOUT_HELP_AND_SUPPORT);
				tableViewHeaderDarkSeparator.Initialise();
				return tableViewHeaderDarkSeparator;
			}
			else
			{
				if (section == 1)
				{
					TableViewHeaderDarkSeparator tableViewHeaderDarkSeparator = new TableViewHeaderDarkSeparator(GroceryResources.HELP_AND_ABOUT_ABOUT);
					tableViewHeaderDarkSeparator.Initialise();
					return tableViewHeaderDarkSeparator;
				}
			}

			return null;
		}

		public override void RowSelected(UITableView tableView, NSIndexPath indexPath)
		{
			// The row is deselected, with animation, before the tap is passed on. RowSelected
			// receives the row first and then the section.
			tableView.DeselectRow(indexPath, true);
			helpAboutTableViewSourceInterface.RowSelected(indexPath.Row, indexPath.Section);
		}
	}
}
