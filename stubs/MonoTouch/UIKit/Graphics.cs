// Stand-in for Xamarin.iOS (MonoTouch.UIKit): UIColor, UIFont, UIImage, UIScreen, UIDevice, UIGraphics, UIBezierPath, UIStringAttributes, UITextAttributes - values only, nothing is drawn.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using MonoTouch.CoreGraphics;
using MonoTouch.Foundation;

namespace MonoTouch.UIKit
{
	public class UIColor : NSObject
	{
		readonly float red, green, blue, alpha;

		public UIColor (float red, float green, float blue, float alpha)
		{
			this.red = red;
			this.green = green;
			this.blue = blue;
			this.alpha = alpha;
		}

		/// <summary>The image a pattern colour repeats, else null.</summary>
		public UIImage PatternImage { get; private set; }

		public static UIColor FromRGB (float red, float green, float blue) { return new UIColor (red, green, blue, 1); }
		public static UIColor FromRGB (int red, int green, int blue) { return FromRGBA (red, green, blue, 255); }
		public static UIColor FromRGBA (float red, float green, float blue, float alpha) { return new UIColor (red, green, blue, alpha); }
		public static UIColor FromRGBA (int red, int green, int blue, int alpha) { return new UIColor (red / 255f, green / 255f, blue / 255f, alpha / 255f); }
		public static UIColor FromWhiteAlpha (float white, float alpha) { return new UIColor (white, white, white, alpha); }
		public static UIColor FromPatternImage (UIImage image) { return new UIColor (0, 0, 0, 1) { PatternImage = image }; }

		public CGColor CGColor { get { return new CGColor (red, green, blue, alpha); } }

		public UIColor ColorWithAlpha (float alpha) { return new UIColor (red, green, blue, alpha) { PatternImage = PatternImage }; }

		public void GetRGBA (out float red, out float green, out float blue, out float alpha)
		{
			red = this.red;
			green = this.green;
			blue = this.blue;
			alpha = this.alpha;
		}

		public static UIColor Clear { get { return new UIColor (0, 0, 0, 0); } }
		public static UIColor White { get { return new UIColor (1, 1, 1, 1); } }
		public static UIColor Black { get { return new UIColor (0, 0, 0, 1); } }
		public static UIColor Red { get { return new UIColor (1, 0, 0, 1); } }
		public static UIColor Gray { get { return new UIColor (0.5f, 0.5f, 0.5f, 1); } }
		public static UIColor LightGray { get { return new UIColor (2 / 3f, 2 / 3f, 2 / 3f, 1); } }
		public static UIColor DarkGray { get { return new UIColor (1 / 3f, 1 / 3f, 1 / 3f, 1); } }
		public static UIColor Cyan { get { return new UIColor (0, 1, 1, 1); } }

		public override bool Equals (object obj)
		{
			UIColor c = obj as UIColor;
			return c != null && c.red == red && c.green == green && c.blue == blue && c.alpha == alpha && c.PatternImage == PatternImage;
		}

		public override int GetHashCode () { return (red, green, blue, alpha).GetHashCode (); }
		public override string ToString () { return string.Format ("UIColor ({0}, {1}, {2}, {3})", red, green, blue, alpha); }
	}

	public class UIFont : NSObject
	{
		UIFont (string name, float size)
		{
			Name = name;
			PointSize = size;
		}

		public string Name { get; private set; }
		public string FamilyName { get { return Name.Split ('-')[0]; } }
		public float PointSize { get; private set; }
		public float LineHeight { get { return PointSize * 1.2f; } }

		public static UIFont FromName (string name, float size) { return new UIFont (name, size); }
		public static UIFont SystemFontOfSize (float size) { return new UIFont ("HelveticaNeue", size); }
		public static UIFont BoldSystemFontOfSize (float size) { return new UIFont ("HelveticaNeue-Bold", size); }
		public static UIFont ItalicSystemFontOfSize (float size) { return new UIFont ("HelveticaNeue-Italic", size); }

		public UIFont WithSize (float size) { return new UIFont (Name, size); }
		public override string ToString () { return Name + " " + PointSize; }
	}

	public class UIImage : NSObject
	{
		static readonly string[] suffixes = { "", "@2x.png", ".png", "@2x.jpg", ".jpg" };

		public UIImage () { }
		public UIImage (IntPtr handle) : base (handle) { }

		/// <summary>Reads the image file at <paramref name="filename"/> (PNG: its size from the header).</summary>
		public UIImage (string filename) : this (File.ReadAllBytes (filename), Path.GetFileName (filename)) { }

