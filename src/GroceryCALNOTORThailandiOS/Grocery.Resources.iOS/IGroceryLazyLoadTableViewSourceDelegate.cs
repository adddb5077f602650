/*
 * Lazy-loading table source contract: a row count and a next-page request.
 */
namespace Grocery.iOS
{
	public interface IGroceryLazyLoadTableViewSourceDelegate
	{
		int GetTableDataCount();
		void SendNextPageRequest();
	}
}
