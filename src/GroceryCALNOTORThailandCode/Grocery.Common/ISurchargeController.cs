/*
 * Surcharge contract: set from a server message and a help message, reset, queried for whether a
 * surcharge applies, and paired with a message-updated event.
 */
namespace Grocery.Common
{
	public interface ISurchargeController
	{
		event UpdateSurchargeMessageDelegate SurchargeMessageUpdated;
		void UpdateSurchargeManager(string serverSurchargeMessage, string surchargeHelpMessage);
		void ResetSurchargeManager();
		bool IsSurchargeApplied();
		string SurchargeMessage();
		string SurchargeHelpMessage ();
	}
	
	public delegate void UpdateSurchargeMessageDelegate();
}
