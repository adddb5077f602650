using System;
using System.Globalization;

namespace Galtatia.Common.General
{
    /// <summary>
    /// Formats the parts of a date and time shown on the slot and order summaries, in the selected language.
    /// </summary>
    public static class Formatter
    {
        #region Public Methods

        /// <summary>The short name of the day of the week, e.g. "Mon".</summary>
        public static string FormatWeekDay(DateTime date)
        {
            return date.ToString("ddd", CultureInfo.CurrentCulture);
        }

        /// <summary>The day of the month without a leading zero, e.g. "7".</summary>
        public static string FormatDay(DateTime date)
        {
            return date.ToString("%d", CultureInfo.CurrentCulture);
        }

        /// <summary>The short name of the month, e.g. "Jan".</summary>
        public static string FormatMonth(DateTime date)
        {
            return date.ToString("MMM", CultureInfo.CurrentCulture);
        }

        /// <summary>The time of day, e.g. "09:00".</summary>
        public static string FormatTime(DateTime date)
        {
            return date.ToString("HH:mm", CultureInfo.CurrentCulture);
        }

        #endregion
    }
}
