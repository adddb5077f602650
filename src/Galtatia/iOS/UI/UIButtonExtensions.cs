/*
 * Builds custom-type buttons at the origin with a given size and background image, then adds
 * either a title in a given font and colour or a foreground image. Both public methods start from
 * CreateButtonWithBackground, so size and background are set the same way.
 */
using System.Drawing;
using MonoTouch.UIKit;

namespace Galtatia.iOS.UI
{
    /// <summary>
    /// Creates the custom buttons of the Galtatia style: a title or an image on a background image.
    /// </summary>
    public static class UIButtonExtensions
    {
        #region Button Utilities
        public static UIButton CreateButton(string title, UIFont font, UIColor titleColour, SizeF size, UIImage backgroundImage)
        {
            UIButton button = CreateButtonWithBackground(size, backgroundImage);
            button.SetTitle(title, UIControlState.Normal);
            button.SetTitleColor(titleColour, UIControlState.Normal);
            button.Font = font;
            return button;
        }

        public static UIButton CreateButtonWithImage(UIImage image, SizeF size, UIImage backgroundImage)
        {
            UIButton button = CreateButtonWithBackground(size, backgroundImage);
            button.SetImage(image, UIControlState.Normal);
            return button;
        }

        private static UIButton CreateButtonWithBackground(SizeF size, UIImage backgroundImage)
        {
            // A custom button has no system styling, so the images and title colour alone decide
            // its look. Everything is set for the Normal state only, which UIKit also uses for
            // states with nothing set.
            UIButton button = UIButton.FromType(UIButtonType.Custom);
            button.Frame = new RectangleF(PointF.Empty, size);
            button.SetBackgroundImage(backgroundImage, UIControlState.Normal);
            return button;
        }
        #endregion
    }
}
