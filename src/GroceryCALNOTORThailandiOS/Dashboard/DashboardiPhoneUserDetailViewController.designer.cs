using System;
using System.Drawing;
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
	[Register("DashboardiPhoneUserDetailViewController")]
	public class DashboardiPhoneUserDetailViewController : UIViewController
	{
		IDashboardDelegate dashBoardDelegate;
		DashboardUser DashboardUser;

		public DashboardiPhoneUserDetailViewController (IDashboardDelegate dashBoardDelegate) : base ("DashboardiPhoneUserDetailViewController", null)
		{
			this.dashBoardDelegate = dashBoardDelegate;
		}

		#region Life Cycle
		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();
			GroceryIOC.Resolve<IGroceryController>().ProfileUpdated += HandleProfileUpdated; 
			SetUIControls();
			
		}
		
		protected override void Dispose(bool disposing)
		{
			if ( disposing == true)
			{
				ReleaseDesignerOutlets();			
			}

			GroceryIOC.Resolve<IGroceryController>().ProfileUpdated -= HandleProfileUpdated;

			base.Dispose(disposing);
		}
		#endregion

		#region Controller Listeners
		
		private void HandleProfileUpdated ()
		{
			ShowGreeting();
		}

		#endregion
		#region Setup Methods
		
		void SetUIControls()
		{
			View.BackgroundColor = UIColor.Clear;
			DashboardUser = new DashboardUser();
			
			var labelSize = new SizeF (296f, 31f);
			var signInButton = GaltatiaButtonExtensions.GaltatiaGreyBoldButton(GroceryResources.DASHBOARD_SHOP_ALL_GROCERIES, labelSize);
			
			var frame = signInButton.TitleLabel.Frame;
			frame.Width = 296f;

			signInButton.SetAccessibilityId("anonymous_shop_btn");
			
			signInButton.TitleLabel.Frame = frame;
			
			signInButton.TitleLabel.Font = UIFontExtensions.HelveticaNeueMediumFont(14f);
			View.BackgroundColor = UIColor.White;
			CALayer horizontalLine1 = new CALayer();
			horizontalLine1.Frame = new RectangleF(0f, View.Frame.Height, View.Frame.Width, 0.5f);
			horizontalLine1.BackgroundColor = DashboardUIColorExtensions.DashboardCellBorderColor().CGColor;
			View.Layer.AddSublayer(horizontalLine1);

			frame = signInButton.Frame;
			frame.X = 12f;
			frame.Y = 36f;
			signInButton.Frame = frame;
			View.AddSubview(signInButton);
			signInButton.TouchUpInside += DoShopNow;
			ShowGreeting();
			AddAccessibilityIDs();
			
		}
		void AddAccessibilityIDs ()
		{
			helloLabel.SetAccessibilityId("dashboard_welcome_text");                       
		}
		
		
		private void DoShopNow(object sender, EventArgs e)
		{
			dashBoardDelegate.ExectuteDashboardAction(DashboardAction.ShopNow);
		}
		
		#endregion
		#region Action
		
		
		public void ShowGreeting()
		{
			helloLabel.Text = string.Format("{0} {1}", GroceryResources.LHN_Saltation_Hello, DashboardUser.GreetingName);
			helloLabel.TextColor = UIColorExtensions.GaltatiaTitleTextColour(); 
			helloLabel.Font = UIFontExtensions.GaltatiaBoldFont(24f);
			helloLabel.Lines = 1;
			helloLabel.AdjustsFontSizeToFitWidth = true;
		}
		
		#endregion
		#region Designer Methods

		[Outlet]
		UILabel helloLabel {get;set;}
		
		private void ReleaseDesignerOutlets ()
		{
			if ( this.helloLabel != null )
			{
				helloLabel.Dispose();
				helloLabel = null;
			}
		}
		#endregion
	}
}
