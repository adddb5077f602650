/*
 * Shows a basket summary strip with item count, multibuy savings, points, guide price and an
 * optional drop-down button. Initialise is the setup step before the other calls: it fixes label
 * fonts and frames, adds a hidden activity view, fills values through UpdateSummaryDetails and
 * hides the savings and points pairs when an app option says so. UpdateSummaryDetails then
 * refreshes values, CheckUpdating asks the basket controller whether anything is updating and
 * switches between a greyed loading look and the normal look through HandleAnimation, and
 * HandleErrorState shows an error icon. The basketSummaryState and shouldAnimate fields together
 * decide whether CheckUpdating runs HandleAnimation again.
 */
using System;
using System.Drawing;

using MonoTouch.UIKit;
using MonoTouch.Foundation;
using MonoTouch.CoreAnimation;
using MonoTouch.CoreGraphics;

using CCube.Core;
using CCube.IOS.Core;
using CCube.Clubcard;
using CCube.Grocery.Entity;
using CCube.Grocery.Entity.Tactical;


using Galtatia.iOS.UI;

using Grocery.Resources;

using Grocery.Common;


namespace Grocery.iOS
{
	[Register("BasketSummaryView")]
	public partial class BasketSummaryView : UIView
	{
		GaltatiaActivityView groceryActivityView;
		/// <summary>
		/// Only the origin is used; the activity view keeps the size of its own frame.
		/// </summary>
		readonly PointF ActivityLocation = new PointF(152, 19);
		/// <summary>
		/// Starts as Idle, so the first CheckUpdating call always runs HandleAnimation;
		/// HandleAnimation sets Animating or Idle and HandleErrorState sets Error.
		/// </summary>
		private BasketSummaryState basketSummaryState = BasketSummaryState.Idle;
		/// <summary>
		/// Holds the last loading flag that CheckUpdating passed to HandleAnimation.
		/// </summary>
		private bool shouldAnimate = false;

		/// <summary>
		/// Used when the native side creates the view; the Register attribute exposes the class to
		/// Objective-C under that name.
		/// </summary>
		public BasketSummaryView (IntPtr ptr) : base(ptr) {}

