/*
 * SQLite row type holding minimum, maximum and latest application version strings, a timestamp and
 * a flag for whether the version is up to date.
 */
using System;
using SQLite;

namespace Grocery.Common
{
	public class GroceryVersionData
	{
		#region Constructors
		
		public GroceryVersionData()
		{
			
		}		
		#endregion
		
		#region Properties
		
		[PrimaryKey, AutoIncrement]
		public int Id
        {
			get; 
			set;
		}

        /// <summary>
        /// Versions are kept as plain strings, so comparing or ordering them is left to whatever
        /// code reads the row.
        /// </summary>
        public string MinimumApplicationVersion
        {
            get;
            set;
        }

        public string MaximumApplicationVersion
        {
            get;
            set;
        }

        public string LatestApplicationVersion
        {
            get;
            set;
        }		

		public DateTime LastMessagedDateTime
        {
			get; 
			set;
		}

        public bool VersionUpToDate
        {
            get;
            set;
        }

        #endregion
    }
}
