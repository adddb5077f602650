using MonoTouch.UIKit;

namespace Galtatia.iOS.UI
{
    /// <summary>
    /// The Galtatia style's fonts and colours as members of the UIKit types, for the screens that ask them there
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
            public static UIColor CreateColor(float red, float green, float blue)
            {
                return UIColorExtensions.CreateColor(red, green, blue);
            }
        }
    }
}
