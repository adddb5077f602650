/*
 * Drives the program through the basket and checkout by touches, then checks screen text cut from
 * its output with App.After. Both tests scan the same two products, but the first adds the first
 * product twice so its offer applies, and the second adds it once so checkout reports the offer as
 * missed. The checkout test books a delivery slot, has the API replacement take the payment before
 * the program starts, and follows the payment page's link to place the order.
 */
using System.Globalization;
using System.Net.Http;
using Xunit;

namespace Grocery.Tests
{
    /// <summary>The basket, the checks before payment, the payment page stand-in and the order placed.</summary>
    public class CheckoutTests
    {
        const string ScanWater = "tap Scan\nscan 8850011979756\ntap Add\n";
        const string ScanRice = "tap Scan\nscan 8850011108668\ntap Add\nback\n";

        [Fact]
        public void BasketShowsItsLinesAndGuidePriceWithTheOfferTaken()
        {
            // Two of the first product at ฿99.00 and one of the second at ฿89.00 give ฿188.00 for
            // 3 items.
            string basket = App.Run(App.FirstStart + App.SignIn + ScanWater + "tap Add\nback\n" + ScanRice + "tap Basket\n").After("tap Basket");

            Assert.Contains("- Drinking Water 1.5L x 6 | ฿99.00 |", basket);
            Assert.Contains("- Thai Sticky Rice 2kg | ฿89.00 |", basket);
            Assert.Contains("฿188.00\nGuide price\n3\nitems", basket);
        }

        [Fact]
        public void CheckoutShowsTheMissedOfferAndSurchargeThenThePaymentTakenPlacesTheOrder()
        {
            // A slot the day after tomorrow (store time), which the slot screen names by its day: the order stays amendable whatever the hour.
            string day = System.DateTime.UtcNow.AddHours(7).AddDays(2).ToString("ddd d", CultureInfo.InvariantCulture).ToUpperInvariant();
            // The payment is posted to the replacement before the program runs;
            // EnsureSuccessStatusCode throws, and so fails the test, if the replacement refuses
            // it.
            string output = App.Run(App.FirstStart + App.SignIn + ScanWater + "back\n" + ScanRice
                + "tap Menu\ntap Book a slot\ntap Home delivery\ntap " + day + "\ntap 10:00 - 12:00 | ฿60.00\ntap Book a slot\ntap Continue\n"
                + "tap Shop all groceries\ntap Drinks\ntap Basket\ntap Checkout\ntap Continue\ntap Back\ntap No\nfollow ?pay=now\ntap OK\ntap Menu\ntap My orders\n",
                withApi: url => new HttpClient().PostAsync(url + "/checkout/takepayment", null).Result.EnsureSuccessStatusCode());

            string justChecking = output.After("tap Checkout");
            Assert.Contains("== Just checking ==", justChecking);
            Assert.Contains("- A surcharge applies to baskets under ฿500.00", justChecking);
            Assert.Contains("You may have missed these offers\n- Drinking Water 1.5L x 6 | You missed the offer: Buy 2 for 99 Baht", justChecking);
            // After takes the last "tap Continue", the one on the checkout screen, not the one on
            // the slot screen.
            string payment = output.After("tap Continue");
            // One of each product, at ฿59.00 and ฿89.00, gives ฿148.00, which is under the ฿500.00
            // named by the surcharge line.
            Assert.Contains("/checkout/default\nCheckout\n2 item(s), guide price ฿148.00.", payment);
            Assert.Contains("** Are you sure you want to leave checkout?", output.After("tap Back"));
            Assert.Contains("/checkout/confirmation/?orderId=100200302\n", output.After("follow ?pay=now"));
            string home = output.After("tap OK");
            Assert.Contains("[Basket]\n0\nItems", home);
            Assert.Matches("Order placed\nHome on .*\nGuide price: ฿148.00\n", home);
            Assert.Matches(@"\| ฿148\.00 \| Guide price: \|.*\| 100200302 \| Order number \| Pending", output.After("tap My orders"));
        }
    }
}
