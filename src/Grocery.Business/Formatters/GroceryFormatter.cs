/*
 * Formats float prices as currency text using the currency culture from the language controller,
 * which is resolved through GroceryIOC on each call. It can show the full amount, drop decimals,
 * or drop both the symbol and decimals.
 */
using System;
using System.Globalization;
using Galtatia.Common.Resources;

namespace Grocery.Common
{
    public static class GroceryFormatter
    {

        #region Public Methods

        public static String FormatCurrency(float price)
        {
            return price.ToString("C", GroceryIOC.Resolve<ILanguageController>().GetCurrencyCulture());        
        }
               

        public static String FormatCurrencyNoSymbolNoDecimals(float price)
        {
            // Cloning gives a writable copy, so blanking the symbol leaves the shared culture's
            // format untouched.
            NumberFormatInfo numberFormat = (NumberFormatInfo)GroceryIOC.Resolve<ILanguageController>().GetCurrencyCulture().NumberFormat.Clone();

            numberFormat.CurrencySymbol = "";
            return price.ToString("C0", numberFormat);
        }

        public static String FormatCurrencyNoDecimals(float price)
        {
            return price.ToString("C0", GroceryIOC.Resolve<ILanguageController>().GetCurrencyCulture());

        }

        #endregion
    }
}
