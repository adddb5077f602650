/*
 * Builds styled UIButtons from bundled images and the app's fonts and colours. Image-backed
 * buttons stretch a bundled background image using cap insets and set separate images for the
 * highlighted and disabled states. Text buttons size their frame to the title text, and the image
 * and callout variants widen that frame to fit an icon. The Bold variants delegate unchanged to
 * the plain blue and grey builders.
 */
using MonoTouch.UIKit;
using System.Drawing;
using Galtatia.iOS.Utils;

namespace Galtatia.iOS.UI
{
    public static class GaltatiaButtonExtensions
    {
        public static UIButton GaltatiaBlueButton (string title, SizeF size)
        {
            // Insets of top 2, left 2, bottom 3 and right 3 mark the border that stays unscaled
            // when the image stretches to the requested size.
            UIImage stretchableBlueImage = UIImage.FromBundle ("Galtatia.UI/Buttons/blue_button_stretchable.png").CreateResizableImage (new UIEdgeInsets (2.0f, 2.0f, 3.0f, 3.0f));
            UIImage pressedStretchableBlueImage = UIImage.FromBundle ("Galtatia.UI/Buttons/blue_pressed_button_stretchable.png").CreateResizableImage (new UIEdgeInsets (2.0f, 2.0f, 3.0f, 3.0f));
            UIImage stretchableDeactiveBlueImage = UIImage.FromBundle ("Galtatia.UI/Buttons/de_active_grey_button_stretchable.png").CreateResizableImage (new UIEdgeInsets (2.0f, 2.0f, 3.0f, 3.0f));

			// The normal state shows white bold 14-point text on the blue image; pressed and
			// disabled states swap the background, and disabled also greys the title.
			UIButton lBtn = UIButtonExtensions.CreateButton (title, UIFontExtensions.HelveticaNeueBoldFont(14.0f), UIColor.White, size, stretchableBlueImage);
            lBtn.SetBackgroundImage (pressedStretchableBlueImage, UIControlState.Highlighted);
            lBtn.SetBackgroundImage (stretchableDeactiveBlueImage, UIControlState.Disabled);
            lBtn.SetTitleColor(UIColorExtensions.GaltatiaUnavailableGrey(), UIControlState.Disabled);
			return lBtn;
        }

        public static UIButton GaltatiaGreyButton(string title, SizeF size)
        {
            // The normal grey image uses larger insets (3, 3, 4, 4) than its pressed and disabled
            // images.
            UIImage stretchableGreyImage = UIImage.FromBundle("Galtatia.UI/Buttons/grey_button_stretchable.png").CreateResizableImage(new UIEdgeInsets(3.0f, 3.0f, 4.0f, 4.0f));
			UIImage pressedStretchableGreyImage = UIImage.FromBundle("Galtatia.UI/Buttons/grey_pressed_button_stretchable.png").CreateResizableImage(new UIEdgeInsets(2.0f, 2.0f, 3.0f, 3.0f));
			UIImage stretchableDeactiveBlueImage = UIImage.FromBundle("Galtatia.UI/Buttons/de_active_grey_button_stretchable.png").CreateResizableImage(new UIEdgeInsets(2.0f, 2.0f, 3.0f, 3.0f));

            // Blue title text on grey, with the same disabled styling as the blue button.
            UIButton lBtn = UIButtonExtensions.CreateButton(title, UIFontExtensions.HelveticaNeueBoldFont(14.0f), UIColorExtensions.GaltatiaBlue(), size, stretchableGreyImage);
            lBtn.SetBackgroundImage(pressedStretchableGreyImage, UIControlState.Highlighted);
            lBtn.SetBackgroundImage(stretchableDeactiveBlueImage, UIControlState.Disabled);
            lBtn.SetTitleColor(UIColorExtensions.GaltatiaUnavailableGrey(), UIControlState.Disabled);
			return lBtn;
        }

		public static UIButton GaltatiaBlueBoldButton(string title, SizeF size)
        {
            // Returns exactly what GaltatiaBlueButton returns; no separate bold styling is applied
            // here.
            return GaltatiaButtonExtensions.GaltatiaBlueButton(title, size);
        }

        public static UIButton GaltatiaGreyBoldButton(string title, SizeF size)
        {
            return GaltatiaButtonExtensions.GaltatiaGreyButton(title, size);
        }

        public static UIButton GaltatiaGreyButtonWithImage(UIImage image, SizeF size)
        {
            // Passes the grey stretchable background, with 3/3/4/4 insets, to the shared
            // image-button helper along with the given image and size.
            UIImage stretchableGreyImage = UIImage.FromBundle("Galtatia.UI/Buttons/grey_button_stretchable.png").CreateResizableImage(new UIEdgeInsets(3.0f, 3.0f, 4.0f, 4.0f));
            return UIButtonExtensions.CreateButtonWithImage(image, size, stretchableGreyImage);
        }

