/*
 * Nib-loaded banner that shows a surcharge message beside an information button. Once the outlets
 * are connected, the owner calls Initialize to apply fonts, colours, images and accessibility IDs
 * and to attach its tap handler. It then changes the text through UpdateSurchargeMessage.
 */
using System;
using System.CodeDom.Compiler;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using Galtatia.iOS.UI;

namespace Grocery.iOS
{
	[Register("SurchargeView")]
	public partial class SurchargeView : UIView
	{
		/// <summary>
		/// Used when the view is created from its nib.
		/// </summary>
		public SurchargeView(IntPtr ptr) : base(ptr)
		{
		}

		public void Initialize(UIColor backgroundColor, EventHandler handler)
		{
			surchargeMessage.Font = UIFontExtensions.HelveticaNeueMediumFont(11);
			surchargeMessage.TextColor = UIColorExtensions.GaltatiaBlue();			
			iconSlingShotImage.Image=UIImage.FromBundle("Images/Basket/icon_slingshot_information.png");
			rightArrow.Image=UIImage.FromBundle("Images/Basket/arrow_right.png");

			this.BackgroundColor = backgroundColor;
			// The normal and highlighted states use separate yellow background images.
			surchargeInfoButton.SetImage(UIImage.FromBundle("Images/Basket/background_slingshot_yellow.png").CreateResizableImage(new UIEdgeInsets(0, 0, 0, 0)), UIControlState.Normal);
			surchargeInfoButton.SetImage(UIImage.FromBundle("Images/Basket/background_slingshot_yellow_highlight.png").CreateResizableImage(new UIEdgeInsets(0, 0, 0, 0)), UIControlState.Highlighted);

			// The handler is added rather than replaced, so each Initialize call adds another
			// subscription.
			this.surchargeInfoButton.TouchUpInside += handler;
			AddAccessibilityIDs();
		}

		private void AddAccessibilityIDs()
		{
			this.surchargeInfoButton.SetAccessibilityId("sling_shot_lay");
			this.surchargeMessage.SetAccessibilityId ("surcharge_msg");
		}

		public void UpdateSurchargeMessage(string message)
		{
			this.surchargeMessage.Text = message;
		}
	}
}
