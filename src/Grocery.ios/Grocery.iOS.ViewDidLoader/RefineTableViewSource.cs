namespace Grocery.iOS
{
	using System;
	using MonoTouch.Dialog.Utilities;
	using SDWebImage;
	using MonoTouch.UIKit;
	using Common;
	using CCube.IOS.Core.Extensions;
	using Galtatia.iOS.UI;
	using MonoTouch.Foundation;
	using MonoTouch.CoreGraphics;

	/// <summary>
	/// Refine table view source.
	/// </summary>
	public class RefineTableViewSource : UITableViewSource, SortOptionCell.ISortSubOptionCell
	{
		/// <summary>
		/// The size of cells
		/// </summary>
		private const float AvailableHeight = 44.0f;

		/// <summary>
		/// The sort cells identifier
		/// </summary>
		private const string SortCellId = "SortCellId";

		/// <summary>
		/// The sort cells nib name.
		/// </summary>
		private const string SortCellNibName = "SortOptionCell";

		/// <summary>
		/// The filter cell identifier
		/// </summary>
		private const string FilterCellId = "FilterCellId";

		/// <summary>
		/// The number of rows required.
		/// </summary>
		private const int NumberOfRows = 5;

		/// <summary>
		/// The source delegate
		/// </summary>
		private readonly IRefineTableViewSource sourceDelegate;
		private bool hideSortBy = false;
		/// <summary>
		/// hideSortBy hides the sort section through zero rows and a zero header height. The
		/// section count stays 2, so section 1 is always the filter section.
		/// </summary>
		public RefineTableViewSource(IRefineTableViewSource sourceDelegate,bool hideSortBy)
		{
			this.sourceDelegate = sourceDelegate;
			this.hideSortBy = hideSortBy;
		}
		public override int NumberOfSections(UITableView tableView)
		{
			return 2;
		}

		/// <summary>
		/// Required UITableViewSource method to get number of available rows.
		/// </summary>
		/// <returns>Returns the number of rows.</returns>
		/// <param name="tableview">The UITableView requesting this information.</param>
		/// <param name="section">section index.</param>
		public override int RowsInSection(UITableView tableview, int section)
		{
			if(section == 0){
				if(hideSortBy)
				{
					return 0;
				}
				// Five rows, matching the five accessibility ids set in GetCell for rows 0 to 4.
				return NumberOfRows;
			}
			else
			{
				// Three filter rows. Their row indices are passed unchanged to the delegate's
				// filter methods.
				return 3;
			}
		}

		/// <summary>
		/// Required UITableViewSource method to get a table cell for a given position.
		/// </summary>
		/// <returns>Returns a UITableViewCell against a given position.</returns>
		/// <param name="tableView">tableview causing this request.</param>
		/// <param name="indexPath">Position in the table at which this information is needed.</param>
		public override UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath)
		{
			if (indexPath.Section == 0)
			{
				// Initialise runs only for freshly loaded cells, since reused cells keep their
				// earlier setup. Per-row content comes from UpdateCell on every call.
				var cell = tableView.DequeueReusableCell(SortCellId) as SortOptionCell;
					
				if (cell == null)
				{
					cell = ViewExtensions.LoadViewFromNib(SortCellNibName, tableView) as SortOptionCell;
					// Sort cells receive this source, which forwards CurrentSelectedIndex and
					// TitleForIndex to the delegate.
					cell.Initialise(this);
				}

				switch (indexPath.Row)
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
			else
			{
				var cell = tableView.DequeueReusableCell(FilterCellId) as FilterOptionCell;

				if (cell == null)
				{
					cell = ViewExtensions.LoadViewFromNib("FilterOptionCell", tableView) as FilterOptionCell;
					cell.Initialise(sourceDelegate);
					// Filter rows can be given height 0, so clipping keeps their content from
					// drawing over neighbouring rows.
					cell.ClipsToBounds = true;
				}
				cell.SetAccessibilityId("title");

				cell.UpdateCell(indexPath.Row);
				return cell;
			}
		}

		/// <summary>
		/// Allows for an action to be taken when the indexed cell is selected.
		/// </summary>
		/// <returns>Returns an index of a selected cell.</returns>
		/// <param name="tableView">tableview causing this request.</param>
		/// <param name="indexPath">Position in the table at which this information is needed.</param>
		public override NSIndexPath WillSelectRow(UITableView tableView, NSIndexPath indexPath)
		{
			// A sort row selects one index. A filter row toggles its own state independently.
			if (indexPath.Section == 0)
			{
				sourceDelegate.SelectIndex(indexPath.Row);
			}
			else
			{
				sourceDelegate.ToggleIndex (indexPath.Row);
			}

			// Returning the same path lets the table go ahead with the selection.
			return indexPath;
		}

		/// <summary>
		/// Gets the height for the table cell.
		/// </summary>
		/// <returns>Returns the height of the cell.</returns>
		/// <param name="tableView">tableview causing this request.</param>
		/// <param name="indexPath">Position in the table at which this information is needed.</param>
		public override float GetHeightForRow(UITableView tableView, NSIndexPath indexPath)
		{
			if (indexPath.Section == 0)
			{
				return AvailableHeight;
			}
			else
			{
				// An unavailable filter is collapsed to height 0 rather than removed. This keeps
				// row indices aligned with the delegate's filter indices.
				var status = sourceDelegate.FilterAvailabilityForIndex (indexPath.Row);
				if(status.Applicable)
				{
					return AvailableHeight;
				}
				else
				{
					return 0;
				}
			}
		}

		/// <summary>
		/// Gets the height for the header.
		/// </summary>
		/// <returns>The height for header.</returns>
		/// <param name="tableView">Table view.</param>
		/// <param name="section">Section.</param>
		public override float GetHeightForHeader(UITableView tableView, int section)
		{
			// Zero for the hidden sort section, 34 points for every other header.
			if(section == 0 && hideSortBy)
			{
				return 0;
			}
			return 34;
		}

		/// <summary>
		/// Gets the view for header.
		/// </summary>
		/// <returns>The view for header.</returns>
		/// <param name="tableView">Table view.</param>
		/// <param name="section">Section.</param>
		public override UIView GetViewForHeader(UITableView tableView, int section)
		{
			string title = string.Empty;
			if (section == 0)
			{
				title = Resources.GroceryResources.SortHeaderLabel;
			}
			else
			{
				title = Resources.GroceryResources.FilterHeaderLabel;
			}

			// A new header view is built on each call, not reused.
			var header = new TableViewHeaderView(title);
			header.Initialise();
			return header;
		}

		public int CurrentSelectedIndex()
		{
			return sourceDelegate.CurrentSelectedIndex();
		}

		public string TitleForIndex(int index)
		{
			return sourceDelegate.SortTitleForIndex(index);
		}

		/// <summary>
		/// Defines methods needed to control the logic behind the methods
		/// called from the cell.
		/// </summary>
		public interface IRefineTableViewSource
		{
			/// <summary>
			/// Gets the currently selected index.
			/// </summary>
			/// <returns>Returns the index of the currently selected option.</returns>
			int CurrentSelectedIndex();

			/// <summary>
			/// Selects the index.
			/// </summary>
			/// <param name="index">Index to be selected.</param>
			void SelectIndex(int index);

			/// <summary>
			/// Gets the title for the sorting row at index.
			/// </summary>
			/// <returns>The sort title for index.</returns>
			/// <param name="index">Index.</param>
			string SortTitleForIndex(int index);

			/// <summary>
			/// Gets the title for the filtering row at index.
			/// </summary>
			/// <returns>The filter title for index.</returns>
			/// <param name="index">Index.</param>
			string FilterTitleForIndex(int index);

			/// <summary>
			/// Determines if a filter index is set.
			/// </summary>
			/// <returns><c>true</c>, if selected for index was filtered, <c>false</c> otherwise.</returns>
			/// <param name="index">Index need to be checked.</param>
			bool FilterSelectedForIndex(int index);

			/// <summary>
			/// Gets the filter availability for index.
			/// </summary>
			/// <returns>Returns the filter availability for the given index.</returns>
			/// <param name="index">Index.</param>
			FilterAvailability FilterAvailabilityForIndex(int index);

			/// <summary>
			/// Toggles the filter state at the given index.
			/// </summary>
			/// <param name="index">Index to be toggled.</param>
			void ToggleIndex(int index);
		}
	}
	
}
