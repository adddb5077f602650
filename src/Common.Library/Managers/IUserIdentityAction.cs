using CCube.Core.ActionVOs;
using Galtatia.Common.Providers;

namespace Galtatia.Common.Managers
{
	/// <summary>
	/// Provides the methods making it possible to track the user login/ registration
	/// proceess and to process received responses.
	/// </summary>
	public interface IUserIdentityAction
	{
		/// <summary>
		/// Creates the provider depending on user action.
		/// </summary>
		/// <returns>The provider that should be set for User Identity CC Core manager.
		/// All actions related to the user login will be done through this provider.</returns>
		Provider CreateProvider();

		/// <summary>
		/// The method is called when the user has been logged in/ registered.
		/// The <paramref name="data"/> could be used for creating the User Identity provider.
		/// For example new clubcard number is typically generated during the registration
		/// process.
		/// </summary>
		/// <param name="response">The response received from the CCube. Could be null
		/// if the response would not contain any useful information.</param>
		/// <param name="data">The parameters needed for initializig the next provider.</param>
		void ActionSuccess(ActionResponse response, UserIdentityResponseData data);

		/// <summary>
		/// The method is called when the error happens (especially on validation errors)
		/// during login/ registration process.
		/// </summary>
		/// <param name="response">The received response from the CCube.</param>
		/// <returns><c>true</c> if the implementation showed the error, or <c>false</c>
		/// if the method should do it in the calling code.</returns>
		bool ActionError(ActionResponse response);
	}
}
