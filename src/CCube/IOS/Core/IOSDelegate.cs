using System;
using MonoTouch.UIKit;
using CCube.Core.Common.CoreContext;
using CCube.Core.Logger;
using CCube.Core.SystemProfile;

namespace CCube.IOS.Core
{
	/// <summary>
	/// The framework's application delegate: starts the framework's log and shows the framework's screens.
	/// </summary>
	public abstract class IOSDelegate : UIApplicationDelegate
	{
		protected SystemProfileInfo systemProfileInfo;

		/// <summary>
		/// Starts the framework: the log writes the given types at or above the given level.
		/// </summary>
		protected void Initialise (LogTypes logTypes, LogLevels logLevels, SystemProfileInfo profileInfo)
		{
			systemProfileInfo = profileInfo;
			CoreContextManager.Logger.Initialise (logTypes, logLevels);
		}

		/// <summary>
		/// Shows a screen of the framework.
		/// </summary>
		protected abstract void ShowViewController (IOSViewController viewController);

		/// <summary>
		/// The major and minor version of iOS the app runs on (7.1 for "7.1.2").
		/// </summary>
		public float IOSVersion
		{
			get
			{
				string[] parts = UIDevice.CurrentDevice.SystemVersion.Split ('.');
				return float.Parse (parts[0] + (parts.Length > 1 ? "." + parts[1] : string.Empty), System.Globalization.CultureInfo.InvariantCulture);
			}
		}
	}
}
