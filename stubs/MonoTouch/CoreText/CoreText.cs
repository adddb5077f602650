// Stand-in for Xamarin.iOS (MonoTouch.CoreText): fonts and string attributes for Core Text, kept as values.
using MonoTouch.CoreGraphics;
using MonoTouch.Foundation;

namespace MonoTouch.CoreText
{
	public class CTFont : NSObject
	{
		public CTFont (string name, float size) { FamilyName = name; Size = size; }

		public string FamilyName { get; private set; }
		public float Size { get; private set; }
	}

	public class CTStringAttributes
	{
		public CTFont Font { get; set; }
		public CGColor ForegroundColor { get; set; }
	}
}
