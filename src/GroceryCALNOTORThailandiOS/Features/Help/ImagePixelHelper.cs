using MonoTouch.CoreGraphics;
using MonoTouch.Foundation;
using System;
using System.Drawing;
using MonoTouch.UIKit;

namespace Grocery.iOS
{
	public static class ImagePixelHelper
	{
		/// <summary>
		/// Reads one pixel by drawing the whole image into a 1x1 RGBA buffer, offset so that only
		/// the wanted pixel lands on it. pixelPoint counts from the top-left.
		/// </summary>
		public static UIColor PixelColourFromImageWithFilename (String filename, Point pixelPoint)
		{
			// Create a 1x1 pixel byte array and bitmap context to draw the pixel into.
			// Reference: http://developer.apple.com/library/ios/#documentation/UIKit/Reference/UIImage_Class/UIImage/UIImage.html

			// First get the image into your data buffer
			UIImage image = UIImage.FromFile (filename);
			CGImage inImage = image.CGImage;

			int xPosition = pixelPoint.X;
			int yPosition = pixelPoint.Y;

			float width = image.Size.Width;
			float height = image.Size.Height;

			CGColorSpace colorSpace = CGColorSpace.CreateDeviceRGB ();
			byte [] pixelData = new byte [4];

			// 8 bits per component and 4 bytes per row, so pixelData holds R, G, B, A in that
			// order, with alpha premultiplied.
			CGContext context = new CGBitmapContext (pixelData, 1, 1, 8, 4, colorSpace, CGBitmapFlags.ByteOrder32Big | CGBitmapFlags.PremultipliedLast);
			colorSpace.Dispose ();

			// Copy writes the source pixel as it is instead of blending it over the buffer's
			// initial zero bytes.
			context.SetBlendMode (CGBlendMode.Copy);
			// Draw the image into the bitmap context. Once we draw, the memory 
			// allocated for the context for rendering will then contain the 
			// raw image data in the specified color space.
			context.TranslateCTM (-xPosition, yPosition + 1 - height);
			context.DrawImage (new RectangleF(0, 0, width, height), inImage);
			context.Dispose ();

			// Now we can get a pointer to the image data associated with the bitmap
			// context.
			float r = (float) pixelData [0] / 255.0f;
			float g = (float) pixelData [1] / 255.0f;
			float b = (float) pixelData [2] / 255.0f;
			float a = (float)(pixelData [3]) / 255.0f;

			return new UIColor (r, g, b, a);
		}
	}
}
