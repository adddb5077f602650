using System;
using System.Collections.Generic;

using CCube.Core.DataCmdResponseVOs;
using CCube.Grocery.Entity.Tactical;

namespace CCube.Grocery.Common.DataCmdResponseVOs
{
	/// <summary>
	/// Answer of an action that lists products a page at a time: which page it is and the filters that apply to the products.
	/// </summary>
	public class FilterCmdResponseBase : DataResponse
	{
		private PageInformationEntity pageInformation;

		public FilterCmdResponseBase()
		{
		}

		public FilterCmdResponseBase(int statusCode, string statusInfo, DataStatus dataStatus, List<FacetCategoryEntity> facets, PageInformationEntity pageInformation)
			: base(statusCode, statusInfo)
		{
			DataStatus = dataStatus;
			Facets = facets;
			PageInformation = pageInformation;
		}

		/// <summary>
		/// Which page this is, of how many; setting it sets the page numbers and counts.
		/// </summary>
		public PageInformationEntity PageInformation
		{
			get
			{
				return pageInformation;
			}
			set
			{
				pageInformation = value;
				if (value != null)
				{
					PageNumber = value.PageNo;
					TotalPageCount = value.PageCount;
					PageProductCount = value.Count;
					TotalProductCount = value.TotalCount;
				}
			}
		}

		public int PageNumber { get; set; }

		public int TotalPageCount { get; set; }

		public int PageProductCount { get; set; }

		public int TotalProductCount { get; set; }

		public List<FacetCategoryEntity> Facets { get; set; }

		public bool IsFavouritesFilterAvailable { get; set; }

		public bool IsFavouritesFilterApplicable { get; set; }

		public bool IsNewProductFilterAvailable { get; set; }

		public bool IsNewProductFilterApplicable { get; set; }

		public bool IsSpecialOffersFilterAvailable { get; set; }

		public bool IsSpecialOffersFilterApplicable { get; set; }

		public string FavouritesFilterExpression { get; set; }

		public string NewProductsFilterExpression { get; set; }

		public string FilterBySpecialOfferNumber { get; set; }
	}
}
