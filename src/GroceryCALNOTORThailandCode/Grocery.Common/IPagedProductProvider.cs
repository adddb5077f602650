/*
 * Product provider with paging: page indexes, page and product counts, and next-page loading.
 */
namespace Grocery.Common
{
	public interface IPagedProductProvider : IProductProvider
	{
		int CurrentPage();
		int UpdatingPage();
		int TotalPageCount();
		int PageProductCount();
		int TotalProductCount();
		bool LoadNextPage();
		bool ShouldPage();
	}
}
