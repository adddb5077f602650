/*
 * A table cell that shows the app's version in small dark grey text on a clear background;
 * InitCell must be called after the versionText outlet is connected.
 */
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using System;

using Galtatia.iOS;

namespace Galtatia.iOS.UI
{
	[Register ("VersionCell")]
	public class VersionCell : UITableViewCell
	{
		public static int CellHeight = 20;


		public VersionCell (IntPtr handle) : base (handle)
		{
			SelectionStyle = UITableViewCellSelectionStyle.None;
		}

		[Outlet]
		UILabel versionText { get; set; }
		
		public void InitCell ()
		{
			BackgroundColor = UIColor.Clear;
			versionText.Font = UIFontExtensions.HelveticaFont(8);
			versionText.TextColor = UIColorExtensions.GaltatiaDarkGrey();
			// Reads CFBundleVersion from the main bundle's info dictionary and prefixes "v", so
			// bundle version 1.2 shows as "v1.2".
			versionText.Text = "v" + NSBundle.MainBundle.InfoDictionary [new NSString ("CFBundleVersion")];
		}

		void ReleaseDesignerOutlets ()
		{
			if (versionText != null) {
				versionText.Dispose ();
				versionText = null;
			}
		}
	}
}
