/*
 * Shows the time slots for one day as a table with two sections, morning and afternoon. The day
 * index is fixed at construction, and every query goes through it to the IDaySlotProvider. Slot
 * lists and the current selection live in the provider, not here. A tap is reported back through
 * SlotSelected, and GetCell reads the selection again when it draws each cell. Section numbers are
 * cast straight to DaySection, and the header list is built morning first, so section numbers,
 * enum values and header order have to line up.
 */
using CCube.Grocery.Entity;
using Grocery.Common;
using Grocery.Resources;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Grocery.iOS
{
    public class DaySlotsTableViewSource : UITableViewSource
    {
        #region Constants

        private const string SlotTableViewCellId = "SlotTableViewCellId";

        #endregion

        #region Delegate

        /// <summary>
        /// The provider owns the slot lists and the selection for every day; this source only reads
        /// them and reports taps.
        /// </summary>
        public interface IDaySlotProvider
        {
            void SlotSelected(int dayIndex, DaySection section, int slotIndex);
            /// <summary>
            /// GetCell treats a return of -1 as nothing selected and otherwise reads the section
            /// from the out parameter.
            /// </summary>
            int SelectedSlotIndexForDayIndex(int dayIndex, out DaySection daySection);
            bool SlotsAvailableForIndex(int dayIndex);
            IEnumerable<Slot> MorningSlotsForIndex(int dayIndex);
            IEnumerable<Slot> AfternoonSlotsForIndex(int dayIndex);
        }

        #endregion

        #region Private Variables

        /// <summary>
        /// Passed unchanged to every provider call, so one source instance only ever shows one day.
        /// </summary>
        private int daySlotIndex;
        private IDaySlotProvider daySlotProvider;
        /// <summary>
        /// Holds the morning header at index 0 and the afternoon header at index 1;
        /// GetViewForHeader indexes it directly by section number.
        /// </summary>
        private List<UIView> headerViews = new List<UIView>();

        #endregion

        #region Constructors

        public DaySlotsTableViewSource(IDaySlotProvider daySlotProvider, int daySlotIndex)
        {
            this.daySlotProvider = daySlotProvider;
            this.daySlotIndex = daySlotIndex;

            TableViewHeaderView v;

            v = new TableViewHeaderView(GroceryResources.Avocado_Morning_Header);
            v.Initialise();
            headerViews.Add(v);

            v = new TableViewHeaderView(GroceryResources.Avocado_Afternoon_Header);
            v.Initialise();
            headerViews.Add(v);
        }

        #endregion

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
            if (disposing)
            {
                this.daySlotProvider = null;
                if (this.headerViews != null)
                {
                    this.headerViews.Clear();
                    this.headerViews = null;
                }
            }
		}

        #region Delegate Methods

        /// <summary>
        /// Asks the provider for the list afresh on each call, so it has no cache to go stale. It
        /// returns null for any section other than Morning or Afternoon. ElementAt throws if
        /// slotIndex is past the end of the list.
        /// </summary>
        private Slot SlotForSectionWithIndex(DaySection section, int slotIndex)
        {
            Slot slot = null;
            if (section == DaySection.Morning)
            {
                slot = daySlotProvider.MorningSlotsForIndex(daySlotIndex).ElementAt<Slot>(slotIndex);
            }
            else if (section == DaySection.Afternoon)
            {
                slot = daySlotProvider.AfternoonSlotsForIndex(daySlotIndex).ElementAt<Slot>(slotIndex);
            }
            return slot;
        }

        public override UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath)
        {
            // A new cell is created when the table has none to reuse or when the reused one is not
            // a SlotTableViewCell.
            SlotTableViewCell cell = tableView.DequeueReusableCell(SlotTableViewCellId) as SlotTableViewCell;

            if (cell == null)
            {
                cell = SlotTableViewCell.Create();
            }

            Slot slot = SlotForSectionWithIndex((DaySection)indexPath.Section, indexPath.Row);
            if (slot != null)
            {
                DaySection selectedSection;
                int selectedSlotIndex = daySlotProvider.SelectedSlotIndexForDayIndex(daySlotIndex, out selectedSection);
                // A cheapest slot gets HighlightCheapestSlot instead of Initialise, and Update
                // runs after either one.
                if (slot.cheapestSlot)
                {
                    cell.HighlightCheapestSlot();
                }
                else
                {
                    cell.Initialise();
                }
                // True only for the exact selected cell. For example, if the provider reports row
                // 2 in Afternoon, only Afternoon row 2 is marked and Morning row 2 is not.
                cell.Update(slot, (selectedSlotIndex != -1 && indexPath.Section == (int)selectedSection && selectedSlotIndex == indexPath.Row));
            }

            return cell;
        }

        public override int RowsInSection(UITableView tableview, int section)
        {
            if (section == (int)DaySection.Morning)
            {
                // A null list counts as zero rows; the provider is queried twice here.
                return daySlotProvider.MorningSlotsForIndex(daySlotIndex) != null ? daySlotProvider.MorningSlotsForIndex(daySlotIndex).Count<Slot>() : 0;
            }
            else if (section == (int)DaySection.Afternoon)
            {
                return daySlotProvider.AfternoonSlotsForIndex(daySlotIndex) != null ? daySlotProvider.AfternoonSlotsForIndex(daySlotIndex).Count<Slot>() : 0;
            }
            return 0;
        }

        public override int NumberOfSections(UITableView tableView)
        {
            // With no slots the table shows no sections or headers at all. Otherwise it always
            // shows both sections, even when one of them is empty.
            return daySlotProvider.SlotsAvailableForIndex(daySlotIndex) ? 2 : 0;
        }

        /// <summary>
        /// Only available slots are reported to the provider. indexPath is returned in every case,
        /// so the table still selects the row it was given.
        /// </summary>
        public override NSIndexPath WillSelectRow(UITableView tableView, NSIndexPath indexPath)
        {
            Slot slot = SlotForSectionWithIndex((DaySection)indexPath.Section, indexPath.Row);
            if (slot != null && slot.Available)
            {
                daySlotProvider.SlotSelected(daySlotIndex, (DaySection)indexPath.Section, indexPath.Row);
            }
                
            return indexPath;
        }

        public override UIView GetViewForHeader(UITableView tableView, int section)
        {
            return headerViews[section];
        }

        public override float GetHeightForHeader(UITableView tableView, int section)
        {
            // Every header uses the morning header's height, so both headers are assumed to be the
            // same size.
            return headerViews[0].Frame.Height;
        }

        #endregion
    }
}
