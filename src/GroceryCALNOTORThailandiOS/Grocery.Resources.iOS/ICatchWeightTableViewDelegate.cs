/*
 * Supplies catch-weight options and receives the selected weight as a double.
 */
using System.Collections.Generic;
using CCube.Grocery.Entity.Tactical;

namespace Grocery.iOS
{
	public interface ICatchWeightTableViewDelegate
	{
		List<CatchWeight> GetCatchWeightList();
		void DidSelectCatchWeight(double catchWeight);
	}
}
