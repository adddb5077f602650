/*
 * Shows a pending grocery order as a panel: weekday, day and month of the slot start, the delivery
 * type, a shortened delivery address, the order number and the guide price. Initialize applies
 * fonts, colours, fixed captions and the stretchable background once the nib has connected the
 * outlets. SetLabelTitles then fills in the values from a PendingOrderEntity.
 * ReleaseDesignerOutlets disposes the outlets and clears them.
 */
namespace Grocery.iOS
{
	using System;
	using System.Linq;
	using System.Drawing;
	using CCube.Clubcard;
	using CCube.Grocery.Entity.Tactical;
	using CCube.IOS.Core.Extensions;
	using MonoTouch.Foundation;
	using MonoTouch.Dialog.Utilities;
	using SDWebImage;
	using Galtatia.Common.General;
	using Galtatia.iOS.UI;
	using MonoTouch.UIKit;


	/// <summary>
	/// Register exposes the class to the Objective-C runtime under this name so a nib can create
	/// it, and the runtime then calls the IntPtr constructor below.
	/// </summary>
	[Register("PendingOrderView")]
	public class PendingOrderView : UIView
	{
		const string HomeDelivery = "Home delivery";
		const string ClickCollectDelivery = "Click & collect";

		public PendingOrderView(IntPtr handle) : base(handle)
		{
		}

		[Outlet]
		UILabel addressLabel { get; set; }

		[Outlet]
		UIImageView calenderImageView { get; set; }

		[Outlet]
		UILabel dateLabel { get; set; }

		[Outlet]
		UILabel dayLabel { get; set; }

		[Outlet]
		UILabel deliveryTypeLabel { get; set; }

		[Outlet]
		UILabel guideLabel { get; set; }

		[Outlet]
		UILabel guidePriceLabel { get; set; }

		[Outlet]
		UILabel monthLabel { get; set; }

		[Outlet]
		UILabel orderLabel { get; set; }

		[Outlet]
		UILabel orderNumberLabel { get; set; }

		[Outlet]
		UILabel pendingLabel { get; set; }

		[Outlet]
		UIImageView pengingOrderViewBackgroundImageView { get; set; }

		/// <summary>
		/// Dereferences every outlet, so it must run only after they are connected; SetLabelTitles
		/// does not touch the styling or fixed captions set here.
		/// </summary>
		public void Initialize()
		{
			dayLabel.Font = UIFontExtensions.HelveticaNeueBoldFont(10.0f);
			dateLabel.Font = UIFontExtensions.HelveticaNeueBoldFont(40.0f);
			monthLabel.Font = UIFontExtensions.HelveticaNeueBoldFont(10.0f);
			pendingLabel.Font = UIFontExtensions.HelveticaNeueBoldFont(12.0f);
			deliveryTypeLabel.Font = UIFontExtensions.HelveticaNeueBoldFont(16.0f);
			addressLabel.Font = UIFontExtensions.HelveticaNeueBoldFont(13.0f);
			orderLabel.Font = UIFontExtensions.HelveticaNeueRegularFont(13.0f);
			orderNumberLabel.Font = UIFontExtensions.HelveticaNeueBoldFont(13.0f);
			guideLabel.Font = UIFontExtensions.HelveticaNeueRegularFont(13.0f);
			guidePriceLabel.Font = UIFontExtensions.HelveticaNeueBoldFont(13.0f);
			dayLabel.TextColor = UIColorExtensions.GaltatiaRed();
			dateLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
			monthLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
			pendingLabel.TextColor = UIColorExtensions.TextWhiteColor();
			deliveryTypeLabel.TextColor = UIColorExtensions.GaltatiaRed();
			addressLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
			orderLabel.TextColor = UIColorExtensions.GaltatiaTimeGrey();
			orderNumberLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
			guideLabel.TextColor = UIColorExtensions.GaltatiaTimeGrey();
			guidePriceLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
			calenderImageView.BackgroundColor = UIColorExtensions.GaltatiaGreyButtonPressedStateBackgroundColor();
			pendingLabel.BackgroundColor = UIColorExtensions.GaltatiaBlue();
			// Cap insets of 3, 3, 4 and 4 points (top, left, bottom, right) keep the keyline edges
			// fixed while the middle stretches to fit the view.
			pengingOrderViewBackgroundImageView.Image = UIImage.FromBundle("Images/Backgrounds/panel_white_keyline_stretchable.png").CreateResizableImage(new UIEdgeInsets(3, 3, 4, 4));
			pendingLabel.Text = "PENDING";
			orderLabel.Text = "Order number:";
			guideLabel.Text = Resources.GroceryResources.AVOCADO_ORDER_GUIDE_PRICE_LABEL;
		}

