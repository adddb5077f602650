/*
 * Supplies sections, rows, headers and footers for the refine table and turns taps into calls on
 * an IIGHSRefineTableViewSource delegate. Section 0 lists five sort choices, section 1 is a
 * "filter by" header with no rows, and every later section is a filter category that the delegate
 * returns at index section minus FixedSectionCount. Header and footer views are built once in the
 * constructor and cached in arrays indexed by table section, so the delegate's section count has
 * to stay the same while this source is in use. A collapsed category shows at most
 * ExpandingRowLimit rows, and its "view all" footer flips IsExpanded on the display item and asks
 * the delegate to reload that section.
 */
using System;

using CCube.Core.Common;
using CCube.Grocery.Entity.Tactical;
using CCube.IOS.Core.Extensions;

using MonoTouch.Foundation;
using MonoTouch.UIKit;

using Grocery.Common;
using Grocery.iOS;
using Grocery.Resources;

using Galtatia.iOS.UI;
using Galtatia.iOS.Utils;

namespace Grocery.CALNOTOR.Shared
{
    /// <summary>
    /// Also serves as the sort cells' callback target, forwarding their queries to the delegate.
    /// </summary>
    public class CALNOTORRefineTableViewSource : UITableViewSource, SortOptionCell.ISortSubOptionCell
    {
        #region IIGHSRefineTableViewSource Interface

        /// <summary>
        /// Filter section indices exchanged through this interface are zero-based, meaning table
        /// section minus FixedSectionCount; sort indices are row numbers 0 to 4.
        /// </summary>
        public interface IIGHSRefineTableViewSource
        {
            Int32 CurrentSelectedIndex();
            void SelectIndex(Int32 index);
            String SortTitleForIndex(Int32 index);

            void ToggleIndex(Int32 section, Int32 index);
            Int32 FilterSectionsCount();
            CALNOTORFilterSectionDisplayItem DisplayItemForSection(Int32 section);

            void ReloadTableViewSection(Int32 section);
        }

        #endregion

        #region Private Constants

        /// <summary>
        /// A collapsed category shows this many rows, and only categories with more bins than this
        /// get a view-all footer.
        /// </summary>
        private const Int32 ExpandingRowLimit = 2;
        /// <summary>
        /// Sections 0 (sort) and 1 (filter header) precede the filter categories.
        /// </summary>
        private const Int32 FixedSectionCount = 2;
        /// <summary>
        /// Used for every row, for category headers and for footers.
        /// </summary>
        private const Single AvailableHeight = 44f;

        private const String SortCellId       = "SortCellId";
        private const String SortCellNibName  = "SortOptionCell";
        private const String FilterCellId     = "CALNOTORFilterCellId";

        /// <summary>
        /// Must agree with the five accessibility-id cases in GetCell and with the delegate's
        /// index-to-sort mapping.
        /// </summary>
        private const Int32 NumberOfSortByRows = 5;

        #endregion

        #region Private Members

        private IIGHSRefineTableViewSource sourceDelegate;
        /// <summary>
        /// Entries are null for categories without a header; UIKit then shows no custom view for
        /// them.
        /// </summary>
        private UIView[] headerViewArray;
        private CategoryFooterView[] footerViewArray;
        /// <summary>
        /// When true, section 0 reports no rows and a zero header height, hiding the sort choices.
        /// </summary>
        private bool hideSortBy = false;

        #endregion

        #region Constructors

        public CALNOTORRefineTableViewSource(IIGHSRefineTableViewSource sourceDelegate, bool hideSortBy)
        {
            this.sourceDelegate = sourceDelegate;
            this.hideSortBy = hideSortBy;
            // The delegate must already hold its filter sections here, because the cached arrays
            // are sized from FilterSectionsCount at this point.
            this.CreateHeaderFooterViews();
        }

        #endregion
        #region Private Methods

