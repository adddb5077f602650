/*
 * Predictive search contract: callers pass a search term, read the resulting items and can
 * subscribe to a parameterless PredictiveItemsUpdated event. Initialise takes a flag that defaults
 * to false when omitted.
 */
using System.Collections.Generic;

namespace Grocery.Common
{
	public interface IPredictiveSearchController
	{
		void Initialise(bool disablePredictiveSearch = false);
		void ReloadPredictiveItems();
		IEnumerable<PredictiveResultItem> PredictiveSearchResults();
		void PredictiveSearch(string searchTerm);
		event PredictiveSearchUpdated PredictiveItemsUpdated;
	}

	public delegate void PredictiveSearchUpdated();
}
