/*
 * Shows a paged product list from a RestOfShelfProvider, with a basket summary and a continue
 * banner on screen, and holds the ID of one product. ViewDidLoad resizes the table, adds both
 * subviews, subscribes to six basket controller events and asks the provider for fresh data.
 * Basket events refresh the summary or flag it as failed. The first successful items update also
 * removes the held product from the basket entirely, and productRemoved keeps that from happening
 * twice. Provider results switch between the empty error state and OK or retry alerts, and Dispose
 * unsubscribes and tears both subviews down.
 */
using System;
using System.Drawing;
using System.Linq;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using Grocery.Common;
using Grocery.Resources;
using Galtatia.iOS.UI;
using CCube.Core.ActionVOs;
using CCube.Grocery.Entity.Tactical;

namespace Grocery.iOS
{
	public class RestOfShelfViewController : BasePagedProductViewController
	{
		BasketSummaryView basketSummaryView;
		BottomBannerView bottomBannerView;
		/// <summary>
		/// True while the six basket handlers are attached, so AddBasketChangeEventHandlers never
		/// subscribes twice or unsubscribes handlers it never added.
		/// </summary>
		bool basketChangeEventHandlersAdded = false;
        private String productID = string.Empty;

        /// <summary>
        /// Set inside RemoveProductCompletelyFromBasket before the removal request, so
        /// HandleBasketItemsUpdated triggers the removal at most once per controller.
        /// </summary>
        bool productRemoved = false;

		public RestOfShelfViewController (RestOfShelfProvider restOfShelfProvider,string productID) 
			: base (restOfShelfProvider, null, null, new GroceryNavBar(), false, false)
		{
            this.productID = productID;
		}

        public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();

            blockMovingToPDPAndOffer = true;

			// this resizes to allow room for the bottom banner and basket view
            productTableView.Frame = new RectangleF(0, 56, 320, Galtatia.iOS.Utils.iOSUtils.UserInterfaceIsPhone5 ? 383 : 295);

			// The banner's frame is anchored to the bottom of View at the height loaded from its
			// nib.
			CreateBottomBannerView ();
			View.AddSubview (bottomBannerView);

			SetUpBasketSummaryView();

			Title = GroceryResources.AVOCADO_REST_OF_SHELF_HEADER;

			// Passing true subscribes, and Dispose later passes false to reverse it.
			AddBasketChangeEventHandlers(true);

			// update rather than using cache
			productProvider.Update(true);
		}

        public override bool ShouldAllowLHNDrag()
        {
            return false;
        }

		public override void ViewDidAppear (bool animated)
		{
			base.ViewDidAppear (animated);

			GroceryIOC.Resolve<IAnalyticsController>().TrackPageName("Choose an item", false);
		}

		#region BottomBannerView management

		void CreateBottomBannerView()
		{
			// The null check means a second call keeps the existing banner instead of loading
			// another one from the nib.
			if(bottomBannerView == null)
			{
				bottomBannerView = UIViewExtensions.LoadViewFromNib("BottomBannerView",View) as BottomBannerView;
				bottomBannerView.Initialise (GroceryResources.Continue_Button_Title,ContinueButtonPressed,false);
				bottomBannerView.SetBannerButtonAccessibilityID ("continue_btn");

				// With a View height of 480 and a banner height of 44, for example, y is 436, so
				// the banner's bottom edge meets the view's.
				bottomBannerView.Frame = new RectangleF (0,
					View.Frame.Height - bottomBannerView.Frame.Height,
					bottomBannerView.Frame.Width,
					bottomBannerView.Frame.Height);
			}
		}

		void DestroyBottomBannerView()
		{
			if(bottomBannerView != null)
			{
				// The field is set to null so that a later create or destroy call sees no banner.
				bottomBannerView.RemoveFromSuperview ();
				bottomBannerView.Dispose ();
				bottomBannerView = null;
			}
		}

        #endregion

        #region Summary View
		void SetUpBasketSummaryView()
		{
			// No null check here, so each call loads a new view. It starts from the controller's
			// current basket, total points and multibuy savings, with null as the last argument.
			basketSummaryView = UIViewExtensions.LoadViewFromNib("BasketSummaryView",View) as BasketSummaryView;
            basketSummaryView.Initialise(GroceryIOC.Resolve<IBasketController>().Basket(),GroceryIOC.Resolve<IBasketController>().TotalClubcardPoints(),GroceryIOC.Resolve<IBasketController>().MultiBuySavings(), null);
			View.AddSubview(basketSummaryView);
        }


		void DestroySummaryView()
		{
			if(basketSummaryView != null)
			{
				basketSummaryView.RemoveFromSuperview ();
				basketSummaryView.Dispose ();
				basketSummaryView = null;
			}
        }
        #endregion

