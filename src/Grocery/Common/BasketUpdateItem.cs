/*
 * Describes one product's pending basket change: the product, a quantity, an optional catch weight
 * and the id of the request carrying it. A request id of -1 means no request has been made for it
 * yet.
 */
using CCube.Grocery.Entity.Tactical;

namespace Grocery.Common
{
    public class SingleBasketUpdateItem
    {
        private ProductEntity product;
        private string productId;
        private int quantity;
        private float catchWeight;
        private bool isCatchWeight = false;
        private int requestId = -1;

        private SingleBasketUpdateItem(ProductEntity product, int quantity, int timeout)
        {
            this.product = product;
            // The product id is copied from product, so product must be non-null.
            this.productId = product.ProductId;
            this.quantity = quantity;
        }

        public SingleBasketUpdateItem(ProductEntity product, int quantity, float catchWeight, int timeout)
            : this(product, quantity, timeout)
        {
            // Zero means the item is not sold by weight. Any other value, negative included, sets
            // the flag and is stored.
            if (catchWeight != 0)
            {
                isCatchWeight = true;
                this.catchWeight = catchWeight;
            }
        }

        public ProductEntity Product { get { return product; } }

        public string ProductId { get { return productId; } }

        public int Quantity { get { return quantity; } }

        public bool IsCatchWeight { get { return isCatchWeight; } }

        public float CatchWeight { get { return catchWeight; } }

        public int RequestId { get { return requestId; } }

        /// <summary>
        /// Adds a signed delta with no bounds check, for example 3 plus -1 gives 2.
        /// </summary>
        public void ChangeQuantity(int changeQuantity)
        {
            this.quantity = this.quantity + changeQuantity;
        }

        public void SetUpdating(int inRequestId)
        {
            this.requestId = inRequestId;
        }

        public bool IsUpdating()
        {
            // A request id of -1 marks the item as not in flight, so passing -1 to SetUpdating
            // clears it.
            return this.requestId != -1;
        }
    }
}
