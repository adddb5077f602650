/*
 * Draws one row of the filter list. UpdateCell asks the delegate stored by Initialise for the
 * row's availability, selected flag and title, so Initialise must run first. It then picks the
 * text colour, the background image and whether the tick is visible. There are three looks: grey
 * text on the default background unless the filter is both applicable and available; blue text
 * when it is available but not selected; and the menu-selected colour on the selected background
 * when it is available and selected.
 */
using System;

using MonoTouch.Foundation;
using MonoTouch.UIKit;

using Galtatia.iOS.UI;

namespace Grocery.iOS
{
    public partial class FilterOptionCell : UITableViewCell
    {
		/// <summary>
		/// The nib file and the reuse key share the class name, so the nib and the class must keep
		/// matching names.
		/// </summary>
		public static readonly UINib Nib = UINib.FromName("FilterOptionCell", NSBundle.MainBundle);
		public static readonly NSString Key = new NSString("FilterOptionCell");

        const String DefaultBackgorundImagePath = "Images/ShopNavigation/shop_nav_panel_default.png";
		const String SelectedBackgorundImagePath = "Images/ShopNavigation/shop_nav_panel_onstate.png";

        private RefineTableViewSource.IRefineTableViewSource sourceDelegate;

		public FilterOptionCell(IntPtr handle) : base(handle)
		{
		}
		
		public static FilterOptionCell Create()
		{
			return (FilterOptionCell)Nib.Instantiate(null, null)[0];
		}

        public void Initialise(RefineTableViewSource.IRefineTableViewSource sourceDelegate)
        {
            this.sourceDelegate = sourceDelegate;
        }

        public void UpdateCell(int index)
        {
            Grocery.Common.FilterAvailability availability = sourceDelegate.FilterAvailabilityForIndex(index);
            bool selected = sourceDelegate.FilterSelectedForIndex(index);

            // Colours
            UIColor textColour = UIColorExtensions.GaltatiaGrey();
            // Grey text and the default background are kept unless both availability flags are
            // true.
            String imagePath = DefaultBackgorundImagePath;
            if (availability.Applicable && availability.Available)
            {
                textColour = UIColorExtensions.GaltatiaTextBlue();

				// Only an available filter can show the selected colour and background. A selected
				// but unavailable row stays grey.
				if (selected)
				{
	                textColour = UIColorExtensions.GaltatiaMenuSelectedColour();
	                imagePath = SelectedBackgorundImagePath;
				}
            }

            // An applicable row that is not available gets its own accessibility id, so UI tests
            // can find disabled options.
            if (availability.Applicable && !availability.Available)
			{
				titleLabel.SetAccessibilityId("title_disable");
			}


            titleLabel.Text = sourceDelegate.FilterTitleForIndex(index);
            titleLabel.TextColor = textColour;
            backgroundImageView.Image = UIImage.FromBundle(imagePath);
            // The tick follows the selected flag alone, so it still shows on a grey row whose
            // filter is selected but unavailable.
            onImageView.Hidden = !selected;
		}
	}
}
