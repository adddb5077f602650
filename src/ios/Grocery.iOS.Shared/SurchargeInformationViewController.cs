/*
 * Screen explaining the minimum basket charge. At construction it picks the detail text,
 * preferring the application string and falling back to the surcharge controller's help message
 * when that string is null or empty. ViewDidLoad shows the text in the designer text view and sets
 * the title, font and colour.
 */
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using Grocery.Common;
using Grocery.Resources;
using Galtatia.iOS.UI;

namespace Grocery.iOS
{
	[Register("SurchargeInformationViewController")]
	public partial class SurchargeInformationViewController : GroceryViewController
	{
		private string surchargeHelperMessage = null;

		public SurchargeInformationViewController()
			:base("SurchargeInformationViewController",null,new GroceryNavBar(),false,false,false,true,false)
		{
			string surchargeMessage = GroceryIOC.Resolve<IAppOptions>().GetApplicationString(ApplicationString.SurchargeDetailMessage);
			if (string.IsNullOrEmpty(surchargeMessage))
			{
				surchargeMessage = GroceryIOC.Resolve<ISurchargeController>().SurchargeHelpMessage();
            }

			this.surchargeHelperMessage = surchargeMessage;
        }

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();
			this.Title = GroceryResources.Minimum_Basket_Charge;

			this.surchargeTextView.Text = this.surchargeHelperMessage;
			this.surchargeTextView.Font = UIFontExtensions.HelveticaNeueRegularFont(13.0f);
			this.surchargeTextView.TextColor = UIColorExtensions.GaltatiaDarkGrey();
		}

		/// <summary>
		/// Side-menu dragging and the amend bar are both turned off for this screen.
		/// </summary>
		public override bool ShouldAllowLHNDrag()
		{
			return false;
		}

		public override bool ShouldShowAmendBar()
		{
			return false;
		}
	}
}
