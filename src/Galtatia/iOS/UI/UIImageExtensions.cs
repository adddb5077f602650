using MonoTouch.CoreGraphics;
using MonoTouch.UIKit;

namespace Galtatia.iOS.UI
{
    /// <summary>
    /// Image helpers of the Galtatia style.
    /// </summary>
    public static class UIImageExtensions
    {
        /// <summary>
        /// A grey copy of the image (each pixel's luminance, its alpha kept), as shown for an item that is not available.
        /// An image whose pixels were never read (no bitmap) is returned as it is.
        /// </summary>
        public static UIImage ConvertGreyscale(this UIImage image)
        {
            CGImage source = image.CGImage;
            if (source == null || source.Pixels == null)
            {
                return image;
            }

            byte[] pixels = new byte[source.Pixels.Length];
            for (int i = 0; i + 3 < pixels.Length; i += 4)
            {
                byte grey = (byte)(0.299f * source.Pixels[i] + 0.587f * source.Pixels[i + 1] + 0.114f * source.Pixels[i + 2]);
                pixels[i] = grey;
                pixels[i + 1] = grey;
                pixels[i + 2] = grey;
                pixels[i + 3] = source.Pixels[i + 3];
            }
            return UIImage.FromImage(new CGImage(source.Width, source.Height, pixels));
        }
    }
}
