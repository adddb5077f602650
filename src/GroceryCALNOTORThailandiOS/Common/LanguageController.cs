/*
 * Reads a region's language, currency and time-zone settings from an XML properties file and
 * applies the user's chosen culture across the app. Initialise must run first because it fills
 * languageSettings, and while that field is null most getters fall back to defaults (false, 0,
 * null or the thread default culture). The chosen language is kept in a cached LanguageData
 * record: GetSelectedLanguageCulture reads it and SetSelectedLanguage writes it. Both Initialise
 * and SetSelectedLanguage end in InitialiseSelectedCulture, and a th-TH culture gets its day and
 * month names replaced before it is applied.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using MonoTouch.Foundation;
using Grocery.Resources;
using CCube.Core.Common;
using CCube.Core.Connector;
using System.Globalization;
using System.Linq;

namespace Grocery.Common
{
    public class LanguageController : ILanguageController
    {
        private const string LanguageSettingsFilename = "LanguageSettings.xml";
        private const string ThaiCulture = "th-TH";
        //Language Settings data
        private LanguageSettings languageSettings = null;
        /// <summary>
        /// Built in Initialise from the configured whole-hour offset, and stays null if the
        /// settings failed to load.
        /// </summary>
        private TimeZoneInfo timeZoneInfo = null;
        private CultureInfo selectedLanaguageCulture = null;

        public LanguageController()
        {

        }

        /// <summary>
        /// Any exception is only written to the console, so languageSettings keeps its previous
        /// value (null on first load), which every caller treats as having no settings.
        /// </summary>
        private void LoadLanguageSettings(string settingsFilename)
        {            
            try
            {
                var settingsFile = CoreContext.CoreContextManager.FileManager.GetPropertiesFileStream(settingsFilename);
                var serialiser = new XmlSerializer(typeof(LanguageSettings));
                languageSettings = (LanguageSettings)serialiser.Deserialize(settingsFile);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("{0}", ex.Message);
            }
        }

        /// <summary>
        /// Overwrites the culture's name tables in place and returns the same instance. The day
        /// arrays have seven entries, Sunday first. The month arrays have thirteen entries with the
        /// last one empty, because DateTimeFormatInfo expects a thirteenth month slot.
        /// </summary>
        private CultureInfo CreateThaiNames(CultureInfo culture)
        {
            culture.DateTimeFormat.AbbreviatedDayNames = new string[] { "อา.", "จ.", "อ.", "พ.", "พฤ.", "ศ.", "ส." };
            culture.DateTimeFormat.DayNames = new string[] { "วันอาทิตย์", "วันจันทร์", "วันอังคาร", "วันพุธ", "วันพฤหัสบดี", "วันศุกร์", "วันเสาร์" };
            culture.DateTimeFormat.MonthGenitiveNames = new string[] { "มกราคม", "กุมภาพันธ์", "มีนาคม", "เมษายน", "พฤษภาคม", "มิถุนายน", "กรกฎาคม", "สิงหาคม", "กันยายน", "ตุลาคม", "พฤศจิกายน", "ธันวาคม", "" };
            culture.DateTimeFormat.MonthNames = new string[] { "มกราคม", "กุมภาพันธ์", "มีนาคม", "เมษายน", "พฤษภาคม", "มิถุนายน", "กรกฎาคม", "สิงหาคม", "กันยายน", "ตุลาคม", "พฤศจิกายน", "ธันวาคม", "" };
            culture.DateTimeFormat.AbbreviatedMonthNames = new string[] { "ม.ค.", "ก.พ.", "มี.ค.", "เม.ย.", "พ.ค.", "มิ.ย.", "ก.ค.", "ส.ค.", "ก.ย.", "ต.ค.", "พ.ย.", "ธ.ค.", "" };
            culture.DateTimeFormat.AbbreviatedMonthGenitiveNames = new string[] { "ม.ค.", "ก.พ.", "มี.ค.", "เม.ย.", "พ.ค.", "มิ.ย.", "ก.ค.", "ส.ค.", "ก.ย.", "ต.ค.", "พ.ย.", "ธ.ค.", "" };

            return culture;
        }

        /// <summary>
        /// If loading fails nothing else runs, so neither the culture nor the time zone is set.
        /// </summary>
        public void Initialise()
        {
            LoadLanguageSettings(LanguageSettingsFilename);
            
            if (languageSettings != null)
            {
                //Loaded settings, initialise, and determine the current culture.
                var culture = GetSelectedLanguageCulture();
                // Nothing is cached yet, for example on first launch, so SetSelectedLanguage both
                // stores the default and applies it.
                if (culture == null)
                {
                    SetSelectedLanguage(languageSettings.DefaultLanguage);
                }
                else
                {
                    // A cached language is only applied here, and is not written back to the
                    // cache.
                    InitialiseSelectedCulture(culture.Name.Equals(ThaiCulture) ? CreateThaiNames(culture) : culture);
                }

                // The offset is in whole hours, so a UTCOffset of 7 gives a +07:00 zone with no
                // daylight-saving rules.
                timeZoneInfo = TimeZoneInfo.CreateCustomTimeZone("GaltatiaTimeZone", new TimeSpan(languageSettings.UTCOffset, 0, 0), "GaltatiaTimeZone", "GaltatiaTimeZone");
            }
        }

        public bool MultipleLanguagesAvailable()
        {
            if (languageSettings != null)
                return languageSettings.MultipleLanguagesAvailable;

            //Multiple languages not available
            return false;
        }

        /// <summary>
        /// Builds a new CultureInfo on every call, and the constructor throws if the configured
        /// name is not a known culture.
        /// </summary>
        public CultureInfo GetCurrencyCulture()
        {
            if (languageSettings != null)
                return new CultureInfo(languageSettings.CurrencyCulture);

            //Return the current culture
            return CultureInfo.DefaultThreadCurrentCulture;
        }

        public int UTCOffset()
        {
            if (languageSettings != null)
                return languageSettings.UTCOffset;

            //Return  0
            return 0;
        }

        /// <summary>
        /// Null until Initialise has loaded the settings.
        /// </summary>
        public TimeZoneInfo GetTimeZoneInfo()
        {
            if(timeZoneInfo != null)
                return timeZoneInfo;

            //Return null
            return null;
        }

        public float CurrencyMaximum()
        {
            if(languageSettings != null)
                return languageSettings.MaxCurrency;

            //Return 0
            return 0;
        }

        /// <summary>
        /// Returns the settings' own list rather than a copy, so a caller's changes show up in
        /// later calls.
        /// </summary>
        public List<Language> Languages()
        {
            if(languageSettings != null)
                return languageSettings.Languages;

            //return  null
            return null;
        }

        /// <summary>
        /// Returns null when nothing is cached, and Initialise reads that as "use the default". A
        /// stored name that is not a known culture makes the constructor throw.
        /// </summary>
        public CultureInfo GetSelectedLanguageCulture()
        {
            LanguageData languageData = CacheHandler.Instance().GetCachedData<LanguageData>();

            CultureInfo selectedCulture = null;
            if (languageData != null)
            {
                selectedCulture = new CultureInfo(languageData.SelectedLanguage);
            }

            return selectedCulture;
        }

        /// <summary>
        /// A null argument is ignored. Otherwise the culture's Name goes through
        /// SetSelectedLanguage, so caching and the Thai name replacement happen the same way for
        /// both entry points.
        /// </summary>
        public void SetSelectedLanguageCulture(CultureInfo selectedLanguageCulture)
        {
            if (selectedLanguageCulture != null)
            {
                SetSelectedLanguage(selectedLanguageCulture.Name);
            }
        }

        /// <summary>
        /// Reuses the existing cached record so that its Id stays the same. The cache write comes
        /// before the CultureInfo constructor, so a name that the constructor rejects is still
        /// stored.
        /// </summary>
        public void SetSelectedLanguage(string language)
        {
            LanguageData languageData = CacheHandler.Instance().GetCachedData<LanguageData>();
            //Create a picker data if one cannot be found
            if (languageData == null)
            {
                languageData = new LanguageData();
            }

            //Set the culture data
            languageData.SelectedLanguage = language;

            CacheHandler.Instance().SetCachedData<LanguageData>(languageData);

            var culture = new CultureInfo(language);
            //If there is a Thai language selection then change the names to Thai language
            if (language.Equals(ThaiCulture))
            {
                culture = CreateThaiNames(culture);
            }            

            InitialiseSelectedCulture(culture);

        }

        /// <summary>
        /// Returns the first configured language whose CultureName differs from the cached choice.
        /// For example, with th-TH selected and the languages [th-TH, en-US], it returns en-US. It
        /// returns null if there are no settings, no cached data or no other language.
        /// </summary>
        public Language LanguageToSwitch()
        {
            if (languageSettings != null)
            {
                LanguageData languageData = CacheHandler.Instance().GetCachedData<LanguageData>();

                if (languageData != null)
                {
                    var language = languageSettings.Languages.Where(i => i.CultureName != languageData.SelectedLanguage).FirstOrDefault();
                    return language;
                }
            } 

            return null;    
        }

        /// <summary>
        /// Compares against DefaultLanguage instead of the cached choice, so the result does not
        /// depend on what the user selected.
        /// </summary>
        public Language OtherLanguage()
        {
            Language language = null;
            if(languageSettings != null)
                language = languageSettings.Languages.Where(i => i.CultureName != languageSettings.DefaultLanguage).FirstOrDefault();          

            return language;
        }

        /// <summary>
        /// Returns null when no configured language has a CultureName equal to DefaultLanguage.
        /// </summary>
        public Language DefaultLanguage()
        {
            Language language = null;
            if (languageSettings != null)
                language = languageSettings.Languages.Where(i => i.CultureName == languageSettings.DefaultLanguage).FirstOrDefault();

            return language;
        }

        /// <summary>
        /// Both resource classes receive the culture so that string lookups use it. The thread
        /// defaults make date and number formatting follow it.
        /// </summary>
        private void InitialiseSelectedCulture(CultureInfo culture)
        {
            GroceryResources.Culture = culture;
            Galtatia.Common.Resources.CommonResources.Culture = culture;

            CultureInfo.DefaultThreadCurrentCulture = culture;
            CultureInfo.DefaultThreadCurrentUICulture = culture;
        }
    }
}
