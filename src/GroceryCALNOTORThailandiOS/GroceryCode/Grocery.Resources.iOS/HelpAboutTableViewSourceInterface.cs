/*
 * Handles help and about row selection and builds a mail compose view controller.
 */
namespace Grocery.iOS
{
	public interface HelpAboutTableViewSourceInterface
	{
		void RowSelected (int row, int section);
		MonoTouch.MessageUI.MFMailComposeViewController SetupMFMailComposeViewController ();
	}
}
