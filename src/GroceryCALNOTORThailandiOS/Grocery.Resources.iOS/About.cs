/*
 * Internal enum of About rows: terms, privacy and cookies, and version.
 */
namespace Grocery.iOS
{
	internal enum About
	{
		TermsAndCondition,
		PrivacyAndCookies,
		Version
	}
}
