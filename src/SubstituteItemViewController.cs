/*
 * Modal screen for one basket line where the user picks one of two options, substitute or do not
 * substitute, and applies the choice. The table source reads and changes the choice through
 * CurrentSelectedIndex, SelectIndex and TitleForIndex. Apply shows a progress overlay and sends
 * the choice to the basket controller. The basket-updated event is handled only while the screen
 * is visible, and that handler hides the overlay and closes the modal.
 */
using System;
using System.CodeDom.Compiler;
using MonoTouch.UIKit;
using MonoTouch.Foundation;
using CCube.Grocery.Entity.Tactical;
using System.Drawing;
using Galtatia.iOS.UI;
using Grocery.Common;
using Grocery.Resources;
using CCube.IOS.Core.Extensions;
using CCube.Core.ActionVOs;

namespace Grocery.iOS
{
	[Register("SubstituteItemViewController")]
	public partial class SubstituteItemViewController : GaltatiaModalViewController, SubstituteItemTableViewSource.ISubstituteTableViewSource
	{

        private UIButton applyButton;
        private BasketLineItemEntity product;
        private GroceryProgressView progressView;
        
        /// <summary>
        /// Selected row: 0 means substitute, and any other value is sent as do not substitute.
        /// </summary>
        private int currentIndex = 0;
        /// <summary>
        /// Guards ShowProgress so that at most one overlay exists at a time.
        /// </summary>
        private bool showingProgress = false;

        public SubstituteItemViewController (BasketLineItemEntity Product) : base ("SubstituteItemViewController", null)
		{
            product = Product;
			
		}

		#region System Methods

		public override void DidReceiveMemoryWarning ()
		{
			base.DidReceiveMemoryWarning ();
		}

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();
			
        this.substituteTitle.Text = GroceryResources.Substitute_Item_Title;
        RectangleF productNameFrame = this.productName.Frame;
        RectangleF substituteTitleFrame = this.substituteTitle.Frame;
        RectangleF substituteTableFrame = this.substituteTableView.Frame;
        RectangleF substituteTableBorderFrame = this.substituteTableBorderView.Frame;

            // Measures the name on one line in a 16-point medium font. If it is wider than 256
            // points, for example 300, the name label grows by 20 and the title, table and border
            // move down by 20 to make room.
            SizeF monoSize = base.View.StringSize(product.Name, UIFontExtensions.HelveticaNeueMediumFont(16.0f));

			this.productName.Text = this.product.Name;
			if (monoSize.Width > 256) {
				productNameFrame.Height = this.productName.Frame.Height + 20;
				substituteTitleFrame.Y = this.substituteTitle.Frame.Y + 20;
				substituteTableFrame.Y = this.substituteTableView.Frame.Y + 20;
				substituteTableBorderFrame.Y = this.substituteTableBorderView.Frame.Y + 20;

				this.productName.Frame = productNameFrame;
				this.substituteTitle.Frame = substituteTitleFrame;
				this.substituteTableView.Frame = substituteTableFrame;
				this.substituteTableBorderView.Frame = substituteTableBorderFrame;

			}



            // The product's substitution value is cast straight to a row index, so its numeric
            // value picks the row selected at first.
            currentIndex = (int)product.SubstitutionValue;

			Title = GroceryResources.Avocado_iPad_Substitute_ButtonTitle;
			
			applyButton = GaltatiaButtonExtensions.GaltatiaBlueButton (GroceryResources.Apply_Button, new SizeF (55, 30));
			applyButton.TitleLabel.Font = UIFontExtensions.HelveticaNeueMediumFont (14.0f);
			applyButton.TouchUpInside += (HandleApplyPressed);
			
			SetRightButton (applyButton);
			// The source is handed this controller and calls back through the interface methods
			// below.
			this.substituteTableView.Source = new SubstituteItemTableViewSource (this);
        }

