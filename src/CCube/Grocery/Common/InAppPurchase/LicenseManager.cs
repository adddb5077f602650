using System;

namespace CCube.Grocery.Common.InAppPurchase
{
	/// <summary>
	/// Whether this build is a licensed (demonstration) build, which keeps no product cache.
	/// </summary>
	public static class LicenseManager
	{
		public static bool IsLicenseBuild
		{
			get { return false; }
		}
	}
}