		public void SetLabelTitles(PendingOrderEntity pendingOrder)
		{
			// Value throws when the slot start is null, so the entity must carry a slot time.
			DateTime value = pendingOrder.SlotDateTimeStart.Value;
			dayLabel.Text = Galtatia.Common.General.Formatter.FormatWeekDay(value);
			dateLabel.Text = Galtatia.Common.General.Formatter.FormatDay(value);
			// A one-character day such as "7" moves the label 2 points left of its current frame.
			if (dateLabel.Text.Count() == 1)
			{
				dateLabel.Frame = new RectangleF(dateLabel.Frame.X - 2, dateLabel.Frame.Y, dateLabel.Frame.Width, dateLabel.Frame.Height);
			}

			monthLabel.Text = Galtatia.Common.General.Formatter.FormatMonth(value);
			if (pendingOrder.SlotType == CCube.Grocery.SlotType.HomeDelivery)
			{
				deliveryTypeLabel.Text = Resources.GroceryResources.Avocado_Home_delivery;
			}
			else
			{
				deliveryTypeLabel.Text = Resources.GroceryResources.Avocado_Click_and_Collect;
			}

			// DeliveryInformation must not be null, because Split would throw. Each index below
			// ends at the last matching word and stays 0 when that word is absent.
			string deliveryInformation = pendingOrder.DeliveryInformation;
			string[] words = deliveryInformation.Split(new[] { ' ' });
			var countOfWordArray = words.Count();
			int indexOfOn = 0;
			int indexOfBetween = 0;
			string resultString = string.Empty;
			for (int i = 0; i < countOfWordArray; i++)
			{
				if (words[i].Equals("on"))//on index
				{
					indexOfOn = i;
				}

				if (words[i].Equals("between"))//between index
				{
					indexOfBetween = i;
				}

			}

			// Drops the words from "on" through "between" and puts a comma after the word before
			// "on". Setting i to indexOfBetween, followed by the loop's increment, skips those
			// words. Example: "Collect - Store X on Mon 5 between 9-10" has "on" at 4 and
			// "between" at 7, which gives "Collect - Store X, 9-10 ". With no "on", indexOfOn - 1
			// is -1, so the words are joined unchanged.
			for (int i = 0; i < countOfWordArray; i++)
			{
				if (i == indexOfOn - 1 && indexOfBetween > i)
				{
					resultString += words[i];
					resultString += ", ";
					i = indexOfBetween;
				}
				else
				{
					resultString += words[i];
					resultString += " ";
				}
			}

			// Strips the collect prefixes, both with and without a space. In the example this
			// leaves " Store X, 9-10 ", which Trim turns into "Store X, 9-10".
			resultString = resultString.Replace("Collect -", string.Empty);
			resultString = resultString.Replace("Collect-", string.Empty);
			resultString = resultString.Replace("C&C -", string.Empty);
			resultString = resultString.Replace("C&C-", string.Empty);
			addressLabel.Text = resultString.Trim();
			orderNumberLabel.Text = pendingOrder.OrderNumber;
			guidePriceLabel.Text = pendingOrder.GuidePrice;
		}

		/// <summary>
		/// Disposes all twelve outlets and nulls each one; the null checks let a second call pass
		/// without error.
		/// </summary>
		void ReleaseDesignerOutlets()
		{
			if (pengingOrderViewBackgroundImageView != null)
			{
				pengingOrderViewBackgroundImageView.Dispose();
				pengingOrderViewBackgroundImageView = null;
			}

			if (calenderImageView != null)
			{
				calenderImageView.Dispose();
				calenderImageView = null;
			}

			if (dayLabel != null)
			{
				dayLabel.Dispose();
				dayLabel = null;
			}

			if (dateLabel != null)
			{
				dateLabel.Dispose();
				dateLabel = null;
			}

			if (monthLabel != null)
			{
				monthLabel.Dispose();
				monthLabel = null;
			}

			if (pendingLabel != null)
			{
				pendingLabel.Dispose();
				pendingLabel = null;
			}

			if (deliveryTypeLabel != null)
			{
				deliveryTypeLabel.Dispose();
				deliveryTypeLabel = null;
			}

			if (addressLabel != null)
			{
				addressLabel.Dispose();
				addressLabel = null;
			}

			if (orderLabel != null)
			{
				orderLabel.Dispose();
				orderLabel = null;
			}

			if (orderNumberLabel != null)
			{
				orderNumberLabel.Dispose();
				orderNumberLabel = null;
			}

			if (guideLabel != null)
			{
				guideLabel.Dispose();
				guideLabel = null;
			}

			if (guidePriceLabel != null)
			{
				guidePriceLabel.Dispose();
				guidePriceLabel = null;
			}
		}
	}
}
