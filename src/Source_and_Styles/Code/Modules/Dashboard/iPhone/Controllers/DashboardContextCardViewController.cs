/*
 * Drives a dashboard card that shows one contextual state at a time (book a slot, checkout, amend
 * order, amend slot, order due), with loading and error overlays on top. ViewDidLoad styles the
 * nib outlets, creates the action button, retry button and spinner, and sets the first iPhone or
 * iPad geometry. Callers then drive the card through UpdateState, ShowLoading and ShowError.
 * UpdateState reads slot and order data from controllers resolved through GroceryIOC, sets texts,
 * icon, visibility and frame sizes, and records the new state as its last step. That recorded
 * state decides what the action button asks of the dashboard delegate and whether the card fades
 * in.
 */
using System;
using System.Drawing;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using Galtatia.iOS.UI;
using Grocery.Common;
using Galtatia.iOS.Utils;
using MonoTouch.CoreAnimation;
using Grocery.Resources;

namespace Grocery.iOS
{
    /// <summary>
    /// Registers the class with the Objective-C runtime under this name, which is the name the nib
    /// passed to the base constructor refers to when it binds the [Outlet] properties below.
    /// </summary>
    [Register("DashboardContextCardViewController")]
	public class DashboardContextCardViewController : UIViewController
	{
#region C O N S T A N T S  A N D  F I E L D S
		
		// C O N S T A N T S

		private const string BookSlotIconImage							= "Images/Dashboard/book_a_slot_icon.png";
		/// <summary>
		/// Each state in UpdateState loads its own icon from one of these bundle paths; a state
		/// with no icon hides the icon view.
		/// </summary>
		private const string ChangeSlotIconImage						= "Images/Dashboard/change_a_slot_icon.png";
		private const string OrderDueIconImage							= "Images/Dashboard/order_due_icon.png";
		private const string OrderPlacedIconImage						= "Images/Dashboard/order_placed_icon.png";
		private const string SlotReservedIconImage						= "Images/Dashboard/slot_reserved_icon.png";
		private const string FreshGuaranteeImage						= "Images/Dashboard/our_freshness_guarantee.png";
		private const string PanelWhitestretchableImage					= "Images/Dashboard/panel_white_stretchable.png";
		/// <summary>
		/// The error icon has separate artwork for iPad and iPhone; ViewDidLoad picks one with
		/// iOSUtils.IsiPad.
		/// </summary>
		private const string ErrorIconImageForiPad						= "Images/iPad/Icons/icon_error.png";
		private const string ErrorIconImageForiPhone					= "Images/Dashboard/icon_error.png";
		
		// F I E L D S
		
		private UIButton actionButton;
		/// <summary>
		/// Created in ViewDidLoad and added to errorView, so it only shows while the error overlay
		/// is visible.
		/// </summary>
		private UIButton retryButton;
		
		/// <summary>
		/// Spinner that lives inside loadingView and is re-centred every time loadingView is
		/// resized, because its Center is an absolute point, not tied to the parent's size.
		/// </summary>
		private GaltatiaActivityView activityView;
		/// <summary>
		/// Receives the actions chosen by HandleActionButtonPressed; null when the parameterless
		/// constructor is used, in which case the action button does nothing.
		/// </summary>
		private IDashboardDelegate dashboardDelegate;
		
		/// <summary>
		/// Starts as the action button frame (7, 104, 296, 31); ViewDidLoad then replaces it with y
		/// = 78 before it is used to size and place the retry button.
		/// </summary>
		private RectangleF ButtonRectangle                            	= new RectangleF(7, 104, 296, 31);   
		/// <summary>
		/// Last state passed to UpdateState. It starts as Initialising and is written only at the
		/// very end of UpdateState, so ShowContextCard, called from inside UpdateState, still sees
		/// the previous state.
		/// </summary>
		private ContextState currentState								= ContextState.Initialising;
		
#endregion
		
#region C O N S T R U C T O R S        

		/// <summary>
		/// Used when the card's button must trigger dashboard actions; the delegate is kept for the
		/// controller's lifetime.
		/// </summary>
		public DashboardContextCardViewController(IDashboardDelegate theDelegate) : base("DashboardContextCardViewController", null)
		{
            this.dashboardDelegate = theDelegate;
		}

        /// <summary>
        /// Builds a card with no delegate, so pressing the action button neither runs an action nor
        /// records analytics.
        /// </summary>
        public DashboardContextCardViewController() : base("DashboardContextCardViewController", null)
		{
			this.dashboardDelegate = null;
		}

		/// <summary>
		/// On disposing, detaches and disposes the programmatically created views before the nib
		/// outlets. Each reference is nulled so a second Dispose call skips it.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (this.actionButton != null)
				{
					this.actionButton.RemoveFromSuperview ();
					this.actionButton.Dispose ();
					this.actionButton = null;
				}
		
				if (this.activityView != null)
				{
					// Stops the spinner animation before the view is removed and disposed.
					this.activityView.StopAnimating ();
					this.activityView.RemoveFromSuperview ();
					this.activityView.Dispose ();
					this.activityView = null;
				}					
			
			    // Releases every nib outlet only on the disposing path; the finalizer path goes
			    // straight to the base class.
			    ReleaseDesignerOutlets();
			}

