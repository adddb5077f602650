/*
 * Draws a custom popover background: a stretchable panel image with a drop shadow, plus a separate
 * arrow image. UIKit sets ArrowDirection and ArrowOffset and reads the exported class members for
 * insets and arrow size. LayoutSubviews then shrinks the panel on the arrow's side and places and
 * rotates the arrow.
 */
using System;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using System.Drawing;
using MonoTouch.CoreGraphics;
using MonoTouch.CoreAnimation;

namespace Galtatia.iOS.UI
{
	public class GaltatiaPopoverBackgroundView : UIPopoverBackgroundView
	{
		public const float CONTENT_INSET = 0.0f;
		public const float CAP_INSET = 1.0f;
		public const float ARROW_BASE = 25;
		public const float ARROW_HEIGHT = 15;		
		
		UIImageView _borderImageView;
		UIImageView _arrowView;
		float _arrowOffset;
		UIPopoverArrowDirection _arrowDirection;
		
		public GaltatiaPopoverBackgroundView (IntPtr handle) : base(handle)
		{
		}
		
		public GaltatiaPopoverBackgroundView() : base()
		{
		}
		
		[Export ("initWithFrame:")]
		public GaltatiaPopoverBackgroundView(RectangleF frame) : base (frame)
		{
			// LayoutSubviews uses this image unrotated for Up and rotates it for the other
			// directions.
			_arrowView = new UIImageView (UIImage.FromBundle ("Galtatia.UI/General/arrow.png"));

            // The panel image gets 1-point alignment insets on every side.
            _borderImageView = new UIImageView (UIImage.FromBundle ("Images/iPad/Backgrounds/panel_white_shadow_stretchable.png").ImageWithAlignmentRectInsets(new UIEdgeInsets(CAP_INSET, CAP_INSET, CAP_INSET, CAP_INSET)));

            _borderImageView.Layer.MasksToBounds = false;
            _borderImageView.Layer.ShadowColor = UIColor.Black.CGColor;
            _borderImageView.Layer.ShadowOpacity = 0.4f;
            _borderImageView.Layer.ShadowRadius = 30;
            // The shadow falls 15 points right and 12 down, reusing ARROW_HEIGHT for its
            // horizontal part.
            _borderImageView.Layer.ShadowOffset = new SizeF(ARROW_HEIGHT, 12);			

			AddSubview (_borderImageView); 
            AddSubview (_arrowView);
		}

		public override float ArrowOffset
		{
			get{
				return _arrowOffset;
			}
			set
			{
				_arrowOffset = value;
			}
		}
		
		public override UIPopoverArrowDirection ArrowDirection
		{
			get{
				return _arrowDirection;
			}
			set
			{
				_arrowDirection = value;
			}
		}
		
		/// <summary>
		/// Class-level values that UIPopoverBackgroundView subclasses supply; zero content insets
		/// let the content fill the panel.
		/// </summary>
		[Export ("contentViewInsets")]
		public static UIEdgeInsets GetContentViewInsets ()
		{
			return new UIEdgeInsets (CONTENT_INSET, CONTENT_INSET, CONTENT_INSET, CONTENT_INSET);
		}
		
		[Export ("arrowHeight")]
		public static float GetArrowHeight ()
		{
			return ARROW_HEIGHT;
		}
		
		[Export ("arrowBase")]
		public static float GetArrowBase ()
		{
			return ARROW_BASE;
		}
		
		/// <summary>
		/// False turns off UIKit's default content styling inside the popover.
		/// </summary>
		[Export ("wantsDefaultContentAppearance")]
		public static bool WantsDefaultContentAppearance {
			get {
				return false;
			}
		}
		
		public override void LayoutSubviews ()
		{
			float height = this.Frame.Size.Height;
			float width = this.Frame.Size.Width;
			float left = 0.0f;
			float top = 0.0f;
			float arrowOffset = 0.0f;
			// Up keeps this view's own transform on the arrow; the other directions replace it
			// with a rotation.
			CGAffineTransform arrowTransform = this.Transform;
			
			switch (_arrowDirection) {
			// Up reserves 15 points at the top. For example, frame 300x200 with offset 10 gives
			// panel y 15, height 185, and arrow x = 150 + 10 - 12.5 = 147.5.
			case UIPopoverArrowDirection.Up :
				top += GaltatiaPopoverBackgroundView.ARROW_HEIGHT;
				height -= GaltatiaPopoverBackgroundView.ARROW_HEIGHT;
				arrowOffset = (this.Frame.Size.Width / 2) + _arrowOffset - ARROW_BASE / 2;

                _arrowView.Frame = new RectangleF(arrowOffset, 0, ARROW_BASE, ARROW_HEIGHT);

				break;
			case UIPopoverArrowDirection.Down :
				// Down: the panel loses 15 points at the bottom, and the arrow sits in that strip,
				// rotated half a turn.
				height -= GaltatiaPopoverBackgroundView.ARROW_HEIGHT;
				arrowOffset = (this.Frame.Size.Width / 2) + _arrowOffset - ARROW_BASE / 2;
				_arrowView.Frame = new RectangleF(arrowOffset, height, ARROW_BASE, ARROW_HEIGHT);
				arrowTransform = CGAffineTransform.MakeRotation ((float)Math.PI);
				break;
			case UIPopoverArrowDirection.Left :
				// Left and Right reserve ARROW_BASE (25) rather than ARROW_HEIGHT and center the
				// arrow vertically; for example, frame height 200 with offset 0 gives y = 100 -
				// 7.5 = 92.5.
				left += GaltatiaPopoverBackgroundView.ARROW_BASE;
				width -= GaltatiaPopoverBackgroundView.ARROW_BASE;
				arrowOffset = (this.Frame.Size.Height / 2) + ArrowOffset - ARROW_HEIGHT / 2;

                _arrowView.Frame = new RectangleF(0, arrowOffset, ARROW_BASE, ARROW_HEIGHT);

				arrowTransform = CGAffineTransform.MakeRotation ((float)(-Math.PI / 2));
				break;
			case UIPopoverArrowDirection.Right :
				width -= GaltatiaPopoverBackgroundView.ARROW_BASE;
				arrowOffset = (this.Frame.Size.Height / 2) + _arrowOffset - (ARROW_HEIGHT / 2);
				_arrowView.Frame = new RectangleF(width, arrowOffset, ARROW_BASE, ARROW_HEIGHT);
				arrowTransform = CGAffineTransform.MakeRotation ((float)(Math.PI / 2));
				break;
			// Any other direction leaves the panel filling the whole frame and the arrow frame
			// unchanged.
			default :
				break;
			}
			_borderImageView.Frame = new RectangleF (left, top, width, height);
			_arrowView.Transform = arrowTransform;
		}			
	}
}
