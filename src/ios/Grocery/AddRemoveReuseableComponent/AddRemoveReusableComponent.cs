/*
 * Builds a quantity stepper: a remove button, a quantity label over a background image with an "in
 * basket" caption, and an add button. Initialise creates and lays out these subviews, stores the
 * delegate, quantity and max, and sets which buttons are enabled, so it must run before any other
 * method. The button handlers change the local quantity, recompute the button states and notify
 * the delegate, while UpdateQuantity resyncs the view from outside. All of them share the
 * quantity, max and the two cached button-state flags.
 */
using System;
using System.Drawing;
using Grocery.Common;
using Grocery.Resources;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using Galtatia.iOS.UI;
using Galtatia.iOS.Utils;
using Grocery.iOS;

namespace AddRemoveReuseableComponent
{
	[Register("AddRemoveReusableComponent")]
	public partial class AddRemoveReusableComponent : UIView
	{
		#region -= public methods =-

		/// <summary>
		/// Each call creates and adds a new set of subviews, so call it once per instance.
		/// </summary>
		public void Initialise (IAddRemoveDelegate addRemoveDelegate, int quantity, int max, bool iPad=false, bool iPadDetailView=false)
		{
			// The background sits at x = 30 and is sized like the add button (55 by 31). The
			// quantity and caption labels copy its x and width.
			quantityFieldBackgroundImageView = new UIImageView (new RectangleF (30f, this.Bounds.Y, addButtonSize.Width, addButtonSize.Height));

			quantityFieldBackgroundImageView.Image = UIImage.FromBundle ("Images/PLP/button_add_remove_item_background.png");
			quantityFieldBackgroundImageView.AutoresizingMask = (UIViewAutoresizing.FlexibleTopMargin | UIViewAutoresizing.FlexibleLeftMargin);

			this.AddSubview (quantityFieldBackgroundImageView);

			quantityField = new UILabel (new RectangleF (quantityFieldBackgroundImageView.Frame.X, 8f, quantityFieldBackgroundImageView.Frame.Size.Width, 19f));
			quantityField.TextAlignment = UITextAlignment.Center;
			quantityField.AutoresizingMask = (UIViewAutoresizing.FlexibleTopMargin | UIViewAutoresizing.FlexibleLeftMargin);

			this.AddSubview (quantityField);

			inBasketLabel = new UILabel (new RectangleF (quantityFieldBackgroundImageView.Frame.X, 17f, quantityFieldBackgroundImageView.Frame.Size.Width, 10f));
			inBasketLabel.TextAlignment = UITextAlignment.Center;
			inBasketLabel.Hidden = true;
			inBasketLabel.Font = UIFontExtensions.HelveticaBoldFont (9f);
			inBasketLabel.AutoresizingMask = (UIViewAutoresizing.FlexibleTopMargin | UIViewAutoresizing.FlexibleLeftMargin);

			this.AddSubview (inBasketLabel);
			var addImage = UIImage.FromBundle("Images/PLP/button_add_item_enabled.png");
			addButton = UIButtonExtensions.CreateButton (GroceryResources.ADD, UIFontExtensions.HelveticaNeueBoldFont (14f), UIColor.White, addButtonSize, addImage);
			addButton.SetBackgroundImage (UIImage.FromBundle ("Images/PLP/button_add_item_disabled.png"), UIControlState.Disabled);
			addButton.SetBackgroundImage (UIImage.FromBundle ("Images/PLP/button_add_item_pressed.png"), UIControlState.Highlighted);
			addButton.SetTitleColor (UIColorExtensions.GaltatiaUnavailableGrey (), UIControlState.Disabled);
			// Pins the add button at x = 85. Its size comes from addButtonSize passed to
			// CreateButton.
			addButton.Frame = new RectangleF (85f, 0f, addButton.Frame.Width, addButton.Frame.Height);
			addButton.AccessibilityLabel = GroceryResources.AVOCADO_ACCESSIBILITY_ADD_ITEM;

			var removeImage = UIImage.FromBundle("Images/PLP/button_remove_item_enabled.png");
			removeButton = UIButtonExtensions.CreateButton (string.Empty, UIFontExtensions.HelveticaNeueBoldFont (14f), UIColor.White, removeButtonSize, removeImage);
			removeButton.SetBackgroundImage (UIImage.FromBundle ("Images/PLP/button_remove_item_disabled.png"), UIControlState.Disabled);
			removeButton.SetBackgroundImage (UIImage.FromBundle ("Images/PLP/button_remove_item_pressed.png"), UIControlState.Highlighted);
			removeButton.AccessibilityLabel = GroceryResources.AVOCADO_ACCESSIBILITY_REMOVE_ITEM;

			AddSubviews (addButton, removeButton);

			quantityField.TextColor = UIColorExtensions.GaltatiaDarkGrey ();
			inBasketLabel.Text = GroceryResources.InBasket;
			inBasketLabel.TextColor = UIColorExtensions.GaltatiaMediumGrey ();

			AddAccessibilityIDs ();

			this.addRemoveDelegate = addRemoveDelegate;
			this.quantity = quantity;
			// SetMax maps 0 to 99. It runs after quantity is stored because the state setters
			// below compare quantity against max.
			SetMax (max);

			//Set up button states
			if (this.quantity == 0) {
				// With nothing in the basket, remove is disabled. SetRemoveButtonState forces this
				// whenever quantity <= 0, whatever argument it gets.
				SetRemoveButtonState (false);
				SetAddButtonState (true);
			} else if (this.quantity >= this.max || this.quantity >= 99) {
				SetAddButtonState (false);
				SetRemoveButtonState (true);
			} else {
				SetAddButtonState (true);
				SetRemoveButtonState (true);
			}

			// Handlers are attached only after the initial states are set.
			addButton.TouchUpInside += AddButtonPressed;
			removeButton.TouchUpInside += RemoveButtonPressed;

			quantityField.Text = this.quantity.ToString ();

			// iPad layout, in order. Remove is widened by 6. The caption, quantity label and
			// background then start at remove's right edge and grow by 24 (56 in the detail view).
			// Add moves to the quantity label's right edge and grows by 7. Each frame reads the
			// Right of one adjusted before it, so reordering shifts the row.
			if (iPad == true) {
				if ( iPadDetailView == false ) {
					removeButton.Frame = new RectangleF( removeButton.Frame.X, removeButton.Frame.Y, removeButton.Frame.Width + (6f), removeButton.Frame.Height);
					inBasketLabel.Frame = new RectangleF(removeButton.Frame.Right, inBasketLabel.Frame.Y, inBasketLabel.Frame.Width + (24f), inBasketLabel.Frame.Height);
					quantityField.Frame = new RectangleF ( removeButton.Frame.Right, quantityField.Frame.Y, quantityField.Frame.Width + 24f, quantityField.Frame.Height);	
					quantityFieldBackgroundImageView.Frame = new RectangleF(removeButton.Frame.Right, quantityFieldBackgroundImageView.Frame.Y, quantityFieldBackgroundImageView.Frame.Width + (24f), quantityFieldBackgroundImageView.Frame.Height);
					this.addButton.Frame = new RectangleF(quantityField.Frame.Right, this.addButton.Frame.Y, this.addButton.Frame.Width + 7f, this.addButton.Frame.Height);
					
					// Below iOS 7 the caption is nudged down by one point.
					if (AppDelegate.Instance().IOSVersion < 7.0f) {
						inBasketLabel.Frame = new RectangleF(inBasketLabel.Frame.X, inBasketLabel.Frame.Y+1f, inBasketLabel.Frame.Width, inBasketLabel.Frame.Height);
					}
				} else if (iPadDetailView == true) {
					removeButton.Frame = new RectangleF( removeButton.Frame.X, removeButton.Frame.Y, removeButton.Frame.Width + (6f), removeButton.Frame.Height);
					inBasketLabel.Frame = new RectangleF( removeButton.Frame.Right, inBasketLabel.Frame.Y, inBasketLabel.Frame.Width + (56f), inBasketLabel.Frame.Height);
					quantityField.Frame = new RectangleF ( removeButton.Frame.Right, quantityField.Frame.Y, quantityField.Frame.Width + (56f), quantityField.Frame.Height);
					quantityFieldBackgroundImageView.Frame = new RectangleF( removeButton.Frame.Right, quantityFieldBackgroundImageView.Frame.Y, quantityFieldBackgroundImageView.Frame.Width + (56f), quantityFieldBackgroundImageView.Frame.Height);
					this.addButton.Frame = new RectangleF( quantityField.Frame.Right, this.addButton.Frame.Y, this.addButton.Frame.Width + 7f, this.addButton.Frame.Height);
					
					if (AppDelegate.Instance().IOSVersion < 7.0f) {
						inBasketLabel.Frame = new RectangleF(inBasketLabel.Frame.X, inBasketLabel.Frame.Y+1f, inBasketLabel.Frame.Width, inBasketLabel.Frame.Height);
					}
				}
			}
		}

