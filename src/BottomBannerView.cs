/*
 * Bottom bar view with one button. In amend mode it grows into a taller bar with a red caption and
 * a Core Text message giving the time and date by which changes must be saved. Initialise must run
 * first, because it resolves the slot controller and creates the button that every other member
 * uses. In amend mode the view subscribes to the slot controller's chosen-slot event, and
 * UpdateMessage rebuilds the message whenever that event fires with a slot booked. Dispose
 * detaches that handler and removes the message layer.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Globalization;

using MonoTouch.Foundation;
using MonoTouch.UIKit;
using MonoTouch.ObjCRuntime;
using MonoTouch.CoreGraphics;
using MonoTouch.CoreText;
using MonoTouch.CoreAnimation;
using Galtatia.iOS.UI;
using Grocery.Common;
using Grocery.Resources;
using CCube.Core.ActionVOs;


namespace Grocery.iOS
{
	[Register("BottomBannerView")]
	public partial class BottomBannerView : UIView
	{
   

		/// <summary>
		/// Point size shared by the caption label and every run of the message text.
		/// </summary>
		private const float AmendFontSize = 14.0f;
		/// <summary>
		/// Height used in amend mode: the 30-high caption row plus the 40-high button at y 30
		/// reaches 70, leaving 12 points below the button.
		/// </summary>
		private const float AmendViewHeight = 82f;
		
		/// <summary>
		/// Button origin in amend mode; y 30 puts it directly under the caption row.
		/// </summary>
		private readonly PointF amendButtonPosition = new PointF(12, 30);
		private readonly RectangleF amendLabelFrame = new RectangleF(11, 0, 115, 30);
		/// <summary>
		/// The message sits to the right of the caption, which ends at x 126 (11 + 115), so the
		/// message starts at 127.
		/// </summary>
		private readonly RectangleF amendMessageFrame = new RectangleF(127 , 7, 193, 20);
		/// <summary>
		/// Size given when the button is created; in amend mode only its origin moves and this size
		/// is kept.
		/// </summary>
		private readonly SizeF buttonSize = new SizeF(296, 40);
		
		private UIButton bannerButton;
		
		private UILabel amendLabel;
		
		/// <summary>
		/// Current message layer, or null until UpdateMessage first builds one; each UpdateMessage
		/// call replaces it.
		/// </summary>
		private CATextLayer amendMessageTextLayer;
		
		private bool amendMode = false;
		/// <summary>
		/// Records whether HandleChosenSlotUpdated is attached, so the handler is added at most
		/// once and only removed when present.
		/// </summary>
		private bool chosenSlotEventHandlersAdded = false;
		
		private ISlotController slotController;
		
		public BottomBannerView (IntPtr handle) : base (handle)
		{
		}

		/// <summary>
		/// Initialise must have run, since bannerButton is created there; the id set here replaces
		/// the default given in Initialise.
		/// </summary>
		public void SetBannerButtonAccessibilityID(string accessibilityid)
		{
			bannerButton.SetAccessibilityId(accessibilityid);						
		}
		
		/// <summary>
		/// Call once before any other member; buttonPressedHandler is attached to the new button's
		/// TouchUpInside, and every call creates and adds another button.
		/// </summary>
		public void Initialise (string buttonTitle, EventHandler buttonPressedHandler, bool amendMode = false)
		{
			// Resolved here rather than in the constructor, so slotController stays null until
			// Initialise runs.
			slotController = GroceryIOC.Resolve<ISlotController>();
			this.amendMode = amendMode;

			bannerButton = GaltatiaButtonExtensions.GaltatiaBlueButton(buttonTitle, this.buttonSize);
			bannerButton.TouchUpInside += buttonPressedHandler;
			bannerButton.Font = UIFontExtensions.HelveticaNeueBoldFont(18);
			AddSubview (bannerButton);
			// Default accessibility id; SetBannerButtonAccessibilityID can override it later.
			bannerButton.SetAccessibilityId("continue_btn");



			if (this.amendMode) {

				// Keeps the current origin and width and only changes the height to 82.
				this.Frame = new RectangleF(this.Frame.Location, new SizeF(this.Frame.Width, AmendViewHeight));
				// The background starts one point above the view and is one point taller, so its
				// top edge shows just above the bar.
				this.backgroundImageView.Frame = new RectangleF (0, -1, this.Frame.Width, this.Frame.Height+1);
				// A top inset of 3 keeps the image's top three rows unstretched while the rest
				// stretches to the 83-point height.
				this.backgroundImageView.Image = UIImage.FromBundle(@"Images/Amend_mode/amend_mode_1_line.png").CreateResizableImage(new UIEdgeInsets(3,0,0,0));
				this.bannerButton.Frame = new RectangleF (amendButtonPosition.X, amendButtonPosition.Y, bannerButton.Frame.Width, bannerButton.Frame.Height);

				this.amendLabel = new UILabel(this.amendLabelFrame);
				this.amendLabel.Text = "Making changes:";
				this.amendLabel.BackgroundColor = UIColor.Clear;
				this.amendLabel.Font = UIFontExtensions.HelveticaNeueBoldFont (AmendFontSize);
				this.amendLabel.TextColor = UIColorExtensions.GaltatiaRed ();
				this.amendLabel.TextAlignment = UITextAlignment.Left;
                
				this.AddSubview (amendLabel);
				
				//Subscribe to slot manager events
				AddChosenSlotEventHandlers(true);
				
				//If the slot has booked then we can update the when the customer can amend / cancel the order
				if(slotController.IsSlotBooked())
				{
					UpdateMessage();
				}
				
				else
				{
					//start an action request to pr-load the booking (slot)
					if (GroceryIOC.Resolve<IGroceryController>().SignedIn()) 
					{
						// No message is built here; if the refresh later raises ChosenSlotUpdated
						// with a booked slot, HandleChosenSlotUpdated builds it. When signed out
						// nothing is requested and only the caption shows.
						slotController.RefreshChosenSlot();
					}
				}
			}
			
			else {
				this.bannerButton.Center = this.Center;
				// Outside amend mode no slot events are subscribed; a flexible left margin keeps
				// the button's distance from the right edge when the width changes.
				this.bannerButton.AutoresizingMask = UIViewAutoresizing.FlexibleLeftMargin;
            }
		}


		/// <summary>
		/// Applies the same amend-mode layout as Initialise to a view that is already initialised,
		/// whatever mode it was created in. Each call adds another caption label, while the event
		/// subscription happens only once.
		/// </summary>
		public void RedrawBottombar()
		{
			this.Frame = new RectangleF(this.Frame.Location, new SizeF(this.Frame.Width, AmendViewHeight));
			this.backgroundImageView.Frame = new RectangleF (0, -1, this.Frame.Width, this.Frame.Height+1);
			this.backgroundImageView.Image = UIImage.FromBundle(@"Images/Amend_mode/amend_mode_1_line.png").CreateResizableImage(new UIEdgeInsets(3,0,0,0));
			this.bannerButton.Frame = new RectangleF (amendButtonPosition.X, amendButtonPosition.Y, bannerButton.Frame.Width, bannerButton.Frame.Height);

			this.amendLabel = new UILabel(this.amendLabelFrame);
			this.amendLabel.Text = "Making changes:";
			this.amendLabel.BackgroundColor = UIColor.Clear;
			this.amendLabel.Font = UIFontExtensions.HelveticaNeueBoldFont (AmendFontSize);
			this.amendLabel.TextColor = UIColorExtensions.GaltatiaRed ();
			this.amendLabel.TextAlignment = UITextAlignment.Left;
		
			this.AddSubview (amendLabel);
			
			//Subscribe to slot manager events
			AddChosenSlotEventHandlers(true);
			
			//If the slot has booked then we can update the when the customer can amend / cancel the order
			if(slotController.IsSlotBooked())
			{
				UpdateMessage();
			}
			
			else
			{
				//start an action request to pr-load the booking (slot)
				if (GroceryIOC.Resolve<IGroceryController>().SignedIn()) 
				{
					slotController.RefreshChosenSlot();
				}
			}
		}


        /// <summary>
        /// Enables or disables the Bottom Banner Button.
        /// </summary>
        /// <param name="enableButton">True to Enable the Button; False to Disable the Button.</param>
		public void EnableButton(bool enableButton)
		{
			if (this.bannerButton.Enabled != enableButton) 
			{
				this.bannerButton.Enabled = enableButton;
			}
		}
		
		/// <summary>
		/// Builds the message from four runs: the save-by text, the time in bold, a delimiter, then
		/// the date in bold. AmendModechangeBeforeDate is called separately for the time and for
		/// the date.
		/// </summary>
		public void UpdateMessage()
		{
			//Destroy the old message
			if(amendMessageTextLayer != null)
			{
				// Removing the previous layer first stops messages from stacking on top of each
				// other when a slot update calls this again.
				amendMessageTextLayer.RemoveFromSuperLayer();
				amendMessageTextLayer = null;
			}
			
			//Setup the message
			amendMessageTextLayer = new CATextLayer();
			amendMessageTextLayer.Frame = amendMessageFrame;
			amendMessageTextLayer.ZPosition = 0;
			// Matching the screen scale keeps the text sharp on high-resolution screens.
			amendMessageTextLayer.ContentsScale = MonoTouch.UIKit.UIScreen.MainScreen.Scale;
			
			CTStringAttributes normalAttrs = new CTStringAttributes();
			// Core Text font built from the UIFont's name at the same point size, so it matches
			// the caption's font family.
			normalAttrs.Font = new CTFont(UIFontExtensions.HelveticaNeueRegularFont(AmendFontSize).Name, AmendFontSize);
			normalAttrs.ForegroundColor = UIColorExtensions.GaltatiaDarkGrey().CGColor;

			CTStringAttributes boldAttrs = new CTStringAttributes();
			boldAttrs.Font = new CTFont(UIFontExtensions.HelveticaNeueBoldFont(AmendFontSize).Name, AmendFontSize);
			boldAttrs.ForegroundColor = UIColorExtensions.GaltatiaDarkGrey().CGColor;		
			
			CTStringAttributes normalDelimiterAttrs = new CTStringAttributes();
			normalDelimiterAttrs.Font = new CTFont(UIFontExtensions.HelveticaNeueRegularFont(AmendFontSize).Name, AmendFontSize);
			normalDelimiterAttrs.ForegroundColor = UIColorExtensions.GaltatiaDarkGrey().CGColor;

			CTStringAttributes boldDelimiterAttrs = new CTStringAttributes();
			boldDelimiterAttrs.Font = new CTFont(UIFontExtensions.HelveticaNeueBoldFont(AmendFontSize).Name, AmendFontSize);
			boldDelimiterAttrs.ForegroundColor = UIColorExtensions.GaltatiaDarkGrey().CGColor;

			
			NSMutableAttributedString normalString = new NSMutableAttributedString(GroceryResources.SaveBy + " ", normalAttrs);
			// "H:mm" gives a 24-hour time without a leading zero on the hour, for example 9:05 or
			// 17:30.
			NSMutableAttributedString boldTime     = new NSMutableAttributedString(slotController.AmendModechangeBeforeDate().ToString("H:mm", CultureInfo.CurrentCulture), boldAttrs);
			NSMutableAttributedString normalDelimiter     = new NSMutableAttributedString(" "+ GroceryResources.OrderDeliveryInformationDelimeter + " ", normalDelimiterAttrs);
			// "ddd d MMM" gives the abbreviated weekday, the day number without a leading zero and
			// the abbreviated month, all in the current culture.
			NSMutableAttributedString boldDate     = new NSMutableAttributedString(slotController.AmendModechangeBeforeDate().ToString("ddd d MMM", CultureInfo.CurrentCulture), boldDelimiterAttrs);
			normalString.Append(boldTime);
			normalString.Append(normalDelimiter);
			normalString.Append(boldDate);
			
			amendMessageTextLayer.AttributedString = normalString;
			// Added as a sublayer of the view's own layer, not as a subview, at amendMessageFrame.
			this.Layer.AddSublayer(amendMessageTextLayer);
		}

		#region UpdateTitle
		public void UpdateTitle(String title)
		{
			this.bannerButton.SetTitle(title, UIControlState.Normal);
		}
		#endregion

		#region UpdateButtonFrame
		public void UpdateButtonFrame(RectangleF buttonFrame)
		{
			this.bannerButton.Frame = buttonFrame;
		}
		#endregion

		#region ButtonFrame
		/// <summary>
		/// Returns RectangleF.Empty before Initialise has created the button, so callers can ask
		/// for the frame at any time.
		/// </summary>
		public RectangleF ButtonFrame()
		{
            if(this.bannerButton != null)
            {
			    return this.bannerButton.Frame;
            }
            else
                return RectangleF.Empty;
		}
        #endregion


        #region Dispose Implementation

        /// <summary>
        /// Releases the unmanaged resources used by the BottomBannerView and optionally 
        /// releases the managed resources.
        /// </summary>
        /// <param name="disposing">
        /// true to release both managed and unmanaged resources; 
        /// false to release only unmanaged resources.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Detaches first so the slot controller's event stops referring to this view;
                // nothing happens if no handler was attached.
                this.AddChosenSlotEventHandlers(false);

                if (this.amendMessageTextLayer != null)
                {
                    this.amendMessageTextLayer.RemoveFromSuperLayer();
                    this.amendMessageTextLayer.Dispose();
                    this.amendMessageTextLayer = null;
                }

                this.slotController = null;
            }

            base.Dispose(disposing);
        }

        #endregion // Dispose Implementation

        #region Events

        /// <summary>
        /// true attaches the handler and false detaches it; repeating the current state does
        /// nothing. slotController must be set whenever the state actually changes.
        /// </summary>
        private void AddChosenSlotEventHandlers(bool addEventHandlers)
        {
            if (this.chosenSlotEventHandlersAdded != addEventHandlers)
            {
                if (addEventHandlers)
                {
                    this.slotController.ChosenSlotUpdated += this.HandleChosenSlotUpdated;
                }

                else
                {
                    this.slotController.ChosenSlotUpdated -= this.HandleChosenSlotUpdated;
                }

                this.chosenSlotEventHandlersAdded = addEventHandlers;
            }
        }
        #endregion

		/// <summary>
		/// The response is ignored. Only whether a slot is booked decides if the message is
		/// rebuilt, so an update with no booked slot leaves any existing message in place.
		/// </summary>
		private void HandleChosenSlotUpdated(ActionResponse response)
		{
			if(slotController.IsSlotBooked())
				UpdateMessage();
		}
        
	}
}
