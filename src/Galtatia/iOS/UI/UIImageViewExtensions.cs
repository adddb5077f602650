using MonoTouch.UIKit;

namespace Galtatia.iOS.UI
{
    /// <summary>
    /// Image view helpers of the Galtatia style.
    /// </summary>
    public static class UIImageViewExtensions
    {
        private const string FormBackgroundImagePath = "Galtatia.UI/General/general_formpanel.png";

        /// <summary>
        /// Shows the white rounded panel behind a form's field, stretched to the image view's size.
        /// </summary>
        public static void AddFormBackground(this UIImageView imageView)
        {
            UIImage background = UIImage.FromBundle(FormBackgroundImagePath);
            imageView.Image = background == null ? null : background.CreateResizableImage(new UIEdgeInsets(5.0f, 5.0f, 5.0f, 5.0f));
        }
    }
}
