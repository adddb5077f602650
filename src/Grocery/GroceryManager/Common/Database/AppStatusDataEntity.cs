using System;
using SQLite;


namespace Grocery.Common
{
	/// <summary>
	/// App status data entity.
	/// </summary>
	public class AppStatusDataEntity
	{
		/// <summary>
		/// Gets or sets the primary key.
		/// </summary>
		/// <value>The Id.</value>
		[PrimaryKey, AutoIncrement]
		public int Id
		{
			get;
			set;
		}

		/// <summary>
		/// Rows of this entity live in a table that IGHSDBOriginator.Create creates with the other
		/// tables.
		/// </summary>
		public string AppVersion
		{
			get;
			set;
		}

		public string Status
		{
			get;
			set;
		}

		public DateTime ExpiryDateTime
		{
			get;
			set;
		}

		public DateTime LastCheckDateTime
		{
			get;
			set;
		}
	}
}
