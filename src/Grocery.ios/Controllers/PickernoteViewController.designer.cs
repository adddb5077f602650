using MonoTouch.Foundation;

namespace Grocery.iOS
{
	[Register ("PickernoteViewController")]
	partial class PickernoteViewController
	{
		[Outlet]
		MonoTouch.UIKit.UIView dividerView { get; set; }

		[Outlet]
		MonoTouch.UIKit.UITextView pickerNoteTextView { get; set; }

		[Outlet]
		MonoTouch.UIKit.UILabel pickerNoteTitle { get; set; }

		[Outlet]
		MonoTouch.UIKit.UILabel productName { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (pickerNoteTextView != null) {
				pickerNoteTextView.Dispose ();
				pickerNoteTextView = null;
			}

			if (pickerNoteTitle != null) {
				pickerNoteTitle.Dispose ();
				pickerNoteTitle = null;
			}

			if (productName != null) {
				productName.Dispose ();
				productName = null;
			}

			if (dividerView != null) {
				dividerView.Dispose ();
				dividerView = null;
			}
		}
	}
}
