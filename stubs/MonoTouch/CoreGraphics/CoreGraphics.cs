// Stand-in for Xamarin.iOS (MonoTouch.CoreGraphics): colours, images as RGBA pixels, bitmap contexts that draw them, affine transforms and paths.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using MonoTouch.Foundation;

namespace MonoTouch.CoreGraphics
{
	public class CGColor : NSObject
	{
		public CGColor (float red, float green, float blue, float alpha) { Components = new[] { red, green, blue, alpha }; }

		/// <summary>Red, green, blue and alpha, from 0 to 1.</summary>
		public float[] Components { get; private set; }
		public float Alpha { get { return Components[3]; } }
	}

	/// <summary>An image: its size and, when it was decoded, its pixels as RGBA bytes row by row from the top.</summary>
	public class CGImage : NSObject
	{
		public CGImage (int width, int height) : this (width, height, null) { }

		public CGImage (int width, int height, byte[] pixels)
		{
			Width = width;
			Height = height;
			Pixels = pixels;
		}

		public int Width { get; private set; }
		public int Height { get; private set; }
		public byte[] Pixels { get; private set; }

		/// <summary>The part of the image inside <paramref name="rect"/> (in pixels, from the top left).</summary>
		public CGImage WithImageInRect (RectangleF rect)
		{
			Rectangle area = Rectangle.Intersect (Rectangle.Round (rect), new Rectangle (0, 0, Width, Height));
			byte[] pixels = null;
			if (Pixels != null) {
				pixels = new byte[area.Width * area.Height * 4];
				for (int row = 0; row < area.Height; row++)
					Array.Copy (Pixels, ((area.Y + row) * Width + area.X) * 4, pixels, row * area.Width * 4, area.Width * 4);
			}
			return new CGImage (area.Width, area.Height, pixels);
		}
	}

	public class CGColorSpace : NSObject
	{
		CGColorSpace (string model) { Model = model; }

		public static CGColorSpace CreateDeviceRGB () { return new CGColorSpace ("RGB"); }

		public string Model { get; private set; }
	}

	[Flags]
	public enum CGBitmapFlags
	{
		PremultipliedLast = 1,
		ByteOrder32Big = 4 << 12,
	}

	public enum CGBlendMode
	{
		Normal,
		Copy = 17,
	}

	/// <summary>The matrix [xx yx; xy yy; x0 y0] that maps (x, y) to (xx*x + xy*y + x0, yx*x + yy*y + y0).</summary>
	public struct CGAffineTransform
	{
		public float xx, yx, xy, yy, x0, y0;

		public CGAffineTransform (float xx, float yx, float xy, float yy, float x0, float y0)
		{
			this.xx = xx; this.yx = yx; this.xy = xy; this.yy = yy; this.x0 = x0; this.y0 = y0;
		}

		public static CGAffineTransform MakeIdentity () { return new CGAffineTransform (1, 0, 0, 1, 0, 0); }
		public static CGAffineTransform MakeScale (float sx, float sy) { return new CGAffineTransform (sx, 0, 0, sy, 0, 0); }
		public static CGAffineTransform MakeTranslation (float tx, float ty) { return new CGAffineTransform (1, 0, 0, 1, tx, ty); }

		public static CGAffineTransform MakeRotation (float angle)
		{
			float cos = (float) Math.Cos (angle), sin = (float) Math.Sin (angle);
			return new CGAffineTransform (cos, sin, -sin, cos, 0, 0);
		}

		public bool IsIdentity { get { return xx == 1 && yx == 0 && xy == 0 && yy == 1 && x0 == 0 && y0 == 0; } }

		/// <summary><paramref name="a"/> then <paramref name="b"/>.</summary>
		public static CGAffineTransform Multiply (CGAffineTransform a, CGAffineTransform b)
		{
			return new CGAffineTransform (a.xx * b.xx + a.yx * b.xy, a.xx * b.yx + a.yx * b.yy,
				a.xy * b.xx + a.yy * b.xy, a.xy * b.yx + a.yy * b.yy,
				a.x0 * b.xx + a.y0 * b.xy + b.x0, a.x0 * b.yx + a.y0 * b.yy + b.y0);
		}

		public CGAffineTransform Invert ()
		{
			float det = xx * yy - yx * xy;
			return new CGAffineTransform (yy / det, -yx / det, -xy / det, xx / det, (xy * y0 - yy * x0) / det, (yx * x0 - xx * y0) / det);
		}

