namespace Galtatia.Common.Managers
{
	/// <summary>
	/// Provides the methods making it possible to track registration process.
	/// </summary>
	public interface IRegistrationTracking
	{
		/// <summary>
		/// The method should be called when the registration form has been displayed to user.
		/// </summary>
		/// <param name="step">The registration step. For two step registarion 1 for the first step,
		/// 2 for the second one.</param>
		void RegistrationOpened(int step);

		/// <summary>
		/// The method should be called when user tapped "Next" button on the registration form
		/// and the validation has passed.
		/// </summary>
		/// <param name="step">The registration step. For two step registarion 1 for the first step,
		/// 2 for the second one.</param>
		void RegistrationAttempt(int step);

		/// <summary>
		/// The method should be called when the user has been successfully registered.
		/// </summary>
		/// <param name="step">The registration step. For two step registarion 1 for the first step,
		/// 2 for the second one.</param>
		void RegistrationSuccess(int step);

		/// <summary>
		/// Step uses the same numbering as the other registration calls: 1 or 2 in two-step
		/// registration.
		/// </summary>
		void RegistrationFailed(int step, int error, string errorInfo);

		/// <summary>
		/// Takes no step, unlike the open, attempt, success and failure calls.
		/// </summary>
		void AlreadyRegistered();

		void ClubcardScanned(string clubcard);

		void RegistrationCancelled();

		void InvalidField(string fieldName);
	}
}
