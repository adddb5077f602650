using System;
using System.Drawing;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using Galtatia.Common.Resources;

namespace Galtatia.iOS.UI
{
	/// <summary>
	/// A Thai phone number field: 9 digits for a fixed line or 10 for a mobile, starting with 0; spaces and dashes between them.
	/// </summary>
	[Register("PhoneNumberValidatedTextField")]
	public class PhoneNumberValidatedTextField : ValidatedTextField
	{
		const int MaxNumberLength = 13;

		public PhoneNumberValidatedTextField ()
		{
			Initialise ();
		}

		public PhoneNumberValidatedTextField (IntPtr handle) : base (handle)
		{
			Initialise ();
		}

		public PhoneNumberValidatedTextField (RectangleF frame) : base (frame)
		{
			Initialise ();
		}

		protected override bool IsValidText (string text)
		{
			string digits = DigitsOf (text);
			return digits != null && digits.StartsWith ("0") && (digits.Length == 9 || digits.Length == 10);
		}

		protected override bool IsAllowedCharacter (char character)
		{
			return char.IsDigit (character) || character == ' ' || character == '-';
		}

		private void Initialise ()
		{
			MaxLength = MaxNumberLength;
			KeyboardType = UIKeyboardType.NumberPad;
			DefaultErrorMessage = CommonResources.Registration_ErrorDayTime_Message;
		}
	}
}
