/*
 * Internal enum of the four help and support rows.
 */
namespace Grocery.iOS
{
	internal enum HelpAndSupport
	{
		Help,
		ContactUs,
		FeedbackOnThisApp,
		SignUpForEmails
	}
}
