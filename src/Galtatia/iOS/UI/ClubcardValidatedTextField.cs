/*
 * Accepts a Clubcard number of 16 to 18 digits, typed on the number pad, with spaces allowed
 * between digit groups. The length rule is checked on the digits alone.
 */
using System;
using System.Drawing;
using MonoTouch.Foundation;
using MonoTouch.UIKit;

namespace Galtatia.iOS.UI
{
	/// <summary>
	/// A Clubcard number field: 16 to 18 digits; spaces between them.
	/// </summary>
	[Register("ClubcardValidatedTextField")]
	public class ClubcardValidatedTextField : ValidatedTextField
	{
		const int MinClubcardLength = 16;
		const int MaxClubcardLength = 18;

		public ClubcardValidatedTextField ()
		{
			Initialise ();
		}

		public ClubcardValidatedTextField (IntPtr handle) : base (handle)
		{
			Initialise ();
		}

		public ClubcardValidatedTextField (RectangleF frame) : base (frame)
		{
			Initialise ();
		}

		protected override bool IsValidText (string text)
		{
			string digits = DigitsOf (text);
			return digits != null && digits.Length >= MinClubcardLength && digits.Length <= MaxClubcardLength;
		}

		protected override bool IsAllowedCharacter (char character)
		{
			return char.IsDigit (character) || character == ' ';
		}

		private void Initialise ()
		{
			// Four characters above the 18-digit maximum leave room for spaces: 18 digits in
			// groups plus four spaces fill the 22-character limit.
			MaxLength = MaxClubcardLength + 4;
			KeyboardType = UIKeyboardType.NumberPad;
			DefaultErrorMessage = "Please enter a valid Clubcard number";
		}
	}
}
