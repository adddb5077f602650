/*
 * Returns the products that match a search, and passes the status, facets and paging to
 * FilterCmdResponseBase.
 */
using System;
using System.Collections.Generic;

using CCube.Core.DataCmdResponseVOs;
using CCube.Grocery.Common.DataCmdResponseVOs;
using CCube.Grocery.Entity.Tactical;

namespace CCube.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// The products that match a search.
	/// </summary>
	public class ProductSearchCmdResponse : FilterCmdResponseBase
	{
		public ProductSearchCmdResponse()
		{
		}

		/// <summary>
		/// Takes page information before facets, but hands them to the base in facets-then-page
		/// order.
		/// </summary>
		public ProductSearchCmdResponse(int statusCode, string statusInfo, DataStatus dataStatus, IEnumerable<ProductEntity> productList, PageInformationEntity pageInformation, List<FacetCategoryEntity> facets)
			: base(statusCode, statusInfo, dataStatus, facets, pageInformation)
		{
			// Copies the sequence into a new list. A null input stays null instead of becoming
			// empty.
			ProductList = productList == null ? null : new List<ProductEntity>(productList);
		}

		public List<ProductEntity> ProductList { get; set; }
	}
}
