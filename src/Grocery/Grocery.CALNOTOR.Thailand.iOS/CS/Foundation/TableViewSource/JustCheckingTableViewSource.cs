/*
 * Builds the just-checking table of basket items that are unavailable or missed a promotion,
 * optionally preceded by a one-row surcharge section. NumberOfSections asks the delegate whether
 * to show the surcharge and caches the answer, which SectionValueForSection, GetCell and
 * GetHeightForRow read to map section numbers to logical sections, so it must run before them.
 * GetCell sizes each cell's frame, message label and choose-item row by the same rules
 * GetHeightForRow uses to report row heights: a base height, a 35-point floor on the message
 * label, and extra room when an unavailable item has RestOfShelf text. Section headers appear only
 * for non-empty sections, and scrolling reports old and new offsets to the delegate.
 */
using CCube.Grocery.Entity.Tactical;
using System;
using MonoTouch.UIKit;
using MonoTouch.Foundation;
using System.Drawing;
using MonoTouch.ObjCRuntime;
using CCube.Grocery.Entity;
using Grocery.Common;
using Grocery.Resources;



using Galtatia.iOS.UI;
namespace Grocery.iOS
{
	public class JustCheckingTableViewSource:UITableViewSource
	{

		/// <summary>
		/// Logical sections, independent of position. ZeroSection is the surcharge section and also
		/// the enum's default value.
		/// </summary>
		public enum SectionValue{
			ZeroSection = 0,
			Unavailable = 1,
			MissedPromotion = 2
		}
		IJustCheckingTableViewSourceInterface justCheckingTableViewSourceInterface;
		/// <summary>
		/// Only NumberOfSections assigns this flag. Every other method reads the cached value.
		/// </summary>
		bool shouldShowSurcharge = false;
		/// <summary>
		/// The previous vertical offset, passed with the new one on each scroll so the delegate can
		/// compare them.
		/// </summary>
		float lastOffset =  0;
		string surchargeHeaderText = string.Empty;


		public JustCheckingTableViewSource (IJustCheckingTableViewSourceInterface justCheckingTableViewSourceInterface)
		{
			this.justCheckingTableViewSourceInterface = justCheckingTableViewSourceInterface;
		}

		public override int NumberOfSections (UITableView tableView)
		{
			shouldShowSurcharge = justCheckingTableViewSourceInterface.ShouldShowSurcharge ();
			if (shouldShowSurcharge) 
			{
				return 3;
			} 
			else 
			{
				return 2;
			}
		}


		public override int RowsInSection(UITableView tableview, int section)
		{
			// The surcharge section always has one row. The other two take their counts from the
			// delegate.
			SectionValue sectionValue = SectionValueForSection (section);
			int totalRows = 0;
			switch (sectionValue) 
			{
			case SectionValue.ZeroSection:
				totalRows = 1;
				break;
			case SectionValue.Unavailable:
				{
					totalRows = justCheckingTableViewSourceInterface.GetUnavailableItemsCount ();
					break;
				}
			case SectionValue.MissedPromotion:
				totalRows = justCheckingTableViewSourceInterface.GetPromotionMissedItemCount ();
				break;
			}

			return totalRows;
		}

