/*
 * Runs booking, My orders, amend and bulk add, one program run per test, signed in from the start.
 * Slot days are worked out in store time, UTC plus seven hours, so that the touches name the day
 * buttons the program shows. Two tests start the replacement on a changed catalogue, in which its
 * first order is either a collection order or a cancelled one.
 */
using System.Globalization;
using Xunit;

namespace Grocery.Tests
{
    /// <summary>Book a slot, My orders, amend and a previous order's bulk add, signed in from the program's start.</summary>
    public class OrderTests
    {
        const string SignIn = App.FirstStart + App.SignIn;

        /// <summary>The catalogue's order as My orders lists it: its slot three days ahead, its total and status.</summary>
        static string OrderRow(string total, string status)
        {
            DateTime day = DateTime.UtcNow.AddHours(7).Date.AddDays(3);
            // The % makes d the custom day-of-month format rather than the short date pattern: a
            // slot on the 13th gives "13", followed by its day and month names.
            return string.Format(CultureInfo.InvariantCulture, "Home, 10:00 - 12:00 | Home delivery | ฿{0} | Guide price: | {1:%d} | {1:ddd} | {1:MMM} | 100200301 | Order number | {2}",
                total, day, status);
        }

        /// <summary>The store's day <paramref name="daysAhead"/> days from today, as <paramref name="format"/> has it (a slot screen's day button: "SUN 13").</summary>
        static string Day(int daysAhead, string format)
        {
            return DateTime.UtcNow.AddHours(7).Date.AddDays(daysAhead).ToString(format, CultureInfo.InvariantCulture);
        }

        [Fact]
        public void CollectionThenDeliverySlotsAreReservedOnTwoDays()
        {
            string output = App.Run(SignIn + "tap Menu\ntap Book a slot\ntap Click & Collect\ntap CALNOTOR Extra Rama IV\ntap " + Day(2, "ddd d").ToUpper() + "\ntap 10:00 - 12:00 | ฿0.00\ntap Book a slot\ntap Continue\n"
                + "tap Menu\ntap Book a slot\ntap Home delivery\ntap " + Day(3, "ddd d").ToUpper() + "\ntap 16:00 - 18:00 | ฿90.00\ntap Book a slot\ntap Yes\ntap Continue\n");

            // IndexOf finds the first Continue, so this text runs from the collection booking's
            // confirmation to the end; After below takes the last Continue, the one for the
            // delivery.
            string collection = output.Substring(output.IndexOf("> tap Continue"));
            Assert.Contains("Slot reserved\n" + Day(2, "ddd d MMM") + ": 10:00 - 12:00\nCALNOTOR Extra Rama IV\n", collection);
            Assert.Contains("Slot reserved\n" + Day(3, "ddd d MMM") + ": 16:00 - 18:00\nHome\n", output.After("tap Continue"));
        }

        [Fact]
        public void ChangingTheCollectionPointDropsTheSlotChosenAtTheOldOne()
        {
            string output = App.Run(SignIn + "tap Menu\ntap Book a slot\ntap Click & Collect\ntap CALNOTOR Extra Rama IV\ntap " + Day(2, "ddd d").ToUpper() + "\ntap 10:00 - 12:00 | ฿0.00\n"
                + "tap Change\ntap CALNOTOR Lotus Sukhumvit 50\ntap Book a slot\n");

            Assert.Contains("[Book a slot] (disabled)\n", output.After("tap CALNOTOR Lotus Sukhumvit 50"));
            Assert.DoesNotContain("Slot reserved", output);
        }

        [Fact]
        public void MyOrdersListsAPendingCollectionOrder()
        {
            // The first customer's first order becomes a collection order with no address, and the
            // file's path is passed as this run's catalogue.
            string collection = App.Catalogue(catalogue => { catalogue["Customers"][0]["Orders"][0]["ShoppingMethod"] = "collection"; catalogue["Customers"][0]["Orders"][0]["AddressId"] = null; });

            string output = App.Run(SignIn + "tap Menu\ntap My orders\n", collection);

            Assert.Matches(@"\| Click & Collect \| ฿407\.00 \|.*\| 100200301 \| Order number \| Pending\n", output.After("tap My orders"));
        }

        [Fact]
        public void AmendAndSaveKeepsTheNewLinesAndTotal()
        {
            string output = App.Run(SignIn + "tap Menu\ntap My orders\ntap Amend\ntap Basket\ntap Add\ntap Save changes\ntap Yes\ntap OK\ntap Menu\ntap My orders\n");

            Assert.Contains("- " + OrderRow("407.00", "Pending"), output);
            Assert.Contains("** Your order has been updated successfully.", output.After("tap Yes"));
            Assert.DoesNotContain("[Save changes]", output.After("tap OK"));
            // Amend adds one product to the order: the total is 407.00 before and 646.00 after, a
            // rise of 239.00.
            Assert.Contains("- " + OrderRow("646.00", "Pending"), output.After("tap My orders"));
        }

        [Fact]
        public void BulkAddPutsAPreviousOrdersLinesInTheBasket()
        {
            // My orders lists a cancelled order as a Previous order, and its row is tapped by its
            // full text.
            string cancelled = App.Catalogue(catalogue => catalogue["Customers"][0]["Orders"][0]["Status"] = "OrderCancelled");

            string output = App.Run(SignIn + "tap Menu\ntap My orders\ntap " + OrderRow("407.00", "Previous order") + "\ntap Add all to basket\ntap Yes\ntap Basket\n", cancelled);

            // Three products go into the basket; the rows below show them with 1, 2 and 3 in the
            // basket.
            Assert.Contains("** Add 3 products to your basket?", output.After("tap Add all to basket"));
            string basket = output.After("tap Basket");
            Assert.Matches(@"- Thai Hom Mali Jasmine Rice 5kg \|.*\| 1 \| In basket\n", basket);
            Assert.Matches(@"- Squid Brand Fish Sauce 700ml \|.*\| 2 \| In basket\n", basket);
            Assert.Matches(@"- Nam Dok Mai Mango each \|.*\| 3 \| In basket\n", basket);
        }
    }
}
