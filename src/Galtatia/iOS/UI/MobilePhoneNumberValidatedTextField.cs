/*
 * Narrows the phone field to mobile numbers: the digits must start with 0 and number exactly 10. A
 * 9-digit fixed-line number that the base field accepts is refused here.
 */
using System;
using System.Drawing;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using Galtatia.Common.Resources;

namespace Galtatia.iOS.UI
{
	/// <summary>
	/// A Thai mobile number field: 10 digits starting with 0; spaces and dashes between them.
	/// </summary>
	[Register("MobilePhoneNumberValidatedTextField")]
	public class MobilePhoneNumberValidatedTextField : PhoneNumberValidatedTextField
	{
		const int MobileNumberLength = 10;

		public MobilePhoneNumberValidatedTextField ()
		{
			Initialise ();
		}

		public MobilePhoneNumberValidatedTextField (IntPtr handle) : base (handle)
		{
			Initialise ();
		}

		public MobilePhoneNumberValidatedTextField (RectangleF frame) : base (frame)
		{
			Initialise ();
		}

		protected override bool IsValidText (string text)
		{
			string digits = DigitsOf (text);
			return digits != null && digits.StartsWith ("0") && digits.Length == MobileNumberLength;
		}

		private void Initialise ()
		{
			// The base constructor runs first and sets the length limit, the number pad and its
			// own message; this line then replaces only the message.
			DefaultErrorMessage = CommonResources.Registration_ErrorMobileNumber_Message;
		}
	}
}
