/*
 * A table cell that shows one line of text on a rounded form background, inset 15 points on each
 * side. The address form uses it for fields that cannot be typed into. Setting Selectable turns it
 * into a tappable row with a select-panel background, a chevron and blue text.
 */
using MonoTouch.UIKit;
using Galtatia.iOS.UI;
using MonoTouch.Foundation;
using System.Drawing;

namespace Grocery.iOS
{
    public class ReadOnlyField : UITableViewCell
    {
        private UIImageView imageBackground;

		const string KChevronImagePath = "Galtatia.UI/General/blue_chevron.png";

        public UILabel titleLabel;

		/// <summary>
		/// Table width given at construction. It sets the background and label widths and the
		/// chevron position.
		/// </summary>
		public float fullWidth;

        public ReadOnlyField(string reuseId, float fullWidth)
            : base(UITableViewCellStyle.Default, reuseId)
        {
			this.fullWidth=fullWidth;
            BackgroundColor = UIColor.Clear;
            // Background is 15 points in from each side (width fullWidth − 30) and 38 tall. The
            // label starts at x 27, so its text sits inside the background.
            imageBackground = new UIImageView(new RectangleF(15,0,fullWidth-30,38));
			AddSubview (imageBackground);
            imageBackground.AddFormBackground();

            SelectionStyle = UITableViewCellSelectionStyle.None;
            titleLabel = new UILabel(new RectangleF(27, 0, fullWidth-30, 36));
            titleLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
            titleLabel.BackgroundColor = UIColor.Clear;
            titleLabel.Font = UIFontExtensions.HelveticaNeueFont(16);

            AddSubview(titleLabel);
        }

        /// <summary>
        /// Assigning this property, with either value, applies the selectable styling; the setter
        /// does not read the assigned value.
        /// </summary>
        public bool Selectable
        {
            set
            {
                UIImage backgroundImage = UIImage.FromBundle("Galtatia.UI/General/general_selectpanel.png");
                // Side caps are half the image width each, so the middle stretches sideways. For
                // example, a 20-wide image gets 10-point left and right caps.
                imageBackground.Image = backgroundImage.CreateResizableImage(new UIEdgeInsets(0, backgroundImage.Size.Width / 2, backgroundImage.Size.Height, backgroundImage.Size.Width / 2));
				
                UIImageView chevron = new UIImageView(UIImage.FromBundle(KChevronImagePath));
				// Places the chevron 35 points in from the right edge. For example, with fullWidth
				// 320 and a 10-wide chevron, x is 275.
				chevron.Frame=new RectangleF(fullWidth-chevron.Image.Size.Width-35, 10, chevron.Image.Size.Width, chevron.Image.Size.Height);
				AddSubview(chevron);
                titleLabel.TextColor = UIColorExtensions.GaltatiaTextBlue();

            }
        }
    }
}
