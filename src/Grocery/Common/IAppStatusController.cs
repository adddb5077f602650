using CCube.Grocery;
using CCube.Grocery.Entity.Tactical;

namespace Grocery.Common
{
	/// <summary>
	/// The application's status (live, expiring, expired...) read from the web API for this version.
	/// </summary>
	public interface IAppStatusController
	{
		event AppStatusUpdateHandler AppStatusUpdated;
		void CheckAppStatus(string applicationVersion);
		ApplicationStatus GetApplicationStatus();
	}
}
