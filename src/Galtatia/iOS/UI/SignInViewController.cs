/*
 * Runs the modal sign in form: an email field, a password field and a button that is enabled only
 * while both fields validate. Pressing the button disables the form, starts the spinner inside the
 * button and passes the trimmed email and the password to the provider created in the constructor.
 * The provider's success or error event stops the spinner, re-enables the form and reports to the
 * tracking and to the sign in actions. On success, the modal closes when the options ask for it.
 */
using System;
using System.Drawing;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using CCube.Core.ActionVOs;
using Galtatia.Common.Managers;
using Galtatia.Common.Providers;
using Galtatia.Common.Resources;
using Galtatia.iOS.Utils;

namespace Galtatia.iOS.UI
{
	/// <summary>
	/// The sign in screen, shown modally: the customer's email address and password, sent by the sign in provider
	/// that UserIdentityManager's sign in actions create. Signed in, the screen closes (when the options say so).
	/// </summary>
	public class SignInViewController : GaltatiaModalViewController
	{
		const float FieldMargin = 15f;
		const float FieldHeight = 38f;

		#region Private Member Variables
		private EmailValidatedTextField emailAddress;
		private ValidatedTextField password;
		private UIButton signinButton;
		private GaltatiaActivityView busy;
		private SigninProvider signinProvider;
		private bool signinHandlersAdded = false;
		#endregion

		public SignInViewController () : base (null, null)
		{
			// The cast yields null when the created provider is not a SigninProvider;
			// AddSigninEventHandlers then attaches nothing.
			signinProvider = UserIdentityManager.Instance ().SigninActions.CreateProvider () as SigninProvider;
			// Handlers are attached before the view exists, but events only follow the Update call
			// made from SignIn, which runs after ViewDidLoad has built the fields.
			AddSigninEventHandlers (true);
		}

		#region UIViewController Lifecycle
		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();
			UserIdentityManager.Instance ().SigninTracking.SigninOpened ();

			Title = CommonResources.Signin_Title;
			View.BackgroundColor = UIColor.White;
			float fieldWidth = View.Bounds.Width - 2 * FieldMargin;

			emailAddress = new EmailValidatedTextField (new RectangleF (FieldMargin, 20, fieldWidth, FieldHeight));
			SetupFormField (emailAddress, CommonResources.Email_Placeholder);
			emailAddress.SetAccessibilityId ("email_address");

			password = new ValidatedTextField (new RectangleF (FieldMargin, emailAddress.Frame.Bottom + 15, fieldWidth, FieldHeight));
			SetupFormField (password, CommonResources.Password_Placeholder);
			password.AutocapitalizationType = UITextAutocapitalizationType.None;
			password.SecureTextEntry = true;
			password.SetAccessibilityId ("password");

			signinButton = GaltatiaButtonExtensions.GaltatiaBlueButton (CommonResources.Signin_Title, new SizeF (fieldWidth, 40));
			signinButton.Font = UIFontExtensions.HelveticaNeueMediumFont (19);
			signinButton.Frame = new RectangleF (FieldMargin, password.Frame.Bottom + 25, fieldWidth, 40);
			signinButton.TouchUpInside += SignIn;
			signinButton.SetAccessibilityId ("signin_button");
			View.AddSubview (signinButton);

			busy = new GaltatiaActivityView (GaltatiaActivityView.GaltatiaActivitySize.small);
			// Sits 30 points in from the button's right edge and is centred vertically; it stays
			// hidden until StartAnimating.
			busy.Center = new PointF (signinButton.Frame.Width - 30, signinButton.Frame.Height / 2);
			signinButton.AddSubview (busy);

			// The fields are prefilled from custom settings, and CanContinue then sets the
			// button's state for whatever text they hold.
			emailAddress.Text = ConfigManager.Instance ().GetCustomSettingString ("TestEmail");
			password.Text = ConfigManager.Instance ().GetCustomSettingString ("TestPassword");
			CanContinue ();
		}

		public override void ModalClosed ()
		{
			UserIdentityManager.Instance ().SigninTracking.SignInCancelled ();
		}
		#endregion

