using CCube.Core.ActionVOs;
using Galtatia.Common.Managers;
using Galtatia.Common.PlatformServices;
using Galtatia.Common.Providers;

namespace Galtatia.iOS.UI
{
	/// <summary>
	/// Provides methods to manage user authentication.
	/// </summary>
	public interface IUserManager
	{
		/// <summary>
		/// Navigates to login form.
		/// </summary>
		void ShowLogin();

		/// <summary>
		/// Navigates to a registration form.
		/// </summary>
		void ShowRegistration();

		/// <summary>
		/// Logs out the current customer.
		/// </summary>
		void Logout();

		/// <summary>
		/// Gets the information about whether the customer is currently logged in or not.
		/// </summary>
		/// <returns><c>true</c> if user is logged in, <c>false</c> otherwise.</returns>
		bool LoggedIn();

		/// <summary>
		/// Gets the logged in customer's name.
		/// </summary>
		/// <returns>The customer's name.</returns>
		string CustomerName();
	}
}
