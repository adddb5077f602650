/*
 * Receives cross and download-now button presses.
 */
namespace Grocery.iOS
{
	public interface IMoveiPadUsersDelegate
	{
		void CrossButtonPressed();

		void DownloadNowButtonPressed();
	}
}
