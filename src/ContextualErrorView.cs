/*
 * Error panel showing an icon in a size chosen by the caller, a message and one button whose tap
 * handler the caller supplies. Initialise fills the designer outlets and builds the button, and
 * the initialised flag makes every later call do nothing, so the first call's icon, text and
 * handler stay.
 */
using System;
using System.Drawing;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using Grocery.Resources;
using Galtatia.iOS.UI;


namespace Grocery.iOS
{
	[Register("ContextualErrorView")]
	public partial class ContextualErrorView : UIView
	{
		private UIButton retryButton;
		
        private const string errorIconSmallImagePath =   "Images/Icons/icon_error.png";
        private const string errorIconMediumImagePath =  "Images/Icons/error_icon_grey_medium.png";
        private const string errorIconLargeImagePath =   "Images/Icons/error_icon_large.png";
		
		/// <summary>
		/// Fixed button frame; with x 309 and width 151 its centre falls at x 384.5, and flexible
		/// side and bottom margins let it keep its place as the view resizes.
		/// </summary>
		private readonly RectangleF retryButtonFrame = new RectangleF(309, 358, 151, 40);
		
		private string defaultButtonTitle = GroceryResources.Try_Again;
        private string defaultLabelText =  GroceryResources.AVOCADO_CONTEXTUAL_GENERIC_ERROR_MESSAGE;
		
		private bool initialised = false;
		public ContextualErrorView (IntPtr ptr) : base(ptr)
		{
		}

		/// <summary>
		/// A null buttonTitle or labelText falls back to the default retry title and the generic
		/// error message.
		/// </summary>
		public void Initialise(ErrorIconSize sizeOfErrorIcon, EventHandler buttonEventHandler = null, string buttonTitle = null, string labelText = null)
		{
			if(!initialised)
			{
				
				// Large is also the fallback for any value the switch does not match.
				String errorIconImagePath = errorIconLargeImagePath;
				//use the correct image size for this error message
				switch (sizeOfErrorIcon)
				{
					case ErrorIconSize.Small:
						errorIconImagePath = errorIconSmallImagePath;
						break;
					case ErrorIconSize.Medium:
						errorIconImagePath = errorIconMediumImagePath;
						break;
					case ErrorIconSize.Large:
						errorIconImagePath = errorIconLargeImagePath;
						break;
				}				

				errorIconImageView.Image = UIImage.FromBundle(errorIconImagePath);

                this.errorTextLabel.Font = UIFontExtensions.HelveticaNeueRegularFont(17);
                this.errorTextLabel.TextColor = UIColorExtensions.GaltatiaTimeGrey();

				if (labelText != null) {
					errorTextLabel.Text = labelText;
				} else {
					errorTextLabel.Text = this.defaultLabelText;
				}
				
				//if no button title is passed use the defaults - default is retry
				this.BackgroundColor = UIColorExtensions.GaltatiaGreyBackground();
				
				if(buttonTitle != null)
					this.retryButton = GaltatiaButtonExtensions.GaltatiaBlueButton(buttonTitle, retryButtonFrame.Size);
				else
					this.retryButton = GaltatiaButtonExtensions.GaltatiaBlueButton(defaultButtonTitle, retryButtonFrame.Size);

				this.retryButton.Font = UIFontExtensions.HelveticaNeueMediumFont(19);
				this.retryButton.TouchUpInside += buttonEventHandler;
				this.retryButton.AutoresizingMask = UIViewAutoresizing.FlexibleLeftMargin | UIViewAutoresizing.FlexibleRightMargin | UIViewAutoresizing.FlexibleBottomMargin;
				
				// Set after creation with the frame's size, so this call only moves the button to
				// (309, 358).
				this.retryButton.Frame = this.retryButtonFrame;

				this.AddSubview(this.retryButton);
				
				initialised = true;
			}
		}

	}
}
