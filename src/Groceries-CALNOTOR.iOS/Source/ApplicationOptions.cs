/*
 * Answers the app's option queries with fixed values: a set of boolean options switched on, two
 * keys for analytics and bug reporting, and zero for every number. Initialise re-applies the
 * selected language culture when more than one language is available. Nothing is read from
 * settings at query time, so changing behaviour means editing the switch statements.
 */
using System;
using CCube.IOS.Core;
using CCube.Common;
using Grocery.Common;
using Galtatia.iOS.UI;


namespace Grocery.iOS
{
    public class ApplicationOptions : IAppOptions
    {

        #region Implementation of IAppOptions

        public event ApplicationOptionUpdatedEvent ApplicationOptionUpdated;

        /// <summary>
        /// Resolves the language controller from the container, so ILanguageController must already
        /// be registered. The culture already selected is passed back to
        /// SetSelectedLanguageCulture, which re-applies it. With a single language this step is
        /// skipped.
        /// </summary>
        public void Initialise()
        {
        
			ILanguageController languageController = GroceryIOC.Resolve<ILanguageController>();
			if (languageController.MultipleLanguagesAvailable())
			{
				languageController.SetSelectedLanguageCulture(languageController.GetSelectedLanguageCulture());
			}
        }

        /// <summary>
        /// Only the options listed return true. Every other value falls to the default and returns
        /// false, including any value added to ApplicationOption later.
        /// </summary>
        public  bool GetApplicationOption(ApplicationOption option)
        {
            switch (option)
            {
                case ApplicationOption.SkipFavouritesHub:
                    return true;
                case ApplicationOption.HideChangeAddress:
                    return true;
					case ApplicationOption.SupportMultipleLanguages:
						return true;
					case ApplicationOption.HideFavouritesFiltersAndHub:
						return true;
					case ApplicationOption.HideStoreLocator:
						return true;
					case ApplicationOption.HideSubstituteAndPickerNote:
						return true;
				case ApplicationOption.FirstUpdateEventOccurred:
						return true;
				case ApplicationOption.HideBookASlotInAmendMode:
					return true;
				case ApplicationOption.UseProductDetailAPI:
					return true;
				case ApplicationOption.DisableDeleteFavourites:
					return true;
				case ApplicationOption.DisabledOrderPLPSortFilter:
					return true;
				default:
                    return false;
            }

        }

        const string BugsenseSettingKey = "BugsenseProductionKey";

		const string BugsenseDebugkey = "YOUR_BUGSENSE_API_KEY";
		
        const string AnalyticsSettingKey = "OmnitureProductionAppKey";
        /// <summary>
        /// Only the analytics and bug-report values have a key. Any other ApplicationString returns
        /// String.Empty, so callers must handle an empty string.
        /// </summary>
        public  string GetApplicationString(ApplicationString applicationString)
        {
            switch (applicationString)
            {
				case ApplicationString.AnalysticsKey:
					return "YOUR_OMNITURE_REPORT_SUITE";
				case ApplicationString.BugsenseKey:
					return BugsenseDebugkey;
            }
            return String.Empty;
        }

        /// <summary>
        /// Every ApplicationNumber value returns 0, whatever option is asked for.
        /// </summary>
        public  int GetApplicationNumber(ApplicationNumber option)
        {
            return 0;
        }

        #endregion
    }
}
