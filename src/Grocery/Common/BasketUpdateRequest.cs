/*
 * Collects per-product quantity changes into one batch and records the request id once the batch
 * is sent. Changes to the same product id are merged into a single item, and an item whose merged
 * quantity reaches zero is dropped.
 */
using System.Collections.Generic;
using System.Linq;

namespace Grocery.Common
{
    public class BasketUpdateItem
    {
        string productId;
        int quantity;

        public BasketUpdateItem(string productId, int quantity)
        {
            this.productId = productId;
            this.quantity = quantity;
        }

        public string ProductId { get { return productId; } }

        public int Quantity { get { return quantity; } }

        public void ChangeQuantity(int changeQuantity)
        {
            this.quantity = this.quantity + changeQuantity;
        }
    }

    public class BasketUpdateRequest
    {
        /// <summary>
        /// UpdateItems returns this list itself, so callers can change the batch directly.
        /// </summary>
        List<BasketUpdateItem> updateItems;
        int requestId = -1;

        public BasketUpdateRequest()
        {
            this.updateItems = new List<BasketUpdateItem>();
        }

        public List<BasketUpdateItem> UpdateItems { get { return updateItems; } }
        public int RequestId { get { return requestId; } }

        public void AddUpdate(string productId, int quantity)
        {
            // The product id is matched by exact string equality.
            var foundItem = updateItems.Where(i => i.ProductId == productId).FirstOrDefault();
            if (foundItem == null)
            {
                // A new item is added even when its first quantity is 0, because the zero check
                // runs only when merging.
                BasketUpdateItem addedItem = new BasketUpdateItem(productId, quantity);
                updateItems.Add(addedItem);
            }
            else
            {
                foundItem.ChangeQuantity(quantity);
                // For example, adding 2 and then -2 for one product leaves a net 0, so the item is
                // removed from the batch.
                if (foundItem.Quantity == 0)
                {
                    updateItems.Remove(foundItem);
                }
            }
        }

        public void RequestMade(int inRequestId)
        {
            // A requestId of -1 means the batch has not been sent yet.
            requestId = inRequestId;
        }
    }

}
