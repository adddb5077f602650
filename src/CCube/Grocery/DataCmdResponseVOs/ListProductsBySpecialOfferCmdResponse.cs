/*
 * Returns special-offer products together with the status, facets and page information, which go
 * to FilterCmdResponseBase.
 */
using System;
using System.Collections.Generic;

using CCube.Core.DataCmdResponseVOs;
using CCube.Grocery.Common.DataCmdResponseVOs;
using CCube.Grocery.Entity.Tactical;

namespace CCube.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// The products on special offer.
	/// </summary>
	public class ListProductsBySpecialOfferCmdResponse : FilterCmdResponseBase
	{
		public ListProductsBySpecialOfferCmdResponse()
		{
		}

		/// <summary>
		/// Takes facets before page information, the opposite order to ProductSearchCmdResponse's
		/// constructor.
		/// </summary>
		public ListProductsBySpecialOfferCmdResponse(int statusCode, string statusInfo, DataStatus dataStatus, IEnumerable<ProductEntity> listProductsEntity, List<FacetCategoryEntity> facets, PageInformationEntity pageInformation)
			: base(statusCode, statusInfo, dataStatus, facets, pageInformation)
		{
			// Copies the sequence into a new list. A null input stays null rather than becoming an
			// empty list.
			ListProductsEntity = listProductsEntity == null ? null : new List<ProductEntity>(listProductsEntity);
		}

		public List<ProductEntity> ListProductsEntity { get; set; }
	}
}
