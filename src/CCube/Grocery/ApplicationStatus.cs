using System;

namespace CCube.Grocery
{
	/// <summary>
	/// The state of this version of the application, as the web API reports it.
	/// </summary>
	public enum ApplicationStatus
	{
		Unknown,
		Live,
		ExpiringSoon,
		Expired,
		TempUnavailable
	}
}
