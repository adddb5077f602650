/*
 * Provides static helpers over the GroceryUser table in the Grocery database: lookup by email,
 * insert-or-update, a favourites-flag update and deletion of every row. Each database access is
 * made while holding the DBManager.DBLocker entry for that database.
 */
using System;

namespace Grocery.Common
{
	using System;
	using System.Data;
	using CCube.Core.Common;
	using CCube.Core.Controller;
	using CCube.Core.Database;
	using SQLite;
	using System.Linq;
	
	public class UserManager
	{
			private UserManager ()
			{
			}

			public static GroceryUser UserWithEmail(string email)
			{
				// Returns the first row whose email matches, or null when none does.
				lock (DBManager.DBLocker [DBManager.GroceryDatabase])
					return DBManager.DBConnection (DBManager.GroceryDatabase).Table<GroceryUser> ().Where (i => i.UserEmail == email).FirstOrDefault ();
			}

			/// <summary>
			/// Acts as an upsert keyed by email. It updates and returns the existing row, or
			/// inserts and returns a new one.
			/// </summary>
			public static GroceryUser UpdateUser(string email, string userName, string userId, bool hasFavourites = true)
			{
				GroceryUser user = UserWithEmail(email);

				if (!string.IsNullOrEmpty(userName)) 
				{
					// Capitalises only the first character and keeps the rest as given, so
					// "shopper" becomes "Shopper". A null or empty name is stored as it is.
					string firstLetter = userName.Substring (0, 1).ToUpper();
					if (userName.Length > 1) 
					{
						firstLetter += userName.Substring (1, userName.Length - 1);
					}
					userName = firstLetter;
				}

				lock (DBManager.DBLocker [DBManager.GroceryDatabase]) 
				{
					if (user != null) 
					{
						user.HasFavourites = hasFavourites;
						user.UserName = userName;
						user.UserId = userId;

						DBManager.DBConnection (DBManager.GroceryDatabase).Update(user);
						return user;
					}
					else 
					{
						GroceryUser newUser = new GroceryUser ();

						newUser.UserEmail = email;
						newUser.UserName = userName;
						newUser.UserId = userId;
						newUser.HasFavourites = hasFavourites;

						DBManager.DBConnection (DBManager.GroceryDatabase).Insert(newUser);
						return newUser;
					}
				}
			}

			public static void UpdateUserHasFavourites(GroceryUser user, bool hasFavourites)
			{
				// Writes only when the flag actually changes; a null user is ignored.
				if (user != null && user.HasFavourites != hasFavourites) 
				{
					lock (DBManager.DBLocker [DBManager.GroceryDatabase]) 
					{
						user.HasFavourites = hasFavourites;
						DBManager.DBConnection (DBManager.GroceryDatabase).Update(user);
					}
				}
			}

			public static void DeleteAllUserData()
			{
				// Removes every GroceryUser row, not just one user.
				lock (DBManager.DBLocker [DBManager.GroceryDatabase])
					DBManager.DBConnection (DBManager.GroceryDatabase).Execute("DELETE FROM GroceryUser");
			}
		
	}

}
