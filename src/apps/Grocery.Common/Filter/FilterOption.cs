/*
 * Tracks which of the favourite, new-product and special-offer filters are selected, the
 * server-supplied expression for each, and the filters available under each selection seen so far.
 * Initialise runs on the first non-null response only and stores the expressions and a default
 * availability option. UpdateWithRequestResponse works out a selection from the expressions a sent
 * request carried, caches that response's availability for the selection, and makes it current.
 * UpdateCmdParamWithSelectedState writes the stored expressions into an outgoing request.
 * AvailabilityForSelectedState looks up a cached option and falls back to the default.
 */
using System;
using System.Linq;
using CCube.Grocery.Common.DataCmdResponseVOs;
using System.Collections.Generic;
using CCube.Grocery.Common.DataCmdParamVOs.Tactical;

namespace Grocery.Common
{
	public class FilterOption : IFilterOption
	{
		/// <summary>
		/// Guards Initialise so that only the first non-null response sets the expressions and the
		/// default option; later calls change nothing.
		/// </summary>
		private bool initialised = false;
		private string favouriteFilterExpression;
		private string newProductFilterExpression;
		private string specialOfferFilterExpression;
		/// <summary>
		/// Stays null until Initialise runs, so before that AvailabilityForSelectedState returns
		/// null for any selection not yet cached.
		/// </summary>
		FilterAvailabilityOption defaultAvailabilityOption;
		IFilterSelectedState currentSelectedState;
		/// <summary>
		/// Cache with at most one entry per selection, matched by Equals; entries are only ever
		/// added, never replaced or removed.
		/// </summary>
		List<FilterAvailabilityOption> availabilityOptions;

		public FilterOption ()
		{
			availabilityOptions = new List<FilterAvailabilityOption> ();
			currentSelectedState = new FilterSelectedState ();
		}

		public bool IsInitialised {
			get{ return initialised; }
		}
		public string FavouriteFilterExpression {
			get{ return favouriteFilterExpression; }
		}
		public string NewProductFilterExpression {
			get{ return newProductFilterExpression; }
		}
		public string SpecialOfferFilterExpression {
			get{ return specialOfferFilterExpression; }
		}

		public IFilterSelectedState CurrentSelectedState {
			get{ return currentSelectedState; }
		}

		public void Initialise(FilterCmdResponseBase response)
		{
			if (!initialised && response != null) {
				initialised = true;
				FilterSelectedState defaultFilterState = new FilterSelectedState ();
				// The default state is a separate object taken from the selection current at
				// initialisation, which is the constructor's fresh state unless an update ran
				// first.
				defaultFilterState.Initialise (currentSelectedState);
				defaultAvailabilityOption = new FilterAvailabilityOption (defaultFilterState,
					response.IsFavouritesFilterApplicable,
					response.IsFavouritesFilterAvailable,
					response.IsNewProductFilterApplicable,
					response.IsNewProductFilterAvailable,
					response.IsSpecialOffersFilterApplicable,
					response.IsSpecialOffersFilterAvailable);

				// A null or empty expression is stored as an empty string, so after initialisation
				// these getters never return null.
				favouriteFilterExpression = string.IsNullOrEmpty (response.FavouritesFilterExpression) ?
					string.Empty :
					response.FavouritesFilterExpression;

				newProductFilterExpression = string.IsNullOrEmpty (response.NewProductsFilterExpression) ?
					string.Empty :
					response.NewProductsFilterExpression;

				specialOfferFilterExpression = string.IsNullOrEmpty (response.FilterBySpecialOfferNumber) ?
					string.Empty :
					response.FilterBySpecialOfferNumber;
			}
		}

		public FilterAvailabilityOption AvailabilityForSelectedState (FilterSelectedState selectedState)
		{
			FilterAvailabilityOption availableStateOption = availabilityOptions
				.Where (i => i.SelectedState.Equals(selectedState))
				.FirstOrDefault();
			
			if (availableStateOption != null) { 
				return availableStateOption; 
			}
		   // default to the first set of available options in this case...
			return defaultAvailabilityOption;
		}

		void UpdateWithSelectedState(FilterSelectedState selectedState, FilterCmdResponseBase response)
		{
			FilterAvailabilityOption availableStateOption = availabilityOptions
				.Where (i => i.SelectedState.Equals(selectedState))
				.FirstOrDefault();

			// The first response seen for a selection is kept; a later response for the same
			// selection does not refresh the cached availability, though the current selection
			// still changes below.
			if (availableStateOption == null && response != null) { 
				FilterAvailabilityOption availabilityOption = new FilterAvailabilityOption (selectedState,
					response.IsFavouritesFilterApplicable,
					response.IsFavouritesFilterAvailable,
					response.IsNewProductFilterApplicable,
					response.IsNewProductFilterAvailable,
					response.IsSpecialOffersFilterApplicable,
					response.IsSpecialOffersFilterAvailable);
				availabilityOptions.Add (availabilityOption);
			}

			// A new object is built rather than keeping the argument, so the current selection is
			// never the same instance the caller holds.
			currentSelectedState = new FilterSelectedState ();
			currentSelectedState.Initialise (selectedState);
		}

		public void UpdateWithRequestResponse(FilterCommandParamBase filterCmdRequest,
			FilterCmdResponseBase filterCmdResponse,
			IFilterSelectedState updatingFilterSelectedState)
		{
			// A filter counts as selected when the request carried a non-empty expression for it;
			// for example, a favourites expression with the other two empty gives (true, false,
			// false).
			FilterSelectedState defaultFilterState = new FilterSelectedState(!string.IsNullOrEmpty(filterCmdRequest.FavouritesFilterExpression),
				!string.IsNullOrEmpty(filterCmdRequest.NewProductsFilterExpression),
				!string.IsNullOrEmpty(filterCmdRequest.FilterBySpecialOfferNumber));

			UpdateWithSelectedState (defaultFilterState, filterCmdResponse);
		}

		public void UpdateCmdParamWithSelectedState (FilterCommandParamBase filterCmdRequest, IFilterSelectedState selectedState)
		{
			// The argument must be a FilterSelectedState; any other implementation makes this cast
			// yield null, and the first property read then throws.
			FilterSelectedState updatingFilterSelectedState = selectedState as FilterSelectedState;

			// Only selected filters are written; unselected ones keep whatever the request already
			// held, so these flags are never reset to false here.
			if (updatingFilterSelectedState.Favourite) {
				filterCmdRequest.IsFavouritesFilterAvailable = true;
				filterCmdRequest.FavouritesFilterExpression = FavouriteFilterExpression;
			} 

			if (updatingFilterSelectedState.NewProduct) {
				filterCmdRequest.IsNewProductFilterAvailable = true;
				filterCmdRequest.NewProductsFilterExpression = NewProductFilterExpression;
			}

			if (updatingFilterSelectedState.SpecialOffer) {
				filterCmdRequest.IsSpecialOffersFilterAvailable = true;
				filterCmdRequest.FilterBySpecialOfferNumber = SpecialOfferFilterExpression;
			}
		}
	}
}
