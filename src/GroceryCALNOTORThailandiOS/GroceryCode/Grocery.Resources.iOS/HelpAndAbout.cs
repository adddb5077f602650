/*
 * Internal enum of the two help-and-about sections.
 */
namespace Grocery.iOS
{
	internal enum HelpAndAbout
	{
		HelpAndSupport,
		About
	}
}
