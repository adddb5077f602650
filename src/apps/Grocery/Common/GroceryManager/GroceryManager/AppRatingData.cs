/*
 * Defines a SQLite-mapped row holding app-rating prompt state: a checkout count, the app version
 * string that was reviewed, and flags for showing the prompt and for a no-thanks tap, keyed by an
 * auto-incremented id.
 */
using System;
using SQLite;

namespace Grocery.Common
{
    public class AppRatingData
    {
        [PrimaryKey, AutoIncrement]
        
        public int id
        {
            get;
            set;
        }

        public int CheckoutsCount
        {
            get;
            set;
        }

        public String ReviewedAppVersionString
        {
            get;
            set;
        }

        public bool ShowAppRating
        {
            get;
            set;
        }

        public bool NoThanksTapped
        {
            get;
            set;
        }
    }
}
