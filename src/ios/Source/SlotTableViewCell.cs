/*
 * Table cell showing one slot's time range and service charge, loaded from a nib that the static
 * constructor loads once and Create instantiates. Update picks text colours, the price text and
 * font, and the background image from the slot's availability and whether it is selected.
 * Initialise and HighlightCheapestSlot only set fonts, so a later Update on a selected available
 * slot overrides the price font they chose.
 */
using System;
using CCube.Grocery;
using Grocery.Resources;
using Grocery.Common;

using MonoTouch.Foundation;
using MonoTouch.UIKit;

using System.Drawing;
using Galtatia.iOS.UI;

namespace Grocery.iOS
{
	[Register ("SlotTableViewCell")]
	public class SlotTableViewCell : UITableViewCell
	{
		public static readonly NSString Key = new NSString ("SlotTableViewCell");
		public static readonly UINib Nib;
		
		static SlotTableViewCell ()
		{
			Nib = UINib.FromName ("SlotTableViewCell", NSBundle.MainBundle);
		}
		
		public SlotTableViewCell (nint handle) : base (handle)
		{
		}

		[Outlet]
		UIImageView backgroundImageView { get; set; }

		[Outlet]
		UILabel timeLabel { get; set; }

		[Outlet]
		UILabel priceLabel { get; set; }

		public static SlotTableViewCell Create ()
		{
			// Relies on the cell being the first top-level object in the nib; the cast fails if it
			// is not.
			return (SlotTableViewCell)Nib.Instantiate (null, null)[0];
		}
		
		public void Initialise ()
		{
			this.timeLabel.Font = UIFontExtensions.HelveticaNeueRegularFont (16);
			this.priceLabel.Font = UIFontExtensions.HelveticaNeueRegularFont (16);
		}
		
		public void HighlightCheapestSlot ()
		{
			this.timeLabel.Font = UIFontExtensions.HelveticaNeueRegularFont (16);
			this.priceLabel.Font = UIFontExtensions.HelveticaNeueBoldFont (16);
		}

		public void Update (Slot slot, bool selected = false)
		{
			
			// The separator is literal text inside the first format string, so 09:00 to 10:00
			// gives "09:00 - 10:00".
			timeLabel.Text = slot.StartTime.ToString ("HH:mm - ") + slot.EndTime.ToString ("HH:mm");
			timeLabel.TextColor = UIColorExtensions.GaltatiaTimeGrey ();
			// Unavailable and unselected slots keep this default background; only an available,
			// selected slot gets the on-state image.
			String backgroundImageName = "Images/BookASlot/panel_default.png";
			if (slot.Available) {
				if (selected) {
					backgroundImageName = "Images/BookASlot/panel_onstate.png";
					timeLabel.TextColor = UIColorExtensions.GaltatiaTitleTextColour ();
					priceLabel.TextColor = UIColorExtensions.GaltatiaTitleTextColour ();
					// The price uses the regular font when the multiple-languages option is on and
					// bold otherwise.
					if (GroceryIOC.Resolve<IAppOptions> ().GetApplicationOption (ApplicationOption.SupportMultipleLanguages)) {
						priceLabel.Font = UIFontExtensions.HelveticaNeueFont (16);
					} else {
						priceLabel.Font = UIFontExtensions.HelveticaNeueBoldFont (16);
					}
				} else {
					timeLabel.TextColor = UIColorExtensions.GaltatiaSlotTimeColour ();
					
					priceLabel.TextColor = UIColorExtensions.GaltatiaTextBlue ();
				}
				
				priceLabel.Text = GroceryFormatter.FormatCurrency (slot.ServiceCharge);
			} else {
				// Unavailable slots show a resource text instead of a price, and timeLabel keeps
				// the grey colour set above.
				priceLabel.TextColor = UIColorExtensions.GaltatiaUnavailableGrey ();															 
				priceLabel.Text = GroceryResources.Avocado_Slot_Unavailable;
			}
			
			backgroundImageView.Image = UIImage.FromBundle (backgroundImageName);

		}

		void ReleaseDesignerOutlets ()
		{
			if (backgroundImageView != null) {
				backgroundImageView.Dispose ();
				backgroundImageView = null;
			}

			if (timeLabel != null) {
				timeLabel.Dispose ();
				timeLabel = null;
			}

			if (priceLabel != null) {
				priceLabel.Dispose ();
				priceLabel = null;
			}
		}
	}
}