		UIImage (byte[] data, string name)
		{
			Name = name;
			Data = data;
			Scale = name != null && name.Contains ("@2x") ? 2 : 1;
			// PNG: the IHDR chunk holds the big-endian width and height at bytes 16 and 20.
			if (data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
				Size = new SizeF (BigEndian (data, 16) / Scale, BigEndian (data, 20) / Scale);
			else
				Size = new SizeF (1, 1);
		}

		static int BigEndian (byte[] data, int offset)
		{
			return data[offset] << 24 | data[offset + 1] << 16 | data[offset + 2] << 8 | data[offset + 3];
		}

		/// <summary>The file (or bundle name) the image was read from, when any.</summary>
		public string Name { get; private set; }
		public byte[] Data { get; private set; }
		public virtual SizeF Size { get; private set; }
		public virtual float Scale { get; private set; } = 1;
		public virtual UIImageOrientation Orientation { get; private set; }
		public virtual UIEdgeInsets CapInsets { get; private set; }

		static string Find (string path)
		{
			return suffixes.Select (s => path + s).FirstOrDefault (File.Exists);
		}

		/// <summary>The image named <paramref name="name"/> in the app bundle (with .png, @2x.png, .jpg variants), or null when there is none.</summary>
		public static UIImage FromBundle (string name)
		{
			if (string.IsNullOrEmpty (name))
				return null;
			string file = Find (Path.Combine (NibLoader.BundlePath, name));
			return file == null ? null : new UIImage (File.ReadAllBytes (file), name);
		}

		/// <summary>The image in the file <paramref name="filename"/> (relative to the bundle), or null when there is none.</summary>
		public static UIImage FromFile (string filename)
		{
			if (string.IsNullOrEmpty (filename))
				return null;
			string file = Find (Path.Combine (NibLoader.BundlePath, filename));
			return file == null ? null : new UIImage (File.ReadAllBytes (file), filename);
		}

		public static UIImage LoadFromData (NSData data)
		{
			return data == null ? null : new UIImage (data.ToArray (), null);
		}

		public static UIImage FromImage (CGImage image)
		{
			return image == null ? null : new UIImage { CGImage = image, Size = new SizeF (image.Width, image.Height) };
		}

		public virtual CGImage CGImage { get; private set; }

		UIImage Copy ()
		{
			return new UIImage { Name = Name, Data = Data, Size = Size, Scale = Scale, Orientation = Orientation, CapInsets = CapInsets, AlignmentRectInsets = AlignmentRectInsets, CGImage = CGImage };
		}

		public virtual UIImage StretchableImage (int leftCapWidth, int topCapHeight)
		{
			UIImage image = Copy ();
			image.CapInsets = new UIEdgeInsets (topCapHeight, leftCapWidth, Math.Max (0, Size.Height - topCapHeight - 1), Math.Max (0, Size.Width - leftCapWidth - 1));
			return image;
		}

		public virtual UIImage CreateResizableImage (UIEdgeInsets capInsets)
		{
			UIImage image = Copy ();
			image.CapInsets = capInsets;
			return image;
		}

		public virtual UIEdgeInsets AlignmentRectInsets { get; private set; }

		public virtual UIImage ImageWithAlignmentRectInsets (UIEdgeInsets alignmentInsets)
		{
			UIImage image = Copy ();
			image.AlignmentRectInsets = alignmentInsets;
			return image;
		}

		public virtual NSData AsPNG () { return Data == null ? null : new NSData (Data); }
		public virtual NSData AsJPEG () { return AsPNG (); }
		public virtual void Draw (RectangleF rect) { }
		public virtual void Draw (PointF point) { }

		public override string ToString () { return "UIImage " + Name; }
	}

	public class UIScreen : NSObject
	{
		public static UIScreen MainScreen { get; } = new UIScreen ();

		public virtual RectangleF Bounds { get; } = new RectangleF (0, 0, 320, 568);
		public virtual RectangleF ApplicationFrame { get { return new RectangleF (0, 20, Bounds.Width, Bounds.Height - 20); } }
		public virtual float Scale { get; } = 2;
		public virtual float Brightness { get; set; } = 0.5f;
	}

	public class UIDevice : NSObject
	{
		public static UIDevice CurrentDevice { get; } = new UIDevice ();

		public virtual string SystemVersion { get { return "7.1"; } }
		public virtual string SystemName { get { return "iPhone OS"; } }
		public virtual string Model { get { return "iPhone"; } }
		public virtual string Name { get { return "iPhone"; } }
		public virtual UIUserInterfaceIdiom UserInterfaceIdiom { get { return UIUserInterfaceIdiom.Phone; } }
		public virtual UIDeviceOrientation Orientation { get { return UIDeviceOrientation.Portrait; } }
	}

	/// <summary>Image contexts: a stack of bitmap contexts; the image taken from one holds what was drawn in it.</summary>
	public static class UIGraphics
	{
		static readonly Stack<CGBitmapContext> contexts = new Stack<CGBitmapContext> ();

		public static void BeginImageContext (SizeF size)
		{
			int width = Math.Max (1, (int) Math.Ceiling (size.Width)), height = Math.Max (1, (int) Math.Ceiling (size.Height));
			contexts.Push (new CGBitmapContext (new byte[width * height * 4], width, height, 8, width * 4, CGColorSpace.CreateDeviceRGB (), CGBitmapFlags.PremultipliedLast));
		}

		public static void EndImageContext () { if (contexts.Count > 0) contexts.Pop (); }
		public static CGContext GetCurrentContext () { return contexts.Count == 0 ? null : contexts.Peek (); }
		public static UIImage GetImageFromCurrentImageContext () { return contexts.Count == 0 ? null : UIImage.FromImage (contexts.Peek ().ToImage ()); }
	}

	public class UIBezierPath : NSObject
	{
		public RectangleF Bounds { get; private set; }
		public float CornerRadius { get; private set; }

		public static UIBezierPath FromRoundedRect (RectangleF rect, float cornerRadius) { return new UIBezierPath { Bounds = rect, CornerRadius = cornerRadius }; }

		public virtual CGPath CGPath { get; } = new CGPath ();
	}

	/// <summary>Text attributes (font, colours) as UIKit keeps them.</summary>
	public class UITextAttributes
	{
		public UIFont Font;
		public UIColor TextColor;
		public UIColor TextShadowColor;
		public UIOffset TextShadowOffset;
	}

	public class UIStringAttributes
	{
		public UIFont Font { get; set; }
		public UIColor ForegroundColor { get; set; }
		public UIColor BackgroundColor { get; set; }
		public NSUnderlineStyle? UnderlineStyle { get; set; }
		public NSUnderlineStyle? StrikethroughStyle { get; set; }
		public NSParagraphStyle ParagraphStyle { get; set; }
		public float? KerningAdjustment { get; set; }
	}
}
