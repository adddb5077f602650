/*
 * Exposes the favourites and usuals providers and the ProviderState of each.
 */
using Galtatia.Common.Providers;
using Grocery.Common;

namespace Grocery.iOS
{
	public interface IFavouritesUsualsStatusChangeDelegate
	{
		ProviderState FavouritesProviderState();
		ProviderState UsualsProviderState();
		FavouritesProvider FavouritesDataProvider();
		UsualsProvider UsualsDataProvider();
	}
}