		public override UITableViewCell GetCell (UITableView tableView, NSIndexPath indexPath)
		{
			//Surcharge headser cell
			if (shouldShowSurcharge && indexPath.Section == 0) {

				// The surcharge cell is built fresh on each call rather than dequeued. Its button
				// routes to SurchargeButtonTapped.
				SurchargeViewCell  surchargeViewCell = SurchargeViewCell.Create();
				surchargeViewCell.Initialize (UIColorExtensions.GaltatiaGreyBackground (), SurchargeButtonTapped);
				surchargeHeaderText = justCheckingTableViewSourceInterface.SurchargeHeaderText();
				surchargeViewCell.UpdateSurchargeMessage (surchargeHeaderText);
				return  surchargeViewCell;
			} 
			else 
			{
				SectionValue sectionValue = SectionValueForSection (indexPath.Section);
				int itemCount = justCheckingTableViewSourceInterface.GetUnavailableItemsCount ();
				itemCount += justCheckingTableViewSourceInterface.GetPromotionMissedItemCount ();
				// When neither list has items, rows are blank placeholders, and only row 4 carries
				// the no-products message.
				if(itemCount == 0)
				{
					var noCell = tableView.DequeueReusableCell("nilCell");
					if (noCell == null){
						noCell = new UITableViewCell(UITableViewCellStyle.Default, "SuperDepartmentCell");
					}
					
					noCell.TextLabel.Text = string.Empty;
					if (indexPath.Row == 4){	
						noCell.TextLabel.Text = GroceryResources.No_Products_Found_Message;
					}
					
					noCell.TextLabel.TextAlignment = UITextAlignment.Center;
					noCell.TextLabel.TextColor = UIColor.FromRGB(0.478f, 0.478f, 0.478f);
					noCell.TextLabel.Font = UIFont.BoldSystemFontOfSize(16);
					noCell.SelectionStyle = UITableViewCellSelectionStyle.None;
					return noCell;
				}

				// The initialised flag makes delegate setup and field setup run once per cell
				// instance. A reused cell is already set up and skips it.
				JustCheckingTableCell justCheckingCell = (JustCheckingTableCell) tableView.DequeueReusableCell (new NSString("JustCheckingTableCell") , indexPath);
				if (!justCheckingCell.initialised) 
				{
					justCheckingCell.initialised = true;
					justCheckingCell.InitialiseCellWithDelegate (justCheckingTableViewSourceInterface);
					justCheckingCell.SetUpFields ();
				}
				SizeF messageLabelSize = SizeF.Empty;
				int totalUnavailableItems = 0;
				float heightWithoutLabel = 125;
				string showChangesText = string.Empty;
				bool isTextRequired = false;
				bool reduceLabelYCoord = false;
				// Unavailable rows use base 95 and a label width of 300. If RestOfShelf is
				// present, a choose-item row is added and the label height stays 0. Otherwise the
				// label size comes from the delegate, floored at 35. The last unavailable row gets
				// 5 more. Missed-promotion rows keep base 125 with a floored label and never show
				// the choose-item row.
				switch(sectionValue)
				{
				case SectionValue.Unavailable: 
				{
					reduceLabelYCoord = true;
					justCheckingCell.UpdateCell (justCheckingTableViewSourceInterface.GetUnavailableItemForIndex (indexPath.Row),indexPath,true);
					heightWithoutLabel = 95;
					messageLabelSize = new SizeF (300, 0);
					justCheckingCell.SetJustCheckingCellBG ("Images/PLP/product_unavailable_panel.png");
					showChangesText = justCheckingTableViewSourceInterface.GetUnavailableItemForIndex (indexPath.Row).RestOfShelf;
					if (!String.IsNullOrEmpty (showChangesText)) {
						isTextRequired = true;
					} else {
						isTextRequired = false;
						messageLabelSize = justCheckingTableViewSourceInterface.GetLabelSizeForUnavailableItemAtIndex (indexPath.Row);
						if (messageLabelSize.Height < 35) {
							messageLabelSize.Height = 35;
						}
					}
					totalUnavailableItems = justCheckingTableViewSourceInterface.GetUnavailableItemsCount ();
					if (indexPath.Row == totalUnavailableItems - 1) {
						heightWithoutLabel = heightWithoutLabel + 5;
					}
				}
				break;
				case SectionValue.MissedPromotion:
				{
					reduceLabelYCoord = false;
					justCheckingCell.UpdateCell (justCheckingTableViewSourceInterface.GetPromotionMissedItemForIndex (indexPath.Row),indexPath,false);
					messageLabelSize = justCheckingTableViewSourceInterface.GetLabelSizeForPromotionMissedItemAtIndex (indexPath.Row);
					if (messageLabelSize.Height < 35) {
						messageLabelSize.Height = 35;
					}
					justCheckingCell.SetJustCheckingCellBG ("Images/PLP/product_added_to_basket_panel.png");
					showChangesText = justCheckingTableViewSourceInterface.GetPromotionMissedItemForIndex (indexPath.Row).RestOfShelf;
					isTextRequired = false;
				}
				break;
				}
				if (isTextRequired) {
					// With choose-item text, the cell is the base plus 39. The choose-item row
					// sits at y 85 plus the label height and is 49 tall, with its arrow shown.
					// Example: the last unavailable row with RestOfShelf has base 100, so the
					// frame is 139 tall and the row sits at y 85.
					justCheckingCell.Frame = new RectangleF (justCheckingCell.Frame.X, justCheckingCell.Frame.Y, justCheckingCell.Frame.Width, heightWithoutLabel + 39);
					RectangleF chooseItemFrame = justCheckingCell.ChooseItem.Frame;
					justCheckingCell.SetUpChooseItem (GroceryResources.AVOCADO_CHOOSE_DIFFERENT_ITEMS);
					RectangleF chooseItemFramenew = new RectangleF (chooseItemFrame.X, 85 + messageLabelSize.Height , chooseItemFrame.Width, 49);
					justCheckingCell.ShowChooseItemArrow (true);
					if (indexPath.Row == totalUnavailableItems - 1 && indexPath.Section == 0 && totalUnavailableItems != 0) {
						justCheckingCell.SetUpChooseItemFrame (chooseItemFramenew, justCheckingCell.Frame, true);
					} else {
						justCheckingCell.SetUpChooseItemFrame (chooseItemFramenew, justCheckingCell.Frame, false);	
					}

				}
				else
				{
					// Without choose-item text, the cell is the base plus the label height, and
					// the choose-item row collapses to zero height at the base with no arrow.
					// Example: a missed-promotion label of 20 is floored to 35, giving 125 + 35 =
					// 160.
					justCheckingCell.Frame = new RectangleF (justCheckingCell.Frame.X, justCheckingCell.Frame.Y, justCheckingCell.Frame.Width,heightWithoutLabel + messageLabelSize.Height);
					RectangleF chooseItemFrame = justCheckingCell.ChooseItem.Frame;
					justCheckingCell.SetUpChooseItem (GroceryResources.AVOCADO_CHOOSE_DIFFERENT_ITEMS);
					RectangleF chooseItemFramenew = new RectangleF (chooseItemFrame.X, heightWithoutLabel , chooseItemFrame.Width, 0);
					justCheckingCell.ShowChooseItemArrow (false);
					if (indexPath.Row == totalUnavailableItems - 1 && indexPath.Section == 0 && totalUnavailableItems != 0) {
						justCheckingCell.SetUpChooseItemFrame (chooseItemFramenew, justCheckingCell.Frame, true);
					} else {
						justCheckingCell.SetUpChooseItemFrame (chooseItemFramenew, justCheckingCell.Frame, false);	
					}


				}
				//Set the select item label
				if (indexPath.Row == totalUnavailableItems - 1 && indexPath.Section == 0 && totalUnavailableItems != 0) {
					// The final flag is true only for the last unavailable row when the table's
					// first section is the unavailable one, that is, when no surcharge section is
					// shown.
					justCheckingCell.SetMessageLabelSize (messageLabelSize, justCheckingCell.Frame, true);
				} else {
					justCheckingCell.SetMessageLabelSize (messageLabelSize, justCheckingCell.Frame, false);
				}
				justCheckingCell.ReduceMessageLabelYCoord (reduceLabelYCoord);
				justCheckingCell.SelectionStyle = UITableViewCellSelectionStyle.None;
				return justCheckingCell;
			}
		}


