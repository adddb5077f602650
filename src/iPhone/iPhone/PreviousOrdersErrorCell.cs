/*
 * Builds a table cell that shows the loading, failure or empty state for previous orders. Create
 * loads the cell from its nib. Initialize then builds the spinner, error icon and two labels in
 * code, all starting hidden or fully transparent, and adds them to the content view.
 * ShowActivityIndicator depends on Initialize having run, and it switches which of these views is
 * visible based on the provider state and whether there are any orders. The spinner and the error
 * icon share one 16 by 16 frame at 153, 14, so only one is meant to be visible.
 */
using System;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using Galtatia.iOS.UI;
using Grocery.Resources;
using Galtatia.Common.Resources;
using Galtatia.Common.Providers;

namespace Grocery.iOS
{
    [Register("PreviousOrderErrorCell")]
    public class PreviousOrderErrorCell : UITableViewCell
    {
		private UIView orderLoaderView = null;
        private GaltatiaActivityView orderActivityIndicator = null;
		private UIImageView orderErrorImageView = null;
		private UILabel orderErrorLbl = null;
        private UILabel orderErrorMessageLbl = null;
		
		public static readonly UINib Nib = UINib.FromName("PreviousOrderErrorCell", NSBundle.MainBundle);
        /// <summary>
        /// Key gives a reuse identifier for the table, and Nib is loaded once and shared by every
        /// Create call.
        /// </summary>
        public static readonly NSString Key = new NSString("PreviousOrderErrorCell");
		
		public PreviousOrderErrorCell(IntPtr handle) : base (handle)
        {
        }
		

		public static PreviousOrderErrorCell Create()
        {
			// Takes the first top-level object in the nib, so that object must be this cell type
			// or the cast throws.
			return (PreviousOrderErrorCell)Nib.Instantiate(null, null)[0];
		}
		
		/// <summary>
		/// Each call creates and adds a new set of subviews, so it should run once per cell.
		/// </summary>
		public void Initialize()
		{
            orderActivityIndicator = new GaltatiaActivityView(GaltatiaActivityView.GaltatiaActivitySize.small);
			orderActivityIndicator.Frame = new System.Drawing.RectangleF(153,14,16,16);
			// An alpha of 0 hides the spinner while keeping it in place; ShowActivityIndicator
			// switches alpha rather than Hidden.
			orderActivityIndicator.Alpha = 0.0f;
			
			orderErrorImageView = new UIImageView(UIImage.FromBundle("Images/LoaderError/general_error_small.png"));
			orderErrorImageView.Frame = new System.Drawing.RectangleF(153,14,16,16);
			orderErrorImageView.Hidden = true;
			
			orderErrorLbl = new UILabel(new System.Drawing.RectangleF(0,35, 320, 15));
			orderErrorLbl.Font = UIFontExtensions.HelveticaNeueMediumFont(12);
			orderErrorLbl.TextColor = UIColorExtensions.GaltatiaMediumGrey();
			orderErrorLbl.TextAlignment = UITextAlignment.Center;
			orderErrorLbl.Text = GroceryResources.AVOCADO_ORDERS_FAIL_MESSAGE;
			orderErrorLbl.Hidden = true;
            
            orderErrorMessageLbl = new UILabel(new System.Drawing.RectangleF(12, 15, 300, 21));
            orderErrorMessageLbl.Font = UIFontExtensions.HelveticaNeueFont(13);
            orderErrorMessageLbl.TextColor = UIColorExtensions.GaltatiaTimeGrey();
            orderErrorMessageLbl.Text = GroceryResources.AVOCADO_FAVOURITES_SUB_HEADER;
            this.orderErrorMessageLbl.Hidden = true;
			
			this.ContentView.AddSubview(orderActivityIndicator);
			this.ContentView.AddSubview(orderErrorImageView);
			this.ContentView.AddSubview(orderErrorLbl);
            this.ContentView.AddSubview(orderErrorMessageLbl);
		}
		
		public void ShowActivityIndicator(ProviderState providerState, bool noPreviousOrders)
		{
			// While updating, it only shows and starts the spinner, then returns. Any error views
			// already made visible stay as they are.
			if(providerState == ProviderState.Updating)
			{
				orderActivityIndicator.Alpha = 1.0f;
				orderActivityIndicator.StartAnimating();
			    return;
			}
			
		    if (noPreviousOrders)
		    {
				 // With no orders, only the informational message is revealed; the error icon and
				 // failure label keep whatever visibility they had.
				 orderActivityIndicator.Alpha = 0.0f;
				 orderActivityIndicator.StopAnimating();
                 this.orderErrorMessageLbl.Hidden = false;
		    }
		    else
		    {
				orderActivityIndicator.Alpha = 0.0f;
				orderActivityIndicator.StopAnimating();
				// On failure with orders expected, the icon and failure label appear and the
				// empty-state message is hidden, because both labels sit in the same area.
				orderErrorImageView.Hidden = false;
				orderErrorLbl.Hidden = false;
                this.orderErrorMessageLbl.Hidden = true;
		    }	
		}

        void ReleaseDesignerOutlets()
        {
        }
    }
}
