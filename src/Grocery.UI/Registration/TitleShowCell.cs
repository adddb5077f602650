/*
 * Nib-loaded registration cell whose button shows the current title. Tapping it forwards to
 * ITitleDelegate.ShowTitleList, and UpdateCell sets the text the button displays.
 */
using System;
using System.Drawing;
using MonoTouch.Foundation;
using MonoTouch.UIKit;

namespace Galtatia.iOS.UI
{
	[Register ("TitleShowCell")]
	public class TitleShowCell : UITableViewCell
	{
		public const int CellHeight = 53;
		public static readonly UINib Nib = UINib.FromName ("TitleShowCell", NSBundle.MainBundle);
		public static readonly NSString Key = new NSString ("TitleShowCell");
	 	
		ITitleDelegate _titleDelegate;
		
		public TitleShowCell(IntPtr handle) : base (handle)
		{
			
		}
		
		/// <summary>
		/// Call once per instance: every call adds another TouchUpInside handler, and the delegate
		/// stays null until then.
		/// </summary>
		public void InitialiseCellWithDelegate(ITitleDelegate cellDelegate)
		{
			_titleDelegate = cellDelegate;
			titleButton.TouchUpInside += this.ShowTitleListView;
			titleButton.SetTitleColor(UIColorExtensions.GaltatiaBlue(), UIControlState.Normal);
			titleButton.Font = UIFontExtensions.HelveticaNeueFont(16);
			titleButton.SetAccessibilityId("userprefix");
			
			BackgroundColor = UIColor.Clear;
		}
		
		/// <summary>
		/// Sets only the Normal state title; other states take it from Normal unless given their
		/// own.
		/// </summary>
		public void UpdateCell(string cellTitle)
		{
			titleButton.SetTitle (cellTitle, UIControlState.Normal);
		}
		
		private void ShowTitleListView (object sender, EventArgs e)
		{
			_titleDelegate.ShowTitleList ();
		}
		
		public override void LayoutSubviews ()
		{
			base.LayoutSubviews ();
			// Pins the content view to x 0 and width 320, keeping the cell's own height, whatever
			// the table width.
			ContentView.Frame = new RectangleF(0f, 0f, 320, Frame.Height);
		}

		#region Outlets

		[Outlet]
		UIImageView backgroundImage { get; set; }

		[Outlet]
		UIButton titleButton { get; set; }

		/// <summary>
		/// Disposes and nulls both outlets, skipping any that are already null.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (backgroundImage != null) {
				backgroundImage.Dispose ();
				backgroundImage = null;
			}

			if (titleButton != null) {
				titleButton.Dispose ();
				titleButton = null;
			}
		}

		#endregion
	}
}
