using MonoTouch.Foundation;
using MonoTouch.UIKit;
using Grocery.Common;
using Galtatia.Common.Providers;
using Galtatia.iOS.Utils;
using CCube.Core.ActionVOs;

namespace Grocery.iOS
{
	/// <summary>
	/// Product list for one buy-list category, driven by the IBuyListController resolved from the
	/// IOC container.
	/// </summary>
	[Register("BuyListViewController")]
	public class BuyListViewController : BaseProductViewController
	{	
		#region Constructors
	
		/// <summary>
		/// Used when creating the view controller from an XIB
		/// </summary>
		public BuyListViewController (string buylistCategory) : base(GroceryIOC.Resolve<IBuyListController> ("G00004704"), "BuyListViewController",  null, new GroceryNavBar(), true, true) 
		{
			this.buylistCategory = buylistCategory;

			// Null becomes empty, so the analytics page name is then just "Seasonal - ".
			if (string.IsNullOrEmpty(this.buylistCategory))
			{
				this.buylistCategory = string.Empty;
			}
		}

		#endregion
	
		#region Fields

		private bool initialised = false;

		private string buylistCategory = string.Empty;

		#endregion
		
		#region UIView Lifecycle Methods
	
		/// <summary>
		/// Called after the controllers view is loaded into memory.
		/// This method should be used to load any resources or object references into memory
		/// </summary>
		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();
			if (groceryController.IsInAmendOrderMode())
			{
				// Width is fixed at 320. In amend-order mode the table is shorter: 433 instead of
				// 506 when UserInterfaceIsPhone5, otherwise 353 instead of 418.
				productTableView.Frame = new System.Drawing.RectangleF(0, 0, 320f, iOSUtils.UserInterfaceIsPhone5 ? 433 : 353);
			}
			else
			{
				productTableView.Frame = new System.Drawing.RectangleF(0, 0, 320f, iOSUtils.UserInterfaceIsPhone5 ? 506 : 418);
			}
		}
		
		/// <summary>
		/// Releases the resources used by the BuyListViewController object.
		/// </summary>
		/// <param name='disposing'>
		/// Disposing Set to <see langword="true"/> to release both managed and unmanaged resources; <see langword="false"/> to release only unmanaged resources.
		/// </param>
		protected override void Dispose(bool disposing)
		{
			if (disposing == true)
			{
				// Release any references to other objects.
				
				// Release any ReferenceIDs EXCEPT IBOutlets, they will be released below
				
				ReleaseDesignerOutlets();
			}
			base.Dispose (disposing);
		}

		/// <summary>
		/// Called just prior to the view being fully visible on the user interface screen
		/// </summary>
		/// <param name='animated'>
		/// Indication of whether it will be animated to make its appearance.
		/// </param>
		public override void ViewWillAppear(bool animated)
		{
			base.ViewWillAppear (animated);

			// Data is requested only on the first appearance. If the provider is already updating,
			// progress is shown instead of starting a second update.
			if (!initialised)
			{
				initialised = true;
				if (productProvider.State() == ProviderState.Updating)
				{
					ShowProgress(true);
				}
				else
				{
					productProvider.Update(false);
				}
			}
		}
		
		#endregion

		public override void ViewDidAppear (bool animated)
		{
			base.ViewDidAppear (animated);
			// Tracked on every appearance, unlike the one-time load in ViewWillAppear.
			GroceryIOC.Resolve<IAnalyticsController>().TrackPageName("Seasonal - " + buylistCategory, false);
		}

		void ReleaseDesignerOutlets ()
		{
		}
	}
}
