using System;
using System.Drawing;
using System.Linq;
using MonoTouch.Foundation;
using MonoTouch.UIKit;

namespace Galtatia.iOS.UI
{
	/// <summary>
	/// A form field that checks its entry: it must not be empty (unless <see cref="CanBeEmpty"/>), nor longer than
	/// <see cref="MaxLength"/>, and must pass the rule of its kind (<see cref="IsValidText"/>, overridden by the postcode,
	/// phone number, password, email and Clubcard fields). An invalid entry shows the field's error look and, when
	/// <see cref="ShowPanel"/> is set, an error panel under the field.
	/// </summary>
	[Register("ValidatedTextField")]
	public class ValidatedTextField : UITextField
	{
		const string KInputFieldImagePath = "Galtatia.UI/General/general_formpanel.png";
		const string KInputFieldErrorImagePath = "Galtatia.UI/General/general_formpanel_error.png";
		/// <summary>
		/// Used until DefaultErrorMessage is set to something else.
		/// </summary>
		const string KDefaultErrorMessage = "Please fill in this field";

		#region Private Member Variables
		private ErrorPanelView errorPanel;
		private string temporaryError;
		#endregion

		public ValidatedTextField ()
		{
			Initialise ();
		}

		public ValidatedTextField (IntPtr handle) : base (handle)
		{
			Initialise ();
		}

		public ValidatedTextField (RectangleF frame) : base (frame)
		{
			Initialise ();
		}

		#region Properties
		/// <summary>
		/// The most characters the field takes; 0 for no limit.
		/// </summary>
		public int MaxLength { get; set; }

		/// <summary>
		/// Whether an empty field is valid.
		/// </summary>
		public bool CanBeEmpty { get; set; }

		/// <summary>
		/// Whether the field shows an error panel under itself when its entry is not valid.
		/// </summary>
		public bool ShowPanel { get; set; }

		/// <summary>
		/// Whether the field shows its error look.
		/// </summary>
		public bool HasError { get; private set; }

		/// <summary>
		/// The message telling the customer what a valid entry is.
		/// </summary>
		public string DefaultErrorMessage { get; set; }

		/// <summary>
		/// The message of the error shown: the temporary one when there is one, else <see cref="DefaultErrorMessage"/>.
		/// </summary>
		public string DefaultError
		{
			// An empty temporary error falls back to the default, so ShowTemporaryError("") shows
			// DefaultErrorMessage.
			get { return string.IsNullOrEmpty (temporaryError) ? DefaultErrorMessage : temporaryError; }
		}

		/// <summary>
		/// The bundle path of the field's background image; null for none.
		/// </summary>
		public string InputFieldImage { get; set; }

		/// <summary>
		/// The bundle path of the field's background image while it shows an error.
		/// </summary>
		public string InputFieldErrorImage { get; set; }

		/// <summary>
		/// The space left of the text (room for an icon over the field).
		/// </summary>
		public float LeftMargin { get; set; }
		#endregion

		#region Public Methods
		/// <summary>
		/// Gives the field its Galtatia look, once it has its frame.
		/// </summary>
		public void setup ()
		{
			BorderStyle = UITextBorderStyle.None;
			Font = UIFontExtensions.HelveticaNeueRegularFont (16);
			TextColor = UIColorExtensions.GaltatiaDarkGrey ();
			BackgroundColor = UIColor.Clear;
			SetBackground (false);
		}

		/// <summary>
		/// Whether the field's entry is valid.
		/// </summary>
		public virtual bool ValidateField ()
		{
			// The text is trimmed first, so a field of only spaces counts as empty. MaxLength is
			// checked against the trimmed length: "  ab  " passes with MaxLength 2.
			string text = (Text ?? string.Empty).Trim ();
			if (text.Length == 0)
			{
				return CanBeEmpty;
			}
			if (MaxLength > 0 && text.Length > MaxLength)
			{
				return false;
			}
			return IsValidText (text);
		}

		/// <summary>
		/// Shows the field's error look, and its error panel when <see cref="ShowPanel"/> is set.
		/// </summary>
		public void ShowError ()
		{
			HasError = true;
			SetBackground (true);
			if (ShowPanel)
			{
				ShowErrorPanel ();
			}
		}

