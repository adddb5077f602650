/*
 * Keeps the current facet filter state for a product listing and moves it between filter service
 * responses and outgoing requests. Initialise seeds the state once from the first non-null
 * response. UpdateWithRequestResponse rebuilds the state from each later response and merges back
 * the facets the user had selected. UpdateCmdParamWithSelectedState writes the selected facets of
 * a state into the request as comma-separated id lists, one list per category.
 */
using System.Collections.Generic;
using CCube.Grocery.Common.DataCmdParamVOs.Tactical;
using CCube.Grocery.Common.DataCmdResponseVOs;
using CCube.Grocery.Entity.Tactical;
using Grocery.Common;
using CCube.Grocery.Common.DataCmdParamVOs;

namespace Grocery.Common
{
	/// <summary>
	/// International Grocery Home Service filter option
	/// </summary>
	public class CALNOTORFilterOption : IFilterOption
	{
		/// <summary>
		/// Null until Initialise or UpdateWithRequestResponse receives a non-null response.
		/// </summary>
		private IFilterSelectedState currentSelectedState;

		// flag to ensure that InitialiseWithFilterCommandResponse is actioned once
		// per instance
		private bool initialised = false;

		/// <summary>
		/// Initializes a new instance of the <see cref="Grocery.Common.CALNOTORFilterOption"/> class.
		/// </summary>
		public CALNOTORFilterOption()
		{
		}

		public bool IsInitialised
		{
			get
			{
				return initialised;
			}
		}
		
		public IFilterSelectedState CurrentSelectedState
		{
			get
			{
				return currentSelectedState;
			}
		}
		
		public void Initialise(FilterCmdResponseBase filterCmdResponse)
		{
			// A null response leaves the option uninitialised, so a later call can still seed it;
			// after the first success, every later call is ignored.
			if (!initialised && filterCmdResponse != null)
			{
				initialised = true;

				currentSelectedState = new CALNOTORFilterSelectedState(filterCmdResponse.Facets);
			}
		}

		public void UpdateWithRequestResponse(FilterCommandParamBase filterCmdRequest, FilterCmdResponseBase filterCmdResponse, IFilterSelectedState updatingFilterSelectedState)
		{
			if (filterCmdResponse == null)
			{
				return;
			}

			CALNOTORFilterSelectedState newIGHSelectedState = new CALNOTORFilterSelectedState(filterCmdResponse.Facets);
			
			// The list read below is the same list this state exposes, so the merge that follows
			// edits the new current state in place.
			currentSelectedState = newIGHSelectedState;

			// now get the facet categories in response so that we can update UI with the last selected one
			List<FacetCategoryEntity> categoriesResponse = newIGHSelectedState.FacetCategories;

			// carry the selected facets of the updating selected state
			// over to the new current selected state
			if (updatingFilterSelectedState != null)
			{
				CALNOTORFilterSelectedState filterSelectedStateUpdatingCALNOTOR = updatingFilterSelectedState as CALNOTORFilterSelectedState;

				foreach (FacetCategoryEntity category in filterSelectedStateUpdatingCALNOTOR.FacetCategories)
				{
					foreach (FacetEntity facet in category.Facets)
					{
						if (facet.IsSelected)
						{
							// Example: the updating state has Brand facet 12 selected and the
							// response holds Brand facets 5 and 9; no facet 12 is found, so a copy
							// is appended, giving 5, 9, 12. Had facet 9 been the selected one, the
							// response's facet 9 would only be marked selected.
							FacetCategoryEntity categoryResponse = categoriesResponse.Find(i => { return (i.Category == category.Category); });

							if (categoryResponse == null)
							{
								// A category missing from the response is created empty, so the
								// selected facet is appended to it below.
								categoryResponse = new FacetCategoryEntity();
								categoryResponse.Category = category.Category;
								categoriesResponse.Add(categoryResponse);
							}
							else
							{
								FacetEntity facetResponse = categoryResponse.Facets.Find(i => { return (i.FacetId == facet.FacetId); });

								if (facetResponse != null)
								{
									// make sure it is selected

									if (facetResponse.IsSelected == false)
									{
										facetResponse.IsSelected = true;
									}

									// Skips the append below, so a facet already present in the
									// response is not added twice.
									continue;
								}
							}

							categoryResponse.Facets.Add(new FacetEntity(facet));
						}
					}
				}
			}
		}

		public void UpdateCmdParamWithSelectedState(FilterCommandParamBase filterCmdRequest, IFilterSelectedState selectedState)
		{
			// A null state, or one of another type, adds nothing; the request's existing values
			// are kept and appended to, not cleared.
			if (selectedState != null)
			{
				CALNOTORFilterSelectedState igHomeServiceSelectedState = selectedState as CALNOTORFilterSelectedState;
				
				if (igHomeServiceSelectedState != null)
				{
					// insert all selected facets into the command
					foreach (FacetCategoryEntity facetCategory in igHomeServiceSelectedState.FacetCategories)
					{
						foreach (FacetEntity facetEntity in facetCategory.Facets)
						{
							if (facetEntity.IsSelected)
							{
								AddFacetToRequest(filterCmdRequest, facetCategory, facetEntity);
							}
						}
					}
				}
			}
		}
		
		private void AddFacetToRequest(FilterCommandParamBase filterCmdRequest, FacetCategoryEntity category, FacetEntity facet)
		{
			// Facets of categories with any other name are left out of the request.
			if (category.Category == "Department")
			{
				filterCmdRequest.Department = AddFacetIdToRequestParameter(filterCmdRequest.Department, facet.FacetId.ToString());
			}
			else if (category.Category == "Shelf")
			{
				filterCmdRequest.Shelf = AddFacetIdToRequestParameter(filterCmdRequest.Shelf, facet.FacetId.ToString());
			}
			else if (category.Category == "Aisle")
			{
				filterCmdRequest.Aisle = AddFacetIdToRequestParameter(filterCmdRequest.Aisle, facet.FacetId.ToString());
			}
			else if (category.Category == "Brand")
			{
				filterCmdRequest.Brand = AddFacetIdToRequestParameter(filterCmdRequest.Brand, facet.FacetId.ToString());
			}
			else if (category.Category == "Promotion")
			{
				filterCmdRequest.Promotion = AddFacetIdToRequestParameter(filterCmdRequest.Promotion, facet.FacetId.ToString());
			}
		}

		private string AddFacetIdToRequestParameter(string existingParam, string facetId)
		{
			if (!string.IsNullOrEmpty(existingParam))
			{
				// Example: an existing "4" and id "8" give "4,8"; a null or empty existing value
				// gives just "8".
				existingParam = existingParam + "," + facetId;
			}
			else
			{
				existingParam = facetId;
			}

			return existingParam;
		}
	}
}
