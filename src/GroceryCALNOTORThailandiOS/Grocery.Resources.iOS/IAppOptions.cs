/*
 * Reads boolean, string and numeric app options by key, with an option-updated event.
 */
namespace Grocery.iOS
{
	public interface IAppOptions
	{
		void Initialise();
		bool GetApplicationOption(ApplicationOption option);
		string GetApplicationString(ApplicationString option);
		int GetApplicationNumber(ApplicationNumber option);
		event ApplicationOptionUpdatedEvent ApplicationOptionUpdated;
	}
}