		/// <summary>
		/// Shows the field's error with <paramref name="message"/> as its message (the default message when empty),
		/// until the error is hidden.
		/// </summary>
		public void ShowTemporaryError (string message)
		{
			temporaryError = message;
			ShowError ();
		}

		/// <summary>
		/// Takes the field's error look and panel away.
		/// </summary>
		public void hideError ()
		{
			HasError = false;
			temporaryError = null;
			SetBackground (false);
			hideErrorPanel ();
		}

		/// <summary>
		/// Takes the field's error panel away (the field keeps its error look).
		/// </summary>
		public void hideErrorPanel ()
		{
			if (errorPanel != null)
			{
				errorPanel.RemoveFromSuperview ();
				errorPanel.Dispose ();
				errorPanel = null;
			}
		}
		#endregion

		#region Validation
		/// <summary>
		/// The rule of the field's kind for a non-empty entry (spaces at the ends taken off); any text for a plain field.
		/// </summary>
		protected virtual bool IsValidText (string text)
		{
			return true;
		}

		/// <summary>
		/// Whether the field takes <paramref name="character"/> as typed; any character for a plain field.
		/// </summary>
		protected virtual bool IsAllowedCharacter (char character)
		{
			return true;
		}

		/// <summary>
		/// The digits of <paramref name="text"/> when it holds only digits, spaces and dashes; else null.
		/// </summary>
		protected static string DigitsOf (string text)
		{
			if (text.Any (c => !char.IsDigit (c) && c != ' ' && c != '-'))
			{
				return null;
			}
			return new string (text.Where (char.IsDigit).ToArray ());
		}
		#endregion

		#region Private Methods
		private void Initialise ()
		{
			InputFieldImage = KInputFieldImagePath;
			InputFieldErrorImage = KInputFieldErrorImagePath;
			DefaultErrorMessage = KDefaultErrorMessage;
			ShowPanel = true;
			// Every typed or pasted change passes through AllowChange.
			ShouldChangeCharacters = AllowChange;
		}

		private bool AllowChange (UITextField textField, NSRange range, string replacementString)
		{
			string replacement = replacementString ?? string.Empty;
			// One disallowed character rejects the whole replacement, so such a paste inserts
			// nothing.
			if (!replacement.All (IsAllowedCharacter))
			{
				return false;
			}
			if (MaxLength > 0)
			{
				// Length after the edit is the current length, minus the replaced range, plus the
				// new text. Example: "abcd" with 2 characters replaced by "xyz" gives 4 - 2 + 3 =
				// 5, which is rejected when MaxLength is 4. This count includes spaces, unlike
				// ValidateField.
				int length = (Text ?? string.Empty).Length - range.Length + replacement.Length;
				if (length > MaxLength)
				{
					return false;
				}
			}
			return true;
		}

		private void SetBackground (bool error)
		{
			string imagePath = error ? InputFieldErrorImage : InputFieldImage;
			UIImage image = string.IsNullOrEmpty (imagePath) ? null : UIImage.FromBundle (imagePath);
			if (image != null)
			{
				// Each side keeps a cap of half the image width, so stretching keeps the rounded
				// ends and widens only the centre.
				image = image.CreateResizableImage (new UIEdgeInsets (0, image.Size.Width / 2, 0, image.Size.Width / 2));
			}
			Background = image;
		}

		private void ShowErrorPanel ()
		{
			// The old panel is removed first, so repeated ShowError calls never stack panels.
			hideErrorPanel ();
			// No panel is shown when there is no superview to add it to, or no message to show.
			if (Superview == null || string.IsNullOrEmpty (DefaultError))
			{
				return;
			}
			errorPanel = new ErrorPanelView (DefaultError, (int)Frame.Width);
			// The panel is placed directly under the field, in the superview's coordinates.
			errorPanel.Frame = new RectangleF (Frame.X, Frame.Bottom, errorPanel.Frame.Width, errorPanel.Frame.Height);
			Superview.AddSubview (errorPanel);
		}
		#endregion

		protected override void Dispose (bool disposing)
		{
			if (disposing)
			{
				// The panel is a subview of the superview, not of this field, so it must be
				// removed explicitly.
				hideErrorPanel ();
			}
			base.Dispose (disposing);
		}
	}
}
