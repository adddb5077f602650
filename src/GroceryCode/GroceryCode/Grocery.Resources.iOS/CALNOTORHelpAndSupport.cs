/*
 * Internal enum of the four help and support rows.
 */
namespace Grocery.iOS
{
	internal enum CALNOTORHelpAndSupport
	{
		Help,
		ContactUs,
		FeedbackOnThisApp,
		SignUpForEmails
	}
}
