/*
 * Language and locale contract: it lists the available languages, tracks the selected language and
 * culture, and names the default, other and to-switch languages. It also exposes the currency
 * culture and maximum, the time zone and a UTC offset.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Grocery.Common
{
	public interface ILanguageController
	{
		void Initialise();
		bool MultipleLanguagesAvailable();
		CultureInfo GetCurrencyCulture();
		int UTCOffset();
		TimeZoneInfo GetTimeZoneInfo();
		List<Language> Languages();
		CultureInfo GetSelectedLanguageCulture();
		float CurrencyMaximum();
		void SetSelectedLanguageCulture(CultureInfo selectedLanguageCulture);
		void SetSelectedLanguage(string language);
		Language LanguageToSwitch();
		Language OtherLanguage();
		Language DefaultLanguage();
	}
}
