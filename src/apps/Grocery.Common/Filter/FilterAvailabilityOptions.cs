/*
 * Pairs a filter selection with the availability of the favourite, new-product and special-offer
 * filters under that selection. Each filter gets its own FilterAvailability built from an
 * applicable flag and an available flag. All four members are read-only after construction.
 */
using CCube.Common;

namespace Grocery.Common
{
	public class FilterAvailabilityOption
	{
		FilterSelectedState selectedState;
		FilterAvailability favouriteAvailability;
		FilterAvailability newProductAvailability;
		FilterAvailability specialOfferAvailability;

		public FilterAvailabilityOption (FilterSelectedState selectedState,
		                                 bool favouriteApplicable,
		                                 bool favouriteAvailable,
		                                 bool newProductApplicable,
		                                 bool newProductAvailable,
		                                 bool specialOfferApplicable,
		                                 bool specialOfferAvailable)
		{
			// Keeps a new FilterSelectedState initialised from the argument instead of the
			// caller's object, so later changes to the caller's instance do not reach this option.
			this.selectedState = new FilterSelectedState();
			this.selectedState.Initialise (selectedState);

			favouriteAvailability = new FilterAvailability (favouriteApplicable, favouriteAvailable);
			newProductAvailability = new FilterAvailability (newProductApplicable, newProductAvailable);
			specialOfferAvailability =new FilterAvailability (specialOfferApplicable, specialOfferAvailable);
		}
		public FilterSelectedState SelectedState {
			get{ return selectedState; }
		}

		public FilterAvailability FavouriteAvailability {
			get{ return favouriteAvailability; }
		}
		public FilterAvailability NewProductAvailability {
			get{ return newProductAvailability; }
		}
		public FilterAvailability SpecialOfferAvailability {
			get{ return specialOfferAvailability; }
		}
	}
}
