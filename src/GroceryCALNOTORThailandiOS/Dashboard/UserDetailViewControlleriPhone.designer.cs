using System;
using Newtonsoft.Json;
using MonoTouch.CoreAnimation;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using BugSense;
using Grocery.Common;
using Grocery.Dashboard.Model;

using Grocery.Resources;
using Galtatia.iOS.UI;

namespace Grocery.iOS
{
	[Register("DashboardiPhoneSeasonalBuylistViewController")]
	public class DashboardiPhoneSeasonalBuylistViewController : UIViewController
	{		
		#region Constructors

		public DashboardiPhoneSeasonalBuylistViewController () : base ("DashboardiPhoneSeasonalBuylistViewController", null)
		{ 
			buyListController = GroceryIOC.Resolve<IBuyListController>("G00004704");
		}
		
		#endregion

		#region Private
		
		IBuyListController buyListController;
		bool buylistHandlersAdded = false;

		void AddBuyListHandlers (bool addHandlers)
		{
			if ( addHandlers != buylistHandlersAdded)
			{
				if ( addHandlers == true)
				{
					buyListController.BuyListImageUpdated += HandleBuyListImageUpdated;					
				}
				else
				{
					buyListController.BuyListImageUpdated -= HandleBuyListImageUpdated;
				}
				buylistHandlersAdded = addHandlers;
			}
		}

		#region Update Handlers

        void HandleBuyListImageUpdated()
		{
			this.InvokeOnMainThread(() => {
				string filename = string.Empty;
				if ( buyListController.IsBuyListImageAvailable( out filename ))
				{
					seasonalBuyListButton.SetImage(UIImage.FromFile(filename), UIControlState.Normal );
				}
			});
		}
	
		#endregion
	 	#endregion

		#region Life Cycle

		protected override void Dispose (bool disposing)
		{
			if ( disposing == true)
			{
				AddBuyListHandlers(false);
				buyListController = null;

				ReleaseDesignerOutlets();
			}

			base.Dispose (disposing);
		}

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();

			AddBuyListHandlers(true);
			HandleBuyListImageUpdated();
			View.BackgroundColor = UIColorExtensions.GaltatiaGreyBackground();
			
			seasonalBuyListButton.TouchUpInside += HandleBuyListTouchUpInside;

			AddAccessibilityIDs();
		}
		
		#endregion

        #region Private Methods

		void AddAccessibilityIDs ()
		{
			seasonalBuyListButton.SetAccessibilityId("buylist_btn");
		}
		
		void HandleBuyListTouchUpInside (object sender, EventArgs e)
		{
			GroceryIOC.Resolve<IAnalyticsController>().TrackTapOnSeasonalFromDashboard();
			var viewController = new BuyListContainerViewController();
			((GaltatiaAppDelegate)GaltatiaAppDelegate.Instance()).NavController.PushViewController (viewController, true);
		}


        #endregion
		#region Designer Methods

		[Outlet]
		UIButton seasonalBuyListButton {get;set;}
		
		private void ReleaseDesignerOutlets ()
		{
			if ( this.seasonalBuyListButton != null )
			{
				seasonalBuyListButton.Dispose();
				seasonalBuyListButton = null;
			}
		}
		#endregion
	}
}
