/*
 * Suggests completions for a typed search term by merging the current user's stored past searches
 * with a per-culture list of general food items read from an XML properties file. Initialise
 * records whether general items are used and starts their background load; until that load
 * succeeds, searches return only history. Each PredictiveSearch call cancels the previous search's
 * token, filters on a pool thread, then stores the list, prepends an entry for the typed term and
 * raises PredictiveItemsUpdated. Callers read the stored list through PredictiveSearchResults once
 * the event fires.
 */
using System;
using CCube.Core.Common;
using System.IO;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using System.Xml.Serialization;
using System.Threading;
using CCube.Core.Database;
using SQLite;
using System.Globalization;

namespace  Grocery.Common
{
	public class PredictiveSearchController: IPredictiveSearchController, IDisposable
	{
		/// <summary>
		/// The placeholder takes the culture name, e.g. "en-GB" gives "GeneralFoodItemsen-GB.xml";
		/// without a language controller it becomes "GeneralFoodItems.xml".
		/// </summary>
		const string generalFoodItemFile = "GeneralFoodItems{0}.xml";

		List<PredictiveResultItem> predictiveSearchResults = new List<PredictiveResultItem>();
		/// <summary>
		/// Stays null until a load completes successfully, so a failed load leaves searches with
		/// history only.
		/// </summary>
		List<GeneralFoodItem> generalFoodItems = null;

		CancellationTokenSource predictiveSearchToken = null;

		// event handling

		public event PredictiveSearchUpdated PredictiveItemsUpdated;

		/// <summary>
		/// Used as the format for the first result entry; "{0}" shows the term unchanged.
		/// </summary>
		string searchStringFormat = "";

		bool disabledPredictiveSearch = false;

		public PredictiveSearchController ()
		{
		}

		public void Initialise (bool disablePredictiveSearch = false)
		{
			disabledPredictiveSearch = disablePredictiveSearch;

			ReloadPredictiveItems ();
		}

		public void ReloadPredictiveItems ()
		{
			// When disabled, neither the food list nor the format is loaded here, though each
			// search still refreshes the format.
			if (!disabledPredictiveSearch) {
				LoadGeneralFoodItems ();

				UpdateSearchStringFormat ();
			}
		}

		void LoadGeneralFoodItems ()
		{
			string filename = FilenameForCurrentLangauge ();

			// FromCurrentSynchronizationContext throws when the calling thread has no context,
			// which is why console apps use the default scheduler.
			Task<List<GeneralFoodItem>>.Factory.StartNew (() =>

				{
					TextReader reader = CoreContext.CoreContextManager.FileManager.GetPropertiesFileStream(filename);
					XmlSerializer serializer = new XmlSerializer (typeof(GeneralFoodItems));
					GeneralFoodItems foodItemsDocument = (GeneralFoodItems)serializer.Deserialize (reader);

					return foodItemsDocument.Items;
				}, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).ContinueWith (
                        t => generalFoodItems = t.Result,
                        CancellationToken.None,
                        TaskContinuationOptions.OnlyOnRanToCompletion,
                        Constants.IsConsoleApp ? TaskScheduler.Default : TaskScheduler.FromCurrentSynchronizationContext ());
		}

		void UpdateSearchStringFormat ()
		{
			// If no grocery controller is registered, the previous format string is kept.
			if (GroceryIOC.Resolve<IGroceryController> (null) != null) {
				searchStringFormat = GroceryIOC.Resolve<IGroceryController> (null).GroceryControlDelegate ().ResourceService().GetLocalisationString ("SEARCHSTRINGFORMAT");
			}

			if (string.IsNullOrEmpty (searchStringFormat)) {
				searchStringFormat = "{0}";
			}
		}

		string FilenameForCurrentLangauge ()
		{
			var langController = GroceryIOC.Resolve<ILanguageController> (null);

			string filename = string.Format (generalFoodItemFile, "");

			if (langController != null) {
				CultureInfo cultureInfo = langController.GetSelectedLanguageCulture ();

				// file names use the full xxx-XX culture name
				string langCountryName = cultureInfo.Name;

				filename = string.Format (generalFoodItemFile, langCountryName);
			}

			return filename;
		}

