/*
 * Renders one filter option row in the refine table, styled by whether its facet is selected.
 * Instances come from the nib referenced by Nib, through Create or the table source's nib loading.
 * Initialise stores the refine delegate, and UpdateCell then sets the title, the count, the
 * colours, the background and the indentation from a CALNOTORFilterDisplayItem. Reused cells are
 * fully restyled on each update, so no state from an earlier row carries over.
 */
using System;
using System.Drawing;

using MonoTouch.Foundation;
using MonoTouch.UIKit;

using Grocery.Common;
using Grocery.Resources;

using Galtatia.iOS.UI;
using Galtatia.iOS.Utils;

namespace Grocery.CALNOTOR.Shared
{
    public partial class CALNOTORFilterOptionCell : UITableViewCell
    {
        /// <summary>
        /// Background for unselected rows; UpdateCell switches to the on-state image only when the
        /// display item is selected.
        /// </summary>
        private const string  DefaultBackgorundImagePath = "Images/ShopNavigation/shop_nav_panel_default.png";
        private const string SelectedBackgorundImagePath = "Images/ShopNavigation/shop_nav_panel_onstate.png";
        /// <summary>
        /// Set by Initialise; UpdateCell does not read it, so a cell renders correctly even if
        /// Initialise was never called.
        /// </summary>
        private CALNOTORRefineTableViewSource.IIGHSRefineTableViewSource sourceDelegate;

        /// <summary>
        /// Title frame for sections without a category header; the indented frame is the same size
        /// shifted 5 points right (x 10 becomes 15).
        /// </summary>
        private readonly RectangleF TitleFrame = new RectangleF(10, 0, 212, 44);
        private readonly RectangleF IndentedTitleFrame = new RectangleF(15, 0, 212, 44);

        /// <summary>
        /// Loaded once when the type is first used; Create casts the nib's first top-level object,
        /// so the cell must be the first object in the nib.
        /// </summary>
        public static readonly UINib Nib = UINib.FromName("CALNOTORFilterOptionCell", NSBundle.MainBundle);
        public static readonly NSString Key = new NSString("CALNOTORFilterOptionCell");

        public CALNOTORFilterOptionCell(IntPtr handle) : base(handle)
        {
        }

        public static CALNOTORFilterOptionCell Create()
        {
            return (CALNOTORFilterOptionCell)Nib.Instantiate(null, null)[0];
        }
				
        #region Public Methods

        public void Initialise(CALNOTORRefineTableViewSource.IIGHSRefineTableViewSource sourceDelegate)
        {
            this.sourceDelegate = sourceDelegate;
        }

        /// <summary>
        /// Every visual property is assigned on every call, because table cells are reused and an
        /// unselected row must not keep the colours, frame or on image of a previously selected
        /// row.
        /// </summary>
        public void UpdateCell(CALNOTORFilterDisplayItem displayItem, Boolean indented)
        {
            Boolean isSelected = displayItem.IsSelected;

            UIColor foreColour = UIColorExtensions.GaltatiaTextBlue();
            String backgroundImagePath = CALNOTORFilterOptionCell.DefaultBackgorundImagePath;

            if (isSelected)
            {
                foreColour = UIColorExtensions.GaltatiaMenuSelectedColour();
                backgroundImagePath = CALNOTORFilterOptionCell.SelectedBackgorundImagePath;
            }

            titleLabel.Text = displayItem.FacetName;
            titleLabel.TextColor = foreColour;
            // Indentation follows the section having its own header, so options sit visibly under
            // their category title.
            if(indented)
            {
                titleLabel.Frame = this.IndentedTitleFrame;
            }
            else
            {
                titleLabel.Frame = this.TitleFrame;
            }

            countLabel.Font =  UIFontExtensions.HelveticaNeueFont(16); 
            countLabel.TextColor = UIColorExtensions.GaltatiaUnavailableGrey();
            // The count is wrapped in parentheses, for example a bin count of 12 shows as "(12)".
            countLabel.Text = string.Format("({0})", displayItem.FacetBinCount);

            backgroundImageView.Image = UIImage.FromBundle(backgroundImagePath);
            // The on image is the inverse of the selection, so it shows only for selected facets.
            onImageView.Hidden = !isSelected;
        }

        #endregion

    }
}
