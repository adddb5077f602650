using MonoTouch.Foundation;

namespace Grocery.iOS
{
    [Register ("MyOrdersTableViewCell")]
    partial class MyOrdersTableViewCell
    {
        [Outlet]
        MonoTouch.UIKit.UIImageView cellBackgroundImageView { get; set; }

        [Outlet]
        MonoTouch.UIKit.UILabel deliveryAddress { get; set; }

        [Outlet]
        MonoTouch.UIKit.UILabel deliveryInfo { get; set; }

        [Outlet]
        MonoTouch.UIKit.UILabel guidePrice { get; set; }

        [Outlet]
        MonoTouch.UIKit.UILabel guidePriceLabel { get; set; }

        [Outlet]
        MonoTouch.UIKit.UILabel orderDate { get; set; }

        [Outlet]
        MonoTouch.UIKit.UILabel orderDay { get; set; }

        [Outlet]
        MonoTouch.UIKit.UILabel orderMonth { get; set; }

        [Outlet]
        MonoTouch.UIKit.UILabel orderNumber { get; set; }

        [Outlet]
        MonoTouch.UIKit.UILabel orderNumberLabel { get; set; }

        [Outlet]
        MonoTouch.UIKit.UIImageView ordersStateImageView { get; set; }

        [Outlet]
        MonoTouch.UIKit.UILabel orderStatus { get; set; }

        void ReleaseDesignerOutlets ()
        {
            if (cellBackgroundImageView != null) {
                cellBackgroundImageView.Dispose ();
                cellBackgroundImageView = null;
            }

            if (deliveryAddress != null) {
                deliveryAddress.Dispose ();
                deliveryAddress = null;
            }

            if (deliveryInfo != null) {
                deliveryInfo.Dispose ();
                deliveryInfo = null;
            }

            if (guidePrice != null) {
                guidePrice.Dispose ();
                guidePrice = null;
            }

            if (guidePriceLabel != null) {
                guidePriceLabel.Dispose ();
                guidePriceLabel = null;
            }

            if (orderDate != null) {
                orderDate.Dispose ();
                orderDate = null;
            }

            if (orderDay != null) {
                orderDay.Dispose ();
                orderDay = null;
            }

            if (orderMonth != null) {
                orderMonth.Dispose ();
                orderMonth = null;
            }

            if (orderNumber != null) {
                orderNumber.Dispose ();
                orderNumber = null;
            }

            if (orderNumberLabel != null) {
                orderNumberLabel.Dispose ();
                orderNumberLabel = null;
            }

            if (ordersStateImageView != null) {
                ordersStateImageView.Dispose ();
                ordersStateImageView = null;
            }

            if (orderStatus != null) {
                orderStatus.Dispose ();
                orderStatus = null;
            }
        }
    }
}