		/// <summary>
		/// Each call adds another activity view subview and subscribes the handler to the button
		/// again.
		/// </summary>
		public void Initialise (BasketEntity basketEntity, int clubcardPoints, float multiBuySavings, EventHandler dropDownButtonPressedHandler)
		{		
			guidePriceLabel.TextAlignment = UITextAlignment.Right;
			
			// Whether a handler is given picks the layout: with the drop-down button shown and the
			// guide price labels left of it, or with the button and divider hidden and the guide
			// price further right.
			if (dropDownButtonPressedHandler != null)
			{
				showEmptySubstitutionButton.AccessibilityLabel = GroceryResources.AVOCADO_ACCESSIBILITY_BASKET_OPTIONS;
				showEmptySubstitutionButton.Hidden = false;
				showEmptySubstitutionButton.TouchUpInside += dropDownButtonPressedHandler;
			
				guidePriceLabel.Font = UIFontExtensions.HelveticaNeueRegularFont(11f);
				guidePriceLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
				guidePriceLabel.Frame = new RectangleF(160, 13, 111, 13);
			
				guidePriceDataLabel.Font = UIFontExtensions.HelveticaNeueBoldFont(18f);
				guidePriceDataLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
				guidePriceDataLabel.Frame = new RectangleF(190, 30, 82, 17);
			}
			else
			{
				showEmptySubstitutionButton.Hidden = true;
				lineDividerImageView.Hidden = true;

				guidePriceLabel.Frame = new RectangleF(250, guidePriceLabel.Frame.Y, guidePriceLabel.Frame.Width, guidePriceLabel.Frame.Height);
				guidePriceDataLabel.Frame = new RectangleF(232f, guidePriceDataLabel.Frame.Y, guidePriceDataLabel.Frame.Width, guidePriceDataLabel.Frame.Height);

				guidePriceLabel.Font = UIFontExtensions.HelveticaNeueRegularFont(11f);
				guidePriceLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
				guidePriceLabel.Frame = new RectangleF(97, 13, 213, 13);

				guidePriceDataLabel.Font = UIFontExtensions.HelveticaNeueBoldFont(18f);
				guidePriceDataLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
				guidePriceDataLabel.Frame = new RectangleF(228f, 30, 82, 17);
			}

			guidePriceLabel.Text = GroceryResources.BasketSummaryGuidePrice;

			itemsLabel.Text = GroceryResources.BasketSummaryItems;
			itemsLabel.Font = UIFontExtensions.HelveticaNeueRegularFont (11f);
			itemsLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
			itemsLabel.Frame = new RectangleF(9, 13, 29, 13);
			// SizeToFit keeps the origin set just above but shrinks or grows the label to its
			// text.
			itemsLabel.SizeToFit();

			savingsLabel.Text = GroceryResources.BasketSummarySavings;
			savingsLabel.Font = UIFontExtensions.HelveticaNeueRegularFont (11f);
			savingsLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
			savingsLabel.Frame = new RectangleF(49, 13, 51, 26);
			savingsLabel.SizeToFit();

			clubcardPointsLabel.Text = GroceryResources.LHN_CLUBCARD_POINTS;
			clubcardPointsLabel.Font = UIFontExtensions.HelveticaNeueRegularFont (11f);
			clubcardPointsLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
			clubcardPointsLabel.Frame = new RectangleF(143, 13, 164, 26);
			clubcardPointsLabel.SizeToFit();

			// Created hidden; only HandleAnimation shows it and starts it spinning.
			groceryActivityView = new GaltatiaActivityView (GaltatiaActivityView.GaltatiaActivitySize.small);
			groceryActivityView.Frame = new RectangleF (ActivityLocation, groceryActivityView.Frame.Size);
			AddSubview (groceryActivityView);
			groceryActivityView.Hidden = true;

			exclamatoryImageView.Hidden = true;
			// Loaded now but shown only by HandleErrorState.
			exclamatoryImageView.Image = UIImage.FromBundle("Images/LoaderError/general_error_small.png");

			itemsDataLabel.Font = UIFontExtensions.HelveticaNeueBoldFont (16f);
			itemsDataLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
			itemsDataLabel.Frame = new RectangleF(9, 33, 29, 14);

			savingsDataLabel.Font = UIFontExtensions.HelveticaNeueBoldFont (16f);
			savingsDataLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
			savingsDataLabel.Frame = new RectangleF(49, 33, 52, 14);

			clubCardPointsDataLabel.Font = UIFontExtensions.HelveticaNeueBoldFont (16f);
			clubCardPointsDataLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
			clubCardPointsDataLabel.Frame = new RectangleF(142.5f, 33, 75, 14);

			// Runs after the fonts and frames are set, because it measures the guide price text
			// with the label's font and right-aligns it from the current frame.
			UpdateSummaryDetails(basketEntity, clubcardPoints, multiBuySavings);
			AddAccessibilityIDs();

			IAppOptions appOptions = GroceryIOC.Resolve<IAppOptions>();
			// When the option is set, both the points and savings label pairs are hidden;
			// otherwise they are shown explicitly.
			if (appOptions.GetApplicationOption(ApplicationOption.HideSubstituteAndPickerNote))
			{
				clubCardPointsDataLabel.Hidden = true;
				clubcardPointsLabel.Hidden = true;
				savingsLabel.Hidden = true;
				savingsDataLabel.Hidden = true;
			}
			else
			{
				clubCardPointsDataLabel.Hidden = false;
				clubcardPointsLabel.Hidden = false;
				savingsLabel.Hidden = false;
				savingsDataLabel.Hidden = false;
			}
		}