		void ContinueButtonPressed (object sender, EventArgs e)
		{
			//goes back to same page in search results
			NavigationController.PopViewControllerAnimated (true);
		}

		void AddBasketChangeEventHandlers(bool addBasketChangeEventHandler)
		{
			// Acts only on a change of state. Calling with true while already subscribed skips
			// both branches, so no handler is attached twice and fired twice per event.
			if(basketChangeEventHandlersAdded != addBasketChangeEventHandler)
			{
				if(addBasketChangeEventHandler == true)
				{
					GroceryIOC.Resolve<IBasketController>().BasketUpdated += HandleBasketUpdated;
					GroceryIOC.Resolve<IBasketController>().BasketUpdating += HandleBasketUpdating;
					GroceryIOC.Resolve<IBasketController>().BasketItemsUpdated += HandleBasketItemsUpdated;
					GroceryIOC.Resolve<IBasketController> ().BasketItemUpdated += HandleBasketItemUpdated;
					GroceryIOC.Resolve<IBasketController> ().BasketItemUpdatedError += HandleBasketItemUpdatedError;
					GroceryIOC.Resolve<IBasketController> ().BasketItemUpdating += HandleBasketItemUpdating;
				}
				else
				{
					GroceryIOC.Resolve<IBasketController>().BasketUpdated -= HandleBasketUpdated;
					GroceryIOC.Resolve<IBasketController>().BasketUpdating -= HandleBasketUpdating;
					GroceryIOC.Resolve<IBasketController>().BasketItemsUpdated -= HandleBasketItemsUpdated;
					GroceryIOC.Resolve<IBasketController> ().BasketItemUpdated -= HandleBasketItemUpdated;
					GroceryIOC.Resolve<IBasketController> ().BasketItemUpdatedError -= HandleBasketItemUpdatedError;
					GroceryIOC.Resolve<IBasketController> ().BasketItemUpdating -= HandleBasketItemUpdating;
                }

				basketChangeEventHandlersAdded = addBasketChangeEventHandler;
			}
		}

		/// <summary>
		/// Ends the summary's updating state, marks it as failed, then shows an OK alert for the
		/// failed response in the basket-change context.
		/// </summary>
		void HandleBasketItemUpdatedError (ActionResponse response)
		{
			CheckSummaryUpdating ();
			HandleSummaryError ();
			AppDelegate.Instance().ShowOkAlert(response, ApiErrorContext.ChangeBasket, ApplicationContext.RestOfShelf, null);
		}

		void HandleBasketItemsUpdated (ActionResponse response) 
		{
            // Only the first items update with status 0 removes the product. After that
            // productRemoved is true and this is skipped.
            if (!productRemoved && response.ResponseVO.StatusCode == 0)
            {
                RemoveProductCompletelyFromBasket();
            }

            // The summary is refreshed whatever the status. A non-zero status then also puts it
            // into its error state.
            UpdateSummaryDetails();
			CheckSummaryUpdating ();

			if(response.ResponseVO.StatusCode != 0)
			{
				HandleSummaryError();
			}
		}

		/// <summary>
		/// Reads basket, points and savings fresh from the controller on each call, and does
		/// nothing once the summary view is gone.
		/// </summary>
		void UpdateSummaryDetails()
		{
			if(basketSummaryView != null)
			{
				basketSummaryView.UpdateSummaryDetails(GroceryIOC.Resolve<IBasketController>().Basket(),
												       GroceryIOC.Resolve<IBasketController>().TotalClubcardPoints(), 
												       GroceryIOC.Resolve<IBasketController>().MultiBuySavings());
			}
		}

		void HandleSummaryError()
		{
			if(basketSummaryView != null)
			{
				basketSummaryView.HandleErrorState();
			}
		}

		void CheckSummaryUpdating()
		{
			if(basketSummaryView != null)
			{
				basketSummaryView.CheckUpdating();
			}
		}

		protected override void HandleProviderUpdated (ActionResponse response)
		{
			// After base handling, a null or empty list shows the error state. A successful update
			// that returns zero products therefore still shows it.
			base.HandleProviderUpdated (response);

            if (productProvider.ProductList () == null || productProvider.ProductList ().Count() == 0)
            {
                ShowErrorState();
            }
            else
            {
                RemoveErrorState();
            }
		}

