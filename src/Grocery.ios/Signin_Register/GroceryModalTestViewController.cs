/*
 * A view controller built from the nib of the same name through its base class, which only sets
 * its title to "Modal Test" once its view has loaded.
 */
using Grocery.Common;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using Galtatia.iOS.UI;

namespace Grocery.iOS
{
	[Register("GroceryModalTestViewController")]
	public class GroceryModalTestViewController : GaltatiaModalViewController
	{

        /// <summary>
        /// Hands the base class the nib name matching the registered class name and null as the
        /// second argument.
        /// </summary>
        public GroceryModalTestViewController() : base ("GroceryModalTestViewController", null)
		{
		}

		public override void DidReceiveMemoryWarning()
		{
			base.DidReceiveMemoryWarning();
		}

        #region View lifecycle

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            Title = "Modal Test";
        }

        #endregion


		private void ReleaseDesignerOutlets ()
		{
		}
	}
}