        private void CreateHeaderFooterViews()
        {
            // For example, 3 filter categories give 5 sections, with array slots 0 to 4.
            Int32 sectionCount = FixedSectionCount + this.sourceDelegate.FilterSectionsCount();

            this.headerViewArray = new UIView[sectionCount];
            this.footerViewArray = new CategoryFooterView[sectionCount];

            // Section 0 - Sort By
            TableViewHeaderView headerView = new TableViewHeaderView(GroceryResources.SortHeaderLabel);
            headerView.Initialise();
            this.headerViewArray[0] = headerView;
            this.footerViewArray[0] = null;

            // Section 1 - Filter By
            headerView = new TableViewHeaderView(GroceryResources.FilterHeaderLabel);
            headerView.Initialise();
            this.headerViewArray[1] = headerView;
            this.footerViewArray[1] = null;

            // Section 2 onwards - filter categories
            for (Int32 section = FixedSectionCount; section < sectionCount; ++section)
            {
                // The table section is converted to the delegate's zero-based index; section 2
                // asks for item 0.
                CALNOTORFilterSectionDisplayItem displayItem = this.sourceDelegate.DisplayItemForSection(section - FixedSectionCount);
                UIView headerViewInner = null;
                CategoryFooterView footerView = null;

                if (displayItem != null)
                {
                    // Only categories with a section header get a header view and can get a
                    // footer; the others leave both slots null, and GetHeightForFooter reads a
                    // null slot as zero height.
                    if (displayItem.HasSectionHeader == true)
                    {
                        CategoryHeaderView categoryHeaderView = new CategoryHeaderView(displayItem);
                        categoryHeaderView.Initialise();
                        headerViewInner = categoryHeaderView;



                        // The decision uses SectionBinCount, not the number of display rows: a bin
                        // count of 5 gets a footer, while 2 does not.
                        if (displayItem.SectionBinCount > ExpandingRowLimit)
                        {
                            CategoryFooterView categoryFooterView = new CategoryFooterView();
                            // The button's Tag becomes this table section, which is how
                            // HandleFooterPressed finds the footer again.
                            categoryFooterView.Initialise(section, HandleFooterPressed);
                            footerView = categoryFooterView;
                        }
                    }
                }

                this.headerViewArray[section] = headerViewInner;
                this.footerViewArray[section] = footerView;
            }
        }

        /// <summary>
        /// A single handler is shared by all footers; the pressed button's Tag identifies the
        /// section.
        /// </summary>
        private void HandleFooterPressed(object sender, EventArgs e)
        {
            UIButton viewAllButton = sender as UIButton;

            if (viewAllButton != null)
            {
                // The Tag is the table section, so it indexes footerViewArray directly, and
                // SectionIndex minus FixedSectionCount gives the delegate index.
                CategoryFooterView categoryFooterView = this.footerViewArray[viewAllButton.Tag];
                CALNOTORFilterSectionDisplayItem filterSectionDisplayItem = this.sourceDelegate.DisplayItemForSection(categoryFooterView.SectionIndex - FixedSectionCount);

                // The title and the flag both take the negation of the old IsExpanded, so a
                // collapsed section switches to "view less" as it expands.
                categoryFooterView.SetViewExpanded(!filterSectionDisplayItem.IsExpanded);
                filterSectionDisplayItem.IsExpanded = !filterSectionDisplayItem.IsExpanded;
                // The reload makes RowsInSection run again with the new IsExpanded value.
                this.sourceDelegate.ReloadTableViewSection(viewAllButton.Tag);
            }
        }

        #endregion

        #region Inherited Methods

        public override int NumberOfSections(UITableView tableView)
        {
            return (FixedSectionCount + this.sourceDelegate.FilterSectionsCount());
        }

        /// <summary>
        /// Row counts follow the section's role; for example, a collapsed category with 7 options
        /// shows 2 rows, one with 1 option shows 1, and an expanded one shows all 7.
        /// </summary>
        public override int RowsInSection(UITableView tableview, int section)
        {
            if (section == 0)
            {
                if (hideSortBy)
                {
                    return 0;
                }

                return NumberOfSortByRows;
            }
            if (section == 1)
            {
                // The filter header section exists only for its header view.
                return 0;
            }

            CALNOTORFilterSectionDisplayItem filterSectionDisplayItem = this.sourceDelegate.DisplayItemForSection(section - FixedSectionCount);
            if (filterSectionDisplayItem != null)
            {
                if (filterSectionDisplayItem.IsExpanded == false)
                {
                    // This is the smaller of the limit and the option count, so short categories
                    // are not padded.
                    return (ExpandingRowLimit <= filterSectionDisplayItem.FilterDisplayItems.Count ? ExpandingRowLimit : filterSectionDisplayItem.FilterDisplayItems.Count);
                }

                return filterSectionDisplayItem.FilterDisplayItems.Count;
            }

            return 0;
        }

