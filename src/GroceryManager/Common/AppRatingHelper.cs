/*
 * Keeps app rating prompt state in a single row, id 1, of the main database: a checkout count,
 * whether no-thanks was tapped, and the reviewed app version. UpdateAppRatingData must run first
 * to create the row, because the getters read the first row of the table. Each setter then reads,
 * changes and writes that row, taking the main database lock for each access.
 */
using System;
using CCube.Core.Database;
using System.Linq;
using System.Linq.Expressions;
namespace Grocery.Common
{
	public class AppRatingHelper
	{
		public AppRatingHelper()
		{
		}

		/// <summary>
		/// When the stored reviewed version is set and differs from currentVersion, the no-thanks
		/// flag and checkout count are reset so the new version can prompt again. The nested
		/// setters take the same lock again, which is allowed because C# locks are reentrant on one
		/// thread.
		/// </summary>
		public static void UpdateAppRatingData(string currentVersion)
		{
			lock (DBManager.DBLocker[DatabaseMode.MAIN])
			{
				var data = DBManager.DBConnection (DatabaseMode.MAIN).Table<AppRatingData> ().Where (i => i.id == 1).FirstOrDefault ();
				if (data != null) {

					var appVersion = ReviewedAppVersionString ();

					if (!String.IsNullOrEmpty (appVersion)) {
						if (!appVersion.Equals (currentVersion)) {
							SetNoThanksTapped (false);
							ResetCheckOutsCountToZero ();
						} 
					}
				} else {

					AppRatingData newRatingData = new AppRatingData ();
					newRatingData.id = 1;
					newRatingData.CheckoutsCount = 0;
					newRatingData.NoThanksTapped = false;
					newRatingData.ReviewedAppVersionString = string.Empty;
					DBManager.DBConnection (DatabaseMode.MAIN).Insert (newRatingData);
				}
			}
		}

		public static void UpdateTable(AppRatingData appRatingData)
		{
			lock (DBManager.DBLocker[DatabaseMode.MAIN]) 
			{
				DBManager.DBConnection(DatabaseMode.MAIN).Update(appRatingData);
			}
		}

		public static AppRatingData GetAppRatingData()
		{
			lock (DBManager.DBLocker[DatabaseMode.MAIN]) 
			{
				return DBManager.DBConnection (DatabaseMode.MAIN).Table<AppRatingData> ().First ();
			}
		}

		public static int CheckOutsCount()
		{
			var appRatingData = GetAppRatingData ();
			return appRatingData.CheckoutsCount;
		}

		public static string ReviewedAppVersionString()
		{
			var appRatingData = GetAppRatingData ();
			return appRatingData.ReviewedAppVersionString;
		}

		public static bool NoThanksTapped()
		{
			var appRatingData = GetAppRatingData ();
			return appRatingData.NoThanksTapped;
		}

		public static void IncrementCheckOutsCountByOne()
		{
			var appRatingData = GetAppRatingData ();
			appRatingData.CheckoutsCount = appRatingData.CheckoutsCount + 1;
			UpdateTable (appRatingData);
		}

		public static void ResetCheckOutsCountToZero()
		{
			var appRatingData = GetAppRatingData ();
			appRatingData.CheckoutsCount = 0;
			UpdateTable (appRatingData);
		}

		public static void SetNoThanksTapped(bool hasNoThanksTapped)
		{
			var appRatingData = GetAppRatingData ();
			appRatingData.NoThanksTapped = hasNoThanksTapped;
			UpdateTable (appRatingData);
		}

		public static void SetReviewedAppVersionString(string versionString)
		{
			var appRatingData = GetAppRatingData ();
			appRatingData.ReviewedAppVersionString = versionString;
			UpdateTable (appRatingData);
		}

		/// <summary>
		/// With a threshold of 3, a count of 3 and no-thanks not tapped, this returns true and
		/// resets the count to 0, so the next prompt needs three more checkouts.
		/// </summary>
		public static bool ValidateToDisplayAppRatingPopup(int checkoutsForAppRatingLeanPlum)
		{
			if (!NoThanksTapped () && CheckOutsCount () >= checkoutsForAppRatingLeanPlum) {
				ResetCheckOutsCountToZero ();
				return true;
			} else {
				return false;
			}
		}
	}
}
