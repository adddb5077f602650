/*
 * Draws one sort option as a radio-style row. UpdateCell stores the row index and compares it with
 * the delegate's CurrentSelectedIndex. A match gets the selected colour, the selected background
 * and a visible "on" image. The title comes from the delegate's TitleForIndex, so Initialise must
 * be called before UpdateCell. On iPad, both radio images are moved right by 3 points once per
 * cell instance.
 */
using MonoTouch.Foundation;
using MonoTouch.UIKit;

using Galtatia.iOS.UI;
using Galtatia.iOS.Utils;

namespace Grocery.iOS
{
    [MonoTouch.Foundation.Register("SortOptionCell")]
    public partial class SortOptionCell : UITableViewCell
    {
        public static readonly UINib Nib = UINib.FromName("SortOptionCell", NSBundle.MainBundle);

        const string DefaultCellBackgroundImagePath = "Images/ShopNavigation/shop_nav_panel_default.png";
		const string SelectedCellBackgroundImagePath = "Images/ShopNavigation/shop_nav_panel_onstate.png";
        const int RadioButtonOffsetForIpad = 3;

        public interface ISortSubOptionCell
        {
			int CurrentSelectedIndex();

			string TitleForIndex(int index);
        }

	    private ISortSubOptionCell sourceDelegate;
        private int index;
        /// <summary>
        /// Cells are reused and updated many times. This flag keeps the iPad shift to one time;
        /// without it, every update would move the radio images another 3 points.
        /// </summary>
        private bool radioButtonsOffsetApplied;

		public SortOptionCell(System.IntPtr handle) : base(handle)
	    {
    	}

		public static SortOptionCell Create()
		{
			return (SortOptionCell)Nib.Instantiate(null, null)[0];
		}

        public void Initialise(ISortSubOptionCell sourceDelegate)
        {
            this.sourceDelegate = sourceDelegate;
        }
		
        public void UpdateCell(int index)
        {
            this.index = index;
            bool selected = false;

			UIColor textColour = UIColorExtensions.GaltatiaTextBlue();
			string imagePath = DefaultCellBackgroundImagePath;
            // Exactly one row matches when CurrentSelectedIndex is a valid row. An out-of-range
            // index leaves every row unselected.
            if (sourceDelegate.CurrentSelectedIndex() == index)
            {
                selected = true;
				textColour = UIColorExtensions.GaltatiaMenuSelectedColour();
				imagePath = SelectedCellBackgroundImagePath;
            }

			titleLabel.Text = sourceDelegate.TitleForIndex(this.index);
			titleLabel.TextColor = textColour;
			backgroundImageView.Image = UIImage.FromBundle(imagePath);
			onImageView.Hidden = !selected;

			// The shift changes the Center of both the on and off images, so they stay aligned
			// with each other.
			if (iOSUtils.IsiPad && !radioButtonsOffsetApplied)
			{
				radioButtonsOffsetApplied = true;
				onImageView.Center = new System.Drawing.PointF(onImageView.Center.X + RadioButtonOffsetForIpad, onImageView.Center.Y);
				offImageView.Center = new System.Drawing.PointF(offImageView.Center.X + RadioButtonOffsetForIpad, offImageView.Center.Y);
			}
        }
    }
}
