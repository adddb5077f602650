/*
 * A navigation-bar basket widget that shows the basket guide price, or "0" under the items title
 * when the price is not positive. While basket items are updating, it replaces the basket icon
 * with a spinner and flips the labels to a count of items being added or removed. Initialise must
 * run first because it creates the spinner and styles the outlets. After that, CheckUpdating asks
 * IBasketController whether items are updating and switches between AnimateUpdating and
 * AnimateIdle, tracking the mode in state. BasketUpdated stores a new price. Whenever the text
 * changes, the view resizes itself to fit the guide text and raises
 * BasketGuidePriceLabelFrameUpdate.
 */
using System;
using System.Drawing;
using MonoTouch.UIKit;
using CCube.Core.Common;
using Galtatia.iOS.UI;
using Grocery.Common;
using CCube.Core.Logger;
using MonoTouch.Foundation;
using Grocery.Resources;
using CCube.IOS.Core;

namespace Grocery.iOS
{
	[Register (@"BasketBarView")]
	public class BasketBarView : UIView
	{
		/// <summary>
		/// Only Idle lets UpdateState write label text directly. Updating leaves the count text on
		/// screen until AnimateIdle flips it back.
		/// </summary>
		public enum BasketUpdatingState {
			Idle,
			Updating
		}

		/// <summary>
		/// Switched only by AnimateUpdating and AnimateIdle.
		/// </summary>
		private BasketUpdatingState state = BasketUpdatingState.Idle;
		private readonly float BasketMax = 1000000;

		/// <summary>
		/// Set by BasketUpdated. It starts at 0, so the first UpdateState shows "0" with the items
		/// title.
		/// </summary>
		private float currentGuidePrice = 0;
		private bool test = false;
		/// <summary>
		/// Cached by UpdateState so that AnimateIdle can flip back to the price text once updating
		/// ends.
		/// </summary>
		private string currentBasketGuideText = string.Empty;
		private string currentBasketStateText = string.Empty;
		
		/// <summary>
		/// Raised with the view's new frame on every resize. Exceptions from handlers are logged,
		/// not rethrown.
		/// </summary>
		public event BasketGuidePriceLabelFrameUpdateHandler BasketGuidePriceLabelFrameUpdate;
		private GaltatiaActivityView groceryActivityView; 

		[Outlet]
		UIActivityIndicatorView activityView { get; set; }

		[Outlet]
		UIButton basketButton { get; set; }

		[Outlet]
		UILabel basketGuidePriceLabel { get; set; }

		[Outlet]
		UILabel basketStateLabel { get; set; }

		[Outlet]
		UIImageView basketIconImageView { get; set; }

		
		public BasketBarView (IntPtr handle)
			:base(handle)
		{
		}
		
		public void Initialise (EventHandler BasketButtonPressed)
		{
			activityView.Hidden = true;
			
			// This spinner takes the basket icon's place during item updates. It is separate from
			// activityView, which BasketUpdating uses.
			groceryActivityView = new GaltatiaActivityView(GaltatiaActivityView.GaltatiaActivitySize.small);
			groceryActivityView.Center = basketIconImageView.Center;
			groceryActivityView.Hidden = true;
			AddSubview(groceryActivityView);
			
			basketGuidePriceLabel.Font = UIFontExtensions.HelveticaNeueBoldFont(16);
			basketGuidePriceLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
			basketGuidePriceLabel.TextAlignment = UITextAlignment.Right;
			basketGuidePriceLabel.Hidden = false;
			
			basketStateLabel.Font = UIFontExtensions.HelveticaNeueBoldFont(9);
			basketStateLabel.TextColor = UIColorExtensions.GaltatiaMediumGrey();
			basketStateLabel.TextAlignment = UITextAlignment.Right;
			basketStateLabel.Hidden = false;


			basketButton.TouchUpInside += BasketButtonPressed;
			
			
			// Need to add a little push right because of the nav bar
			RectangleF basketButtonFrame = basketButton.Frame;
			basketButtonFrame.X += 5;
			basketButton.Frame = basketButtonFrame;
			basketButton.AccessibilityLabel = GroceryResources.AVOCADO_ACCESSIBILITY_OPEN_BASKET;
			// Gives the labels their initial text and sizes the view to fit it.
			UpdateState();

			this.AddAccessibilityIDs();
		}

