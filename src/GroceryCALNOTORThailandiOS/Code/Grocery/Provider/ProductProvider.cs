/*
 * Keeps an in-memory list of products, loaded by a concrete subclass, in step with basket and
 * product-cache changes. The constructor subscribes to the basket controller and
 * ProductCacheManager, and CleanUp detaches those handlers; until then those sources hold
 * references to this provider. When a cached product changes, every row with the same ProductId
 * gets its add, delete and message fields copied and raises ProviderItemUpdated with that row's
 * index. Basket item changes raise the same event without copying anything. A completed load marks
 * data available and runs the registered product transformer over the list before the base class
 * notifies listeners.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CCube.Core.ActionVOs;
using CCube.Core.Common.CoreContext;
using CCube.Core.Logger;
using CCube.Grocery.Entity.Tactical;
using Galtatia.Common.Providers;

namespace Grocery.Common
{
	public abstract class ProductProvider : EntityListProvider<ProductEntity>,  IProductProvider
	{
		#region Instance variables and properties
		/// <summary>
		/// Backing delegates for the three public events. The custom accessors below swap them
		/// atomically, and the On* methods invoke them.
		/// </summary>
		private ProviderUpdateHandler pProductBasketHandler;
		private ProviderItemHandler pProductItemUpdatingHandler;
		private ProviderItemHandler pProductItemUpdatedHandler;

		/// <summary>
		/// Set to true by OnProviderUpdated and back to false by Reset; IsDataAvailable reports it.
		/// </summary>
		protected bool isDataAvailable = false;
		
		/// <summary>
		/// Fixed at construction and reported by IncludeOffers.
		/// </summary>
		protected bool includeOffers = false;

		/// <summary>
		/// Alias over the base class's entityList, so assigning here replaces the list the base
		/// class works with.
		/// </summary>
		protected List<ProductEntity> productList
		{
			get { return this.entityList; }
			set { entityList = value; }
		}

		/// <summary>
		/// Occurs when [provider basket refresh].
		/// </summary>
		public event ProviderUpdateHandler ProviderBasketRefresh
		{
			add
			{
				ProviderUpdateHandler handler = this.pProductBasketHandler;
				ProviderUpdateHandler handler2;
				do
				{
					handler2 = handler;
					// Retries until CompareExchange confirms that no other thread changed the
					// delegate between the read and the swap, so concurrent subscribes are not
					// lost.
					handler = System.Threading.Interlocked.CompareExchange(ref this.pProductBasketHandler, (ProviderUpdateHandler)Delegate.Combine(handler2, value), handler);
				}
				while (handler != handler2);
			}
			remove
			{
				ProviderUpdateHandler handler = this.pProductBasketHandler;
				ProviderUpdateHandler handler2;
				do
				{
					handler2 = handler;
					// Same compare-and-swap loop, removing instead of combining.
					handler = System.Threading.Interlocked.CompareExchange(ref this.pProductBasketHandler, (ProviderUpdateHandler)Delegate.Remove(handler2, value), handler);
				}
				while (handler != handler2);
			}
		}

		/// <summary>
		/// Occurs when [provider item updating].
		/// </summary>
		public event ProviderItemHandler ProviderItemUpdating
		{
			add
			{
				ProviderItemHandler handler = this.pProductItemUpdatingHandler;
				ProviderItemHandler handler2;
				do
				{
					handler2 = handler;
					handler = System.Threading.Interlocked.CompareExchange(ref this.pProductItemUpdatingHandler, (ProviderItemHandler)Delegate.Combine(handler2, value), handler);
				}
				while (handler != handler2);
			}
			remove
			{
				ProviderItemHandler handler = this.pProductItemUpdatingHandler;
				ProviderItemHandler handler2;
				do
				{
					handler2 = handler;
					handler = System.Threading.Interlocked.CompareExchange(ref this.pProductItemUpdatingHandler, (ProviderItemHandler)Delegate.Remove(handler2, value), handler);
				}
				while (handler != handler2);
			}
		}

		/// <summary>
		/// Occurs when [provider item updated].
		/// </summary>
		public event ProviderItemHandler ProviderItemUpdated
		{
			add
			{
				ProviderItemHandler handler = this.pProductItemUpdatedHandler;
				ProviderItemHandler handler2;
				do
				{
					handler2 = handler;
					handler = System.Threading.Interlocked.CompareExchange(ref this.pProductItemUpdatedHandler, (ProviderItemHandler)Delegate.Combine(handler2, value), handler);
				}
				while (handler != handler2);
			}
			remove
			{
				ProviderItemHandler handler = this.pProductItemUpdatedHandler;
				ProviderItemHandler handler2;
				do
				{
					handler2 = handler;
					handler = System.Threading.Interlocked.CompareExchange(ref this.pProductItemUpdatedHandler, (ProviderItemHandler)Delegate.Remove(handler2, value), handler);
				}
				while (handler != handler2);
			}
		}
		#endregion
		
		#region Constructors
		
		protected ProductProvider(bool includeOffers)
		{
			this.includeOffers = includeOffers;

			//Register to IBasketController broadcasts
			var basketController = GroceryIOC.Resolve<IBasketController>();
			// BasketItemUpdated and BasketItemUpdating both route to HandleBasketItemUpdated, so
			// either one raises ProviderItemUpdated for matching rows.
			basketController.BasketItemsUpdated += new BasketUpdateHandler(HandleBasketItemsUpdated);
			basketController.BasketItemUpdated += new BasketItemUpdatedHandler(HandleBasketItemUpdated);
			basketController.BasketItemUpdating += new BasketItemUpdatedHandler(HandleBasketItemUpdated);

			ProductCacheManager.Instance.ProductCacheItemUpdated += new ProductItemCacheHandler(HandleProductCacheItemUpdated);
		}
		
		#endregion
		
		#region Public methods

		/// <summary>
		/// Removes the handlers attached in the constructor. They come off only the basket
		/// controller instance the container returns at this point.
		/// </summary>
		public virtual void CleanUp()
		{
			//UnRegister To IBasketController broadcasts
			var basketController = GroceryIOC.Resolve<IBasketController>();
			basketController.BasketItemsUpdated -= HandleBasketItemsUpdated;
			basketController.BasketItemUpdated -= HandleBasketItemUpdated;
			basketController.BasketItemUpdating -= HandleBasketItemUpdated;

			ProductCacheManager.Instance.ProductCacheItemUpdated -= HandleProductCacheItemUpdated;

		}

		/// <summary>
		/// Raises ProviderItemUpdated once for each row whose ProductId matches, because the same
		/// product can appear more than once. For ids [A, B, A] and A: index 0 is raised, then the
		/// search resumes at 1 and finds 2. Index 2 is the last one, so the loop breaks.
		/// </summary>
		private void HandleBasketItemUpdated(string productId)
		{
			int index = -1;

			if (this.ProductCount() > 0)
			{
				do
				{
					if (index == -1) 
					{
						index = this.productList.FindIndex(i => i.ProductId == productId);
					} 
					else
					{
						// Stops when the last match is the final row, so FindIndex is never
						// started past the end of the list.
						if (index < this.productList.Count() - 1)
						{
							index = this.productList.FindIndex(index + 1, i => i.ProductId == productId);
						}
						else
						{
							break;
						}
					}

					if (index != -1)
					{
						this.OnProviderItemUpdated(index);
					}
				}
				while (index != -1);
			}
		}

		/// <summary>
		/// Passes the basket refresh response on to this provider's listeners unchanged.
		/// </summary>
		private void HandleBasketItemsUpdated(ActionResponse response)
		{
			this.OnProviderBasketRefresh(response);
		}

		/// <summary>
		/// Copies only AddEnabled, DeleteEnabled and Message from the cache entry into each
		/// matching row, then raises ProviderItemUpdated for that index. A null entry or an empty
		/// list does nothing.
		/// </summary>
		private void HandleProductCacheItemUpdated(ProductEntity updateProduct)
		{
			int index = -1;
			
			if (updateProduct != null && this.ProductCount() > 0)
			{
				do
				{
					if (index == -1) 
					{
						index = this.productList.FindIndex(i => i.ProductId == updateProduct.ProductId);
					} 
					else
					{
						if (index < this.productList.Count() - 1)
						{
							index = this.productList.FindIndex(index + 1, i => i.ProductId == updateProduct.ProductId);
						}
						else
						{
							break;
						}
					}
					
					if (index != -1)
					{
						var product = this.productList[index];
						product.AddEnabled = updateProduct.AddEnabled;
						product.DeleteEnabled = updateProduct.DeleteEnabled;
						product.Message = updateProduct.Message;
						this.OnProviderItemUpdated(index);
					}
				}
				while (index != -1);
			}
		}

        /// <summary>
        /// Keeps products that are available and not flagged IsWhyNotTry. The filter is lazy, and a
        /// null input gives null.
        /// </summary>
        protected static IEnumerable<ProductEntity> RemoveUnavailableWhyNotTryProducts(IEnumerable<ProductEntity> productList)
        {
            return productList?.Where((i) => i.IsAvailable && !i.IsWhyNotTry);
        }

		#endregion
		
		#region Protected methods
		
		/// <summary>
		/// Listener exceptions are caught and logged rather than rethrown into the caller. As with
		/// any multicast delegate, handlers after the one that throws are skipped.
		/// </summary>
		protected void OnProviderBasketRefresh(ActionResponse response)
		{
			if (this.pProductBasketHandler != null)
			{
				try
				{
					this.pProductBasketHandler(response);
				}
				catch (Exception ex)
				{
					CoreContextManager.Logger.LogMessage(LogTypes.Console, LogLevels.Error, 
						string.Format("*** Exception in ProductProvider ProviderBasketRefresh event :{0}", ex.Message));
				}
			}
		}
		
		/// <summary>
		/// Same catch-and-log handling as OnProviderBasketRefresh, passing the row index.
		/// </summary>
		protected void OnProviderItemUpdating(int index)
		{
			if (this.pProductItemUpdatingHandler != null)
			{
				try
				{
					this.pProductItemUpdatingHandler(index);
				}
				catch (Exception ex)
				{
					CoreContextManager.Logger.LogMessage(LogTypes.Console, LogLevels.Error, 
						string.Format("*** Exception in ProductProvider ProviderItemUpdating event :{0}", ex.Message));
				}
			}
		}

		protected void OnProviderItemUpdated(int index)
		{
			if (this.pProductItemUpdatedHandler != null)
			{
				try
				{
					this.pProductItemUpdatedHandler(index);
				}
				catch (Exception ex)
				{
					CoreContextManager.Logger.LogMessage(LogTypes.Console, LogLevels.Error, 
						string.Format("*** Exception in ProductProvider ProviderItemUpdated event :{0}", ex.Message));
				}
			}
		}
		
		/// <summary>
		/// Transforms the products before calling the base, so listeners notified there see the
		/// transformed list. A null transformer from the container skips that step.
		/// </summary>
		protected override void OnProviderUpdated(ActionResponse response)
		{
			this.isDataAvailable = true;

			IProductTransformer productTransformer = GroceryIOC.Resolve<IProductTransformer>();

			if (productTransformer != null)
			{
				productTransformer.TransformProducts(productList);
			}

			base.OnProviderUpdated(response);
		}
		
		#endregion
		
		#region IProductProvider implementation
		
		public bool IncludeOffers()
		{
			return this.includeOffers;
		}
		
		public IEnumerable<ProductEntity> ProductList()
		{
			return this.productList;
		}
		
		/// <summary>
		/// Returns the first row with the id, or null when there is no match or no list.
		/// </summary>
		public ProductEntity ProductWithId(string productId)
		{
			if (this.productList != null)
			{
				return this.productList.Where(i => i.ProductId == productId).FirstOrDefault();
			}
			
			return null;
		}
		
		public int ProductCount()
		{
			if (this.productList != null)
			{
				return this.productList.Count;
			}
			
			return 0;
		}
		
		public bool IsDataAvailable() 
		{
			return this.isDataAvailable;
		}
		
		/// <summary>
		/// Returns 0 while updating or when there are no products. Otherwise the basket's catch
		/// weight wins when it is non-zero, then the listed product's own CatchWeight is used, and
		/// 0 if the product is not listed.
		/// </summary>
		public float CatchWeightForProductWithId(string productId)
		{
			float catchWeight = 0;
			
			if (this.state != ProviderState.Updating && this.productList != null && this.productList.Count != 0)
			{
				float tempCatchWeight = GroceryIOC.Resolve<IBasketController>().CatchWeightForProductWithId(productId);
				
				if (tempCatchWeight != 0)
				{
					return tempCatchWeight;
				}
				
				ProductEntity product = this.productList.Where(i => i.ProductId == productId).FirstOrDefault();
				
				if (product != null)
				{
					catchWeight = product.CatchWeight;
				}
			}
			
			return catchWeight;
		}
		
		/// <summary>
		/// Reset this IProductProvider
		/// </summary>
		public override void Reset()
		{
			base.Reset();
			
			// Replaced with an empty list rather than null, so ProductCount reports 0 after a
			// reset.
			this.productList = new List<ProductEntity>();
			this.isDataAvailable = false;
		}
		
		#endregion
		
	}
}
