/*
 * Display language choice, Other or Default, passed to LanguageSelected.
 */
namespace Grocery.iOS
{
	public enum DisplayLanguage
	{
		Other,
		Default
	}
}