        public override void ViewWillDisappear(bool animated)
        {
            base.ViewWillDisappear(animated);

            // Pairs with the subscription in ViewDidAppear, so the handler is attached only while
            // the screen is visible and is never added twice across appearances.
            GroceryIOC.Resolve<IBasketController>().BasketItemsUpdated -= this.HandleBasketItemsUpdated;
        }



        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);

            GroceryIOC.Resolve<IBasketController>().BasketItemsUpdated += this.HandleBasketItemsUpdated;
        }


        /// <summary>
        /// Any basket update while the screen is visible, not only one caused by Apply, hides the
        /// overlay and closes the modal without animation; the response is not inspected.
        /// </summary>
        public void HandleBasketItemsUpdated(ActionResponse response)
        {
            this.ShowProgress(false);

            AppDelegate.Instance().CloseModalViewController(false);
        } 
        
        
        #region Dispose Implementation

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {

            }

            base.Dispose(disposing);
        }

        #endregion // Dispose Implementation

        #endregion // System Methods

		#region UI Methods
		/// <summary>
		/// The overlay is shown before the request and stays until HandleBasketItemsUpdated runs.
		/// Analytics records true for substitute and false for do not substitute.
		/// </summary>
		private void HandleApplyPressed (object sender, EventArgs args)
		{
            this.ShowProgress(true);

			if (currentIndex == 0) {
				GroceryIOC.Resolve<IBasketController>().Substitute(this.product.BaseProductId, this.product.ProductId, CCube.Grocery.DataCmdParamVOs.Tactical.SubstitutionOption.SubstituteProduct, this.product.NoteForPersonalShopper);
				GroceryIOC.Resolve<IAnalyticsController>().TrackSubstituteOne(true);
			} else {
				GroceryIOC.Resolve<IBasketController>().Substitute(this.product.BaseProductId, this.product.ProductId, CCube.Grocery.DataCmdParamVOs.Tactical.SubstitutionOption.DoNotSubsitute, this.product.NoteForPersonalShopper);
				GroceryIOC.Resolve<IAnalyticsController>().TrackSubstituteOne(false);
			}
		}
		#endregion

		#region SubstituteItemTableViewSource.ISubstituteTableViewSource Impl

		public int CurrentSelectedIndex ()
		{
			return currentIndex;
		}

		/// <summary>
		/// Reloading the table lets the rows reflect the new selection.
		/// </summary>
		public void SelectIndex (int index)
		{
            this.currentIndex = index;
            this.substituteTableView.ReloadData();
		}

		/// <summary>
		/// Rows 0 and 1 are the only options; any other index gives an empty title.
		/// </summary>
		public string TitleForIndex (int index)
		{
			switch (index) {
			case 0:
				return GroceryResources.Avocado_SubstituteProcuct_Text;
			case 1:
				return GroceryResources.Avocado_iPad_SubstituteNone_ButtonTitle;
			default:
				return string.Empty;
			}
		}

		#endregion

        #region iPad Specifics

        /// <summary>
        /// Asking for the state that is already showing does nothing, so repeated calls neither
        /// stack overlays nor dispose one twice.
        /// </summary>
        public void ShowProgress(bool show)
        {
            if (show)
            {
                if (!this.showingProgress)
                {
                    progressView = (GroceryProgressView)ViewExtensions.LoadViewFromNib("GroceryProgressView", null);

                    // The overlay starts at the top of the view and adds the navigation bar's
                    // height, so a 600-high view under a 44-high bar gives a 644-high overlay. A
                    // navigation controller must be present.
                    RectangleF frame = new RectangleF(
                        this.View.Frame.Left, 0,
                        this.View.Frame.Width, this.View.Frame.Height + this.NavigationController.NavigationBar.Frame.Height);

                    progressView.Frame = frame;
                    progressView.Initialise(string.Empty, string.Empty);

                    this.View.AddSubview(progressView);
                    progressView.ShowProgress(true);
                    this.showingProgress = true;
                }
            }
            
            else
            {
                if (this.showingProgress)
                {
                    this.progressView.ShowProgress(false);

                    // The overlay is removed and disposed, so the next ShowProgress(true) loads a
                    // fresh one from the nib.
                    this.progressView.RemoveFromSuperview();
                    this.progressView.Dispose();
                    this.progressView = null;

                    this.showingProgress = false;
                }
            }
        }
        #endregion //iPad Specifics
    }
}
