using Xunit;

namespace Grocery.Tests
{
    /// <summary>Special offers from the side menu: the departments with offers, a department's products on offer, an offer's products.</summary>
    public class OffersTests
    {
        [Fact]
        public void SpecialOffersListTheDepartmentsTheirProductsOnOfferAndEachOffersProducts()
        {
            // Screens are counted from the end, so the length of the first start and sign-in does
            // not move the indexes. Each "\n> " piece starts with the touch that produced it.
            string[] screens = App.Run(App.FirstStart + App.SignIn + "tap Menu\ntap Special offers\ntap Drinks\ntap Buy 2 for 99 Baht\nback\ntap Drinking Water 1.5L x 6\ntap Buy 2 for 99 Baht\n")
                .Split("\n> ");

            // ^6 is the screen after "tap Special offers". ^5 is after "tap Drinks".
            Assert.Contains("- Fresh Food\n- Food Cupboard\n- Drinks\n- Household\n", screens[^6]);
            string drinks = screens[^5];
            // Unit prices are the pack price over its count: 59.00 / 6 = 9.833, shown as ฿9.83.
            Assert.Contains("- 0 | Drinking Water 1.5L x 6 | ฿9.83/each | ฿59.00 | Buy 2 for 99 Baht\n", drinks);
            // 59.00 / 4 = 14.75.
            Assert.Contains("- 0 | Thai Iced Tea Drink 330ml x 4 | ฿14.75/each | ฿59.00 | Buy 1 get 1 free\n", drinks);
            Assert.DoesNotContain("Cola", drinks);
            // The offer tapped on a row, then on the product's details.
            foreach (string offer in new[] { screens[^4], screens[^1] })
            {
                Assert.Equal(new[] { "Young Coconut each", "Golden Mountain Seasoning Sauce 600ml", "Drinking Water 1.5L x 6" },
                    App.Products(offer));
                Assert.Contains("Buy 2 for 99 Baht\n--", offer);
            }
        }
    }
}
