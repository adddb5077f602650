/*
 * Callback type that receives a basket guide-price label's new RectangleF frame.
 */
using System.Drawing;

namespace Grocery.iOS
{
	public delegate void BasketGuidePriceLabelFrameUpdateHandler(RectangleF newGuidePriceLabelFrame);	
}
