/*
 * Feeds the help and about table with two sections of three rows each. Each row gets a label and
 * an accessibility id, and each section gets fixed header and row heights plus a titled header
 * view. Section and row indexes are cast to the CALNOTORHelpAndAbout, CALNOTORHelpAndSupport and
 * CALNOTORAbout enums, so those enum values must line up with the index paths the table asks for.
 * Cells are styled once when created and relabelled on every request. A tap only deselects the row
 * and passes its row and section to the interface given at construction, where the work for each
 * row is done.
 */
using System;
using System.Drawing;

using MonoTouch.Foundation;
using MonoTouch.UIKit;
using CCube.Core.ActionVOs;
using Grocery.Common;
using Grocery.Resources;
using Galtatia.Common.Managers;
using CCube.Identity.Entity;
using CCube.Identity;
using Galtatia.iOS.UI;

namespace Grocery.iOS
{
  	public class CALNOTORHelpAndAboutTableViewSource: UITableViewSource
	{
		/// <summary>
		/// Reuse key shared by the dequeue and the constructor in GetCell; both must match, or
		/// every request builds a new cell.
		/// </summary>
		const string CellIdentifier = "HomeAndAboutCell";
        const string KExternalAppLinkImagePath = "Galtatia.UI/General/general_external_apps_link_icon.png";
        
         
		/// <summary>
		/// Receiver of row taps, stored as given; RowSelected calls it without a null check.
		/// </summary>
		HelpAboutTableViewSourceInterface helpAboutTableViewSourceInterface;

		public CALNOTORHelpAndAboutTableViewSource (HelpAboutTableViewSourceInterface helpAboutTableViewSourceInterface) : base ()
		{
				this.helpAboutTableViewSourceInterface = helpAboutTableViewSourceInterface;
		}

    	public override int NumberOfSections (UITableView tableView)
		{
   			return 2;
		}

        public override int RowsInSection (UITableView tableview, int section)
		{
			// Both branches return 3, so each section has three rows, matching the three cases in
			// each inner switch of GetCell.
			if (section == (int)CALNOTORHelpAndAbout.CALNOTORHelpAndSupport)
			{
		    	return 3;
            }
            else
			    return 3;
        }

