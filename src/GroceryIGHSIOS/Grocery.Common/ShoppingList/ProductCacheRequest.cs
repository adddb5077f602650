/*
 * Fetches the details of one product and re-raises the provider's updating, updated and error
 * events as ProductCacheHandler events that carry the provider's request id, so a caller tracking
 * several requests can tell them apart. The constructor builds a ProductDetailProvider from an
 * entity that holds only the product id and subscribes to it. UpdateCacheRequest starts the fetch,
 * CancelProductCacheReqest unsubscribes and then cancels, and Product returns the detail once it
 * is available.
 */
using System;

using CCube.Core.Logger;
using CCube.Core.Common;


using Galtatia.Common.Providers;

using CCube.Core.ActionVOs;

using CCube.Grocery.Entity.Tactical;







namespace Grocery.Common
{
	public class ProductCacheRequest
	{
		string productId;

		public event ProductCacheHandler ProductCacheUpdated;
		public event ProductCacheHandler ProductCacheUpdating;
		public event ProductCacheHandler ProductCacheUpdateError;

		/// <summary>
		/// Records whether handlers are attached, so attaching and detaching each happen at most
		/// once in a row.
		/// </summary>
		bool providerHandlersAdded = false;

		ProductDetailProvider productDetailProvider = null;

		public ProductCacheRequest (string productId)
		{
			this.productId = productId;

			var productEntity = new ProductEntity ();
			productEntity.ProductId = this.productId;
			productDetailProvider = new ProductDetailProvider (productEntity);

			AddProviderHandlers (true);
		}

		// get id from provider;
		public int RequestId
		{
			get
			{
				if (productDetailProvider != null)
				{
					return productDetailProvider.RequestId();
				}
				// -1 is returned when there is no provider.
				return -1;
			}

		}

		// call through provider
		public void UpdateCacheRequest ()
		{
			productDetailProvider.Update(true);
		}

		// forward provider events with the request id

		void HandleProviderUpdateError (ActionResponse response)
		{
			OnProductCacheUpdateError (RequestId);
		}

		void HandleProviderUpdated (ActionResponse response)
		{
			OnProductCacheUpdated (RequestId);
		}

		void HandleProviderUpdating ()
		{
			OnProductCacheUpdating (RequestId);
		}

		void AddProviderHandlers (bool addHandlers)
		{
			// The method acts only when the requested state differs from the current one, so
			// repeated calls do not subscribe twice or unsubscribe handlers that are not attached.
			if (productDetailProvider != null && providerHandlersAdded != addHandlers)
			{
				if (addHandlers)
				{
					productDetailProvider.ProviderUpdated += HandleProviderUpdated;
					productDetailProvider.ProviderUpdating += HandleProviderUpdating;
					productDetailProvider.ProviderUpdateError += HandleProviderUpdateError;
				}
				else
				{
					productDetailProvider.ProviderUpdated -= HandleProviderUpdated;
					productDetailProvider.ProviderUpdating -= HandleProviderUpdating;
					productDetailProvider.ProviderUpdateError -= HandleProviderUpdateError;
				}

				providerHandlersAdded = addHandlers;
			}
		}

		#region EventHandlers
		void OnProductCacheUpdating(int requestId)
		{
			// Subscriber exceptions are logged and swallowed so they do not propagate back into
			// the provider's event.
			if (ProductCacheUpdating != null)
			{
				try
				{
					ProductCacheUpdating (requestId);
				}
				catch (Exception ex)
				{
					CoreContext.CoreContextManager.Logger.LogMessage (LogTypes.Error, LogLevels.Standard, string.Format ("*** Exception in ProductCacheRequest ProductCacheUpdating : {0}", ex.Message));
				}
			}
		}
		void OnProductCacheUpdated(int requestId)
		{
			if (ProductCacheUpdated != null)
			{
				try
				{
					ProductCacheUpdated (requestId);
				}
				catch (Exception ex)
				{
					CoreContext.CoreContextManager.Logger.LogMessage (LogTypes.Error, LogLevels.Standard, string.Format ("*** Exception in ProductCacheRequest ProductCacheUpdated : {0}", ex.Message));
				}
			}
		}
		void OnProductCacheUpdateError(int requestId)
		{
			if (ProductCacheUpdateError != null)
			{
				try
				{
					ProductCacheUpdateError (requestId);
				}
				catch (Exception ex)
				{
					CoreContext.CoreContextManager.Logger.LogMessage (LogTypes.Error, LogLevels.Standard, string.Format ("*** Exception in ProductCacheRequest ProductCacheUpdateError : {0}", ex.Message));
				}
			}
		}
		#endregion


		// caller can cancel any intending request
		public void CancelProductCacheReqest ()
		{
			if (productDetailProvider != null)
			{
				// Detaching first means nothing the provider raises during or after cancelling is
				// forwarded to this request's listeners.
				AddProviderHandlers (false);
				productDetailProvider.Cancel();
			}
		}

		public ProductEntity Product ()
		{
			// Returns null until the provider reports that the detail is available.
			if (productDetailProvider.IsProductDetailAvaialable ())
			{
				return productDetailProvider.ProductDetail ();
			}
			return null;
		}
	}
}
