namespace Grocery.Dashboard
{
	/// <summary>
	/// Indicates which product has been selected.
	/// </summary>
	public interface IFavouritesCarouselSelectionDelegate
	{
		/// <summary>
		///  Selected item at index
		/// </summary>
		/// <param name = "index">index of selected carousel item</param>
		void DisplayPdpViewForProductAtIndex (int index);

		/// <summary>
		/// Displays the details of the current product.
		/// </summary>
		void DisplayCurrentProductDetails ();
	}
}
