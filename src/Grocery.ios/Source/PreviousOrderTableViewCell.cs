/*
 * Fills a simple row showing either an order or, for other cell types, a list with its item count,
 * each with its own icon. Create loads the cell from its nib, and UpdateCell sets its background
 * and labels.
 */
using System;
using System.Drawing;

using MonoTouch.Foundation;
using MonoTouch.UIKit;

using Grocery.Resources;

namespace Grocery.iOS
{
    public partial class PreviousOrderTableViewCell : UITableViewCell
    {
        private const string PreviousOrderCellHeading = "Order ";
        public static readonly UINib Nib = UINib.FromName("PreviousOrderTableViewCell", NSBundle.MainBundle);
        public static readonly NSString Key = new NSString("PreviousOrderTableViewCell");

        public PreviousOrderTableViewCell(IntPtr handle) : base(handle)
        {
        }

        /// <summary>
        /// Create this instance.
        /// </summary>
        public static PreviousOrderTableViewCell Create()
        {
            return (PreviousOrderTableViewCell)Nib.Instantiate(null, null)[0];
        }

        /// <summary>
        /// For OrderCell the name gets the "Order " prefix and the value is shown as it is, so
        /// "1234" becomes "Order 1234". Otherwise the value is followed by a space and the items
        /// resource text.
        /// </summary>
        public void UpdateCell(string name, string value, UIImageView cellBackground, CellType cellType)
        {
            this.BackgroundView = cellBackground;
            if (cellType == CellType.OrderCell)
            {
                this.orderInfoLabel.Text = PreviousOrderCellHeading + name;
                this.iconImage.Image = UIImage.FromBundle(@"Images/LHN/my_orders_icon.png");
                this.orderPriceLabel.Text = value;
            }
            else
            {
                this.orderInfoLabel.Text = name;
                this.iconImage.Image = UIImage.FromBundle(@"Images/Favourites/List_icon.png");
                this.orderPriceLabel.Text = value+" "+GroceryResources.BasketSummaryItems;
            }
        }
    }
}
