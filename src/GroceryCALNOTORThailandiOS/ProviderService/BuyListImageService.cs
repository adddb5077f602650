/*
 * Builds local file paths under the personal folder and rewrites buy list image URLs by putting
 * the platform name before the file extension.
 */
using System;
using CCube.Core;
using System.IO;

namespace Grocery.Common
{
	public class BuyListImageService
	{
		public BuyListImageService ()
		{
		}


		public static String EnvironmentImageFilePath(string filename)
		{	
			return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal),filename);//Create full path
		}

		public static string ImageUrlForCurrentPlatform (string imageUrl)
		{
			string platformName = GroceryIOC.Resolve<IGroceryController> ().BuylistPlatformName ();
			// With platform name "iphone", ".../list_ipad.png" becomes ".../list.png" and then
			// ".../list_iphone.png". A null URL or an empty platform name gives an empty string.
			if (imageUrl != null && !string.IsNullOrEmpty(platformName))
			{
				imageUrl = imageUrl.Replace ("_ipad", string.Empty);
				string fileName = Path.GetFileNameWithoutExtension(imageUrl) + "_" + platformName + Path.GetExtension(imageUrl);
				imageUrl = imageUrl.Replace(Path.GetFileName(imageUrl), string.Empty);
				imageUrl = imageUrl + fileName;
			}
			else
			{
				imageUrl = string.Empty;
			}

			return imageUrl;
		}
	}
}
