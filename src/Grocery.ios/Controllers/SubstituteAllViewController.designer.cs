using MonoTouch.Foundation;

namespace Grocery.iOS
{
	[Register ("SubstituteAllViewController")]
	partial class SubstituteAllViewController
	{
		[Outlet]
		MonoTouch.UIKit.UILabel substituteAllMessage { get; set; }

		[Outlet]
		MonoTouch.UIKit.UILabel substituteAllTitle { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (substituteAllTitle != null) {
				substituteAllTitle.Dispose ();
				substituteAllTitle = null;
			}

			if (substituteAllMessage != null) {
				substituteAllMessage.Dispose ();
				substituteAllMessage = null;
			}
		}
	}
}
