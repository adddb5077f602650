/*
 * Lets product providers keep a sort order and filter selection in line with server responses.
 * SortFilterOption holds the committed sort order and filter option. A filter option is resolved
 * from GroceryIOC when the object is created and again on each Reset. The paged and unpaged
 * abstract providers wrap one SortFilterOption each. Their Update methods first record a pending
 * sort and filter, and when a request parameter is built those pending values are stamped onto it.
 * Only a successful response moves them into the committed option, so a failed request leaves the
 * previous sort and filter in place.
 */
using CCube.Core.DataCmdParamVOs;
using CCube.Core.Controller;
using CCube.Core.ActionVOs;
using Galtatia.Common.Providers;
using CCube.Grocery.Entity.Tactical;
using CCube.Grocery.Common.DataCmdParamVOs.Tactical;
using CCube.Grocery.Common.DataCmdResponseVOs;
using CCube.Core.Database;
using CCube.Core.Common;


namespace Grocery.Common
{
	#region SortFilterOption
	public class SortFilterOption
	{
		private SortOrder currentSortOrder;
		private IFilterOption currentFilterOption;

		public SortFilterOption ()
		{
			currentSortOrder = SortOrder.Default;
			// Starts with the default sort order and a filter option taken from GroceryIOC; Reset
			// repeats exactly these two steps.
			currentFilterOption = GroceryIOC.Resolve<IFilterOption>();
		}

		// accessors
		public SortOrder CurrentSortOrder 
		{ 
			get { return currentSortOrder; } 
		}

		public IFilterOption CurrentFilterOption
		{
			get { return currentFilterOption; }
		}

		public void Reset()
		{
			currentSortOrder = SortOrder.Default;
			currentFilterOption = GroceryIOC.Resolve<IFilterOption>();
		}

		public void ResetSortOrder()
		{
			currentSortOrder = SortOrder.Default;
		}

		// update filteroption at Providerlevel. 
		public void UpdateSortFilterOption(ActionResponse response,IFilterSelectedState updatingFilterSelectedState)
		{

			// A null response or a non-zero status code leaves both the sort order and the filter
			// option as they were.
			if (response !=null) 
			{
				if (response.ResponseVO.StatusCode == 0)
				{
					FilterCmdResponseBase cmdResp = response.ResponseVO as FilterCmdResponseBase;
					FilterCommandParamBase cmdParam = response.ReqParamVO as FilterCommandParamBase;

					// The committed sort order comes from the request parameters rather than the
					// response, so it matches what was asked for once the server accepts it.
					currentSortOrder = cmdParam.SortBy;

					// The first successful response initialises the filter option from the
					// response alone. Later responses merge the request, the response and the
					// selection that was being applied.
					if (!currentFilterOption.IsInitialised) {
						currentFilterOption.Initialise (cmdResp);
					} else {
						currentFilterOption.UpdateWithRequestResponse (cmdParam,cmdResp,updatingFilterSelectedState);
					}
				}
			}
		}

		// update filter command parameter with selected options and sortby 
		public void UpdateCmdParamWithSortFilterOption(FilterCommandParamBase  sortFilterParam, SortOrder sortOrder, IFilterSelectedState selectedState)
		{
			// The sort order is always stamped when a parameter is given. The filter fields are
			// touched only when a selection is supplied.
			if (sortFilterParam != null)
				sortFilterParam.SortBy = sortOrder;

			if (selectedState != null) {
				currentFilterOption.UpdateCmdParamWithSelectedState(sortFilterParam,selectedState);
			}
		}
	}
	#endregion

	#region SortFilterPagedProductProvider
	/// <summary>
	/// Paged variant: each sort or filter change restarts at page 1, because earlier pages were
	/// fetched with a different sort or filter.
	/// </summary>
	public abstract class SortFilterPagedProductProvider : PagedProductProvider, ISortFilterProvider
	{
		/// <summary>
		/// These pending values travel with the request in flight; the committed values stay in
		/// currentSortFilterOption until a successful response arrives.
		/// </summary>
		protected SortOrder updatingSortOrder;
		protected IFilterSelectedState updatingFilterSelectedState;

		#region abstract methods
		public abstract FilterCommandParamBase CreateSortFilterPagedCmdParam(int page);
		#endregion

		protected SortFilterOption currentSortFilterOption = new SortFilterOption();

		protected SortFilterPagedProductProvider(bool includeOffers):base(includeOffers)
		{
			
		}

		#region ISortFilterProvider implementations

		/// <summary>
		/// Calls base.Update directly, skipping this class's Update override, because that override
		/// would reset the sort and filter just chosen back to defaults.
		/// </summary>
		public virtual void UpdateSelectedSortFilter(SortOrder sortOrder, IFilterSelectedState selectedState)
		{
			updatingSortOrder = sortOrder;
			updatingFilterSelectedState = selectedState;
			updatingPage = 1;
			base.Update(false);
		}

		public virtual void UpdateSortOrder(SortOrder sortOrder)
		{
			updatingSortOrder = sortOrder;
			// Changes only the sort order and reuses the committed filter selection.
			updatingFilterSelectedState = currentSortFilterOption.CurrentFilterOption.CurrentSelectedState;
			updatingPage = 1;
			base.Update(false);
		}

