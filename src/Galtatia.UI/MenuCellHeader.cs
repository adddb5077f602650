/*
 * A section header view showing a bold title over a stretchable background image. InitView sets
 * both style and text in one call, so it needs the outlets already connected.
 */
using System;

using MonoTouch.Foundation;
using MonoTouch.UIKit;

namespace Galtatia.iOS.UI
{
	public partial class MenuCellHeader : UIView
	{
		public static int CellHeight = 33;

		public MenuCellHeader () : base ()
		{
		}

		public MenuCellHeader (IntPtr handle) : base (handle)
		{
		}

		public void InitView(string title)
		{
			// Insets of 0,0,1,0 keep the bottom one-point row of the image from being stretched.
			backgroundView.Image = UIImage.FromBundle ("Galtatia.UI/Sidemenu/sidemenu_header.png").CreateResizableImage (new UIEdgeInsets (0, 0, 1, 0));
			titleLabel.TextColor=UIColorExtensions.GaltatiaDarkGrey();
            titleLabel.Font=UIFontExtensions.HelveticaNeueBoldFont(13);			
			titleLabel.Text=title;
		}
	}
}
