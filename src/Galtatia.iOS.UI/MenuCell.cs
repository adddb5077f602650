/*
 * A menu row cell with a title, an icon, an optional count and an external-link image. InitCell
 * sets fonts, colours and the selected look once. UpdateCell resolves the icon through the main
 * bundle's resource path and fills in every field. Both are virtual so subclasses can restyle or
 * refill the row.
 */
using System;

using System.IO;
using System.Drawing;

using MonoTouch.Foundation;
using MonoTouch.UIKit;
using CCube.IOS.Core.Extensions;

namespace Galtatia.iOS.UI
{
	public partial class MenuCell : UITableViewCell
	{
		public static int CellHeight = 44;

		public MenuCell () : base ()
		{
		}

		public MenuCell (IntPtr handle) : base (handle)
		{
		}

		public virtual void InitCell()
		{
			titleLabel.TextColor = UIColorExtensions.GaltatiaTextBlue();
			titleLabel.Font = UIFontExtensions.HelveticaNeueRegularFont(16);
			countLabel.TextColor = UIColorExtensions.GaltatiaTextBlue();
			countLabel.Font = UIFontExtensions.GaltatiaBoldFont(16);
			this.SelectionStyle = UITableViewCellSelectionStyle.Blue;
			titleLabel.HighlightedTextColor = UIColorExtensions.GaltatiaMenuSelectedColour();
			countLabel.HighlightedTextColor = UIColorExtensions.GaltatiaMenuSelectedColour();
		    
		    // Insets of 20 top and bottom and 1 left and right keep those edges of the image fixed
		    // while the middle stretches to the cell's size.
		    this.SelectedBackgroundView = new UIImageView(UIImage.FromBundle("Galtatia.UI/General/subnav_background.png")
                    .CreateResizableImage(new UIEdgeInsets(20,1,20,1)));
		}

		public virtual void UpdateCell(string title, string iconImage, string count = null, string externalLinkImage = "")
		{
			// PathForResource takes the name and extension separately, so "Dir/icon.png" becomes
			// name "Dir/icon" and type "png" before the lookup.
			var iconImageWithoutExt = Path.GetFileNameWithoutExtension(iconImage);
            var iconImageExt = Path.GetExtension(iconImage).TrimStart(new []{'.'});
            var iconDirectory = Path.GetDirectoryName(iconImage);
            var iconImageWithDir = Path.Combine(iconDirectory, iconImageWithoutExt);
            
            var finalIconImage = NSBundle.MainBundle.PathForResource(iconImageWithDir, iconImageExt);
            
            titleLabel.Text=title;		    
            iconImageView.Image = UIImage.FromFile(finalIconImage);
            externalAppLinkImageView.Image = UIImage.FromBundle(externalLinkImage);
			// A null count empties the label, so a reused cell does not keep a previous row's
			// count.
			if(count != null)
			{
				countLabel.Text=count;
			}
			else
			{
				countLabel.Text="";
			}
		}
	}
}
