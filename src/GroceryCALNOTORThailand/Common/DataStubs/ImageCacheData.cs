/*
 * SQLite row type with an auto-incremented key and one timestamp, LastClearedDate.
 */
using System;
using SQLite;

namespace Grocery.Common
{
	public class ImageCacheData
	{
		#region Constructors

		public ImageCacheData()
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

		public DateTime LastClearedDate
        {
			get; 
			set;
		}
		#endregion
	}
}