		public void PredictiveSearch (string searchTerm)
		{
			CancelPredictiveSearch ();
			// Cancelling the old source stops its pending continuation from publishing stale
			// results.
			predictiveSearchToken = new CancellationTokenSource ();

			Task<List<PredictiveResultItem>>.Factory.StartNew (
				() =>

				{
					// trim and prefix a space so matches start at a word
					searchTerm = " " + searchTerm.Trim();

					// Shared lock for the data database; ToList at the end forces every lazy query
					// to run while it is held.
					lock (DBManager.DBLocker[DatabaseMode.Data])
					{
                        ISearchHistoryController searchHistoryController = GroceryIOC.Resolve<ISearchHistoryController>(null);

                        string userId = GroceryIOC.Resolve<IGroceryController>().UserId();
                        // Typing this as IEnumerable makes the Contains filter below run in memory
                        // over the user's rows.
                        IEnumerable<SearchHistoryItem> historyItems = DBManager.DBConnection(DatabaseMode.Data).Table<SearchHistoryItem>().Where(x => x.UserId == userId).OrderBy(x => x.SearchTerm);

                        // The leading space matches only at word starts: " app" matches "green
                        // apple" but not "pineapple".
                        var queryRecent = from x in historyItems
                                      where (" " + x.SearchTerm.ToLower()).Contains(searchTerm.ToLower())
                                      select x;

						// Capped at the history controller's maximum and flagged true as history
						// entries.
						var resultRecent = queryRecent.Take (searchHistoryController.SearchHistoryResultMaximum ()).Select (x => new PredictiveResultItem (x.SearchTerm.ToLower (), true));

						IEnumerable<PredictiveResultItem> resultGeneralList = new List<PredictiveResultItem> ();
						if (!disabledPredictiveSearch && generalFoodItems != null) {
							var foundItems = generalFoodItems.FindAll (i => (" " + i.Name.ToLower ()).Contains (searchTerm.ToLower ()));
							var queryGeneral = from x in foundItems
								orderby x.Weighting descending
								select x;

							// At most 50 general items, highest Weighting first.
							int maxNumber = 50;

							resultGeneralList = queryGeneral.Select (x => new PredictiveResultItem (x.Name.ToLower (), false)).Take (maxNumber);
						}

						// History entries come first, so Distinct keeps them over general items
						// the comparer treats as equal.
						return resultRecent.Concat (resultGeneralList).Distinct (new PredictiveResultItemComparer ()).ToList ();
					}
				}, predictiveSearchToken.Token, TaskCreationOptions.None, TaskScheduler.Default)
			.ContinueWith (
					t =>
					{
                        UpdateSearchStringFormat();
						
                        predictiveSearchResults = new List<PredictiveResultItem>(t.Result);
                        // The format is applied to the trimmed, original-case term, e.g. "  Milk "
                        // with "{0}" gives "Milk" at index 0.
                        predictiveSearchResults.Insert(0, new PredictiveResultItem(string.Format(searchStringFormat, searchTerm.Trim()), false));
						
						OnPredictiveItemsUpdated();
					},
					predictiveSearchToken.Token,
					TaskContinuationOptions.OnlyOnRanToCompletion,
                    Constants.IsConsoleApp ? TaskScheduler.Default : TaskScheduler.FromCurrentSynchronizationContext()
			);
		}

		public IEnumerable<PredictiveResultItem> PredictiveSearchResults ()
		{
			return predictiveSearchResults;
		}

		void CancelPredictiveSearch ()
		{
			if (predictiveSearchToken != null) {
				predictiveSearchToken.Cancel ();
				predictiveSearchToken = null;
			}
		}

		#region eventhandling

		// event handling
		void OnPredictiveItemsUpdated ()
		{
			// Handler exceptions are logged instead of faulting the continuation.
			if (this.PredictiveItemsUpdated != null) {
				try {
					this.PredictiveItemsUpdated ();	
				} catch (Exception ex) {
					CoreContext.CoreContextManager.Logger.LogMessage (CCube.Core.Logger.LogTypes.Error, CCube.Core.Logger.LogLevels.Standard, string.Format ("*** Exception in PredictiveSearchController PredictiveItemsUpdated event :{0}", ex.Message));
				}
			}
		}

		void IDisposable.Dispose ()
		{
			// Only the latest search's token source is held, so only it is disposed here.
			if (predictiveSearchToken != null) {
				predictiveSearchToken.Dispose();
				predictiveSearchToken = null;
			}
		}

		#endregion
	}

}
