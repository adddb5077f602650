/*
 * Handles the favourites carousel's callbacks: it tunes spacing and wrapping, opens product
 * details only when the centred item is tapped, and on a change of centred item shrinks the
 * previous view, enlarges the new one and asks the selection delegate to show the current product.
 */
using I2H_ICarousel;
using Grocery;

namespace Grocery.Dashboard
{
    public class FavouritesCarouselDelegate : ICarouselDelegate
    {
        private IFavouritesCarouselSelectionDelegate favouritesCarouselSelectionDelegate;
		/// <summary>
		/// Index of the item last enlarged, so it can be shrunk when the centred item changes;
		/// starts at the first item.
		/// </summary>
		int selectedIndex = 0;
		
		public FavouritesCarouselDelegate (IFavouritesCarouselSelectionDelegate FavouritesCarouselSelectionDelegate)
		{
			favouritesCarouselSelectionDelegate = FavouritesCarouselSelectionDelegate;
		}

        public override void CarouselDidScroll(iCarousel carousel)
        {
            
        }

        public override float CarouselValueForOptionWithDefault(iCarousel carousel, int option, float value)
        {
			// Spacing is widened by a tenth, so a default of 1.0 becomes 1.1; wrapping is switched
			// on and the offset multiplier is fixed at 1.
			if (option == (int)CarouselOptions.CarouselOptionSpacing)
			{
				return value * 1.1f;
			}
			else if (option == (int)CarouselOptions.CarouselOptionWrap)
			{
				return 1;
			}
			else if (option == (int)CarouselOptions.CarouselOptionOffsetMultiplier)
			{
				return 1;
			}
			return value;
        }
		
		public override void CarouselDidSelectItemAtIndex(iCarousel carousel, int index)
        {
            if (index == carousel.CurrentItemIndex)
			{
				favouritesCarouselSelectionDelegate.DisplayPdpViewForProductAtIndex(index);
				
			}
        }

        public override void CarouselCurrentItemIndexDidChange(iCarousel carousel)
        {
			if ((FavouritesCarouselItemView)carousel.ItemViewAtIndex (selectedIndex) != null)
			{
				((FavouritesCarouselItemView)carousel.ItemViewAtIndex (selectedIndex)).ResetSize(false);
				selectedIndex = carousel.CurrentItemIndex;
				((FavouritesCarouselItemView)carousel.ItemViewAtIndex (selectedIndex)).ResetSize(true);

				favouritesCarouselSelectionDelegate.DisplayCurrentProductDetails();
			}
			else
			{
				// With no view for the previous index, only the index moves on, and the check
				// below decides whether the new item is enlarged.
				selectedIndex = carousel.CurrentItemIndex;
			}
			if ((FavouritesCarouselItemView)carousel.ItemViewAtIndex (selectedIndex) != null)
			{

				((FavouritesCarouselItemView)carousel.ItemViewAtIndex (selectedIndex)).ResetSize(false);
				selectedIndex = carousel.CurrentItemIndex;
				((FavouritesCarouselItemView)carousel.ItemViewAtIndex (selectedIndex)).ResetSize(true);
				
				favouritesCarouselSelectionDelegate.DisplayCurrentProductDetails();
			}

        }
    }
}
