/*
 * Basket table source contract: line items by count and index, add and remove by product id,
 * message sizing and presence per row, and product detail. It also covers substitution and
 * picker-note pop-ups anchored at a rectangle, scroll offsets, and the surcharge header and
 * information screen.
 */
using System.Drawing;
using CCube.Grocery.Entity.Tactical;

namespace Grocery.iOS
{
	public interface IBasketTableViewSourceInterface
	{
		void AddButtonPressed(string productId);
		void RemoveButtonPressed(string productId);
		int GetBasketItemsCount();
		bool IsBasketItemsProductsDownloaded();
		BasketLineItemEntity GetBasketItemForIndex(int index);
		void ShowProductDetailForIndex(int index);
		void Scrolled(float lastOffset, float newOffset);
		SizeF GetLabelSizeForBasketItemMessageAtIndex(int index);
		bool IsMessageNotExistAtIndex(int index);
		void ShowSubstitutionPopUP (BasketLineItemEntity product, RectangleF position,int index);
		void ShowPickerNotePopUP (BasketLineItemEntity product, RectangleF position, int index);
		bool ShouldShowSurcharge();
		string SurchargeHeaderText();
		void PushSurchargeInformationViewController();
	}
}
