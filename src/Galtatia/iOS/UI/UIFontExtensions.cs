/*
 * Looks up the app's fonts by PostScript name through UIFont.FromName, at a size in points. The
 * menu and callout fonts are built from the Galtatia faces at fixed sizes.
 */
using MonoTouch.UIKit;

namespace Galtatia.iOS.UI
{
    /// <summary>
    /// The fonts of the Galtatia style, by name and size.
    /// </summary>
    public static class UIFontExtensions
    {
        #region Font Utilities
        private const float MenuFontSize = 17;
        private const float CalloutFontSize = 14;

        public static UIFont HelveticaFont(float size)
        {
            // UIFont.FromName returns null when no font of that name is available, so any of these
            // helpers can hand null back.
            return UIFont.FromName("Helvetica", size);
        }

        public static UIFont HelveticaBoldFont(float size)
        {
            return UIFont.FromName("Helvetica-Bold", size);
        }

        public static UIFont HelveticaNeueFont(float size)
        {
            // Asks for the same name as HelveticaNeueRegularFont, so both give the same face.
            return UIFont.FromName("HelveticaNeue", size);
        }

        public static UIFont HelveticaNeueRegularFont(float size)
        {
            return UIFont.FromName("HelveticaNeue", size);
        }

        public static UIFont HelveticaNeueLight(float size)
        {
            return UIFont.FromName("HelveticaNeue-Light", size);
        }

        public static UIFont HelveticaNeueMediumFont(float size)
        {
            return UIFont.FromName("HelveticaNeue-Medium", size);
        }

        public static UIFont HelveticaNeueBoldFont(float size)
        {
            return UIFont.FromName("HelveticaNeue-Bold", size);
        }

        public static UIFont GaltatiaFont(float size)
        {
            return UIFont.FromName("Galtatia-Regular", size);
        }

        public static UIFont GaltatiaBoldFont(float size)
        {
            return UIFont.FromName("Galtatia-Bold", size);
        }

        public static UIFont GaltatiaIconFont(float size)
        {
            return UIFont.FromName("Galtatia-Icons", size);
        }

        /// <summary>
        /// The menu uses the bold Galtatia face at 17 points; the callout uses the regular face at
        /// 14.
        /// </summary>
        public static UIFont GaltatiaMenuFont()
        {
            return GaltatiaBoldFont(MenuFontSize);
        }

        public static UIFont GaltatiaCalloutFont()
        {
            return GaltatiaFont(CalloutFontSize);
        }
        #endregion
    }
}
