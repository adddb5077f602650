/*
 * A palette of named UIColor values for the app's views. Most methods pass 0–255 RGB values to
 * CreateColor, which gives an opaque color. Some return a UIKit color directly, and others forward
 * to another method here. A forwarding method follows any change to its target, so changing
 * GaltatiaBlue also changes the menu-selected and title colors.
 */
using MonoTouch.UIKit;

namespace Galtatia.iOS.UI
{
    public static class UIColorExtensions
    {
        #region Color Utiltities
        /// <summary>
        /// Scales each 0–255 channel into the 0–1 range UIColor expects, with alpha fixed at 1. For
        /// example, 51 becomes 0.2 and 255 becomes 1.0. The division is floating-point because the
        /// parameters are floats.
        /// </summary>
        public static UIColor CreateColor(float red, float green, float blue)
        {
            return new UIColor(red/255, green/255, blue/255, 1);
        }

        public static UIColor GaltatiaBlue() 
        {
            return CreateColor(1, 132, 90);
        }

        /// <summary>
        /// Returns UIKit's white rather than a CreateColor value.
        /// </summary>
        public static UIColor NavBarColour() {
        
        return UIColor.White;
        }

        public static UIColor GaltatiaBlueSelected() 
        {
            return CreateColor(178, 203, 226);
        }

        public static UIColor GaltatiaSegmentedBlue()
        {
            return CreateColor(126, 187, 167);
        }

        public static UIColor GaltatiaSegmentedBlueTapped()
        {
            return CreateColor(182, 210, 239);
        }

        public static UIColor GaltatiaLightGrey() 
        {
            return CreateColor(243, 243, 243);
        }

        public static UIColor GaltatiaUnavailableGrey() 
        {
            return CreateColor(204, 204, 204);
        }

        public static UIColor GaltatiaTimeGrey()
        {
            return CreateColor(102, 102, 102);
        }

        public static UIColor GaltatiaLightishGrey() 
        {
            return CreateColor(171, 171, 171);
        }

        public static UIColor GaltatiaMediumGrey() 
        {
            return CreateColor(153, 153, 153);
        }

        public static UIColor GaltatiaGrey() 
        {
            return CreateColor(131, 131, 131);
        }

        public static UIColor GaltatiaDarkGrey() 
        {
            return CreateColor(51, 51, 51);
        }

        public static UIColor GaltatiaAddButtonSelected() 
        {
            return CreateColor(30,85,127);
        }
        public static UIColor SideMenuBackground()
        {
            return CreateColor(217, 217, 225);
        }

        /// <summary>
        /// Forwards to SideMenuBackground, so both always return the same RGB values.
        /// </summary>
        public static UIColor GaltatiaGreyBackground()
        {
            return SideMenuBackground();
        }
        
        public static UIColor GaltatiaLightBackgroundGrey()
        {
            return CreateColor(236, 236, 240);
        }

        public static UIColor GaltatiaTextBlue()
        {
            return CreateColor(0, 83, 159);
        }

        public static UIColor TextWhiteColor()
        {
            return CreateColor(255, 255, 255);
        }

        public static UIColor GaltatiaLightBlue() {
            return CreateColor(26, 138, 224);
        }

        /// <summary>
        /// The only color here with transparency: black at half alpha.
        /// </summary>
        public static UIColor OverlayShadowColour()
        {
            return UIColor.Black.ColorWithAlpha(0.5f);
        }

        public static UIColor GaltatiaRed()
        {
            return CreateColor(238, 28, 46);
        }

        public static UIColor GaltatiaRedTapped()
        {
            return CreateColor(246, 141, 150);
        }
        
        public static UIColor GaltatiaPink()
        {
            return CreateColor(253, 238, 236);
        }

        public static UIColor ErrorRed ()
        {
            return CreateColor(204, 0, 0);
        }

        public static UIColor GaltatiaLoadingGrey()
        {
            return CreateColor(235, 235, 235);
        }

        /// <summary>
        /// Has the same RGB values as GaltatiaSegmentedBlue but is defined separately. Changing one
        /// does not change the other.
        /// </summary>
        public static UIColor GaltatiaBlueButtonPressedStateBackgroundColor()
        {
            return CreateColor(126, 187, 167);
        }

        public static UIColor GaltatiaGreyButtonPressedStateBackgroundColor()
        {
            return CreateColor(224, 240, 255);
        }
        
        /// <summary>
        /// Returns UIKit's white rather than a CreateColor value.
        /// </summary>
        public static UIColor GaltatiaPaleBlueColor()
        {
            return UIColor.White;
        }

        /// <summary>
        /// Forwards to GaltatiaLoadingGrey.
        /// </summary>
        public static UIColor GaltatiaButtonDisabledStateBackgroundColor()
        {
            return GaltatiaLoadingGrey();
        }

        public static UIColor GaltatiaCellSeparatorColor()
        {
            return CreateColor(238, 238, 238);
        }

        public static UIColor GaltatiaDisabledGrey()
        {
            return CreateColor(221, 221, 221);
        }

        public static UIColor GaltatiaYellow()
        {
            return CreateColor(254, 250, 219);
        }

        public static UIColor GaltatiaYellowHighlight()
        {
            return CreateColor(235, 228, 173);
        }

        public static UIColor GaltatiaTextGrey()
        {
            return CreateColor(36, 36, 36);
        }

        public static UIColor GaltatiaSubTitleTextGrey()
        {
            return CreateColor(95, 95, 95);
        }

        public static UIColor GaltatiaGreen()
        {
            return CreateColor(135, 170, 63);
        }

        public static UIColor GaltatiaLightGreen()
        {
            return CreateColor(161, 185, 69);
        }
        #endregion

        #region More color definitions

        /// <summary>
        /// These methods are aliases that forward to the base colors above.
        /// </summary>
        public static UIColor GaltatiaMenuSelectedColour()
        {
            return GaltatiaBlue();
        }
        
        public static UIColor GaltatiaTitleTextColour()
        {
            return GaltatiaBlue();
        }
        
        public static UIColor GaltatiaSubMenuTextColour()
        {
            return GaltatiaTextBlue();
        }
        
        public static UIColor GaltatiaSubMenuTextSelectedColour()
        {
            return GaltatiaTextBlue();
        }

        public static UIColor GaltatiaSlotTimeColour()
        {
            return GaltatiaTimeGrey();
        }
        #endregion
    }
}