		public virtual void UpdateSelectedFilters(IFilterSelectedState selectedState)
		{
			// Changes only the filters and reuses the committed sort order.
			updatingSortOrder = currentSortFilterOption.CurrentSortOrder;
			updatingFilterSelectedState = selectedState;
			updatingPage = 1;
			base.Update(false);
		}

		public SortOrder CurrentSortOrder()
		{
			return currentSortFilterOption.CurrentSortOrder;
		}

		public IFilterOption CurrentFilterOption()
		{
			return currentSortFilterOption.CurrentFilterOption;
		}

		#endregion

		#region override virtual methods
		/// <summary>
		/// The subclass builds the page-specific parameter, and the pending sort and filter are
		/// then applied to it.
		/// </summary>
		public override DataCmdParamVO CreatePagedDataCmdParam(int page)
		{
			FilterCommandParamBase CmdParam = CreateSortFilterPagedCmdParam(page);
			currentSortFilterOption.UpdateCmdParamWithSortFilterOption(CmdParam,updatingSortOrder,updatingFilterSelectedState);

			return CmdParam;
		}

		protected override void HandleCommandResponse (ActionResponse response)
		{
			if (response != null) 
			{
				// The base handler runs first; sort and filter state is committed only on status
				// 0.
				base.HandleCommandResponse (response);

				if (response.ResponseVO.StatusCode == 0) 
				{
					currentSortFilterOption.UpdateSortFilterOption(response,updatingFilterSelectedState);
				}
			}
		}

		/// <summary>
		/// A plain Update always drops any chosen sort and filter, because Reset restores the
		/// defaults before the request is built.
		/// </summary>
		public override void Update (bool forceApi)
		{
			// rehydrate with static filteroption
			currentSortFilterOption.Reset();  

			updatingSortOrder = currentSortFilterOption.CurrentSortOrder;
			updatingFilterSelectedState = currentSortFilterOption.CurrentFilterOption.CurrentSelectedState;

			base.Update(forceApi);
		}

		public override void Reset()
		{
			base.Reset ();
			currentSortFilterOption.Reset();
		}

		/// <summary>
		/// Clears only the committed sort order; pending values and the filter option are left
		/// unchanged.
		/// </summary>
		public void ResetSortOrder()
		{
			currentSortFilterOption.ResetSortOrder();
		}
		#endregion


	}
	#endregion

	#region SortFilterProductProvider
	/// <summary>
	/// Unpaged variant with the same pending and committed flow, but with no page to reset.
	/// </summary>
	public abstract class SortFilterProductProvider : ProductProvider, ISortFilterProvider
	{
		protected SortOrder updatingSortOrder;
		protected IFilterSelectedState updatingFilterSelectedState;

		#region abstract methods
		public abstract FilterCommandParamBase CreateSortFilterCmdParam();
		#endregion

		protected SortFilterOption currentSortFilterOption = new SortFilterOption();

		protected SortFilterProductProvider(bool includeOffers):base(includeOffers)
		{

		}

		#region ISortFilterProvider implementations
		/// <summary>
		/// Like the paged version, it bypasses the local Update override so the chosen values are
		/// not reset.
		/// </summary>
		public virtual void UpdateSelectedSortFilter(SortOrder sortOrder, IFilterSelectedState selectedState)
		{
			updatingSortOrder = sortOrder;
			updatingFilterSelectedState = selectedState;
			base.Update(false);
		}

		public virtual void UpdateSortOrder(SortOrder sortOrder)
		{
			updatingSortOrder = sortOrder;
			updatingFilterSelectedState = currentSortFilterOption.CurrentFilterOption.CurrentSelectedState;
			base.Update(false);
		}

		public virtual void UpdateSelectedFilters(IFilterSelectedState selectedState)
		{
			updatingSortOrder = currentSortFilterOption.CurrentSortOrder;
			updatingFilterSelectedState = selectedState;
			base.Update(false);
		}

		public SortOrder CurrentSortOrder()
		{
			return currentSortFilterOption.CurrentSortOrder;
		}

		public IFilterOption CurrentFilterOption()
		{
			return currentSortFilterOption.CurrentFilterOption;
		}

		#endregion

		#region override virtual methods
		/// <summary>
		/// Builds the subclass parameter, then applies the pending sort and filter to it.
		/// </summary>
		protected override DataCmdParamVO CreateDataCmdParam()
		{
			FilterCommandParamBase CmdParam = CreateSortFilterCmdParam();
			currentSortFilterOption.UpdateCmdParamWithSortFilterOption(CmdParam,updatingSortOrder,updatingFilterSelectedState);

			return CmdParam;
		}

		protected override void HandleCommandResponse (ActionResponse response)
		{
			if (response != null) 
			{
				base.HandleCommandResponse (response);

				if (response.ResponseVO.StatusCode == 0) 
				{
					currentSortFilterOption.UpdateSortFilterOption(response,updatingFilterSelectedState);
				}
			}
		}

		public override void Update (bool forceApi)
		{
			// rehydrate with static filteroption
			currentSortFilterOption.Reset();  

			updatingSortOrder = currentSortFilterOption.CurrentSortOrder;
			updatingFilterSelectedState = currentSortFilterOption.CurrentFilterOption.CurrentSelectedState;

			base.Update(forceApi);
		}

		public override void Reset()
		{
			base.Reset ();
			currentSortFilterOption.Reset();
		}
		#endregion
	}
	#endregion



}
