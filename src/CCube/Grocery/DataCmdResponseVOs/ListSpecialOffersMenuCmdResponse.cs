/*
 * Returns the special offers menu entries, with the facet categories that go alongside them.
 */
using System;
using System.Collections.Generic;

using CCube.Core.DataCmdResponseVOs;
using CCube.Grocery.Entity.Tactical;

namespace CCube.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// The special offers menu.
	/// </summary>
	public class ListSpecialOffersMenuCmdResponse : DataResponse
	{
		public List<ListSpecialOffersMenuEntity> ListSpecialOffersMenuList { get; set; }

		/// <summary>
		/// This class derives straight from DataResponse, so it holds its facets itself.
		/// </summary>
		public List<FacetCategoryEntity> Facets { get; set; }
	}
}