        public override UITableViewCell GetCell (UITableView tableView, NSIndexPath indexPath)
		{
 			// Dequeued cells keep the styling and accessory view set below, so only a newly
 			// created cell goes through the setup block.
 			UITableViewCell cell = tableView.DequeueReusableCell (CellIdentifier);

            if(cell == null)
            {
				cell = new UITableViewCell ( UITableViewCellStyle.Value1, CellIdentifier);
				cell.SelectedBackgroundView = new UIImageView (UIImage.FromBundle ("Galtatia.UI/General/subnav_background.png").CreateResizableImage (new UIEdgeInsets (20, 20, 20, 20)));

				// A white 320 by 45 background sits behind the cell content, one point taller than
				// the 44 returned by GetHeightForRow.
				UIView customBackgroundView = new UIView (new System.Drawing.RectangleF (0, 0, 320, 45));
 				customBackgroundView.BackgroundColor = UIColor.White;
				cell.BackgroundView = customBackgroundView;

                cell.ContentView.BackgroundColor = UIColor.White;     
                cell.TextLabel.Font = UIFontExtensions.HelveticaFont(16f);
                cell.TextLabel.TextColor = UIColorExtensions.GaltatiaTextBlue();
                cell.TextLabel.HighlightedTextColor = UIColorExtensions.GaltatiaTextBlue();
                cell.TextLabel.BackgroundColor = UIColor.Clear;

                //Create an external link image view that sits on the right of the cell. This is applied to the Cell Accessory

                UIImageView externalAppLinkImageView = new UIImageView(UIImage.FromBundle(KExternalAppLinkImagePath));
                externalAppLinkImageView.Frame = new System.Drawing.RectangleF (290f, 14f, 21f, 13f);
                cell.AccessoryView = externalAppLinkImageView;
                cell.AccessoryView.BackgroundColor = UIColor.White;
             
            }
                         
            // Set on every call and before the text changes, so SizeToFit below starts from the
            // same frame whether the cell is new or reused.
            cell.TextLabel.Frame = new System.Drawing.RectangleF(10 , 15 , 300 , 25);
            switch((CALNOTORHelpAndAbout)indexPath.Section)
            {
                case CALNOTORHelpAndAbout.CALNOTORHelpAndSupport:
                    switch((CALNOTORHelpAndSupport)indexPath.Row)
                    {
                        case  CALNOTORHelpAndSupport.Help:
                        cell.TextLabel.Text = GroceryResources.HELP_AND_ABOUT_HELP;
                        cell.SetAccessibilityId ("helpitem");
                        break;

                        case  CALNOTORHelpAndSupport.ContactUs:
                        cell.TextLabel.Text = GroceryResources.HELP_AND_ABOUT_CONTANT_US;
                        cell.SetAccessibilityId ("contactus");
                        break;

                        case  CALNOTORHelpAndSupport.FeedbackOnThisApp:
                        cell.TextLabel.Text = GroceryResources.HELP_AND_ABOUT_FEEDBACK_ON_THIS_APP;
                        cell.SetAccessibilityId ("feedback");
                        break;
				 	}
           break;

           case CALNOTORHelpAndAbout.CALNOTORAbout:
            switch((CALNOTORAbout)indexPath.Row)
            {
                case CALNOTORAbout.TermsAndCondition:
                    cell.TextLabel.Text = GroceryResources.HELP_AND_ABOUT_TERMS_AND_CONDITION;
                    cell.SetAccessibilityId ("termscondition");
                break;

                case CALNOTORAbout.PrivacyAndCookies:
                    cell.TextLabel.Text = GroceryResources.HELP_AND_ABOUT_PRIVACY_AND_COOKIES;
                    cell.SetAccessibilityId ("privacycook");
                break;
                        
                case CALNOTORAbout.Version:
                    // The version row only shows information: it gets no selection highlight, and
                    // RowSelected in the view controller sets no URL for it, so tapping it shows
                    // no alert.
                    cell.SelectionStyle = UITableViewCellSelectionStyle.None;
                    cell.TextLabel.Text = GroceryResources.HELP_AND_ABOUT_VERSION;

                     UILabel versionLabel = new UILabel (new RectangleF(217 , 15 , 95 , 16));
                     versionLabel.Font = UIFontExtensions.HelveticaNeueFont(16f);
                     versionLabel.TextColor = UIColorExtensions.GaltatiaTextBlue();
                     versionLabel.TextAlignment = UITextAlignment.Right;
                     // Reads CFBundleVersion from the app's Info.plist and shows it right-aligned
                     // in a 95 point label starting at x 217, so it ends at x 312.
                     versionLabel.Text = NSBundle.MainBundle.ObjectForInfoDictionary("CFBundleVersion").ToString();
                     // Hides the external-link icon so it does not overlap the version text.
                     cell.AccessoryView.Hidden = true;
                     cell.AddSubview(versionLabel);
                break;
            }

            break;
        }
		// Resizes the label to fit the text just set.
		cell.TextLabel.SizeToFit ();
		return cell;
	}
	public override float GetHeightForHeader (UITableView tableView, int section)
	{
		return 35;
	}

	public override float GetHeightForRow (UITableView tableView, NSIndexPath indexPath)
	{
		return 44;
	}

	public override UIView GetViewForHeader (UITableView tableView, int section)
	{
		// A new header view is built on each call. Any section other than the two known ones gets
		// null, which leaves no custom header in that 35 point slot.
		if (section == (int)CALNOTORHelpAndAbout.CALNOTORHelpAndSupport)
		{
			TableViewHeaderDarkSeparator helpAndSupportView = new TableViewHeaderDarkSeparator(GroceryResources.HELP_AND_ABOUT_HELP_AND_SUPPORT);
			helpAndSupportView.Initialise();
			return helpAndSupportView;
		}
		else if (section == (int)CALNOTORHelpAndAbout.CALNOTORAbout)
		{
			TableViewHeaderDarkSeparator aboutView = new TableViewHeaderDarkSeparator(GroceryResources.HELP_AND_ABOUT_ABOUT);
			aboutView.Initialise();
			return aboutView;
		}
		return null ;
	}

	public override void RowSelected (UITableView tableView, NSIndexPath indexPath)
	{
		// Deselects with animation first so the highlight fades, then passes the row before the
		// section, which is the order the interface method takes.
		tableView.DeselectRow (indexPath, true);
		helpAboutTableViewSourceInterface.RowSelected (indexPath.Row , indexPath.Section);
        }
    }
}
