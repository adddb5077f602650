/*
 * Checks an email address by its shape only: no whitespace anywhere, exactly one @, a non-empty
 * name before it, and a domain with a dot inside it.
 */
using System;
using System.Drawing;
using System.Linq;
using MonoTouch.Foundation;
using MonoTouch.UIKit;

namespace Galtatia.iOS.UI
{
	/// <summary>
	/// An email address field: one @ with a name before it and a domain after it holding a dot between two parts; no spaces.
	/// </summary>
	[Register("EmailValidatedTextField")]
	public class EmailValidatedTextField : ValidatedTextField
	{
		const int MaxEmailLength = 100;

		public EmailValidatedTextField ()
		{
			Initialise ();
		}

		public EmailValidatedTextField (IntPtr handle) : base (handle)
		{
			Initialise ();
		}

		public EmailValidatedTextField (RectangleF frame) : base (frame)
		{
			Initialise ();
		}

		protected override bool IsValidText (string text)
		{
			if (text.Any (char.IsWhiteSpace))
			{
				return false;
			}
			string[] parts = text.Split ('@');
			if (parts.Length != 2 || parts[0].Length == 0)
			{
				return false;
			}
			string domain = parts[1];
			int dot = domain.LastIndexOf ('.');
			return dot > 0 && dot < domain.Length - 1 && !domain.Contains ("..");
		}

		protected override bool IsAllowedCharacter (char character)
		{
			return !char.IsWhiteSpace (character);
		}

		private void Initialise ()
		{
			MaxLength = MaxEmailLength;
			// Capitalisation and autocorrect are off so the keyboard does not change what is
			// typed.
			AutocapitalizationType = UITextAutocapitalizationType.None;
			AutocorrectionType = UITextAutocorrectionType.No;
			DefaultErrorMessage = "Please enter a valid email address";
		}
	}
}
