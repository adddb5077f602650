/*
 * Gives an IDashboardCarouselItemDisplayer that ignores both products and fetch failures, for
 * callers that need one but show nothing.
 */
using System.Collections.Generic;
using CCube.Grocery.Entity.Tactical;
using Grocery.Common;

namespace Grocery.Dashboard
{
	public class NoOpDashboardCarouselItemDisplayer : IDashboardCarouselItemDisplayer
    {
		#region IDashboardCarouselItemDisplayer
		public void AddProducts(List<ProductEntity> productList)
        {
        }

        public void FetchProductsFailed()
        {

        }
        #endregion

    }
}