		public override float GetHeightForRow (UITableView tableView, NSIndexPath indexPath)
		{
			// Holds whichever count belongs to the row's section, the promotion count included. A
			// zero count selects the 44-point placeholder height below.
			int totalUnavailableItems = 0;
			SectionValue sectionValue = SectionValueForSection (indexPath.Section);
			float heightWithoutLabel = 125;


			SizeF messageLabelSize = SizeF.Empty;
			string showChangesText = string.Empty;
			bool isTextRequired = false;
			//Surcharge headser cell cell
			if (shouldShowSurcharge && indexPath.Section == 0) {
				return 40f;
			}


			switch(sectionValue)
			{
			case SectionValue.ZeroSection: 
			{
				return 40f;
			}
			
			case SectionValue.Unavailable: 
			{
				totalUnavailableItems = justCheckingTableViewSourceInterface.GetUnavailableItemsCount();

				messageLabelSize = new SizeF (300, 0);
				heightWithoutLabel = 95;
				showChangesText = justCheckingTableViewSourceInterface.GetUnavailableItemForIndex (indexPath.Row).RestOfShelf;
				if (!String.IsNullOrEmpty (showChangesText)) {
					isTextRequired = true;
				} else {
					isTextRequired = false;
					messageLabelSize = justCheckingTableViewSourceInterface.GetLabelSizeForUnavailableItemAtIndex (indexPath.Row);
					if (messageLabelSize.Height < 35) {
						messageLabelSize.Height = 35;
					}
				}
				totalUnavailableItems = justCheckingTableViewSourceInterface.GetUnavailableItemsCount();
				if (indexPath.Row == totalUnavailableItems - 1) {
					heightWithoutLabel = heightWithoutLabel + 5;
				}
				}
				break;
			case SectionValue.MissedPromotion: 
			{
				totalUnavailableItems = justCheckingTableViewSourceInterface.GetPromotionMissedItemCount();
				messageLabelSize = justCheckingTableViewSourceInterface.GetLabelSizeForPromotionMissedItemAtIndex (indexPath.Row);
				if (messageLabelSize.Height < 35) {
					messageLabelSize.Height = 35;
				}
				showChangesText = justCheckingTableViewSourceInterface.GetPromotionMissedItemForIndex (indexPath.Row).RestOfShelf;
				isTextRequired = false;
			}
				break;
			}

			if (totalUnavailableItems == 0) {
				return 44;
			}
			if (isTextRequired) {
				heightWithoutLabel = heightWithoutLabel + 39;
			}
			// Must equal the frame height GetCell sets. Example: an unavailable row that is not
			// last, with no RestOfShelf and a label height of 50, gives 95 + 50 = 145.
			return heightWithoutLabel + messageLabelSize.Height;
	
		}
		/// <summary>
		/// The surcharge section matches neither case, so its count stays 0 and it gets no header.
		/// Empty item sections also collapse to 0.
		/// </summary>
		public override float GetHeightForHeader (UITableView tableView, int section)
		{
			int totalUnavailableItems = 0;
			SectionValue sectionValue = SectionValueForSection (section);
			
			switch(sectionValue)
			{
			case SectionValue.Unavailable: 
			{
				totalUnavailableItems = justCheckingTableViewSourceInterface.GetUnavailableItemsCount();
				break;
			}
			case SectionValue.MissedPromotion: 
			{
				totalUnavailableItems = justCheckingTableViewSourceInterface.GetPromotionMissedItemCount();
				break;
			}
			}
			
			if (totalUnavailableItems > 0) {
				
				return 34;
			} else {
				return 0;
			}

		}

