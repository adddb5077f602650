/*
 * Callback signalling that the set-language view is done.
 */
namespace Grocery.iOS
{
	public interface ISetLanguageDelegate
	{
		void SetLanguageViewDone();
	}
}