		private void AddAccessibilityIDs()
		{
			UIViewExtensions.SetAccessibilityId(this.basketButton,      "actionbar_right_linearlayout");
			UIViewExtensions.SetAccessibilityId(this.basketGuidePriceLabel, "basket_action_bar_up");
		}
		
		/// <summary>
		/// Hides the price behind activityView until BasketUpdated reverses these steps.
		/// </summary>
		public void BasketUpdating()
		{
			basketGuidePriceLabel.Hidden = true;
			activityView.Hidden = false;
			activityView.StartAnimating();
		}
		
		/// <summary>
		/// If state is Updating, UpdateState only refreshes the cached texts, and the count stays
		/// visible.
		/// </summary>
		public void BasketUpdated(float basketGuidePrice)
		{
			currentGuidePrice = basketGuidePrice;
			UpdateState ();
			activityView.StopAnimating();
			activityView.Hidden = true;
			basketGuidePriceLabel.Hidden = false;
		}
		
		public void CheckUpdating()
		{
			int quantity = 0;
			// quantity is positive when adding and negative when removing.
			if(GroceryIOC.Resolve<IBasketController>().BasketItemsAreUpdating(out quantity))
			{
				AnimateUpdating(quantity);
			}
			else
			{
				AnimateIdle();
			}
		}
		
		
		private void AnimateUpdating(int quantity)
		{
			// For example, quantity -3 shows "3" with BasketRemoving as the state text.
			string basketGuideUpdateText = Math.Abs(quantity).ToString();
			string basketStateUpdateText = GroceryResources.BasketAdding;

			if (quantity < 0)
			{
				basketStateUpdateText = GroceryResources.BasketRemoving;
			}

			// When already updating, the count is replaced in place without repeating the flip or
			// touching the icon.
			if(state == BasketUpdatingState.Updating)
			{
				basketGuidePriceLabel.Text = basketGuideUpdateText;
				basketStateLabel.Text = basketStateUpdateText;
			}
			else
			{
				// Guide price transition
				UIView.Transition(basketGuidePriceLabel,0.5,UIViewAnimationOptions.TransitionFlipFromBottom, ()=>{basketGuidePriceLabel.Text = basketGuideUpdateText;},()=>{}); 
				UIView.Transition(basketStateLabel,0.5,UIViewAnimationOptions.TransitionFlipFromBottom, ()=>{basketStateLabel.Text = basketStateUpdateText;},()=>{}); 	
				groceryActivityView.StartAnimating();
				groceryActivityView.Hidden = false;
				basketIconImageView.Hidden = true;
				state = BasketUpdatingState.Updating;
			}
			// Reposition spinner after label update to read the correct frame for the guide price 
			groceryActivityView.Center = basketIconImageView.Center;
		}
		
		private void AnimateIdle()
		{
			// If we are currently animating
			if(state == BasketUpdatingState.Updating)
			{
				// Runs while state is still Updating, so it only refreshes the cached texts that
				// the transitions below then show.
				UpdateState();
				
				// Guide price transition
				UIView.Transition(basketGuidePriceLabel,0.5, UIViewAnimationOptions.TransitionFlipFromBottom, ()=>{basketGuidePriceLabel.Text = currentBasketGuideText;},()=>{}); 
				
				// State text transition
				UIView.Transition(basketStateLabel,0.5, UIViewAnimationOptions.TransitionFlipFromBottom, ()=>{basketStateLabel.Text = currentBasketStateText;}, ()=>{}); 
				
				groceryActivityView.StopAnimating();
				groceryActivityView.Hidden = true;
				basketIconImageView.Hidden = false;
				state = BasketUpdatingState.Idle;

			}
			// Runs on every call, even when already idle, so the frame always matches the cached
			// guide text.
			SetFrameBasedOnGuidePrice(currentBasketGuideText);
		}
		