		private void AddAccessibilityIDs()
		{
			// Fixed identifiers let UI automation find these controls.
			itemsDataLabel.SetAccessibilityId("basket_items_count");
			savingsDataLabel.SetAccessibilityId("basket_saving");
			clubCardPointsDataLabel.SetAccessibilityId("basket_clubcard_count");
			guidePriceDataLabel.SetAccessibilityId("basket_guide_price");
			showEmptySubstitutionButton.SetAccessibilityId("basket_dropdown_layout");
		}

		/// <summary>
		/// A null basket shows a zero guide price and "0" items; points and savings are always
		/// written from the arguments.
		/// </summary>
		public void UpdateSummaryDetails(BasketEntity basketEntity, int clubCardPoints, float multiBuySavings)
		{
			if (basketEntity != null)
			{
				guidePriceDataLabel.Text = GroceryFormatter.FormatCurrency(basketEntity.BasketGuidePrice);
				itemsDataLabel.Text = basketEntity.TotalItemsCount.ToString();
			}
			else
			{
				guidePriceDataLabel.Text = GroceryFormatter.FormatCurrency(0f);
				itemsDataLabel.Text = "0";
			}

			// The label is resized to fit its text while its right edge stays put. With the
			// handler layout the frame is x 190, width 82, right edge 272; text measuring 50 wide
			// gives x 222, width 50, so the right edge stays 272 on every later call.
			RectangleF originalFrame = guidePriceDataLabel.Frame;
			NSString guidePriceText = new NSString(guidePriceDataLabel.Text);
			UIStringAttributes attributes;
			attributes = new UIStringAttributes() { Font = guidePriceDataLabel.Font };
			SizeF newSize = guidePriceText.GetSizeUsingAttributes(attributes);
			guidePriceDataLabel.Frame = new System.Drawing.RectangleF(originalFrame.Right - newSize.Width, originalFrame.Y, newSize.Width, originalFrame.Height);
			
			// The point count is bold 16pt followed by a smaller bold 10pt "Pts" suffix, so 120
			// shows as "120Pts" with a reduced suffix.
			NSMutableAttributedString clubCardPointsAmount = new NSMutableAttributedString(clubCardPoints.ToString(), UIFontExtensions.HelveticaNeueBoldFont(16f), UIColorExtensions.GaltatiaDarkGrey());
			NSMutableAttributedString pts = new NSMutableAttributedString("Pts", UIFontExtensions.HelveticaNeueBoldFont(10f), UIColorExtensions.GaltatiaDarkGrey());
			clubCardPointsAmount.Append(pts);
			clubCardPointsDataLabel.AttributedText = clubCardPointsAmount;

			savingsDataLabel.Text = GroceryFormatter.FormatCurrency(multiBuySavings);
		}

		private void SetShowEmptySubstitutionButtonImage(UIImage image)
		{
			showEmptySubstitutionButton.SetImage(image, UIControlState.Normal);
		}

		/// <summary>
		/// Only swaps the arrow image, up when shown and down when hidden; the button's visibility
		/// is untouched.
		/// </summary>
		public void DropDownShown(bool shown)
		{
			if (shown == true)
			{
				showEmptySubstitutionButton.SetImage(UIImage.FromFile("Images/Basket/arrow_up_button.png"), UIControlState.Normal);
			}
			else
			{
				showEmptySubstitutionButton.SetImage(UIImage.FromFile("Images/Basket/arrow_down_button.png"), UIControlState.Normal);
			}
		}

		public void CheckUpdating()
		{
			int numberUpdating = 0;
			// The count from BasketItemsAreUpdating is not used; the controller is resolved a
			// second time only when the first check is false, because of the short-circuit.
			bool shouldDisplayActivityView = GroceryIOC.Resolve<IBasketController>().BasketItemsAreUpdating(out numberUpdating) || 
											 GroceryIOC.Resolve<IBasketController>().BasketStatus() == BasketUpdateStatus.Updating;

			// Re-runs HandleAnimation when the flag changes or while Idle. After HandleErrorState
			// with shouldAnimate false, a false flag does nothing, so the error look stays until
			// an update starts and the flag turns true.
			if (shouldAnimate != shouldDisplayActivityView || basketSummaryState == BasketSummaryState.Idle)
			{
				HandleAnimation(shouldDisplayActivityView);
				shouldAnimate = shouldDisplayActivityView;
			}
		}

