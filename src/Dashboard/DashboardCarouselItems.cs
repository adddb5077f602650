/*
 * Fills the dashboard's favourites carousel. A favourites product provider is asked to update, and
 * its success or error events become calls on a displayer. On success the provider's product list
 * is filtered, shuffled and cut to at most twenty items, preferring products not already in the
 * basket. Callers register for events before sending the request and unregister afterwards. The
 * displayer falls back to a shared no-op instance, so events can fire when no displayer is set.
 */
using System.Linq;
using System.Collections.Generic;
using Grocery.Common;
using CCube.Grocery.Entity.Tactical;
using Galtatia.Common.Providers;
using CCube.Core.ActionVOs;
using System;

namespace Grocery.Dashboard
{
	class DashboardCarouselItems
	{
        const int CAROUSEL_ITEMS_TO_TAKE = 20;
		const int MIN_CAROUSEL_ITEMS = 10;

        private readonly IProductProvider favouritesProvider;

	    static readonly NoOpDashboardCarouselItemDisplayer NO_OP_LISTENER = new NoOpDashboardCarouselItemDisplayer ();
		IDashboardCarouselItemDisplayer dashboardCarouselItemDisplayer;
        private readonly List<ProductEntity> carouselItems = new List<ProductEntity>();

		/// <summary>
		/// Takes the favourites provider from the grocery controller resolved in the container, so
		/// container registration must have run first.
		/// </summary>
		public DashboardCarouselItems(IDashboardCarouselItemDisplayer dashboardCarouselItemDisplayer)
			: this (GroceryIOC.Resolve<IGroceryController>().FavouritesProvider(), dashboardCarouselItemDisplayer)
		{ }

		public DashboardCarouselItems (IProductProvider favouritesProvider) 
			:this (favouritesProvider, NO_OP_LISTENER)
		{  }

		public DashboardCarouselItems (IProductProvider favouritesProvider, IDashboardCarouselItemDisplayer _dashboardCarouselItemDisplayer) 
		{
			this.favouritesProvider = favouritesProvider; 
			this.dashboardCarouselItemDisplayer = _dashboardCarouselItemDisplayer;
		}

		public void SendFavouritesReq(bool forceApi = false)
		{
            favouritesProvider.Update(forceApi);
		}

		public void RegisterForEvents()
		{
			favouritesProvider.ProviderUpdated += FavouritesProviderUpdated;
			favouritesProvider.ProviderUpdateError += FavouritesProviderError;
		}

		public void UnregisterForEvents()
		{
			favouritesProvider.ProviderUpdated -= FavouritesProviderUpdated;
			favouritesProvider.ProviderUpdateError -= FavouritesProviderError;
		}

		public IDashboardCarouselItemDisplayer DashboardCarouselItemDisplayer {
			get { return dashboardCarouselItemDisplayer; }
			// A null displayer is swapped for the no-op one, so the Fire methods never need a null
			// check.
			set { dashboardCarouselItemDisplayer = value != null ? value : NO_OP_LISTENER; }
		}

		/// <summary>
		/// Removes unavailable and why-not-try products from the passed list itself, then shuffles
		/// it. It picks from products not in the basket unless fewer than ten remain; in that case
		/// the whole shuffled list is used, with basket items sorted last. For example, fifteen
		/// products with six outside the basket yields all fifteen, those six first. The picks are
		/// also appended to carouselItems.
		/// </summary>
		private List<ProductEntity> UpdateCarouselItemsWithProducts(List<ProductEntity> productItems)
		{
			var rnd = new Random();
			productItems.RemoveAll(p => ShouldRemoveProductFromCarousel(p));

            var randomisedList = productItems.OrderBy(p => rnd.Next()).ToList();

			var productsNotInBasket = randomisedList.Where(p => !ProductInBasket(p)).ToList();
            var availableProducts = (productsNotInBasket.Count < MIN_CAROUSEL_ITEMS) ? randomisedList : productsNotInBasket;
			var pickProducts = availableProducts.OrderBy(p => ProductInBasket(p)).Take(CAROUSEL_ITEMS_TO_TAKE).ToList();

			carouselItems.AddRange(pickProducts);
			return pickProducts;
		}

		private bool ShouldRemoveProductFromCarousel (ProductEntity product)
		{
			return !product.IsAvailable || product.IsWhyNotTry;
		}

		private bool ProductInBasket(ProductEntity product)
		{
			// Resolves the basket controller on every call, so each product check reads the
			// basket's current lines.
			List<BasketLineItemEntity> basketItems = (List<BasketLineItemEntity>)GroceryIOC.Resolve<IBasketController>().BasketItems();
			var matchingProducts = basketItems.FindAll(i => i.ProductId.Equals(product.ProductId));

			return matchingProducts.Count > 0;
		}

		#region Private

		private void FavouritesProviderUpdated(ActionResponse response)
		{
            if (response.ResponseVO.StatusCode == 0) 
            {
                if (response.ResponseVO != null)
                {
                    var products = favouritesProvider.ProductList().ToList();
                    List<ProductEntity> newCarouselItems = UpdateCarouselItemsWithProducts(products);
                    FireUpdateProducts(newCarouselItems);
                }
			} else {
				FireFetchProductsFailed ();
			}
		}


		private void FavouritesProviderError (ActionResponse response)
		{
			// A no-data error is shown as an empty carousel rather than as a failure.
			if (response.ResponseVO.StatusCode == (int)Errors.ERROR_CCUBE_NODATA) {
				FireUpdateProducts (new List<ProductEntity> ());
			} else {
				FireFetchProductsFailed ();
			}
		}

		private void FireUpdateProducts (List<ProductEntity> products)
		{
			dashboardCarouselItemDisplayer.AddProducts (products);
		}

		private void FireFetchProductsFailed ()
		{
			this.dashboardCarouselItemDisplayer.FetchProductsFailed ();
		}

        #endregion
    }
}
