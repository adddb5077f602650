/*
 * Receives the DisplayLanguage picked from a language-selection table.
 */
namespace Grocery.iOS
{
	public interface ISetLanguageTableSourceDelegate
	{
		void LanguageSelected(DisplayLanguage displayLanguage);
	}
}