		/// <summary>
		/// The error icon is hidden first in both branches, so either one clears the error look.
		/// The activity view changes at once; only the text colours fade over 0.2 seconds.
		/// </summary>
		private void HandleAnimation(bool animation)
		{
			exclamatoryImageView.Hidden = true;
			if (animation)
			{
				basketSummaryState = BasketSummaryState.Animating;
				groceryActivityView.Hidden = false;
				groceryActivityView.StartAnimating();
				UIView.Animate(0.2, () => 
				{
					itemsLabel.TextColor = UIColorExtensions.GaltatiaLoadingGrey();
					savingsLabel.TextColor = UIColorExtensions.GaltatiaLoadingGrey();
					clubcardPointsLabel.TextColor = UIColorExtensions.GaltatiaLoadingGrey();
					guidePriceLabel.TextColor = UIColorExtensions.GaltatiaLoadingGrey();
					
					itemsDataLabel.TextColor = UIColorExtensions.GaltatiaLoadingGrey();
					savingsDataLabel.TextColor = UIColorExtensions.GaltatiaLoadingGrey();
					clubCardPointsDataLabel.TextColor = UIColorExtensions.GaltatiaLoadingGrey();
					guidePriceDataLabel.TextColor = UIColorExtensions.GaltatiaLoadingGrey();
				});
			}
			else 
			{
				basketSummaryState = BasketSummaryState.Idle;
				groceryActivityView.StopAnimating();
				groceryActivityView.Hidden = true;
				UIView.Animate(0.2, () => 
				{
					itemsLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
					savingsLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
					clubcardPointsLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
					guidePriceLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
					
					itemsDataLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
					savingsDataLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
					clubCardPointsDataLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
					guidePriceDataLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
				});
			}
		}

		/// <summary>
		/// Colours change at once without animation, and the state becomes Error, not Idle, so
		/// CheckUpdating leaves this look alone until the loading flag differs from shouldAnimate.
		/// </summary>
		public void HandleErrorState()
		{
			basketSummaryState = BasketSummaryState.Error;
			exclamatoryImageView.Hidden = false;
			itemsLabel.TextColor = UIColorExtensions.GaltatiaLoadingGrey();
			savingsLabel.TextColor = UIColorExtensions.GaltatiaLoadingGrey();
			clubcardPointsLabel.TextColor = UIColorExtensions.GaltatiaLoadingGrey();
			guidePriceLabel.TextColor = UIColorExtensions.GaltatiaLoadingGrey();
			
			itemsDataLabel.TextColor = UIColorExtensions.GaltatiaLoadingGrey();
			savingsDataLabel.TextColor = UIColorExtensions.GaltatiaLoadingGrey();
			clubCardPointsDataLabel.TextColor = UIColorExtensions.GaltatiaLoadingGrey();
			guidePriceDataLabel.TextColor = UIColorExtensions.GaltatiaLoadingGrey();
		}

		public void AdjustLabelsForDashboardDisplay()
		{
			// Only the X positions move; the sizes are kept. The next UpdateSummaryDetails
			// right-aligns the guide price value from the right edge this leaves, which is 216
			// plus the current width.
			guidePriceLabel.Frame = new RectangleF(236, guidePriceLabel.Frame.Y, guidePriceLabel.Frame.Width, guidePriceLabel.Frame.Height);
			guidePriceDataLabel.Frame = new RectangleF(216f, guidePriceDataLabel.Frame.Y, guidePriceDataLabel.Frame.Width, guidePriceDataLabel.Frame.Height);
		}
	}
}
