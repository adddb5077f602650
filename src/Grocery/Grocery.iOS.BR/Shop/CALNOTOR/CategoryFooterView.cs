/*
 * Footer under a long filter category, holding a "view all" or "view less" button on a panel
 * background. Initialise must be called once after construction: it records the table section,
 * tags the button with it so a shared press handler can identify this footer, and attaches that
 * handler. SetViewExpanded only swaps the button title to match the section state.
 */
using System;
using System.Drawing;

using MonoTouch.UIKit;

using Grocery.Resources;

using Galtatia.iOS.UI;

namespace Grocery.CALNOTOR.Shared
{
	public class CategoryFooterView : UIView
	{
		/// <summary>
		/// The 44-point height matches the footer height that the table source reports.
		/// </summary>
		private static readonly RectangleF FooterViewRect = new RectangleF(0,0,320,44);
        private readonly RectangleF ViewButtonRect = new RectangleF(15,7,295,30);

        private const String BackgroundImagePath = "Images/ShopNavigation/shop_nav_panel_default.png";
		
		public CategoryFooterView() : base(CategoryFooterView.FooterViewRect) {}

		public Int32 SectionIndex { get; private set; }

        private UIButton viewButton;

        public void Initialise(Int32 section, EventHandler buttonPressedHandler)
        {
			SectionIndex = section;

            UIImageView backgroundImageView = new UIImageView(CategoryFooterView.FooterViewRect);

            backgroundImageView.Image = UIImage.FromBundle(CategoryFooterView.BackgroundImagePath);
            this.AddSubview(backgroundImageView);

            // Add the ViewAll button view
            this.viewButton = GaltatiaButtonExtensions.GaltatiaGreyButton(GroceryResources.ViewAllButtonTitle, this.ViewButtonRect.Size);
            this.viewButton.Frame = this.ViewButtonRect;
			// The shared press handler reads this Tag to look up the footer and its section.
			this.viewButton.Tag = SectionIndex;
            this.AddSubview(this.viewButton);

            // The handler is attached once per call, so calling Initialise twice would add a
            // second button and a second subscription.
            this.viewButton.TouchUpInside += buttonPressedHandler;
        }

		/// <summary>
		/// An expanded section shows the "view less" title, and a collapsed one shows "view all".
		/// </summary>
		public void SetViewExpanded(Boolean expanded)
		{
			if (expanded == true)
			{
				this.viewButton.SetTitle(GroceryResources.ViewLessButtonTitle, UIControlState.Normal);
			}
			else
			{
				this.viewButton.SetTitle(GroceryResources.ViewAllButtonTitle, UIControlState.Normal);
			}
		}
	}
}
