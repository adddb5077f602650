/*
 * Accepts a five-digit postcode typed on the number pad. Spaces may be typed, but the finished
 * entry must come to exactly five digits.
 */
using System;
using System.Drawing;
using MonoTouch.Foundation;
using MonoTouch.UIKit;

namespace Galtatia.iOS.UI
{
	/// <summary>
	/// A Thai postcode field: five digits.
	/// </summary>
	[Register("PostcodeValidatedTextField")]
	public class PostcodeValidatedTextField : ValidatedTextField
	{
		const int PostcodeLength = 5;

		public PostcodeValidatedTextField ()
		{
			Initialise ();
		}

		public PostcodeValidatedTextField (IntPtr handle) : base (handle)
		{
			Initialise ();
		}

		public PostcodeValidatedTextField (RectangleF frame) : base (frame)
		{
			Initialise ();
		}

		protected override bool IsValidText (string text)
		{
			string digits = DigitsOf (text);
			// Both counts must be five: the digits, and the text with its spaces removed. For
			// example, "10110" passes both counts.
			return digits != null && digits.Length == PostcodeLength && text.Replace (" ", string.Empty).Length == PostcodeLength;
		}

		protected override bool IsAllowedCharacter (char character)
		{
			return char.IsDigit (character) || character == ' ';
		}

		private void Initialise ()
		{
			MaxLength = PostcodeLength;
			KeyboardType = UIKeyboardType.NumberPad;
			DefaultErrorMessage = "Please enter a valid postcode (5 digits)";
		}
	}
}