		/// <summary>
		/// A new header view is built on each call. Sections outside both cases get empty text on a
		/// clear colour, though their header height is 0.
		/// </summary>
		public override UIView GetViewForHeader (UITableView tableView, int section)
		{
			string headerText = string.Empty;
			UIColor headerColor = UIColor.Clear;
			SectionValue sectionValue = SectionValueForSection (section);
			switch(sectionValue)
			{
			case SectionValue.Unavailable: 
				{
					headerText = GroceryResources.AVOCADO_JUST_CHECKING_UNAVAILABLE;
					headerColor = UIColor.Black;
					break;
				}
			case SectionValue.MissedPromotion: 
				{
					headerText = GroceryResources.AVOCADO_JUST_CHECKING_MISSED_PROMOTIONS;
					headerColor = UIColorExtensions.GaltatiaRed();
					break;
				}
			}

			TableViewHeaderView tableViewHeaderView = new TableViewHeaderView (headerText, headerColor);

			tableViewHeaderView.Initialise ();

			return tableViewHeaderView;
			

		}
		
		public override void Scrolled (UIScrollView scrollView)
		{
			//Navigate scroll delegate implementation
			justCheckingTableViewSourceInterface.Scrolled(lastOffset, scrollView.ContentOffset.Y);
			lastOffset = scrollView.ContentOffset.Y;
		}
		void SurchargeButtonTapped (object sender, EventArgs e)
		{
			justCheckingTableViewSourceInterface.PushSurchargeInformationViewController ();
		}
		//set the section values for the prdouct to be rendered .
		private SectionValue SectionValueForSection(int section){
			// A new SectionValue() equals ZeroSection (0), which is also returned for section
			// numbers outside the mapped range.
			SectionValue sectionValue = new SectionValue();
			if (shouldShowSurcharge) 
			{
				if(section == 0)
				{
					//handle surcharge cell
					sectionValue = SectionValue.ZeroSection;
				}
				else if (section == 1)
				{
					sectionValue = SectionValue.Unavailable;
				} 
				else if (section == 2) 
				{
					sectionValue = SectionValue.MissedPromotion;
				}
			} 
			else 
			{
				if (section == 0) 
				{
					sectionValue = SectionValue.Unavailable;
				} 
				else if (section == 1) 
				{
					sectionValue = SectionValue.MissedPromotion;
				}
			}
			return sectionValue;
		}
	
	}
}