		public PointF TransformPoint (PointF point)
		{
			return new PointF (xx * point.X + xy * point.Y + x0, yx * point.X + yy * point.Y + y0);
		}
	}

	/// <summary>A path: the rectangles added to it.</summary>
	public class CGPath : NSObject
	{
		readonly List<RectangleF> rects = new List<RectangleF> ();

		public void AddRect (RectangleF rect) { rects.Add (rect); }

		public RectangleF BoundingBox
		{
			get { return rects.Count == 0 ? RectangleF.Empty : rects.Aggregate (RectangleF.Union); }
		}
	}

	/// <summary>A drawing destination with a current transform (CTM), blend mode and fill colour; a plain context has no pixels, a CGBitmapContext has.</summary>
	public class CGContext : NSObject
	{
		protected CGAffineTransform ctm = CGAffineTransform.MakeIdentity ();
		protected CGBlendMode blendMode = CGBlendMode.Normal;
		protected CGColor fillColor = new CGColor (0, 0, 0, 1);

		public void SetBlendMode (CGBlendMode mode) { blendMode = mode; }
		public void SetFillColor (CGColor color) { fillColor = color; }

		public void TranslateCTM (float tx, float ty) { ctm = CGAffineTransform.Multiply (CGAffineTransform.MakeTranslation (tx, ty), ctm); }

		/// <summary>Draws <paramref name="image"/> over <paramref name="rect"/>: only a bitmap context has pixels to change.</summary>
		public virtual void DrawImage (RectangleF rect, CGImage image) { }

		/// <summary>Fills <paramref name="rect"/> with the fill colour: only a bitmap context has pixels to change.</summary>
		public virtual void FillRect (RectangleF rect) { }
	}

	/// <summary>A context that draws into an RGBA byte buffer (row 0 at the top, y upwards as in Core Graphics).</summary>
	public class CGBitmapContext : CGContext
	{
		readonly byte[] data;
		readonly int width, height, bytesPerRow;

		public CGBitmapContext (byte[] data, int width, int height, int bitsPerComponent, int bytesPerRow, CGColorSpace colorSpace, CGBitmapFlags bitmapInfo)
		{
			this.data = data;
			this.width = width;
			this.height = height;
			this.bytesPerRow = bytesPerRow;
		}

		/// <summary>Samples <paramref name="image"/>, stretched over <paramref name="rect"/>, at the centre of each pixel of the buffer.</summary>
		public override void DrawImage (RectangleF rect, CGImage image)
		{
			if (image?.Pixels == null || rect.Width <= 0 || rect.Height <= 0)
				return;
			Paint (rect, p => {
				int ix = Math.Min (image.Width - 1, (int) ((p.X - rect.X) / rect.Width * image.Width));
				int iy = Math.Min (image.Height - 1, (int) ((rect.Bottom - p.Y) / rect.Height * image.Height));
				int source = (iy * image.Width + ix) * 4;
				return new[] { image.Pixels[source] / 255f, image.Pixels[source + 1] / 255f, image.Pixels[source + 2] / 255f, image.Pixels[source + 3] / 255f };
			});
		}

		/// <summary>An image of what the buffer holds now.</summary>
		public CGImage ToImage ()
		{
			var pixels = new byte[width * height * 4];
			for (int row = 0; row < height; row++)
				Array.Copy (data, row * bytesPerRow, pixels, row * width * 4, width * 4);
			return new CGImage (width, height, pixels);
		}

		public override void FillRect (RectangleF rect)
		{
			Paint (rect, p => fillColor.Components);
		}

		/// <summary>Blends the colour <paramref name="colourAt"/> gives (RGBA, 0 to 1) into each buffer pixel whose centre falls in <paramref name="rect"/>.</summary>
		void Paint (RectangleF rect, Func<PointF, float[]> colourAt)
		{
			CGAffineTransform toUser = ctm.Invert ();
			for (int row = 0; row < height; row++) {
				for (int column = 0; column < width; column++) {
					PointF p = toUser.TransformPoint (new PointF (column + 0.5f, height - row - 0.5f));
					if (!rect.Contains (p))
						continue;
					float[] colour = colourAt (p);
					int target = row * bytesPerRow + column * 4;
					float alpha = colour[3];
					for (int c = 0; c < 4; c++) {
						float value = (c == 3 ? 1 : colour[c]) * alpha * 255;
						data[target + c] = blendMode == CGBlendMode.Copy ? (byte) value : (byte) (value + data[target + c] * (1 - alpha));
					}
				}
			}
		}
	}
}
