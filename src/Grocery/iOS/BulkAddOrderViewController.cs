/*
 * Gathers every product of one previous order so they can be added to the basket in bulk. The
 * owner calls InitializeController first; it subscribes to the provider's events and starts an
 * update unless one is already running. Each completed update re-enters
 * GettingAllProductsForBulkAdd, which asks for the next page while the provider says more pages
 * exist. Once paging stops, the collected list goes to the bulk-add interface, and a provider
 * error reports failure through the same interface instead.
 */
using System;

using MonoTouch.Foundation;
using MonoTouch.UIKit;
using CCube.Core.ActionVOs;
using Galtatia.Common.Providers;
using Grocery.Common;
using System.Collections.Generic;
using CCube.Grocery.Entity.Tactical;
using BugSense;

namespace Grocery.iOS
{
	public class BulkAddOrderViewController : UIViewController
	{
		public BulkAddOrderViewController(PreviousOrderProvider provider, IBulkAddOrderInterface bulkAddInterface)
            : base("BulkAddOrderViewController", null)
        {
			previousOrderProvider = provider;
			bulkAddOrderInterface = bulkAddInterface;
        }

		public void InitializeController()
		{
			// Subscribing before Update means the first ProviderUpdated event cannot be missed.
			UpdateProviderHandlers(true);

			if (previousOrderProvider.State() != ProviderState.Updating)
			{
				previousOrderProvider.Update(false);
			}
		}

		public void AddProductsToBasket()
		{
			GettingAllProductsForBulkAdd();
		}

		public Boolean CheckPageAvailability()
		{
			return previousOrderProvider.ShouldPage();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// This must run before the provider is nulled, because UpdateProviderHandlers does
				// nothing when the provider is null and the handlers would stay attached.
				UpdateProviderHandlers(false);
				previousOrderProvider = null;
			}
			base.Dispose(disposing);

		}

		private void UpdateProviderHandlers(bool add)
		{
			// The flag makes repeated calls idempotent, so calling InitializeController twice does
			// not attach the handlers twice.
			if (previousOrderProvider != null && providerHandlersAdded != add)
			{
				if (add)
				{
					previousOrderProvider.ProviderUpdated += HandleProviderUpdated;
					previousOrderProvider.ProviderUpdateError += HandleProviderUpdateError;
				}
				else
				{
					previousOrderProvider.ProviderUpdated -= HandleProviderUpdated;
					previousOrderProvider.ProviderUpdateError -= HandleProviderUpdateError;
				}

				providerHandlersAdded = add;
			}
		}

		protected void HandleProviderUpdated(ActionResponse response)
		{
			GettingAllProductsForBulkAdd();
		}

		public void GettingAllProductsForBulkAdd()
		{
			// Each LoadNextPage leads back here through HandleProviderUpdated, so this loop ends
			// only when ShouldPage returns false.
			if (previousOrderProvider.ShouldPage())
			{
				previousOrderProvider.LoadNextPage();
			}
			else
			{
				// The `as` cast yields null when ProductList is not a List<ProductEntity>, and
				// that null is passed on as is.
				List<ProductEntity> productEntityList = previousOrderProvider.ProductList() as List<ProductEntity>;
				bulkAddOrderInterface.DidFinishOfCollectOrderProductList(productEntityList);
			}
		}

		protected void HandleProviderUpdateError(ActionResponse response)
		{
			bulkAddOrderInterface.DidFailOfCollectOrderProductList();
		}

        PreviousOrderProvider previousOrderProvider = null;
		IBulkAddOrderInterface bulkAddOrderInterface = null;
		private Boolean providerHandlersAdded = false;
	}
}
