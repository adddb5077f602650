/*
 * Section header showing a filter category's title with its bin count, for example "Brand" with 12
 * bins reads "Brand (12)". The text is fixed at construction from the display item. Initialise
 * adds the background and a bold label and should run once, since each call adds new subviews.
 */
using System;
using System.Drawing;

using MonoTouch.UIKit;

using Grocery.Common;

using Galtatia.iOS.UI;

namespace Grocery.CALNOTOR.Shared
{
    public class CategoryHeaderView : UIView
    {
        /// <summary>
        /// The 44-point height matches the header height the table source reports for headed
        /// categories.
        /// </summary>
        private static readonly RectangleF HeaderViewRect = new RectangleF(0,0,320,44);
        private const String BackgroundImagePath = "Images/ShopNavigation/shop_nav_panel_default.png";
        private string categoryTitle = string.Empty;
        
        public CategoryHeaderView(CALNOTORFilterSectionDisplayItem displayItem) : base(CategoryHeaderView.HeaderViewRect)
        {
            this.categoryTitle = string.Format("{0} ({1})",displayItem.SectionTitle,displayItem.SectionBinCount);
        }

        public void Initialise()
        {
            UIImageView backgroundImageView = new UIImageView(CategoryHeaderView.HeaderViewRect);

            backgroundImageView.Image = UIImage.FromBundle(CategoryHeaderView.BackgroundImagePath);
            this.AddSubview(backgroundImageView);

            // The label is inset 10 points and spans the remaining 310 points of the 320-point
            // width.
            UILabel categoryLabel = new UILabel(new RectangleF(10,0,310,44));
            categoryLabel.Font = UIFontExtensions.HelveticaNeueBoldFont(16);
            categoryLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
            categoryLabel.Text = categoryTitle;
    
            this.AddSubview(categoryLabel);
        }
    }
}
