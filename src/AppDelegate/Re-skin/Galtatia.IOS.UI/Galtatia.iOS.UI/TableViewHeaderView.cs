/*
 * Builds a table section header over a stretched grey image, with a bold title and, when the
 * five-argument constructor supplies a detail string, a second regular-weight label placed just
 * right of the title. The constructors only store values and size the view. Initialise must be
 * called afterwards to create the subviews, and each call adds a fresh set on top of any earlier
 * one.
 */
using System.Drawing;
using MonoTouch.UIKit;
using MonoTouch.CoreGraphics;
using Galtatia.iOS.UI;
using Galtatia.iOS.Utils;

namespace Grocery.iOS
{
	public class TableViewHeaderView : UIView
	{


		private string headerTitle;


		private static readonly SizeF HeaderViewSize = new SizeF(320f, 34f);
		/// <summary>
		/// This is the size given to the background image view, and it always equals the frame size
		/// passed to the base constructor.
		/// </summary>
		private SizeF headerSize;

        private const float LabelOffset = 10f;
        private const float HeaderFontSize = 13f;

		//Default colour 
		private UIColor defaultColour = null;

		//Detailed information
		private string headerDetail = "";
		private UIColor detailColour = null;
		/// <summary>
		/// Only the detail constructor sets this to -1. That lifts both the title label and the
		/// detail label one point up.
		/// </summary>
		private float labelyOffset = 0;
		
		//Create a header view with a string header title 
		public TableViewHeaderView (string headerTitle) : base(new RectangleF(new PointF(0f, 0f), HeaderViewSize))
		{
			this.headerTitle = headerTitle;
			this.defaultColour = UIColorExtensions.GaltatiaDarkGrey();
			this.headerSize = HeaderViewSize;

		}
		
		//Create a header view with a string header title & colour
		public TableViewHeaderView (string headerTitle, UIColor headerTitleColour) : base(new RectangleF(new PointF(0f, 0f), HeaderViewSize))
		{
			this.headerTitle = headerTitle;
			this.defaultColour = headerTitleColour;
			this.headerSize = HeaderViewSize;
		}
		
		//Create a header with a size, title & colour
		public TableViewHeaderView (string headerTitle, UIColor headerTitleColour, SizeF size) : base(new RectangleF(new PointF(0f, 0f), size))
		{
			this.headerTitle = headerTitle;
			this.defaultColour = headerTitleColour;
			this.headerSize = size;
		}
		
		//Create a header with a size, title & colour and also a title detail 
		public TableViewHeaderView (string headerTitle, UIColor headerTitleColour, string headerDetail, UIColor headerDetailColour, SizeF size) : base(new RectangleF(new PointF(0f, 0f), size))
		{
			this.headerTitle = headerTitle;
			this.defaultColour = headerTitleColour;
			this.headerSize = size;
			this.headerDetail = headerDetail;
			this.detailColour = headerDetailColour;
			this.labelyOffset = -1;
		}
		
		public void Initialise()
		{	
			this.BackgroundColor = UIColor.Clear;
			UIImageView mainView;			
			// On iPad the image is stretched with one-point caps on every edge. Other devices use
			// zero insets, so the whole image is resizable.
			if(iOSUtils.IsiPad)
			{				
                mainView = new UIImageView(UIImage.FromBundle("Images/BookASlot/background_non_selectable_grey.png").CreateResizableImage(new UIEdgeInsets(1, 1, 1, 1)));
				
			} else {				
                mainView = new UIImageView(UIImage.FromBundle("Images/BookASlot/background_non_selectable_grey.png").CreateResizableImage(new UIEdgeInsets(0, 0, 0, 0)));
				
			}

			mainView.Frame = new RectangleF(new PointF(0f, 0f), this.headerSize);

			this.AddSubview(mainView);
			// The title starts 10 points in and spans the remaining width and the full height,
			// shifted vertically by labelyOffset.
			var headerLabel = new UILabel(new RectangleF(LabelOffset, labelyOffset, this.Frame.Width - LabelOffset, this.Frame.Height));
			
			headerLabel.BackgroundColor = UIColor.Clear;
			
			headerLabel.Text = this.headerTitle;			
			headerLabel.Font = UIFontExtensions.HelveticaNeueBoldFont(HeaderFontSize);
			headerLabel.TextColor = this.defaultColour;
			headerLabel.TextAlignment = UITextAlignment.Left;

			this.AddSubview(headerLabel);

			//Create the subtitle
			if(this.headerDetail != "")
			{
				var headerTitleWidth = headerLabel.StringSize(headerLabel.Text, headerLabel.Font).Width;
				
				// The detail starts after the measured title width plus a 15-point gap. A title 60
				// points wide puts the detail label at x = 75, leaving it 245 points wide on a
				// 320-point header.
				float textOffset = headerTitleWidth + 15;

				float verticalOffset = 0;

				//Set the correct model for the offset. 
				switch ((int)AppDelegate.Instance().IOSVersion)
				{
				  case 6:
					verticalOffset = 0;
					if(iOSUtils.IsRetina)
					  verticalOffset = 0.5f;
					break;
				  case 7:
				  case 8:
					verticalOffset = 1;
					if(iOSUtils.IsRetina)
					  verticalOffset = 0f;
					break;
				}
				verticalOffset = verticalOffset + this.labelyOffset;
				var headerDetailLabel = new UILabel(new RectangleF(textOffset, verticalOffset, this.Frame.Width - textOffset, this.Frame.Height));
				
				headerDetailLabel.BackgroundColor = UIColor.Clear;
				
				headerDetailLabel.Text = this.headerDetail;			
				headerDetailLabel.Font = UIFontExtensions.HelveticaNeueRegularFont(HeaderFontSize);
				headerDetailLabel.TextColor = this.detailColour;
				headerDetailLabel.TextAlignment = UITextAlignment.Left;
				
				this.AddSubview(headerDetailLabel);
			}
		}
    
	}
}
