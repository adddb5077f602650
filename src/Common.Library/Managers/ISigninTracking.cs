/*
 * Declares sign-in tracking callbacks: opened, attempt, success, failure with an error code and
 * description, cancellation, registration and forgotten password.
 */
namespace Galtatia.Common.Managers
{
	public interface ISigninTracking
	{
		void SigninOpened();
		void SigninAttempt();

		void Register();
		void ForgottenPassword();
		void SignInCancelled();

		void SigninSuccess();
		void SigninFailed(int error, string errorDescription);
	}
}
