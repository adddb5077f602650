/*
 * Feeds an iCarousel from a list of products: the item count comes from the list, and each
 * requested view is created or reused, loaded with its product's image, sized by whether it is the
 * carousel's current item, and given an offer or new banner.
 */
using System.Collections.Generic;
using I2H_ICarousel;
using MonoTouch.UIKit;
using CCube.Grocery.Entity.Tactical;
using System.Drawing;
using Grocery;



namespace Grocery.Dashboard

{
    public class FavouritesCarouselDataSource : ICarouselDataSource
    {
		List<ProductEntity> tableItems;
		const string OfferBannerImagePath = "Images/PLP/offer_label.png";
		const string NewBannerImagePath = "Images/PLP/new_label.png";
		
		public FavouritesCarouselDataSource(List<ProductEntity> items)
		{
			tableItems = items;
		}

		public List<ProductEntity> TableItems 
		{
			get
			{
				return tableItems;
			}
			set
			{
				tableItems = value;
			}
		}
		public override uint NumberOfItemsInCarousel(iCarousel carousel)
		{
			return (uint)tableItems.Count;
		}

        public override UIView CarouselViewForItemAtIndexReusingView(iCarousel carousel, uint index, UIView view)
        {
			var product = tableItems[(int)index];

			// The carousel passes null when it has no view to reuse; a reused view must be a
			// FavouritesCarouselItemView or the cast below throws.
			if (view == null)
			{
				view = new FavouritesCarouselItemView();
				view.Frame = new RectangleF(0, 0, 75, 75);
				
			}
			
			FavouritesCarouselItemView itemView = (FavouritesCarouselItemView)view;
			
			itemView.LoadImageForItem (product);
			
			// The current item fills the 75-point frame, while other items are inset 5 points on
			// each side to 65x65, with the banner moved to match.
			if (carousel.CurrentItemIndex == index)
			{
				itemView.productImageView.Frame = new RectangleF(0, 0, 75, 75);
				itemView.OfferOrNewImageView.Frame = new RectangleF(0, 0, 45, 45);
			}
			else
			{
				itemView.productImageView.Frame = new RectangleF(5, 5, 65, 65);
				itemView.OfferOrNewImageView.Frame = new RectangleF(5, 5, 45, 45);
			}
			
			itemView.ClipsToBounds = true;

			var offerPromotion = product.OfferPromotion;
			
			// An offer banner wins over the new banner when both apply.
			if (!string.IsNullOrEmpty (offerPromotion))
			{
				itemView.OfferOrNewImageView.Hidden =  false;
				itemView.OfferOrNewImageView.Image = UIImage.FromBundle(Grocery.iOS.ImageLocaleHelper.FilenameForLocale(OfferBannerImagePath));
			}
			else if (product.IsProductNew == true)
			{
				itemView.OfferOrNewImageView.Hidden = false;
				itemView.OfferOrNewImageView.Image = UIImage.FromBundle(NewBannerImagePath); 
			}
			else
			{
				// A reused view may still show an earlier product's banner, so it is hidden when
				// neither applies.
				itemView.OfferOrNewImageView.Hidden = true;
			}
			return view;
        }
    }
}
