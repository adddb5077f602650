/*
 * Table source for the predictive search list. Row counts, cells and selections all come from the
 * predictive search controller, which is resolved from GroceryIOC on every call, so they always
 * reflect its current results. Row 0 is special: it has no icon, its case is left unchanged, and
 * on selection only its quoted part is passed on. Other rows show a history or search icon and a
 * title-cased term, and pass the full term to the delegate.
 */
using System;
using MonoTouch.UIKit;
using MonoTouch.Foundation;
using Grocery.Common;
using System.Linq;
using System.Globalization;
using Galtatia.iOS.UI;
using iOSExtensions = Galtatia.iOS.UI.UIViewExtensions;

namespace Grocery.iOS
{
	public class PredictiveTableViewSource : UITableViewSource
    {
        public interface IPredictiveDelegate
        {
            void PredictiveTermSelected(String predictiveTerm);
        }

        /// <summary>
        /// Receives the term chosen in WillSelectRow.
        /// </summary>
        private IPredictiveDelegate sourceDelegate;
        private readonly String predictiveResultCellId = "PredictiveResultCellId";

        public PredictiveTableViewSource(IPredictiveDelegate sourceDelegate)
        {
            this.sourceDelegate = sourceDelegate;
        }
        
        public override UITableViewCell GetCell (UITableView tableView, NSIndexPath indexPath)
        {
            // Reuses cells by identifier, and creates an iPhoneSearchCell when none is queued.
            var cell = (iPhoneSearchCell)tableView.DequeueReusableCell(predictiveResultCellId);
            if (cell == null)
            {
                cell = new iPhoneSearchCell(new NSString(predictiveResultCellId));
            }
            
            cell.SetAccessibilityId ("search_history_item");
            
            var theController = GroceryIOC.Resolve<IPredictiveSearchController>();
            var predictiveResultItem = theController.PredictiveSearchResults().ElementAt(indexPath.Row);
            UIImage iconImage;
            // History items and ordinary suggestions differ only in icon; row 0 gets no icon in
            // either case.
            if (predictiveResultItem.IsHistoryItem)
            {
                if (indexPath.Row == 0)
                    iconImage = null;
                else
                    iconImage = UIImage.FromBundle("Images/Search/search_histror_icon.png");
            }
            else
            {
                if (indexPath.Row == 0)
                    iconImage = null;
                else
                    iconImage = UIImage.FromBundle("Images/Search/search_icon.png");
            }
            
            
            String theTerm;
            // Row 0 keeps its text exactly as given. Other rows are title-cased for the current
            // culture, e.g. "apple juice" becomes "Apple Juice".
            if (indexPath.Row == 0)
                theTerm = predictiveResultItem.Term;
            else
                theTerm = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(predictiveResultItem.Term);
            
            cell.UpdateCell(iconImage, theTerm);
            
            return cell;
        }

        public override int RowsInSection (UITableView tableview, int section)
        {
            var theController = GroceryIOC.Resolve<IPredictiveSearchController>();
            // Null results give zero rows, so no cell is requested while there are no results.
            if (theController.PredictiveSearchResults() != null)
            {
                return theController.PredictiveSearchResults().Count();
            }

            return 0;
        }

        public override float GetHeightForRow (UITableView tableView, NSIndexPath indexPath)
        {
            return 44;
        }

        public override NSIndexPath WillSelectRow (UITableView tableView, NSIndexPath indexPath)
        {
            var theController = GroceryIOC.Resolve<IPredictiveSearchController>();
            
            // The row 0 term must contain a pair of double quotes, and the text between the first
            // two is sent. E.g. a term reading Search for "milk" sends milk.
            if (indexPath.Row == 0)
            {
                var first = theController.PredictiveSearchResults().ElementAt(indexPath.Row).Term;
                var start = first.IndexOf("\"");
                
                var substring = first.Substring(start+1);
                var end =  substring.IndexOf("\"");
                
                var result = substring.Substring(0, end);
                sourceDelegate.PredictiveTermSelected(result);
            }
            else
            {
                sourceDelegate.PredictiveTermSelected (theController.PredictiveSearchResults().ElementAt(indexPath.Row).Term);
            }
            // Returning the same index path lets the selection go ahead.
            return indexPath;
        }
    }
}
