/*
 * A table source that lists search history, one row per stored item in a single section. It reads
 * the items from the history controller, resolved from the IOC container on every call rather than
 * cached, so a reload shows the current contents. Row selection and the iPad-only clear button
 * report back through the delegate passed at construction. On iPad, section 0 gets a 34-point
 * header that holds the clear button; on other devices there is no header.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using Galtatia.iOS;
using Galtatia.iOS.UI;
using Galtatia.iOS.Utils;
using Grocery.Common;
using Grocery.Resources;

namespace Grocery.iOS
{
    public class SearchHistoryTableViewSource : UITableViewSource
    {
        private UIButton clearHistoryButton;
        /// <summary>
        /// Reuse identifier shared by dequeuing and cell creation.
        /// </summary>
        private readonly string searchHistoryCellId = "searchHistoryCellId";
        private ISearchHistoryDelegate sourceDelegate;

        /// <summary>
        /// The clear button is built once and kept across header rebuilds, so its tap handler is
        /// attached only once.
        /// </summary>
        private bool buttonInitialised = false;

        public SearchHistoryTableViewSource (ISearchHistoryDelegate sourceDelegate)
        {
            this.sourceDelegate = sourceDelegate;
        }

        public override UITableViewCell GetCell (UITableView tableView, NSIndexPath indexPath)
        {
			// The cast expects every cell reused under this identifier to be an iPhoneSearchCell.
			var cell = (iPhoneSearchCell)tableView.DequeueReusableCell (searchHistoryCellId);
            if (cell == null)
            {
				cell = new iPhoneSearchCell (new NSString (searchHistoryCellId));
            }

            cell.SetAccessibilityId("search_history_item");
            var image = UIImage.FromBundle("Images/Search/search_histror_icon.png");

            // ElementAt walks the sequence to the row index. The row must be below the count that
            // RowsInSection reported from the same controller.
            var historyItem = GroceryIOC.Resolve<ISearchHistoryController>().SearchHistoryItems().ElementAt(indexPath.Row);

		    // Title-cases with the current culture, for example "green apples" becomes "Green
		    // Apples". Words that are entirely upper case are left as they are.
		    var searchTerm = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(historyItem.SearchTerm);

            cell.UpdateCell(image, searchTerm);

            return cell;
        }

        public override int RowsInSection(UITableView tableview, int section)
        {
            var historyControler = GroceryIOC.Resolve<ISearchHistoryController>();
            // A null item list yields zero rows instead of an exception.
            if (historyControler.SearchHistoryItems() != null)
            {
                return historyControler.SearchHistoryItems().Count();
            }

            return 0;
        }

        public override float GetHeightForRow(UITableView tableView, NSIndexPath indexPath)
        {
            return 44f;
        }

        public override float GetHeightForHeader(UITableView tableView, int section)
        {
            if (iOSUtils.IsiPad)
            {
                if(section == 0)
                {
                    return 34f;
                }
            }

            return 0;
        }


        public override UIView GetViewForHeader(UITableView tableView, int section)
        {
            if (iOSUtils.IsiPad)
            {
                if(section == 0)
                {
                    // A new header is built on each call. AddSubview below moves the single shared
                    // button into it, taking it out of any earlier header.
                    TableViewHeaderView headerView = new TableViewHeaderView(GroceryResources.AVOCADO_SEARCH_HISTORY_HEADER, UIColorExtensions.GaltatiaDarkGrey(), new SizeF(378, 34));
                    headerView.Initialise();

                    if (!buttonInitialised)
                    {
                        clearHistoryButton = new UIButton(UIButtonType.Custom);
                        // Placed at x 300 and 64 points wide, so it ends at 364 within the
                        // 378-point-wide header.
                        clearHistoryButton.Frame = new RectangleF(300, 0, 64, 30);

                        clearHistoryButton.Font = UIFontExtensions.HelveticaNeueMediumFont (16);
                        clearHistoryButton.SetTitleColor(UIColorExtensions.GaltatiaTextBlue(), UIControlState.Normal);

                        clearHistoryButton.TouchUpInside += HandleTouchUpInside;
                        clearHistoryButton.SetTitle(GroceryResources.ClearAllLabel, UIControlState.Normal);
                        clearHistoryButton.SetAccessibilityId("clear_searches_text");
                        buttonInitialised = true;
                    }

                    headerView.AddSubview(clearHistoryButton);
                    headerView.BackgroundColor = UIColorExtensions.GaltatiaGreyBackground();
                    return headerView;
                }
            }

            return null;
        }

        void HandleTouchUpInside (object sender, EventArgs e)
        {
            sourceDelegate.ClearHistory();
        }

        public override NSIndexPath WillSelectRow (UITableView tableView, NSIndexPath indexPath)
        {
            var historyControler = GroceryIOC.Resolve<ISearchHistoryController>();

            // The term is looked up by row index before the delegate is told, and returning the
            // index path lets the selection go ahead.
            var searchTerm = historyControler.SearchHistoryItems().ElementAt(indexPath.Row).SearchTerm;
            sourceDelegate.HistoryTermSelected(searchTerm);

            return indexPath;
        }


        public interface ISearchHistoryDelegate
        {
            void HistoryTermSelected(string historyTerm);

            void ClearHistory();
        }
    }
}
