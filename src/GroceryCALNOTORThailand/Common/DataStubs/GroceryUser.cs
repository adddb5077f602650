/*
 * SQLite row type holding one user's name, identifier, email and a flag for whether they have
 * favourites.
 */
using SQLite;

namespace Grocery.Common
{
	public class GroceryUser
	{
		#region Constructors

		public GroceryUser()
		{

		}	
		#endregion
		
		#region Properties
		
		/// <summary>
		/// SQLite assigns this key on insert, so a new row can leave it at 0.
		/// </summary>
		[PrimaryKey, AutoIncrement]
		public int Id
        {
			get; 
			set;
		}		

		public string UserName
        {
			get; 
			set;
		}		
		
		public string UserId
        {
			get; 
			set;
		}

        public string UserEmail
        {
            get;
            set;
        }

        public bool HasFavourites
        {
            get;
            set;
        }

		#endregion
    }
}
