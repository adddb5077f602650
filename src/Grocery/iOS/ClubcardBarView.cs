/*
 * Shows a points value in a bar loaded from a nib. Initialise sets bold fonts and grey colours on
 * both outlet labels, and Update later replaces only the value label's text with the string it is
 * given.
 */
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using System;
using Galtatia.iOS.UI;

namespace Grocery.iOS
{
    //Clubcard bar view
    [Register("ClubcardBarView")]
	public partial class ClubcardBarView : UIView
    {
        public ClubcardBarView(nint handle) : base(handle)
        {
        }

        public void Initialise()
        {        
            pointsValueLabel.Font = UIFontExtensions.HelveticaNeueBoldFont(16.0f);
            pointsValueLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();

            pointsLabel.Font = UIFontExtensions.HelveticaNeueBoldFont(9.0f);
            pointsLabel.TextColor = UIColorExtensions.GaltatiaMediumGrey();
        }
            
        public void Update(string clubcardPoints)
        {     
            pointsValueLabel.Text = clubcardPoints;
        }
    }
}
