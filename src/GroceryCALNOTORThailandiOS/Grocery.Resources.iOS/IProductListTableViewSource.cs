/*
 * Product list table contract: row data, product and offer selection, per-row refresh, and a
 * catch-weight list shown at a y position, with weights read and stored by product id.
 */
using CCube.Grocery.Entity.Tactical;
using System.Collections.Generic;

namespace Grocery.iOS
{
	public interface IProductListTableViewSource
	{
		int GetTableDataCount();
		List<ProductEntity> ProductList();
		void ProductSelected(int index);
		void OfferSelected(string productID);
		bool IsProductDownloaded();
		void UpdateTableViewCellWithIndex(int index);
		void ShowCatchWeightList(float yAxis,string productID);
		void HideCatchWeightList();
		float getCatchWeightForProductID(string productID);
		void UpdateDictionaryWithValue (string productID,float catchWeight);
	}
}