		public void RemoveButtonPressed(object sender, EventArgs e)
		{
			// Gated on the cached flag rather than removeButton.Enabled. The two are kept in step
			// by the state setters.
			if (removeButtonState) {
				// Captured before the decrement. With max 3, going from 3 to 2 re-enables add.
				bool wasAtMax = quantity == max;

				//Update displayed and internal quantity
				quantity -= 1;
				if (wasAtMax) {
					SetAddButtonState (true);
				}
				if (quantity <= 0) {
					SetRemoveButtonState (false);
				}
					
				quantityField.Text = quantity.ToString ();
				// Medium grey is also the colour UpdateQuantity uses while updating. It stays
				// until UpdateQuantity sets the colour again.
				quantityField.TextColor = UIColorExtensions.GaltatiaMediumGrey ();

				// The delegate is told only after the local quantity and buttons have changed.
				addRemoveDelegate.RemoveButtonPressed ();
			}
		}

		public void AddButtonPressed (object sender, EventArgs e)
		{
			// Signed-out users get the login screen instead, and quantity is untouched.
			if (GroceryIOC.Resolve<IGroceryController> ().SignedIn()) {
				// When the order switcher should show, the local quantity is left alone but the
				// delegate below is still called.
				if (OrderSwitcherHelper.ShouldShowOrderSwitcher () == false) {
					if (addButtonState) {
						bool wasEmpty = quantity == 0;

						quantity += 1;
						if (wasEmpty) {
							SetRemoveButtonState (true);
						}
						// Reaching max disables add. SetAddButtonState also forces it off at 99
						// even when max is higher.
						if (quantity == max) {
							SetAddButtonState (false);
						}

						quantityField.TextColor = UIColorExtensions.GaltatiaMediumGrey ();
						quantityField.Text = quantity.ToString ();
					}
				}

				// Called for every signed-in press, even when add was disabled or the switcher
				// blocked the local change.
				addRemoveDelegate.AddButtonPressed ();
			} else {
				// On iPad any modal controller is closed before login is shown.
				if (iOSUtils.IsiPad ) {
					AppDelegate.Instance ().CloseModalViewController (false);
				}
				GroceryIOC.Resolve<IUserManager> ().ShowLogin ();
			}
		}

