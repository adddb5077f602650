/*
 * Builds a fixed-height table section header. The constructors only store a title and a text
 * colour and size the view, starting at 320 by 35 points with dark grey text. Initialise must then
 * be called to add a light grey backing view, a bold left-aligned title and a one-point line along
 * the bottom edge.
 */
using System.Drawing;
using MonoTouch.UIKit;
using MonoTouch.CoreGraphics;
using Galtatia.iOS.UI;

namespace Grocery.iOS
{
	public class TableViewHeaderDarkSeparator : UIView
	{
		private string headerTitle;

		private static SizeF HeaderViewSize = new SizeF(320f, 35f);
		private const float LabelOffset = 11f;
		private const float HeaderFontSize = 13f;

		//Default colour 
		private UIColor defaultColour = null;
		
		public TableViewHeaderDarkSeparator (string headerTitle) : base(new RectangleF(new PointF(0f, 0f), HeaderViewSize))
		{
			this.headerTitle = headerTitle;
			defaultColour = UIColorExtensions.GaltatiaDarkGrey();
		}
		
		public TableViewHeaderDarkSeparator (string headerTitle, UIColor headerTitleColour) : base(new RectangleF(new PointF(0f, 0f), HeaderViewSize))
		{
			this.headerTitle = headerTitle;
			defaultColour = headerTitleColour;
		}

		public TableViewHeaderDarkSeparator (string headerTitle, UIColor headerTitleColour, SizeF size) : base(new RectangleF(new PointF(0f, 0f), size))
		{
			this.headerTitle = headerTitle;
			defaultColour = headerTitleColour;
		}
		
		/// <summary>
		/// Each call adds new subviews, so a second call stacks another backing view, label and
		/// line over the first set.
		/// </summary>
		public void Initialise()
		{	
			this.BackgroundColor = UIColor.Clear;
						
			var mainView = new UIView(this.Frame);
			mainView.BackgroundColor = UIColorExtensions.GaltatiaLightGrey();
			
			this.AddSubview(mainView);

			// The label is inset 11 points from the left, so a 320-wide header gets a 309-point
			// label spanning the full height.
			var headerLabel = new UILabel(new RectangleF(LabelOffset, 0, this.Frame.Width - LabelOffset, this.Frame.Height));
			
			headerLabel.BackgroundColor = UIColor.Clear;
			
			headerLabel.Text = this.headerTitle;			
			headerLabel.Font = UIFontExtensions.HelveticaNeueBoldFont(HeaderFontSize);
			headerLabel.TextColor = this.defaultColour;
			headerLabel.TextAlignment = UITextAlignment.Left;

			this.AddSubview(headerLabel);

			// add a dark line to the bottom of the view
			var bottomSeparatorLine = new UIView(new RectangleF(0, (Frame.Height - 1), 320, 1));
			bottomSeparatorLine.BackgroundColor = UIColorExtensions.CreateColor(180,180,180);
			this.AddSubview(bottomSeparatorLine);
			
		}	
	}
}
