/*
 * Maps one SQLite table row that holds the logged-in user's email; PrimaryKey and AutoIncrement
 * let the database assign Id on insert.
 */
using System.Diagnostics;
using SQLite;

namespace Grocery.Common
{
    public class GroceryData
    {
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int id;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string loggedInUserEmail;

        public GroceryData()
        {
        }

        [PrimaryKey, AutoIncrement]
		public int Id 
		{
			get => id;
			set => id = value;
		}

		public string LoggedInUserEmail 
		{
			get => loggedInUserEmail;
			set => loggedInUserEmail = value;
		}
    }
}
