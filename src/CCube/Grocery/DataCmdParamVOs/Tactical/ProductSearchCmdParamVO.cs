/*
 * Holds a search term and a page number. IsBarCodeSearch stays false unless it is set after
 * construction, and marks the term as a barcode.
 */
using System;
using System.Collections.Generic;

using CCube.Grocery.Common.DataCmdParamVOs.Tactical;

namespace CCube.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Searches the products by name or barcode.
	/// </summary>
	public class ProductSearchCmdParamVO : FilterCommandParamBase
	{
		/// <summary>
		/// Page goes to the inherited property.
		/// </summary>
		public ProductSearchCmdParamVO(string searchTerm, int page)
		{
			SearchTerm = searchTerm;
			Page = page;
		}

		public string SearchTerm { get; set; }

		public bool IsBarCodeSearch { get; set; }
	}
}
