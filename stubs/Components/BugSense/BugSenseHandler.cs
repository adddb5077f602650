// Stand-in for the BugSense crash reporting component: breadcrumbs are taken and neither kept nor sent (there is no crash report service).
namespace BugSense
{
	public class BugSenseHandler
	{
		public static BugSenseHandler Instance { get; } = new BugSenseHandler ();

		/// <summary>Would add <paramref name="breadcrumb"/> to the next crash report; no report is ever sent here.</summary>
		public void LeaveBreadCrumb (string breadcrumb)
		{
		}

		/// <summary>Would clear the breadcrumbs of the next crash report; none are kept here.</summary>
		public void ClearBreadCrumbs ()
		{
		}
	}
}
