/*
 * Provider that returns the special-offers menu as a list of entities.
 */
using CCube.Grocery.Entity.Tactical;
using System.Collections.Generic;
using Galtatia.Common.Providers;

namespace Grocery.Common
{
	public interface IOffersMenuProvider : IProvider
	{
		List<ListSpecialOffersMenuEntity> MenuItems();
	}
}