		/// <summary>
		/// Handles the provider update error.
		/// </summary>
		/// <param name="response">Response.</param>
		protected override void HandleProviderUpdateError (ActionResponse response)
		{
			ShowProgress(false, false);
			// Worked cases: with no products and the no-products status, only the error state
			// shows and there is no alert. With no products and any other status, the error state
			// is cleared and an alert follows. With products on screen, base handling runs and an
			// alert follows.
			bool showError = false;

			// no data available
			if(productProvider.ProductCount() == 0)
			{
				//check if error is of type no results.
				if(response.ResponseVO.StatusCode == (int)ApplicationMessages.NoProducts) //2230 no results available
				{
					ShowErrorState();
				}
				else
				{
					RemoveErrorState();
					showError = true;
				}
			}
			else
			{
				// Base error handling is used only when products are already listed.
				base.HandleProviderUpdateError (response);
				showError = true;
			}

			// Status codes the app delegate marks as retryable get an OK/retry alert handled by
			// HandleRestOfShelfRetryAlert. All other codes get an OK alert handled by
			// HandleRestOfShelfNormalAlert.
			if (showError)
			{
				//check if a retry is needed for this error
				if(AppDelegate.Instance().ReTryNeededForResponseStatusCode(response.ResponseVO.StatusCode))
				{
					//show retry alert
					AppDelegate.Instance().ShowOkRetryAlert(response,ApiErrorContext.RestOfShelf, ApplicationContext.RestOfShelf, HandleRestOfShelfRetryAlert);
				}
				else
				{
					//else show alert with ok button
					AppDelegate.Instance().ShowOkAlert(response,ApiErrorContext.RestOfShelf, ApplicationContext.RestOfShelf, HandleRestOfShelfNormalAlert);
				}
			}
		}

		/// <summary>
		/// Once the OK alert closes, this re-checks the empty state against the provider's current
		/// count.
		/// </summary>
		void HandleRestOfShelfNormalAlert (object sender, UIButtonEventArgs e)
		{

			if(productProvider.ProductCount() == 0)
			{
				ShowErrorState();
			}
			else
			{
				RemoveErrorState();
			}

		}

		void HandleRestOfShelfRetryAlert (object sender, UIButtonEventArgs e)
		{   // we have a retry button
			// Index 1 asks the provider to retry. Any other index re-checks the empty state the
			// same way the OK alert does.
			if(e.ButtonIndex == 1)
			{                          
				productProvider.Retry();               
			}

			else 
			{
				if(productProvider.ProductCount() == 0)
				{
					ShowErrorState();
				}
				else
				{
					RemoveErrorState();
				}
			}
		}

		/// <summary>
		/// Index 0 does nothing, index 1 forces an update that skips the cache, and other indexes
		/// are ignored. Unlike the retry alert handler, it calls Update rather than Retry and
		/// leaves the error state as it is.
		/// </summary>
		public void HandleRetryButtonOfRestOfShelfFailed (object sender, UIButtonEventArgs e)
		{
			switch (e.ButtonIndex) 
			{
			//ok button
			case 0:
				break;

				//retry button
			case 1:
				productProvider.Update(true);
				break;
			}
		}

		/// <summary>
		/// productId is unused, and any single item change refreshes the whole summary.
		/// </summary>
		void HandleBasketItemUpdated (string productId)
		{
			UpdateSummaryDetails ();
			CheckSummaryUpdating ();
		}

		void HandleBasketUpdated (ActionResponse response)
		{
			// Status 0 refreshes the summary. Otherwise an alert is shown and the summary is
			// marked as failed. In both cases the updating state is checked afterwards.
			if(response.ResponseVO.StatusCode == 0)
			{
				UpdateSummaryDetails ();
			}
			else
			{
				AppDelegate.Instance().ShowOkAlert(response, ApiErrorContext.ChangeBasket, ApplicationContext.RestOfShelf, null);
				HandleSummaryError();
			}

			CheckSummaryUpdating ();
		}

		/// <summary>
		/// Updating events only check the summary's updating state and read no basket data.
		/// </summary>
		void HandleBasketUpdating()
		{
			CheckSummaryUpdating();
		}

		void HandleBasketItemUpdating (string productId)
		{    
			CheckSummaryUpdating();
        }

		protected override void Dispose (bool disposing)
		{
			if (disposing)
			{
				// Unsubscribing comes first, so basket events stop reaching this controller before
				// its subviews are removed and disposed.
				AddBasketChangeEventHandlers (false);
				DestroyBottomBannerView ();
				DestroySummaryView ();
			}

			base.Dispose (disposing);
		}

        public void RemoveProductCompletelyFromBasket()
        {
            // The flag is set before the request, so any later successful items update skips the
            // automatic removal.
            productRemoved = true;
            GroceryIOC.Resolve<IBasketController>().RemoveEntirelyFromBasket(this.productID);
        }

        /// <summary>
        /// Gives the base class the summary view to hide automatically. This is null once the
        /// summary has been destroyed.
        /// </summary>
        protected override UIView ViewToAutoHide ()
        {
            return basketSummaryView;
        }
    }
}