		private void UpdateState()
		{
	
			
			// This local value, not the BasketMax field, caps the displayed price.
			float basketMax = GroceryIOC.Resolve<ILanguageController>().CurrencyMaximum();
			
			string basketGuideText = string.Empty;
			string basketStateText = string.Empty;

			if(currentGuidePrice > 0)
			{
				basketStateText = GroceryResources.AVOCADO_HEADER_BASKET_GUIDEPRICE_TITLE;
				// For example, with a cap of 1000 and a price of 1500, the text is the cap
				// formatted without symbol or decimals followed by "+".
				if (currentGuidePrice >= basketMax)
				{
					basketGuideText = string.Format("{0}+", GroceryFormatter.FormatCurrencyNoSymbolNoDecimals(basketMax));
				}
				else
				{
					basketGuideText = GroceryFormatter.FormatCurrency(currentGuidePrice);
				}
			}
			else
			{
				basketStateText = GroceryResources.AVOCADO_HEADER_BASKET_ITEMS_TITLE;
				basketGuideText = "0";
			}
			currentBasketGuideText = basketGuideText;
			currentBasketStateText = basketStateText;
			
			// Update the state straight away rather than waiting for a transition to complete
			if(state == BasketUpdatingState.Idle)
			{
				basketGuidePriceLabel.Text = basketGuideText;
				basketStateLabel.Text = basketStateText;
			}
			
			SetFrameBasedOnGuidePrice(basketGuideText);
		}

		private SizeF GuidePriceLabelSize(string guidePrice)
		{
			// A 1000-point width bound with the label's own height measures the text as a single
			// line.
			SizeF maximumLabelSize = new SizeF(1000,this.basketGuidePriceLabel.Frame.Height);
			SizeF labelSize = StringSize(guidePrice, this.basketGuidePriceLabel.Font, maximumLabelSize);
			// Widths are floored at 66, so short texts such as "0" still get a fixed minimum bar
			// width.
			if(labelSize.Width<66)
				labelSize.Width=66;
			return labelSize;
		}

		private void SetFrameBasedOnGuidePrice(string guidePrice)
		{
			SizeF textSize = GuidePriceLabelSize(guidePrice);
			// Example: text 80 wide gives a bar 115 wide. If the frame was X=200 and width 101,
			// the new X is 200+101-115=186, keeping the right edge at 301.
			float barWidth = textSize.Width + 35;
			float xPosition = this.Frame.Width - barWidth;
			this.Frame = new RectangleF(this.Frame.X + xPosition, 0, barWidth, this.Frame.Height);
			// Both labels take the measured width and keep their origin and height.
			this.basketGuidePriceLabel.Frame = new RectangleF(this.basketGuidePriceLabel.Frame.X, this.basketGuidePriceLabel.Frame.Y, textSize.Width, this.basketGuidePriceLabel.Frame.Height);
			this.basketStateLabel.Frame = new RectangleF(this.basketStateLabel.Frame.X, this.basketStateLabel.Frame.Y, textSize.Width, basketStateLabel.Frame.Height);
			if (this.BasketGuidePriceLabelFrameUpdate != null)
			{
				try {
					this.BasketGuidePriceLabelFrameUpdate(this.Frame);
				}
				catch (Exception ex) {
					CoreContext.CoreContextManager.Logger.LogMessage(LogTypes.Application, LogLevels.Error,
	                                                                String.Format("*** Exception in Provider ProviderUpdating event :{0}", ex.Message));
				}
				
			}
		}

		/// <summary>
		/// Disposes each outlet that is set and nulls it, so that each outlet is released at most
		/// once.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (activityView != null) {
				activityView.Dispose ();
				activityView = null;
			}

			if (basketButton != null) {
				basketButton.Dispose ();
				basketButton = null;
			}

			if (basketGuidePriceLabel != null) {
				basketGuidePriceLabel.Dispose ();
				basketGuidePriceLabel = null;
			}

			if (basketStateLabel != null) {
				basketStateLabel.Dispose ();
				basketStateLabel = null;
			}

			if (basketIconImageView != null) {
				basketIconImageView.Dispose ();
				basketIconImageView = null;
			}
		}
			
	}

}