		#region Form fields
		private void SetupFormField (ValidatedTextField textField, string hint)
		{
			textField.setup ();
			textField.Placeholder = hint;
			textField.AutocorrectionType = UITextAutocorrectionType.No;
			textField.ReturnKeyType = UIReturnKeyType.Done;
			textField.EditingChanged += HandleEditingChanged;
			textField.EditingDidEnd += HandleEditingDidEnd;
			// Return closes the keyboard; the lambda closes over textField, so each field resigns
			// itself.
			textField.ShouldReturn += tf =>
			{
				textField.ResignFirstResponder ();
				return true;
			};
			View.AddSubview (textField);
		}

		private void HandleEditingChanged (object sender, EventArgs e)
		{
			var textField = sender as ValidatedTextField;
			// While the customer types, an error shown earlier is removed as soon as the entry
			// becomes valid, but a new error is never shown here; that waits until editing ends.
			if (textField.HasError && textField.ValidateField ())
			{
				textField.hideError ();
			}
			CanContinue ();
		}

		private void HandleEditingDidEnd (object sender, EventArgs e)
		{
			var textField = sender as ValidatedTextField;
			// An empty field gets no error look even though it fails validation, so a field left
			// blank shows nothing, and only the disabled button reflects it.
			if (!textField.ValidateField () && textField.Text.Length > 0)
			{
				textField.ShowError ();
			}
			else
			{
				textField.hideError ();
			}
			CanContinue ();
		}

		private void CanContinue ()
		{
			signinButton.Enabled = emailAddress.ValidateField () && password.ValidateField ();
		}

		private void EnableControls (bool enable)
		{
			emailAddress.Enabled = enable;
			password.Enabled = enable;
			// The button stops taking touches but keeps the Enabled value that CanContinue gave
			// it.
			signinButton.UserInteractionEnabled = enable;
		}
		#endregion

		#region Sign in
		private void SignIn (object sender, EventArgs e)
		{
			View.EndEditing (true);
			// The fields are checked again because SignedError can call SignIn directly, without
			// going through the button's enabled state.
			if (!emailAddress.ValidateField () || !password.ValidateField ())
			{
				return;
			}
			UserIdentityManager.Instance ().SigninTracking.SigninAttempt ();
			EnableControls (false);
			busy.StartAnimating ();

			// Only the email is trimmed; the password is sent exactly as typed.
			signinProvider.SetParams (emailAddress.Text.Trim (), password.Text);
			signinProvider.Update (true);
		}

		private void SigninComplete ()
		{
			busy.StopAnimating ();
			EnableControls (true);
		}

		/// <summary>
		/// The flag makes a repeated call with the same value do nothing, so handlers are never
		/// attached twice or removed when they are absent.
		/// </summary>
		private void AddSigninEventHandlers (bool addHandlers)
		{
			if (signinProvider != null && signinHandlersAdded != addHandlers)
			{
				if (addHandlers)
				{
					signinProvider.ProviderUpdated += SignedIn;
					signinProvider.ProviderUpdateError += SignedError;
				}
				else
				{
					signinProvider.ProviderUpdated -= SignedIn;
					signinProvider.ProviderUpdateError -= SignedError;
				}
				signinHandlersAdded = addHandlers;
			}
		}

		private void SignedIn (ActionResponse response)
		{
			SigninComplete ();
			UserIdentityManager.Instance ().SigninTracking.SigninSuccess ();
			UserIdentityManager.Instance ().SigninActions.ActionSuccess (response, new SigninResponseData () { EmailAddress = emailAddress.Text.Trim () });
			if (UserIdentityManager.Instance ().UserIdentityOptions.AutoCloseOnLogin)
			{
				GaltatiaAppDelegate.Instance ().CloseModalViewController (false);
			}
		}

		private void SignedError (ActionResponse response)
		{
			// The form is re-enabled before any retry, and SignIn then disables it again.
			SigninComplete ();
			UserIdentityManager.Instance ().SigninTracking.SigninFailed (response.ResponseVO.StatusCode, response.ResponseVO.StatusInfo);
			if (UserIdentityManager.Instance ().SigninActions.ActionError (response))
			{
				// The sign in actions ask for the sign in to be tried again.
				SignIn (null, null);
			}
		}
		#endregion

		protected override void Dispose (bool disposing)
		{
			if (disposing)
			{
				// Detaches from the provider so that its events no longer reach this controller.
				AddSigninEventHandlers (false);
				signinProvider = null;
			}
			base.Dispose (disposing);
		}
	}
}