		/// <summary>
		/// Resyncs from outside. The quantity is grey while updating or unavailable and dark grey
		/// otherwise.
		/// </summary>
		public void UpdateQuantity (int quantity, int max, bool updating, bool available)
		{
			//Internally update quantity count
			this.quantity = quantity;
			SetMax (max);

			if (updating || !available) {
				quantityField.TextColor = UIColorExtensions.GaltatiaMediumGrey ();
			} else {
				quantityField.TextColor = UIColorExtensions.GaltatiaDarkGrey ();
			}

			if (this.quantity == 0) {
				SetRemoveButtonState (false);
				SetAddButtonState (true);
				// At zero the number is centred larger (y = 5, 19 pt) with no caption. Otherwise
				// it moves up to y = 0 at 16 pt and the caption shows beneath at y = 17.
				quantityField.Frame = new RectangleF (quantityField.Frame.X, 5f, quantityField.Frame.Width, quantityField.Frame.Height);
				quantityField.Font = UIFontExtensions.HelveticaBoldFont (19f);
				inBasketLabel.Hidden = true;
			} else {
				if (this.quantity >= this.max || this.quantity >= 99) {
					SetAddButtonState (false);
					SetRemoveButtonState (true);
				} else {
					SetAddButtonState (true);
					SetRemoveButtonState (true);
				}

				quantityField.Frame = new RectangleF (quantityField.Frame.X, 0f, quantityField.Frame.Width, quantityField.Frame.Height);
				inBasketLabel.Hidden = false;
				quantityField.Font = UIFontExtensions.HelveticaBoldFont (16f);
			}

			quantityField.Text = this.quantity.ToString ();
		}

		/// <summary>
		/// Returns the displayed text, which can differ in form from the int field but is rewritten
		/// from it on each change.
		/// </summary>
		public string GetQuantity()
		{
			return quantityField.Text;
		}

		/// <summary>
		/// At quantity &lt;= 0 remove is forced off regardless of enable. Otherwise the button is
		/// touched only when the cached flag differs, so the flag must never drift from
		/// removeButton.Enabled.
		/// </summary>
		public void SetRemoveButtonState (bool enable)
		{
			if ( quantity <= 0 ) {
				removeButtonState = false;
				removeButton.Enabled = false;
			} else {
				//Do not update state if it's already the right value
				if (removeButtonState != enable) {
					removeButtonState = enable;
					removeButton.Enabled = enable;
				}
			}
		}

		/// <summary>
		/// Enabling is honoured only while quantity is below both max and 99. With max 10 and
		/// quantity 10, add is forced off. Callers must update quantity before calling.
		/// </summary>
		public void SetAddButtonState (bool enable)
		{
			if (quantity < max && quantity < 99) {
				//Do not update state if it's already the right value
				if (addButtonState != enable) {
					addButton.Enabled = enable;
					addButtonState = enable;
				}
			} else {
				addButtonState = false;
				addButton.Enabled = false;
			}
		}

		#endregion

		#region -= private methods =-

		/// <summary>
		/// Fixed identifiers, separate from the localized AccessibilityLabel values.
		/// </summary>
		void AddAccessibilityIDs(){
			addButton.SetAccessibilityId ("add_btn");
			removeButton.SetAccessibilityId ("remove_btn");
			quantityField.SetAccessibilityId ("quantityText");
		}

		#endregion

		/// <summary>
		/// The base is disposed first. Then, only on explicit disposal, the two labels and the
		/// background image view are disposed and their fields cleared.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);

			// On the finalizer path (disposing false) the managed subviews are not touched.
			if(!disposing) return;

			if (inBasketLabel != null) {
				inBasketLabel.Dispose ();
				inBasketLabel = null;
			}

			if (quantityField != null) {
				quantityField.Dispose ();
				quantityField = null;
			}

			if (quantityFieldBackgroundImageView != null) {
				quantityFieldBackgroundImageView.Dispose ();
				quantityFieldBackgroundImageView = null;
			}
		}
	}
}
