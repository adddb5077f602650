/*
 * Table data source for a fixed two-row choice list, row 0 to substitute and row 1 not to. Cells
 * are SortOptionCell views loaded from a nib and initialised with this source, which passes title
 * and selection queries on to the ISubstituteTableViewSource given at construction. A tapped row's
 * index is reported to that delegate before the table selects it.
 */
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using CCube.Grocery.Entity.Tactical;
using Grocery.Common;
using Galtatia.iOS.UI;
using CCube.IOS.Core.Extensions;
using Grocery.Resources;

namespace Grocery.iOS
{
    public class SubstituteItemTableViewSource : UITableViewSource,SortOptionCell.ISortSubOptionCell
    {
        /// <summary>
        /// Reuse identifier passed to DequeueReusableCell.
        /// </summary>
        private const string SubCellId = "SubCellId";
     
        ISubstituteTableViewSource sourceDelegate;
        public SubstituteItemTableViewSource(ISubstituteTableViewSource sourceDelegate)
        {
            this.sourceDelegate = sourceDelegate;
      
        }
        public override int RowsInSection(UITableView tableview, int section)
        {
           // Two rows in any section, matching the two cases in GetCell.
           return 2;
        }
        public override UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath)
        {
            SortOptionCell cell = tableView.DequeueReusableCell (SubCellId) as SortOptionCell;
            // Only newly loaded cells are initialised; reused cells already hold this source.
            if (cell == null)
            {
                cell = ViewExtensions.LoadViewFromNib ("SortOptionCell" , tableView) as SortOptionCell;
                cell.Initialise (this);
            }
            switch (indexPath.Row)
                {
                    case 0:
                        cell.SetAccessibilityId ("substitue_item_btn");
                        break;
                    case 1:
                        cell.SetAccessibilityId ("not_substitute_item_btn");
                        break;
                }
            // The cell gets its row index, which it can use with TitleForIndex and
            // CurrentSelectedIndex.
            cell.UpdateCell (indexPath.Row);
            return cell;
        }

        public override NSIndexPath WillSelectRow (UITableView tableView, NSIndexPath indexPath)
        {
            // Reports the row before the table selects it; returning the same index path lets the
            // selection go ahead.
            sourceDelegate.SelectIndex (indexPath.Row);
            return indexPath;
        }


        public int CurrentSelectedIndex()
        {
            return sourceDelegate.CurrentSelectedIndex ();
        }

        public string TitleForIndex (int index)
        {
            return sourceDelegate.TitleForIndex (index);
        }
       
        /// <summary>
        /// Implemented by the owner of the choice, which holds the selected index and each row's
        /// title.
        /// </summary>
        public interface ISubstituteTableViewSource
        {
            int CurrentSelectedIndex ();

            void SelectIndex (int index);

            string TitleForIndex (int index);
        }
    }
}
