using System;

namespace Grocery.Common
{
	/// <summary>
	/// The filters the customer has chosen for a product list.
	/// </summary>
	public interface IFilterSelectedState
	{
		void Initialise(IFilterSelectedState selectedState);
		bool Equals(IFilterSelectedState selectedState);
	}
}
