/*
 * Internal enum of About rows: terms, privacy and cookies, and version.
 */
using System;

namespace Grocery.iOS
{
	internal enum CALNOTORAbout
	{
		TermsAndCondition,
		PrivacyAndCookies,
		Version
	}
}