        public static UIButton GaltatiaBlueButtonWithImage(UIImage image, SizeF size)
        {
            UIImage stretchableBlueImage = UIImage.FromBundle("Galtatia.UI/Buttons/blue_button_stretchable.png").CreateResizableImage(new UIEdgeInsets(3.0f, 3.0f, 4.0f, 4.0f));

            return UIButtonExtensions.CreateButtonWithImage(image, size, stretchableBlueImage);
        }

		public static UIButton GaltatiaNavTextButton(string title, UIControlContentHorizontalAlignment alignment = UIControlContentHorizontalAlignment.Left)
		{
			// Uses the menu font; the overload below uses the callout font instead.
			return GaltatiaTextButton (title, UIFontExtensions.GaltatiaMenuFont (), alignment);
		}


		public static UIButton GaltatiaTextButton(string title, UIControlContentHorizontalAlignment alignment = UIControlContentHorizontalAlignment.Left)
		{
			return GaltatiaTextButton (title, UIFontExtensions.GaltatiaCalloutFont (), alignment);
		}
		
		public static UIButton GaltatiaTextButton (string title, UIFont font, UIControlContentHorizontalAlignment alignment = UIControlContentHorizontalAlignment.Left)
		{
			UIButton lBtn = new UIButton (UIButtonType.Custom);
			// The blue title changes to the selected blue while pressed.
			lBtn.SetTitleColor (UIColorExtensions.GaltatiaBlue (), UIControlState.Normal);
			
			lBtn.SetTitleColor (UIColorExtensions.GaltatiaBlueSelected (), UIControlState.Highlighted);
			
			lBtn.Font = font;
			lBtn.SetTitle (title, UIControlState.Normal);
			lBtn.HorizontalAlignment = alignment;
			// The frame is exactly the measured title size at origin 0,0, with no padding, so
			// callers position the button themselves.
			SizeF labelSize = lBtn.StringSize (title, lBtn.Font);
			lBtn.Frame = new RectangleF (0, 0, labelSize.Width, labelSize.Height);
			return lBtn;
		}

		public static UIButton GaltatiaTextButton(string title, UIImage image, UIControlContentHorizontalAlignment alignment = UIControlContentHorizontalAlignment.Left)
		{
			UIButton lBtn = GaltatiaTextButton(title, UIFontExtensions.GaltatiaCalloutFont(), alignment);
			
			// Widens the frame by the image width so both fit, for example a 100-point title with
			// a 10-point image gives 110.
			lBtn.Frame = new RectangleF (0, 0, lBtn.Frame.Width + image.Size.Width, lBtn.Frame.Height);
			lBtn.SetImage (image, UIControlState.Normal);
			
			return lBtn;
		}

		public static UIButton TextIconButton(string iconCharacter)
		{
			return TextIconButton(iconCharacter, UIColorExtensions.GaltatiaBlue (), UIColorExtensions.GaltatiaGrey ());
		}

		public static UIButton GaltatiaCalloutButton(string title)
		{
			return GaltatiaCalloutButton (title, UIImage.FromBundle ("Galtatia.UI/General/general_chevron.png"));
		}

		public static UIButton GaltatiaCalloutButton(string title, UIImage image)
		{
			UIButton lBtn = GaltatiaTextButton (title, image, UIControlContentHorizontalAlignment.Left);
			RectangleF newFrame = lBtn.Frame;
			// Adds 20 points of spacing, then insets the image from the left by the frame width
			// minus the image width so it sits at the right edge, while the title reserves the
			// image width on its right. With a 100-point title and a 10-point chevron, 110 becomes
			// 130, the image's left inset is 120 and the title's right inset is 10.
			newFrame.Width = newFrame.Width + 20;
			lBtn.Frame = newFrame;
			lBtn.ImageEdgeInsets = new UIEdgeInsets (0, lBtn.Frame.Width - image.Size.Width, 0, 0);
			lBtn.TitleEdgeInsets = new UIEdgeInsets (0, 0, 0, image.Size.Width);
			
			return lBtn;
		}

		public static UIButton TextIconButton(string iconCharacter,UIColor colour,UIColor selectedColour)
		{
			UIButton lBtn = new UIButton();
			// Fixed 30 by 50 frame, with the given string drawn in the icon font at size 20 and
			// the selected colour used while highlighted.
			lBtn.Frame = new RectangleF(0,0,30,50);
            lBtn.Font = UIFontExtensions.GaltatiaIconFont(20);
			lBtn.SetTitle(iconCharacter, UIControlState.Normal);
			lBtn.SetTitleColor(colour, UIControlState.Normal);
			lBtn.SetTitleColor(selectedColour, UIControlState.Highlighted);
            
			return lBtn;
		}
	}

}