        public override UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath)
        {
            if (indexPath.Section == 0)
            {
                SortOptionCell cell = tableView.DequeueReusableCell(SortCellId) as SortOptionCell;

                // A nib is loaded only when no reusable cell exists, and Initialise runs only for
                // such new cells.
                if (cell == null)
                {
                    cell = ViewExtensions.LoadViewFromNib(SortCellNibName, tableView) as SortOptionCell;
                    cell.Initialise(this);
                }

                // The accessibility id depends on the row position, which matches the sort order
                // indices 0 to 4.
                switch(indexPath.Row)
                {
                    case 0:
                    cell.SetAccessibilityId("default_btn");
                    break;
                    case 1:
                    cell.SetAccessibilityId("lowtohigh_btn");
                    break;
                    case 2:
                    cell.SetAccessibilityId("hightolow_btn");
                    break;
                    case 3:
                    cell.SetAccessibilityId("atoz_btn");
                    break;
                    case 4:
                    cell.SetAccessibilityId("ztoa_btn");
                    break;
                }

                cell.UpdateCell(indexPath.Row);

                return cell;
            }

            if (indexPath.Section == 1) // empty cell
            {
                return null;
            }

            CALNOTORFilterSectionDisplayItem filterSectionDisplayItem = this.sourceDelegate.DisplayItemForSection(indexPath.Section - FixedSectionCount);
            // Rows beyond the option list yield no cell instead of indexing past the list.
            if (filterSectionDisplayItem.FilterDisplayItems.Count > indexPath.Row)
            {
                CALNOTORFilterDisplayItem filterDisplayItem = filterSectionDisplayItem.FilterDisplayItems[indexPath.Row];
                CALNOTORFilterOptionCell cell = tableView.DequeueReusableCell(FilterCellId) as CALNOTORFilterOptionCell;

                if (cell == null)
                {
                    cell = ViewExtensions.LoadViewFromNib("CALNOTORFilterOptionCell", tableView) as CALNOTORFilterOptionCell;
                    cell.Initialise(this.sourceDelegate);
                    // Clipping keeps cell content inside the fixed 44-point row height.
                    cell.ClipsToBounds = true;
                }

                cell.SetAccessibilityId("title");

                // Options are indented when their category shows a header.
                cell.UpdateCell(filterDisplayItem, filterSectionDisplayItem.HasSectionHeader);

                return cell;
            }

            return null;
        }

        /// <summary>
        /// Taps are routed before UIKit selects the row. Section 1 has no rows, so every other
        /// tapped section is a filter category mapped to its delegate index. Returning the index
        /// path lets the selection go ahead.
        /// </summary>
        public override NSIndexPath WillSelectRow(UITableView tableView, NSIndexPath indexPath)
        {
            if (indexPath.Section == 0)
            {
                this.sourceDelegate.SelectIndex(indexPath.Row);
            }
            else
            {
                this.sourceDelegate.ToggleIndex(indexPath.Section - FixedSectionCount, indexPath.Row);
            }
            

            return indexPath;
        }

        public override float GetHeightForRow(UITableView tableView, NSIndexPath indexPath)
        {
            return CALNOTORRefineTableViewSource.AvailableHeight;
        }

        /// <summary>
        /// Heights are 0 for a hidden sort section, 34 for the two fixed headers, 44 for categories
        /// with a header and 0 otherwise.
        /// </summary>
        public override float GetHeightForHeader(UITableView tableView, int section)
        {
            if (hideSortBy && section == 0)
            {
                return 0;
            }

            if (section < FixedSectionCount)
            {
                return 34;
            }

            CALNOTORFilterSectionDisplayItem filterSectionDisplayItem = this.sourceDelegate.DisplayItemForSection(section - FixedSectionCount);
            if (filterSectionDisplayItem != null)
            {
                if (filterSectionDisplayItem.HasSectionHeader == true)
                {
                    return CALNOTORRefineTableViewSource.AvailableHeight;
                }
            }

            return 0;
        }

        public override float GetHeightForFooter(UITableView tableView, int section)
        {
            // A footer slot is filled only for headed categories above the row limit, so all other
            // sections get no footer space.
            if (footerViewArray[section] == null)
            {
                return (0f);
            }
            return (CALNOTORRefineTableViewSource.AvailableHeight);
        }

        public override UIView GetViewForHeader(UITableView tableView, int section)
        {
            return (headerViewArray[section]);
        }
        public override UIView GetViewForFooter(UITableView tableView, int section)
        {
            return (footerViewArray[section]);
        }

        #endregion

        #region ISortSubOptionCell

        /// <summary>
        /// Sort cells ask here which row is checked and what each row says; both questions go to
        /// the delegate.
        /// </summary>
        public Int32 CurrentSelectedIndex()
        {
            return (this.sourceDelegate.CurrentSelectedIndex());
        }

        public String TitleForIndex(Int32 index)
        {
            return (this.sourceDelegate.SortTitleForIndex(index));
        }

        #endregion

    }
}
