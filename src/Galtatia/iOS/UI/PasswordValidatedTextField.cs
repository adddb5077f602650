/*
 * Checks a password entry: a typed space is refused as each character comes in, and on validation
 * the untrimmed text must hold 8 to 20 characters with at least one letter and one digit. Each
 * constructor sets the field to secure, uncapitalised entry capped at 20 characters.
 */
using System;
using System.Drawing;
using System.Linq;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using Galtatia.Common.Resources;

namespace Galtatia.iOS.UI
{
	/// <summary>
	/// A password field: 8 to 20 characters, at least one letter and one number, no spaces.
	/// </summary>
	[Register("PasswordValidatedTextField")]
	public class PasswordValidatedTextField : ValidatedTextField
	{
		const int MinPasswordLength = 8;
		const int MaxPasswordLength = 20;

		public PasswordValidatedTextField ()
		{
			Initialise ();
		}

		public PasswordValidatedTextField (IntPtr handle) : base (handle)
		{
			Initialise ();
		}

		public PasswordValidatedTextField (RectangleF frame) : base (frame)
		{
			Initialise ();
		}

		public override bool ValidateField ()
		{
			string text = Text ?? string.Empty;
			if (text.Length == 0)
			{
				return CanBeEmpty;
			}
			// Unlike the base check, the text is not trimmed, so its raw length counts: "abc12345"
			// has 8 characters, a letter and a digit, and passes; "abcdefgh" fails for lack of a
			// digit.
			return text.Length >= MinPasswordLength && text.Length <= MaxPasswordLength && IsValidText (text);
		}

		protected override bool IsValidText (string text)
		{
			return text.Any (char.IsLetter) && text.Any (char.IsDigit) && !text.Any (char.IsWhiteSpace);
		}

		protected override bool IsAllowedCharacter (char character)
		{
			return !char.IsWhiteSpace (character);
		}

		private void Initialise ()
		{
			MaxLength = MaxPasswordLength;
			AutocapitalizationType = UITextAutocapitalizationType.None;
			SecureTextEntry = true;
			DefaultErrorMessage = CommonResources.Registration_ErrorPasswordLength_Message;
		}
	}
}
