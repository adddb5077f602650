/*
 * Two special-offers menu contracts: one receives a chosen menu title and id, and the other reads
 * menu entries by index.
 */
using CCube.Grocery.Entity.Tactical;

namespace Grocery.iOS
{
	public interface ISpecialOffersMenuDelegate
	{
		void OfferMenuSelected(string menuTitle, string menuId);
	}

	public interface ISpecialOffersTableView
	{
		void SpecialOfferMenuSelectedWithIndex(int index);
		int SpecialOfferMenuCount();
		ListSpecialOffersMenuEntity SpecialOfferMenuWithIndex(int index);
	}
}
