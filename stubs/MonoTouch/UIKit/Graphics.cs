// Stand-in for Xamarin.iOS (MonoTouch.UIKit): UIColor, UIFont, UIImage, UIScreen, UIDevice, UIGraphics, UIBezierPath, UIStringAttributes, UITextAttributes - values only; image contexts are CoreGraphics bitmap contexts.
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

		public static UIColor FromRGB (float red, float green, float blue) { return new UIColor (red, green, blue, 1); }

		public CGColor CGColor { get { return new CGColor (red, green, blue, alpha); } }

		public UIColor ColorWithAlpha (float alpha) { return new UIColor (red, green, blue, alpha); }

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
			return c != null && c.red == red && c.green == green && c.blue == blue && c.alpha == alpha;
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
		internal float LineHeight { get { return PointSize * 1.2f; } }

		public static UIFont FromName (string name, float size) { return new UIFont (name, size); }
		public static UIFont SystemFontOfSize (float size) { return new UIFont ("HelveticaNeue", size); }
		public static UIFont BoldSystemFontOfSize (float size) { return new UIFont ("HelveticaNeue-Bold", size); }

		public override string ToString () { return Name + " " + PointSize; }
	}

	public class UIImage : NSObject
	{
		public UIImage () { }
		public UIImage (IntPtr handle) : base (handle) { }

		/// <summary>The image in the file <paramref name="filename"/> (relative to the bundle); when there is none, as on iOS, an empty image (no data, no size).</summary>
		public UIImage (string filename)
		{
			string file = string.IsNullOrEmpty (filename) ? null : Find (Path.Combine (NibLoader.BundlePath, filename));
			if (file != null)
				Read (file, filename);
			else
				Name = filename;
		}

		UIImage (string file, string name) { Read (file, name); }

		/// <summary>Reads the image <paramref name="file"/> (PNG: its size from the header; an @2x file has scale 2) asked for as <paramref name="name"/>.</summary>
		void Read (string file, string name)
		{
			byte[] data = File.ReadAllBytes (file);
			Name = name;
			Scale = Path.GetFileNameWithoutExtension (file).EndsWith ("@2x", StringComparison.Ordinal) ? 2 : 1;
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
		public virtual SizeF Size { get; private set; }
		public virtual float Scale { get; private set; } = 1;
		public virtual UIEdgeInsets CapInsets { get; private set; }

		/// <summary>The file for <paramref name="path"/> on a retina screen: its @2x variant first; without an extension, .png then .jpg.</summary>
		static string Find (string path)
		{
			string ext = Path.GetExtension (path);
			string stem = path.Substring (0, path.Length - ext.Length);
			string[] candidates = ext == "" ? new[] { stem + "@2x.png", stem + ".png", stem + "@2x.jpg", stem + ".jpg", path } : new[] { stem + "@2x" + ext, path };
			return candidates.FirstOrDefault (File.Exists);
		}

		/// <summary>The image named <paramref name="name"/> in the app bundle (with .png, @2x.png, .jpg variants), or null when there is none.</summary>
		public static UIImage FromBundle (string name)
		{
			if (string.IsNullOrEmpty (name))
				return null;
			string file = Find (Path.Combine (NibLoader.BundlePath, name));
			return file == null ? null : new UIImage (file, name);
		}

		/// <summary>The image in the file <paramref name="filename"/> (relative to the bundle), or null when there is none.</summary>
		public static UIImage FromFile (string filename)
		{
			if (string.IsNullOrEmpty (filename))
				return null;
			string file = Find (Path.Combine (NibLoader.BundlePath, filename));
			return file == null ? null : new UIImage (file, filename);
		}

		public static UIImage FromImage (CGImage image)
		{
			return image == null ? null : new UIImage { CGImage = image, Size = new SizeF (image.Width, image.Height) };
		}

		public virtual CGImage CGImage { get; private set; }

		UIImage Copy ()
		{
			return new UIImage { Name = Name, Size = Size, Scale = Scale, CapInsets = CapInsets, AlignmentRectInsets = AlignmentRectInsets, CGImage = CGImage };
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

		public override string ToString () { return "UIImage " + Name; }
	}

	public class UIScreen : NSObject
	{
		public static UIScreen MainScreen { get; } = new UIScreen ();

		public virtual RectangleF Bounds { get; } = new RectangleF (0, 0, 320, 568);
		public virtual float Scale { get; } = 2;
		public virtual float Brightness { get; set; } = 0.5f;
	}

	public class UIDevice : NSObject
	{
		public static UIDevice CurrentDevice { get; } = new UIDevice ();

		public virtual string SystemVersion { get { return "7.1"; } }
		public virtual string Model { get { return "iPhone"; } }
		public virtual string Name { get { return "iPhone"; } }
		public virtual UIUserInterfaceIdiom UserInterfaceIdiom { get { return UIUserInterfaceIdiom.Phone; } }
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
	}
}
