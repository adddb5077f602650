// Stand-in for Xamarin.iOS (MonoTouch.Foundation): NSString, attributed strings, paragraph styles and NSRange.
using System;
using System.Collections.Generic;
using System.Drawing;
using MonoTouch.CoreText;
using MonoTouch.UIKit;

namespace MonoTouch.Foundation
{
	public class NSString : NSObject
	{
		readonly string value;

		/// <summary>
		/// A null string becomes an empty one in this stub, where Xamarin.iOS throws
		/// ArgumentNullException.
		/// </summary>
		public NSString (string str) { value = str ?? string.Empty; }

		public int Length { get { return value.Length; } }

		/// <summary>The size the text takes on one line in <paramref name="font"/>: there is no text engine here, so an average glyph is half the point size wide.</summary>
		public SizeF StringSize (UIFont font) { return Measure (value, font); }

		public SizeF GetSizeUsingAttributes (UIStringAttributes attributes) { return Measure (value, attributes?.Font); }

		internal static SizeF Measure (string text, UIFont font)
		{
			float size = font != null ? font.PointSize : 17f;
			// Example: 10 characters with no font (17 points) give width ceil(10 * 17 * 0.5) = 85
			// and height ceil(17 * 1.2) = ceil(20.4) = 21; line breaks are counted as characters
			// and the height stays one line, unlike UIKit, which measures real glyphs.
			return new SizeF ((float) Math.Ceiling ((text ?? string.Empty).Length * size * 0.5f), (float) Math.Ceiling (size * 1.2f));
		}

		public static implicit operator string (NSString str) { return str?.value; }
		public static explicit operator NSString (string str) { return str == null ? null : new NSString (str); }

		public override string ToString () { return value; }
		public override bool Equals (object obj) { return obj is NSString other && other.value == value; }
		public override int GetHashCode () { return value.GetHashCode (); }
	}

	public struct NSRange
	{
		public NSRange (int location, int length) { Location = location; Length = length; }
		public int Location;
		public int Length;
	}

	public enum NSUnderlineStyle
	{
		None,
	}

	public enum NSLigatureType
	{
		Default = 1,
	}

	public class NSParagraphStyle : NSObject
	{
		public virtual float LineSpacing { get; set; }
		public virtual float MaximumLineHeight { get; set; }
		public virtual UITextAlignment Alignment { get; set; }
		public virtual UILineBreakMode LineBreakMode { get; set; }
	}

	public class NSMutableParagraphStyle : NSParagraphStyle
	{
	}

	public class NSShadow : NSObject
	{
	}

	/// <summary>A string with attributes (UIStringAttributes, CTStringAttributes or a dictionary of named values) over ranges of it.</summary>
	public class NSAttributedString : NSObject
	{
		/// <summary>One range of the string and the attributes given for it.</summary>
		public class Run
		{
			public NSRange Range;
			public object Attributes;
		}

		protected string text;
		protected readonly List<Run> runs = new List<Run> ();

		protected NSAttributedString (string str, object attributes)
		{
			text = str ?? string.Empty;
			if (attributes != null)
				runs.Add (new Run { Range = new NSRange (0, text.Length), Attributes = attributes });
		}

		public string Value { get { return text; } }
		public int Length { get { return text.Length; } }
		public IList<Run> Runs { get { return runs.AsReadOnly (); } }

		public override string ToString () { return text; }
	}

	public class NSMutableAttributedString : NSAttributedString
	{
		public NSMutableAttributedString (string str, UIStringAttributes attributes) : base (str, attributes) { }
		public NSMutableAttributedString (string str, CTStringAttributes attributes) : base (str, attributes) { }

		public NSMutableAttributedString (string str, UIFont font = null, UIColor foregroundColor = null, UIColor backgroundColor = null, UIColor strokeColor = null,
			NSParagraphStyle paragraphStyle = null, NSLigatureType ligatures = NSLigatureType.Default, float kerning = 0, NSUnderlineStyle underlineStyle = NSUnderlineStyle.None,
			NSShadow shadow = null, float strokeWidth = 0, NSUnderlineStyle strikethroughStyle = NSUnderlineStyle.None)
			: base (str, new Dictionary<string, object> {
				{ "Font", font }, { "ForegroundColor", foregroundColor }, { "BackgroundColor", backgroundColor }, { "StrokeColor", strokeColor },
				{ "ParagraphStyle", paragraphStyle }, { "Ligatures", ligatures }, { "Kerning", kerning }, { "UnderlineStyle", underlineStyle },
				{ "Shadow", shadow }, { "StrokeWidth", strokeWidth }, { "StrikethroughStyle", strikethroughStyle } })
		{
		}

		/// <summary>Adds <paramref name="attrString"/>'s text and its attributed ranges at the end.</summary>
		public void Append (NSAttributedString attrString)
		{
			int offset = text.Length;
			text += attrString.Value;
			foreach (Run run in attrString.Runs)
				runs.Add (new Run { Range = new NSRange (run.Range.Location + offset, run.Range.Length), Attributes = run.Attributes });
		}
	}
}