			base.Dispose (disposing);
		}
		#endregion
		
		/// <summary>
		/// Adds no behaviour of its own and only forwards to the base implementation.
		/// </summary>
		public override void DidReceiveMemoryWarning()
		{
			// Releases the view if it doesn't have a superview.
			
			base.DidReceiveMemoryWarning();
		}
		
		#region View lifecycle
		
		/// <summary>
		/// Must run before any Show or UpdateState call, because it creates actionButton,
		/// retryButton and activityView, which those methods use. Every section leaves its views
		/// hidden, so nothing shows until UpdateState or ShowError makes it visible.
		/// </summary>
		public override void ViewDidLoad()
		{
			base.ViewDidLoad ();
			
            // Cap insets (top 3, left 3, bottom 4, right 4) keep the panel's border pixels fixed
            // while the centre stretches to whatever size the card is given.
            this.backgroundImageView.Image = UIImage.FromBundle(PanelWhitestretchableImage).CreateResizableImage(new UIEdgeInsets(3, 3, 4, 4));
			
            #region  Action and Retry Buttons

            // Blue button with an empty title; each state in UpdateState sets the real title
            // later.
            this.actionButton = GaltatiaButtonExtensions.GaltatiaBlueButton(string.Empty, ButtonRectangle.Size);
			this.actionButton.Frame = ButtonRectangle;
            this.actionButton.Font = UIFontExtensions.HelveticaNeueMediumFont(14);
			// FlexibleTopMargin keeps the button at the same distance from the bottom when the
			// card's height changes between states.
			this.actionButton.AutoresizingMask = UIViewAutoresizing.FlexibleTopMargin;
			this.actionButton.Hidden = true;
            // Inserted below errorView so the error overlay covers the action button when it is
            // shown.
            this.contextcardMainView.InsertSubviewBelow(this.actionButton, this.errorView);
            this.actionButton.TouchUpInside += HandleActionButtonPressed;
			
			#endregion
			
			#region Main Call to Action Bit
            // The title and detail labels start empty and hidden; UpdateState fills and reveals
            // them per state.
            this.titleLabel.Font = UIFontExtensions.HelveticaNeueBoldFont(16.0f);
            this.titleLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
			this.titleLabel.Text = string.Empty;
			this.titleLabel.Hidden = true;
			
            this.detailLabel.Font = UIFontExtensions.HelveticaNeueRegularFont(13.0f);
            this.detailLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
			this.detailLabel.Text = string.Empty;
			this.detailLabel.Hidden = true;
			
            this.detail1Label.Font = UIFontExtensions.HelveticaNeueRegularFont(13.0f);
            this.detail1Label.TextColor = UIColorExtensions.GaltatiaTimeGrey();
			this.detail1Label.Hidden = true;
			
            this.detail2Label.Font = UIFontExtensions.HelveticaNeueRegularFont(13.0f);
            this.detail2Label.TextColor = UIColorExtensions.GaltatiaTimeGrey();
			this.detail2Label.Hidden = true;
			
            this.detail3Label.Font = UIFontExtensions.HelveticaNeueRegularFont(13.0f);
            this.detail3Label.TextColor = UIColorExtensions.GaltatiaTimeGrey();
			this.detail3Label.Hidden = true;
			#endregion
			
			#region Guarantee Message
			
            // The freshness panel is filled with fixed resource texts once here; only
            // ImminentOrder makes guaranteeView visible.
            this.guaranteeImageView.Image = UIImage.FromBundle(FreshGuaranteeImage);
			
			this.guaranteeLabel1.Font = UIFontExtensions.HelveticaNeueBoldFont(16.0f);	
			this.guaranteeLabel2.Font = UIFontExtensions.HelveticaNeueRegularFont(12.0f);
			
			this.guaranteeLabel1.TextColor = UIColorExtensions.GaltatiaGreen();
			this.guaranteeLabel2.TextColor = UIColorExtensions.GaltatiaGreen();

			this.guaranteeLabel1.Text = GroceryResources.DASHBOARD_FRESHNESS_MESSAGE_TITLE;
			this.guaranteeLabel2.Text = GroceryResources.DASHBOARD_FRESHNESS_MESSAGE_DETAIL;

			this.guaranteeView.Hidden = true;
			
			#endregion
			
			#region Loading
			
			// The spinner is centred on loadingView's nib bounds here. On iPhone it is centred
			// again after the resize further down.
			this.activityView = new GaltatiaActivityView(GaltatiaActivityView.GaltatiaActivitySize.large);
			this.activityView.Center = new PointF(loadingView.Bounds.Width/2, loadingView.Bounds.Height/2);
			this.loadingView.AddSubview(this.activityView);
			this.loadingView.Hidden = true;
			
			#endregion
			
			#region Error stuff
			
			this.errorView.Hidden = true;
            this.errorMessageLabel.Font = UIFontExtensions.HelveticaNeueRegularFont(13.0f);
            this.errorMessageLabel.TextColor = UIColorExtensions.GaltatiaTimeGrey();
			// The error text is a fixed generic message; ShowError only toggles visibility and
			// never changes this text.
			this.errorMessageLabel.Text = GroceryResources.AVOCADO_CONTEXTUAL_GENERIC_ERROR_MESSAGE;
			
			// Moves the shared rectangle to y = 78 so the retry button sits higher inside the
			// shorter error overlay.
			ButtonRectangle = new RectangleF(7, 78, 296, 31);   
			
			this.retryButton = GaltatiaButtonExtensions.GaltatiaBlueButton(string.Empty, ButtonRectangle.Size);
			var retryButtonRectangle = ButtonRectangle;
			// Shifts the origin from (7, 78) to (6, 77). errorView is placed at (1, 1) inside the
			// card, so the button still lands at (7, 78) in card coordinates, lined up with the
			// action button's x.
			retryButtonRectangle.Offset(-1f,-1f);
			this.retryButton.Frame = retryButtonRectangle;
            this.retryButton.Font = UIFontExtensions.HelveticaNeueFont(14);
			this.retryButton.SetTitle(GroceryResources.Try_Again, UIControlState.Normal);
			// Retry does not touch this view directly; it asks the dashboard controller to
			// refresh, which is expected to call back into UpdateState.
			this.retryButton.TouchUpInside += HandlerRetryButtonPressed;
			
			// Lives inside errorView, so it is hidden and faded together with the error overlay.
			this.errorView.AddSubview(this.retryButton);

			#endregion
			
			#region Message Panels
			
			// Initial state
			this.checkoutMessagePanelView.BackgroundColor = UIColorExtensions.GaltatiaYellow();
			// Only the Checkout state, and AmendSlot when a new slot time exists, unhide this
			// yellow panel.
			this.checkoutMessagePanelView.Hidden = true;
			
			#endregion
			
			#region Layout changes
			
			// Some things that will adjust automatically but we dont want them to first time around
				
			var vf = this.View.Frame;
			// The current origins are captured so that the frames below change only width and
			// height and keep the card's position.
			var cmvF = this.contextcardMainView.Frame;
				
			//Iphone 5/ Default
			if(!iOSUtils.IsiPad)
			{
                // iPhone gets the fixed 311 x 130 card inside a 320 x 140 view. The outer view is
                // always 9 wider and 10 taller than the card, and the loading overlay is inset 1
                // point at (1, 1) with 308 x 127.
                this.errorIconImageView.Image = UIImage.FromBundle(ErrorIconImageForiPhone);
				
				this.contextcardMainView.Frame = new RectangleF(cmvF.X, cmvF.Y, 311, 130);
				
				this.loadingView.Frame = new RectangleF(1, 1, 308, 127);
				// Re-centres the spinner for the new 308 x 127 bounds, giving (154, 63.5).
				this.activityView.Center = new PointF(loadingView.Bounds.Width/2, loadingView.Bounds.Height/2);
				this.View.Frame = new RectangleF(vf.X, vf.Y, 320, 140);
			}
			else
			{	
                // On iPad only the error icon is chosen here; the fixed iPad geometry is applied
                // on every UpdateState call.
                this.errorIconImageView.Image = UIImage.FromBundle(ErrorIconImageForiPad);
			}		
			// Must run after the button and labels exist, as the IDs are set on the objects
			// created or bound above.
			AddAccessibilityIDs();
			#endregion
		}
		
		
        /// <summary>
        /// Assigns fixed accessibility identifiers to the action button and three detail labels so
        /// automated UI tests can find them.
        /// </summary>
        private void AddAccessibilityIDs()
        {
			this.actionButton.SetAccessibilityId("dashboard_context_card_button_1");
			this.detail1Label.SetAccessibilityId("slot_details");
			this.detail2Label.SetAccessibilityId("delivaryAddress");
			this.detail3Label.SetAccessibilityId("bottom_msg");

		}
		
		
		
        /// <summary>
        /// Hooked to the retry button's TouchUpInside in ViewDidLoad.
        /// </summary>
        private void HandlerRetryButtonPressed(object sender, EventArgs e)
		{				
			// Delegates the refresh to the dashboard controller resolved from the container at the
			// moment of the tap.
			GroceryIOC.Resolve<IDashboardController>().RefreshDashboardState();
		}
		
		/// <summary>
		/// Maps the state last set by UpdateState to a dashboard action and a page name for
		/// analytics. AmendSlot runs the same BookASlot action as BookSlot but is tracked as
		/// "Change slot". Initialising, ImminentOrder and any other state choose nothing.
		/// </summary>
		private void HandleActionButtonPressed(object sender, EventArgs e)
		{
			if(this.dashboardDelegate != null)
			{
				var originalPageName = string.Empty;
				
				switch(this.currentState)
				{
					case ContextState.BookSlot:
						originalPageName = "Book a slot";
						this.dashboardDelegate.ExectuteDashboardAction(DashboardAction.BookASlot);
						break;
                case ContextState.Checkout:
						originalPageName = "Checkout";
						this.dashboardDelegate.ExectuteDashboardAction(DashboardAction.Checkout);
						break;
                case ContextState.AmendOrder:
						originalPageName = "Amend Order";
						this.dashboardDelegate.ExectuteDashboardAction(DashboardAction.AmendOrder);
						break;
                case ContextState.AmendSlot:
						originalPageName = "Change slot";
						this.dashboardDelegate.ExectuteDashboardAction(DashboardAction.BookASlot);
						break;	
					default:
						break;
				}
				
				// Analytics is recorded only when a state above chose a page name, so taps in
				// unmapped states are not tracked.
				if(!string.IsNullOrEmpty(originalPageName))
				{
					GroceryIOC.Resolve<IAnalyticsController>().TrackHomePageClick(originalPageName);
				}
			}
		}
		
		#endregion

		#region Public API
		
		/// <summary>
		/// Showing fades the overlay in from alpha 0 over 0.2 seconds and starts the spinner.
		/// Hiding fades it to alpha 0 and stops the spinner, but leaves the view unhidden and on
		/// top, just transparent.
		/// </summary>
		public void ShowLoading(bool show)
		{
            if (show)
            {
				this.loadingView.Alpha = 0.0f;
                // Brought to the front in both branches so the fade is drawn above the card's
                // content views rather than behind them.
                this.contextcardMainView.BringSubviewToFront(this.loadingView);
                this.loadingView.Hidden = false;
                this.activityView.StartAnimating();
				UIView.Animate(.2, () => this.loadingView.Alpha = 1.0f);
            }
            else
            {
				this.loadingView.Alpha = 1.0f; 
                this.contextcardMainView.BringSubviewToFront(this.loadingView);            
				UIView.Animate(.2, () => this.loadingView.Alpha = 0.0f);
				this.activityView.StopAnimating();                
            }
		}
		
		/// <summary>
		/// Always clears the loading overlay first, so the spinner never runs under an error.
		/// Showing calls ShowContextCard, which fades the card in only while the recorded state is
		/// still Initialising. Hiding only fades errorView to alpha 0; it does not restore the
		/// frames changed here.
		/// </summary>
		public void ShowError(bool show)
		{
			ShowLoading(false);
			
			if (show)
			{
				ShowContextCard();
				
				this.errorView.Alpha = 0.0f;
				this.errorView.Hidden = false;
				
				var vf = this.View.Frame;
                var cmvF = this.contextcardMainView.Frame;
				
				if(!iOSUtils.IsiPad)
				{
					// On iPhone the error layout uses a 311 x 116 card, a 308 x 113 overlay at (1,
					// 1) and a 320 x 126 view, following the same +10 and -3 pattern as the state
					// layouts.
					this.contextcardMainView.Frame = new RectangleF(cmvF.X, cmvF.Y, 311, 116);
					this.errorView.Frame = new RectangleF(1, 1, 308, 113);							
					this.View.Frame = new RectangleF(vf.X, vf.Y, 320, 126);							
				}
				
				UIView.Animate(.2, () => this.errorView.Alpha = 1.0f);
			}
			else
			{
				this.errorView.Alpha = 1.0f;
				UIView.Animate(.2, () => this.errorView.Alpha = 0.0f);
			}
		}
		
		
		/// <summary>
		/// Applies one state to the card. The iPad frames are set first, then the state's texts,
		/// visibility and iPhone frames, then the icon. After that the card is faded in if needed,
		/// and the state is stored last. Repeating a state rebuilds everything again.
		/// </summary>
		public void UpdateState(ContextState state)
		{            						
			// Stays null for Initialising and unknown states, which hides the icon view below.
			var icon = default(UIImage);
			
			#region Set up frames first as they can affect presentation
			
			// iPad always uses one fixed layout: a 311 x 161 card in a 320 x 171 view, with the
			// loading and error overlays at (1, 1) and 308 x 158. Per-state code below changes
			// only visibility and text on iPad.
			if(iOSUtils.IsiPad)
			{
				var vf = this.View.Frame;
                var cmvF = this.contextcardMainView.Frame;
					this.contextcardMainView.Frame = new RectangleF(cmvF.X, cmvF.Y, 311, 161);
					this.loadingView.Frame = new RectangleF(1, 1, 308, 113);
					this.activityView.Center = new PointF(loadingView.Bounds.Width/2, loadingView.Bounds.Height/2);
					this.View.Frame = new RectangleF(vf.X, vf.Y, 320, 171);
					this.backgroundImageView.Frame = new RectangleF(0, 0, 311, 161);
					this.titleLabel.Frame = new RectangleF(76, 10, 230, 21);
					this.iconImageView.Frame = new RectangleF(8, 8, 60, 60);
					// The buttons are null until ViewDidLoad has created them, so they are checked
					// here.
					if(this.actionButton != null)
					{
						this.actionButton.Frame = new RectangleF(10, 110, 291, 41);
                        this.actionButton.Font = UIFontExtensions.HelveticaNeueRegularFont(19);
					}
					if(this.retryButton != null)
					{
						this.retryButton.Frame = new RectangleF(10, 108, 291, 41);
                        this.retryButton.Font = UIFontExtensions.HelveticaNeueRegularFont(19);
					}
					this.detailLabel.Frame = new RectangleF(76, 30, 230, 38);
					this.detail1Label.Frame = new RectangleF(76, 29, 230, 21);
					this.detail2Label.Frame = new RectangleF(76, 47, 230, 21);
					this.detail3Label.Frame = new RectangleF(76, 65, 230, 21);
					this.detail4Label.Frame = new RectangleF(40, 69, 230, 42);
					this.checkoutMessagePanelView.Frame = new RectangleF(10, 75, 290, 30);
					this.guaranteeView.Frame = new RectangleF(0, 86, 311, 76);
					this.guaranteeImageView.Frame = new RectangleF(0, 0, 310, 75);
					this.guaranteeLabel1.Frame = new RectangleF(15, 11, 281, 21);
					this.guaranteeLabel2.Frame = new RectangleF(15, 27, 176, 39);
					this.errorIconImageView.Frame = new RectangleF(138, 17, 30, 30);
					this.errorMessageLabel.Frame = new RectangleF(33, 50, 241, 43);
					this.errorView.Frame = new RectangleF(1, 1, 308, 158);
					// Overrides the 308 x 113 loading frame set above, so the final iPad overlay
					// is 308 x 158 and the spinner is centred at (154, 79).
					this.loadingView.Frame = new RectangleF(1, 1, 308, 158);
					this.activityView.Center = new PointF(loadingView.Bounds.Width/2, loadingView.Bounds.Height/2);
			}
			
			#endregion
			
			switch(state)
			{
				// Clears all content, removes any error overlay and shows the spinner while data
				// is fetched.
				case ContextState.Initialising:
		
					// Hide and set relevant texts
					this.titleLabel.Hidden = true;
					this.actionButton.Hidden = true;
					this.detailLabel.Hidden = true;
					this.detail1Label.Hidden = true;
					this.detail2Label.Hidden = true;
					this.detail3Label.Hidden = true;
					this.detail4Label.Hidden = true;
					this.guaranteeView.Hidden = true;
					this.checkoutMessagePanelView.Hidden = true;
					this.ShowError(false);
					this.ShowLoading(true);
					
				
					// Set up the frames, this way the animation of loading in the context card looks better
					this.View.Alpha = 0.0f;
                    var vf = this.View.Frame;
                    var cmvF = this.contextcardMainView.Frame;
								
					//Iphone 5/ Default
					if (!iOSUtils.IsiPad)
					{
						this.View.Alpha = 1.0f;
						this.contextcardMainView.Frame = new RectangleF(cmvF.X, cmvF.Y, 311, 130);
						this.loadingView.Frame = new RectangleF(1, 1, 308, 127);
						this.activityView.Center = new PointF(this.loadingView.Bounds.Width/2, this.loadingView.Bounds.Height/2);
						this.View.Frame = new RectangleF(vf.X, vf.Y, 320, 140);
					}
					break;
				
				// No slot is booked: title, an attributed prompt and a "Book a slot" button on a
				// 311 x 106 card (view 116, overlay 103) on iPhone.
				case ContextState.BookSlot:
					
					this.ShowLoading(false);
					this.ShowError(false);
					icon = UIImage.FromBundle(BookSlotIconImage);
					
                    this.titleLabel.Text = GroceryResources.DASHBOARD_BOOK_SLOT_TITLE_MESSAGE;
                                                                        
                    this.actionButton.SetTitle(GroceryResources.Book_a_slot, UIControlState.Normal);
                    
                    // MaximumLineHeight 13 matches the 13 pt font, so a wrapped prompt keeps tight
                    // lines with 2 points of extra spacing.
                    var para1 = new NSMutableParagraphStyle()
                    {
                    	LineSpacing = 2,
                    	MaximumLineHeight = 13,
                    };
                    
                    var noSlot = new NSMutableAttributedString
                    	(
                    		GroceryResources.DASHBOARD_NO_SLOT_BOOKED_PROMPT,
                    		UIFontExtensions.HelveticaNeueRegularFont(13f),
                    		UIColorExtensions.GaltatiaTimeGrey(),
                    		null, null,
                    		para1,
                    		NSLigatureType.Default,
                    		-0.1f,
                    		NSUnderlineStyle.None,
                    		null, 0.0f,
                    		NSUnderlineStyle.None
                    	);
                   
                                      
                    this.detailLabel.AttributedText = noSlot;
                    
					this.detailLabel.Hidden = false;
					this.detail1Label.Hidden = true;
					this.detail2Label.Hidden = true;
					this.detail3Label.Hidden = true;
					this.detail4Label.Hidden = true;
					this.titleLabel.Hidden = false;
					this.actionButton.Hidden = false;
					this.guaranteeView.Hidden = true;
					this.checkoutMessagePanelView.Hidden = true;
			
					
					var vf1 = this.View.Frame;
                    var cmvF1 = this.contextcardMainView.Frame;
					
					//Iphone 5/ Default
					if(!iOSUtils.IsiPad)
					{
						this.contextcardMainView.Frame = new RectangleF(cmvF1.X, cmvF1.Y, 311, 106);
						this.loadingView.Frame = new RectangleF(1, 1, 308, 103);
						this.activityView.Center = new PointF(loadingView.Bounds.Width/2, loadingView.Bounds.Height/2);
						this.View.Frame = new RectangleF(vf1.X, vf1.Y, 320, 116);
					}
					
					break;
					
				// A slot is reserved but the order is not placed: the slot lines are shown, a
				// checkout button, and a centred message on the yellow panel. The card is 311 x
				// 143 on iPhone.
				case ContextState.Checkout:
					
					this.ShowLoading(false);
					this.ShowError(false);
					icon = UIImage.FromBundle(SlotReservedIconImage);
					
					this.titleLabel.Text = GroceryResources.DASHBOARD_SLOT_RESERVED_HEADER;
					this.actionButton.SetTitle(GroceryResources.CHECKOUT, UIControlState.Normal);
					
					var slotData = GroceryIOC.Resolve<IDashboardController>().LineData();
					// When no line data comes back, detail1Label and detail2Label keep whatever
					// text they had before, and the bold middle part below becomes empty.
					if (slotData != null) 
					{
						this.detail1Label.Text = slotData.SlotLineDataLine1();
						this.detail2Label.Text = slotData.SlotLineDataLine2();
					}
					
					var para2 = new NSMutableParagraphStyle()
					{
						Alignment = UITextAlignment.Center,
					};
					
	                // Line spacing is 2 on iOS 7 and later and 1 on earlier versions.
	                if (AppDelegate.Instance().IOSVersion >= 7f)
		            {
					    para2.LineSpacing = 2;
		            }
					else
					{
						para2.LineSpacing = 1;						    	
					}
					
					var string1 = new NSMutableAttributedString
                    	(
                    		GroceryResources.DASHBOARD_CHECKOUT_MESSAGE_1,
                    		UIFontExtensions.HelveticaNeueRegularFont(11f),
                    		UIColorExtensions.GaltatiaDarkGrey(),
                    		null, null,
                    		para2,
                    		NSLigatureType.Default,
                    		0.0f,
                    		NSUnderlineStyle.None,
                    		null, 0.0f,
                    		NSUnderlineStyle.None
                    	); 

					
					var string2 = new NSMutableAttributedString                 
                    	(
                    		slotData != null ? slotData.SlotLineDataLine3() : string.Empty,
                    		UIFontExtensions.HelveticaNeueBoldFont(11f),
                    		UIColorExtensions.GaltatiaDarkGrey(),
                    		null, null,
                    		para2,
                    		NSLigatureType.Default,
                    		0.0f,
                    		NSUnderlineStyle.None,
                    		null, 0.0f,
                    		NSUnderlineStyle.None
                    	); 

					
					var string3 = new NSMutableAttributedString
                    	(
                    		GroceryResources.DASHBOARD_CHECKOUT_MESSAGE_2,
                    		UIFontExtensions.HelveticaNeueRegularFont(11f),
                    		UIColorExtensions.GaltatiaDarkGrey(),
                    		null, null,
                    		para2,
                    		NSLigatureType.Default,
                    		0.0f,
                    		NSUnderlineStyle.None,
                    		null, 0.0f,
                    		NSUnderlineStyle.None
                    	); 
					
					
					// Result reads message 1, then the slot's third line in bold, then message 2,
					// all as one centred paragraph in detail4Label.
					string1.Append(string2);
					string1.Append(string3);
					
					this.detail4Label.AttributedText = string1;
					
					this.detailLabel.Hidden = true;
					this.detail1Label.Hidden = false;
					this.detail2Label.Hidden = false;
					this.detail3Label.Hidden = true;
					this.detail4Label.Hidden = false;
					this.titleLabel.Hidden = false;
					this.actionButton.Hidden = false;
					this.guaranteeView.Hidden = true;
					this.checkoutMessagePanelView.Hidden = false;
					
					var vf2 = this.View.Frame;
                    var cmvF2 = this.contextcardMainView.Frame;
					
					//Iphone 5/ Default
					if(!iOSUtils.IsiPad)
					{
						this.contextcardMainView.Frame = new RectangleF(cmvF2.X, cmvF2.Y, 311, 143);
						this.loadingView.Frame = new RectangleF(1, 1, 308, 140);
						this.activityView.Center = new PointF(loadingView.Bounds.Width/2, loadingView.Bounds.Height/2);
						this.View.Frame = new RectangleF(vf2.X, vf2.Y, 320, 153);
					}
					break;
				
				// An order has been placed and can still be amended: location and date in
				// detailLabel, a guide price in detail3Label and an amend button. The card is 311
				// x 123 on iPhone.
				case ContextState.AmendOrder:
					
					this.ShowLoading(false);
					this.ShowError(false);
					icon = UIImage.FromBundle(OrderPlacedIconImage);
                    this.titleLabel.Text = GroceryResources.DASHBOARD_ORDER_PLACED_TITLE_MESSAGE;
					this.actionButton.SetTitle(GroceryResources.Avocado_MyOrders_Amend_Button_Title, UIControlState.Normal);
					
					this.detailLabel.Text = string.Empty;
					// The pending order is looked up again for each use rather than held in a
					// local; with no pending order, detailLabel stays empty.
					if(GroceryIOC.Resolve<IDashboardController>().PendingOrder() != null)
					{
						var s = GroceryIOC.Resolve<IDashboardController>().PendingOrder().DeliveryInformation;
						// Removes collection prefixes in both spaced and unspaced forms, including
						// the HTML-escaped "&amp;" form. For example, "Collect - Store, Mon"
						// becomes " Store, Mon", and the Trim below makes it "Store, Mon".
						s = s.Replace("Collect -",string.Empty).Replace("Collect-", string.Empty).Replace("C&C -",string.Empty).Replace("C&amp;C -",string.Empty).Replace("C&C-",string.Empty).Replace("C&amp;C-",string.Empty);
						s = s.Trim();
						
						var para3 = new NSMutableParagraphStyle()
	    		        {
	    		        	LineSpacing = 2,
	    		        	MaximumLineHeight = 13,
	    		        };
	    		        
	    		        var orderLocDate = new NSMutableAttributedString
	    		        	(
	    		        		s,
	    		        		UIFontExtensions.HelveticaNeueRegularFont(13f),
	    		        		UIColorExtensions.GaltatiaTimeGrey(),
	    		        		null, null,
	    		        		para3,
	    		        		NSLigatureType.Default,
	    		        		0.0f,
	    		        		NSUnderlineStyle.None,
	    		        		null, 0.0f,
	    		        		NSUnderlineStyle.None
	    		        	); 
	    		        	
						this.detailLabel.AttributedText = orderLocDate;
					}

                   
                    var staticGuidePriceText = new NSMutableAttributedString
                    	(
                    		GroceryResources.AVOCADO_ORDER_GUIDE_PRICE_LABEL,
                    		UIFontExtensions.HelveticaNeueRegularFont(13f),
                    		UIColorExtensions.GaltatiaTimeGrey(),
                    		null, null,
                    		null,
                    		NSLigatureType.Default,
                    		0.0f,
                    		NSUnderlineStyle.None,
                    		null, 0.0f,
                    		NSUnderlineStyle.None
                    	);
                    
                    // The price is prefixed with a space so it reads "label price" after
                    // appending. With no pending order, the label is followed by a lone space.
                    var valueGuidePriceText = new NSMutableAttributedString
                    	(
                    		" " + (GroceryIOC.Resolve<IDashboardController>().PendingOrder() != null ? GroceryIOC.Resolve<IDashboardController>().PendingOrder().GuidePrice : string.Empty),
                    		UIFontExtensions.HelveticaNeueBoldFont(13f),
                    		UIColorExtensions.GaltatiaDarkGrey(),
                    		null, null,
                    		null,
                    		NSLigatureType.Default,
                    		0.0f,
                    		NSUnderlineStyle.None,
                    		null, 0.0f,
                    		NSUnderlineStyle.None
                    	);
                    
                    staticGuidePriceText.Append(valueGuidePriceText);
                    
                    this.detail3Label.AttributedText = staticGuidePriceText;
                    
					this.detailLabel.Hidden = false;
					this.detail1Label.Hidden = true;
					this.detail2Label.Hidden = true;
					this.detail3Label.Hidden = false;
                    this.detail4Label.Hidden = true;
					this.titleLabel.Hidden = false;
					this.actionButton.Hidden = false;
					this.guaranteeView.Hidden = true;
					this.checkoutMessagePanelView.Hidden = true;
					

					var vf3 = this.View.Frame;
                    var cmvF3 = this.contextcardMainView.Frame;
					
					//Iphone 5/ Default
					if(!iOSUtils.IsiPad)
					{
						this.contextcardMainView.Frame = new RectangleF(cmvF3.X, cmvF3.Y, 311, 123);
						this.loadingView.Frame = new RectangleF(1, 1, 308, 120);
						this.activityView.Center = new PointF(loadingView.Bounds.Width/2, loadingView.Bounds.Height/2);
						this.View.Frame = new RectangleF(vf3.X, vf3.Y, 320, 133);
					}
					break;
				

				// The slot is being changed for an existing order. By default the card shows the
				// slot lines on a 311 x 106 card (iPhone); if a new slot time exists it adds the
				// centred message panel and grows to 311 x 143.
				case ContextState.AmendSlot:
					
					this.ShowLoading(false);
					this.ShowError(false);
					icon = UIImage.FromBundle(ChangeSlotIconImage);
			
                    this.titleLabel.Text = GroceryResources.DASHBOARD_SLOT_RESERVED_HEADER;
					this.actionButton.SetTitle(GroceryResources.DASHBOARD_CHANGE_SLOT_BUTTON, UIControlState.Normal);
					
					// As in Checkout, null line data leaves the previous detail1 and detail2 texts
					// in place.
					var slotData1 = GroceryIOC.Resolve<IDashboardController>().LineData();
					if (slotData1 != null) 
					{
						this.detail1Label.Text = slotData1.SlotLineDataLine1();
						this.detail2Label.Text = slotData1.SlotLineDataLine2();
					}
					
					// Hidden by default here; shown again only inside the NewSlotTimeExists branch
					// below.
					this.detail4Label.Hidden = true;
					this.checkoutMessagePanelView.Hidden = true;
					
					var vf4 = this.View.Frame;
                    var cmvF4 = this.contextcardMainView.Frame;
					
					//Iphone 5/ Default
					if(!iOSUtils.IsiPad)
					{
						this.contextcardMainView.Frame = new RectangleF(cmvF4.X, cmvF4.Y, 311, 106);
						this.loadingView.Frame = new RectangleF(1, 1, 308, 103);
						this.activityView.Center = new PointF(loadingView.Bounds.Width/2, loadingView.Bounds.Height/2);
						this.View.Frame = new RectangleF(vf4.X, vf4.Y, 320, 116);
					}
					
					// The frames set just above are replaced inside this branch, so the taller
					// layout applies only when a new slot time exists.
					if(GroceryIOC.Resolve<ISlotController>().NewSlotTimeExists())
					{
					var para4 = new NSMutableParagraphStyle()
	                {
		                Alignment = UITextAlignment.Center,
	                };
	                
	                if (AppDelegate.Instance().IOSVersion >= 7f)
		                {
						para4.LineSpacing = 2;
		                }
	                else
					   {
						   para4.LineSpacing = 1;						    	
					   }
					
					var string4 = new NSMutableAttributedString
                    	(
                    		GroceryResources.DASHBOARD_AMEND_CHECKOUT_MESSAGE_1,
                    		UIFontExtensions.HelveticaNeueRegularFont(11f),
                    		UIColorExtensions.GaltatiaDarkGrey(),
                    		null, null,
                    		para4,
                    		NSLigatureType.Default,
                    		0.0f,
                    		NSUnderlineStyle.None,
                    		null, 0.0f,
                    		NSUnderlineStyle.None
                    	); 
	
					var string5 = new NSMutableAttributedString                 
                    	(
                    		slotData1 != null ? slotData1.SlotLineDataLine3() : string.Empty,
                    		UIFontExtensions.HelveticaNeueBoldFont(11f),
                    		UIColorExtensions.GaltatiaDarkGrey(),
                    		null, null,
                    		para4,
                    		NSLigatureType.Default,
                    		0.0f,
                    		NSUnderlineStyle.None,
                    		null, 0.0f,
                    		NSUnderlineStyle.None
                    	); 


					var string6 = new NSMutableAttributedString
                    	(
                    		GroceryResources.DASHBOARD_AMEND_CHECKOUT_MESSAGE_2,
                    		UIFontExtensions.HelveticaNeueRegularFont(11f),
                    		UIColorExtensions.GaltatiaDarkGrey(),
                    		null, null,
                    		para4,
                    		NSLigatureType.Default,
                    		0.0f,
                    		NSUnderlineStyle.None,
                    		null, 0.0f,
                    		NSUnderlineStyle.None
                    	); 
					
					
					// Builds amend message 1, then the slot's third line in bold, then amend
					// message 2, into one centred paragraph.
					string4.Append(string5);
					string4.Append(string6);
					
					this.detail4Label.AttributedText = string4;
					
					this.detail4Label.Hidden = false;
					this.checkoutMessagePanelView.Hidden = false;
					
					var cmvF5 = this.contextcardMainView.Frame;
					var vf5 = this.View.Frame;
						
					//Iphone 5/ Default
					if(!iOSUtils.IsiPad)
					{
						this.contextcardMainView.Frame = new RectangleF(cmvF5.X, cmvF5.Y, 311, 143);
						this.loadingView.Frame = new RectangleF(1, 1, 308, 140);
						this.activityView.Center = new PointF(loadingView.Bounds.Width/2, loadingView.Bounds.Height/2);
						this.View.Frame = new RectangleF(vf5.X, vf5.Y, 320, 153);
					}
					}
					
					this.detailLabel.Hidden = true;
					this.detail1Label.Hidden = false;
					this.detail2Label.Hidden = false;
					this.detail3Label.Hidden = true;
					this.titleLabel.Hidden = false;
					
					// The button is hidden only when the HideBookASlotInAmendMode option is on and
					// the app is currently amending an order; otherwise it is shown.
					if( GroceryIOC.Resolve<IAppOptions>().GetApplicationOption(ApplicationOption.HideBookASlotInAmendMode) && GroceryIOC.Resolve<IGroceryController>().IsInAmendOrderMode())
					{
						this.actionButton.Hidden = true;
					}
					else
					{
						this.actionButton.Hidden = false;
					}
					
					this.guaranteeView.Hidden = true;
					
					break;
					
				// An order is due: the delivery description and the freshness panel, with no
				// action button. The card is 311 x 144 on iPhone.
				case ContextState.ImminentOrder:
					
					this.ShowLoading(false);
					this.ShowError(false);
					icon = UIImage.FromBundle(OrderDueIconImage);
                    this.titleLabel.Text = GroceryResources.DASHBOARD_ORDER_DUE_TITLE_MESSAGE;
					
					this.detailLabel.Text = string.Empty;
					if(GroceryIOC.Resolve<IDashboardController>().DueOrder() != null)
					{
						var s = GroceryIOC.Resolve<IDashboardController>().DueOrder().DeliveryLocationDateTimeDescription;
						// Strips the same collection prefixes as AmendOrder, but from DueOrder's
						// location, date and time description.
						s = s.Replace("Collect -",string.Empty).Replace("Collect-", string.Empty).Replace("C&C -",string.Empty).Replace("C&amp;C -",string.Empty).Replace("C&C-",string.Empty).Replace("C&amp;C-",string.Empty);
						s = s.Trim();
						
					
						var para5 = new NSMutableParagraphStyle()
	    		        {
	    		        	LineSpacing = 2,
	    		        	MaximumLineHeight = 13,
	    		        	LineBreakMode = UILineBreakMode.MiddleTruncation,
	    		        };
	    		        
	    		        var orderLocDate = new NSMutableAttributedString
	    		        	(
	    		        		s,
	    		        		UIFontExtensions.HelveticaNeueRegularFont(13f),
	    		        		UIColorExtensions.GaltatiaTimeGrey(),
	    		        		null, null,
	    		        		para5,
	    		        		NSLigatureType.Default,
	    		        		0.0f,
	    		        		NSUnderlineStyle.None,
	    		        		null, 0.0f,
	    		        		NSUnderlineStyle.None
	    		        	); 
						this.detailLabel.AttributedText = orderLocDate;
					}
					
					
					this.detailLabel.Hidden = false;
					this.detail1Label.Hidden = true;
					this.detail2Label.Hidden = true;
					this.detail3Label.Hidden = true;
					this.detail4Label.Hidden = true;
					this.titleLabel.Hidden = false;
					this.actionButton.Hidden = true;
					this.guaranteeView.Hidden = false;
					this.checkoutMessagePanelView.Hidden = true;
					
					var vf6 = this.View.Frame;
                    var cmvF6 = this.contextcardMainView.Frame;
					
					//Iphone 5/ Default
					if(!iOSUtils.IsiPad)
					{
						this.contextcardMainView.Frame = new RectangleF(cmvF6.X, cmvF6.Y, 311, 144);
						this.loadingView.Frame = new RectangleF(1, 1, 308, 141);
						this.activityView.Center = new PointF(loadingView.Bounds.Width/2, loadingView.Bounds.Height/2);
						this.View.Frame = new RectangleF(vf6.X, vf6.Y, 320, 154);
					}
					break;
					
					
				
				// Any other state changes no content; it only hides the icon, fades the card in if
				// needed and is still recorded as the current state.
				default:
				
					break;
			}
			
			// Set icon image accordingly
			if (icon != null)
			{
				this.iconImageView.Image = icon;
                this.iconImageView.Hidden = false;
			}
			else
			{
			    this.iconImageView.Hidden = true;
			}
	
	
			
			// Manage the contextcardMainView unhiding
			if(state != ContextState.Initialising)
			{							
				// Because currentState still holds the previous value here, the fade-in runs only
				// on the first change away from Initialising.
				this.ShowContextCard();
			}
			
			
			// Stored last so the button handler and later ShowContextCard calls see the state that
			// is now on screen.
			currentState = state;
		}
		
		#endregion
		
		#region Private API
		
		
		/// <summary>
		/// Fades the whole card to full opacity over 0.3 seconds, but only while the recorded state
		/// is Initialising; in any other state it does nothing.
		/// </summary>
		private void ShowContextCard()
		{
			if(currentState == ContextState.Initialising)			
				UIView.Animate(0.3, () => this.View.Alpha = 1.0f);
		}
		#endregion
		
		#region Outlets
		
		/// <summary>
		/// Outlets bound by the nib named in the constructors; they are null until the view is
		/// loaded and after ReleaseDesignerOutlets.
		/// </summary>
		[Outlet]
		private UIImageView backgroundImageView { get; set; }
		
		[Outlet]
		private UIView checkoutMessagePanelView { get; set; }
		
		[Outlet]
		private UIView contextcardMainView { get; set; }
		
		[Outlet]
		private UILabel detail1Label { get; set; }
		
		[Outlet]
		private UILabel detail2Label { get; set; }
		
		[Outlet]
		private UILabel detail3Label { get; set; }
		
		[Outlet]
		private UILabel detail4Label { get; set; }
		
		[Outlet]
		private UILabel detailLabel { get; set; }
		
		[Outlet]
		private UIImageView errorIconImageView { get; set; }
		
		[Outlet]
		private UILabel errorMessageLabel { get; set; }
		
		[Outlet]
		private UIView errorView { get; set; }
		
		[Outlet]
		private UIImageView guaranteeImageView { get; set; }
		
		[Outlet]
		private UILabel guaranteeLabel1 { get; set; }
		
		[Outlet]
		private UILabel guaranteeLabel2 { get; set; }
		
		[Outlet]
		private UIView guaranteeView { get; set; }
		
		[Outlet]
		private UIImageView iconImageView { get; set; }
		
		[Outlet]
		private UIView loadingView { get; set; }
		
		[Outlet]
		private UILabel titleLabel { get; set; }
		
		/// <summary>
		/// Called only from Dispose(true). It disposes each outlet that is set and nulls its
		/// reference, so a repeated call does nothing.
		/// </summary>
		private void ReleaseDesignerOutlets()
		{
			if (contextcardMainView != null)
			{
				contextcardMainView.Dispose();
				contextcardMainView = null;
			}
			
			if (backgroundImageView != null)
			{
				backgroundImageView.Dispose();
				backgroundImageView = null;
			}
			
			if (checkoutMessagePanelView != null)
			{
				checkoutMessagePanelView.Dispose();
				checkoutMessagePanelView = null;
			}
			
			if (detail1Label != null)
			{
				detail1Label.Dispose();
				detail1Label = null;
			}
			
			if (detail2Label != null)
			{
				detail2Label.Dispose();
				detail2Label = null;
			}
			
			if (detail3Label != null)
			{
				detail3Label.Dispose();
				detail3Label = null;
			}
			
			if (detail4Label != null)
			{
				detail4Label.Dispose();
				detail4Label = null;
			}
			
			if (detailLabel != null)
			{
				detailLabel.Dispose();
				detailLabel = null;
			}
			
			if (errorIconImageView != null)
			{
				errorIconImageView.Dispose();
				errorIconImageView = null;
			}
			
			if (errorMessageLabel != null)
			{
				errorMessageLabel.Dispose();
				errorMessageLabel = null;
			}
			
			if (errorView != null)
			{
				errorView.Dispose();
				errorView = null;
			}
			
			if (guaranteeImageView != null)
			{
				guaranteeImageView.Dispose();
				guaranteeImageView = null;
			}
			
			if (guaranteeLabel1 != null)
			{
				guaranteeLabel1.Dispose();
				guaranteeLabel1 = null;
			}
			
			if (guaranteeLabel2 != null)
			{
				guaranteeLabel2.Dispose();
				guaranteeLabel2 = null;
			}
			
			if (guaranteeView != null)
			{
				guaranteeView.Dispose();
				guaranteeView = null;
			}
			
			if (iconImageView != null)
			{
				iconImageView.Dispose();
				iconImageView = null;
			}
			
			if (loadingView != null)
			{
				loadingView.Dispose();
				loadingView = null;
			}
			
			if (titleLabel != null)
			{
				titleLabel.Dispose();
				titleLabel = null;
			}
		}
		
		#endregion
    }
}
