/*
 * Holds the two data shapes behind LanguageController. LanguageData is a SQLite-mapped row that
 * stores the user's chosen culture name. LanguageSettings holds the XML-deserialised regional
 * configuration in private fields hidden from the debugger, and exposes them through plain get/set
 * properties that XmlSerializer fills by name.
 */
using System.Collections.Generic;
using System.Diagnostics;
using SQLite;

namespace Grocery.Common
{
    public class LanguageData
    {
        /// <summary>
        /// SQLite assigns Id on insert, and SelectedLanguage holds a culture name such as th-TH.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string SelectedLanguage { get; set; }
    }

     /// <summary>
     /// No field has an initialiser, so elements missing from the XML leave false, null or 0, and a
     /// missing Languages element leaves the list null.
     /// </summary>
     public class LanguageSettings
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool multipleLanguagesAvailable;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string defaultLanguage;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string currencyCulture;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int utcOffset;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private float maxCurrency;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<Language> languages;

        public bool MultipleLanguagesAvailable
        {
            get { return multipleLanguagesAvailable; }
            set { multipleLanguagesAvailable = value; }
        }
        public string DefaultLanguage
        {
            get { return defaultLanguage; }
            set { defaultLanguage = value; }
        }
        public string CurrencyCulture
        {
            get { return currencyCulture; }
            set { currencyCulture = value; }
        }
        /// <summary>
        /// A whole number of hours, which LanguageController turns into a custom time zone.
        /// </summary>
        public int UTCOffset
        {
            get { return utcOffset; }
            set { utcOffset = value; }
        }
        public float MaxCurrency
        {
            get { return maxCurrency; }
            set { maxCurrency = value; }
        }
        public List<Language> Languages
        {
            get { return languages; }
            set { languages = value; }
        }
    }
}
