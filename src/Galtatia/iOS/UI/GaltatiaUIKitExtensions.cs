/*
 * Declares C# extension blocks that add static members to UIFont, UIColor and UIButton, so a
 * screen can write UIFont.GaltatiaBoldFont (24) or UIColor.GaltatiaBlue (). Every member only
 * forwards to the matching helper in UIFontExtensions, UIColorExtensions or
 * GaltatiaButtonExtensions. A change to a font, colour or button therefore belongs in that helper,
 * and it reaches callers of either form.
 */
using System.Drawing;
using MonoTouch.UIKit;

namespace Galtatia.iOS.UI
{
    /// <summary>
    /// The Galtatia style's fonts, colours and buttons as members of the UIKit types, for the screens that ask them there
    /// (<c>UIFont.GaltatiaBoldFont (24)</c>).
    /// </summary>
    public static class GaltatiaUIKitExtensions
    {
        extension(UIFont)
        {
            public static UIFont GaltatiaBoldFont(float size)
            {
                return UIFontExtensions.GaltatiaBoldFont(size);
            }

            // Goes to the plain "HelveticaNeue" face, the same name
            // UIFontExtensions.HelveticaNeueFont asks for.
            public static UIFont HelveticaNeueRegularFont(float size)
            {
                return UIFontExtensions.HelveticaNeueRegularFont(size);
            }

            public static UIFont HelveticaNeueBoldFont(float size)
            {
                return UIFontExtensions.HelveticaNeueBoldFont(size);
            }
        }

        extension(UIColor)
        {
            // The components pass through unchanged; their range is whatever
            // UIColorExtensions.CreateColor expects.
            public static UIColor CreateColor(float red, float green, float blue)
            {
                return UIColorExtensions.CreateColor(red, green, blue);
            }

            public static UIColor GaltatiaBlue()
            {
                return UIColorExtensions.GaltatiaBlue();
            }

            public static UIColor GaltatiaRed()
            {
                return UIColorExtensions.GaltatiaRed();
            }

            public static UIColor GaltatiaDarkGrey()
            {
                return UIColorExtensions.GaltatiaDarkGrey();
            }

            public static UIColor GaltatiaGreyBackground()
            {
                return UIColorExtensions.GaltatiaGreyBackground();
            }
        }

        extension(UIButton)
        {
            public static UIButton GaltatiaBlueBoldButton(string title, SizeF size)
            {
                return GaltatiaButtonExtensions.GaltatiaBlueBoldButton(title, size);
            }
        }
    }
}
