/*
 * Drives the app with scripted tap, type, enter and back commands and checks the printed text for
 * refine, predictive search, search history and product details. Each test appends one script to
 * App.FirstStart, runs it once with App.Run, then slices the transcript at echoed commands so each
 * assertion reads only the screen shown after a given step.
 */
using Xunit;

namespace Grocery.Tests
{
    /// <summary>Refine (sort and filter) of the product lists, predictive search with its history, product details.</summary>
    public class SearchTests
    {
        [Fact]
        public void RefineSortsAShelfByPriceAndSearchResultsByNameAndFiltersThemByShelf()
        {
            string output = App.Run(App.FirstStart + "tap Shop all groceries\ntap Fresh Food\ntap Fruit & Vegetables\ntap Tropical Fruit\ntap Refine\ntap Price: high to low\n"
                + "tap Search\ntype Search rice\nenter\ntap Refine\ntap Z to A\ntap Refine\ntap (1) | Noodles\ntap Refine\ntap Clear all\n");

            // Splitting at the next echoed "> tap Search" keeps only the sorted shelf, so the
            // search results cannot leak into this list.
            Assert.Equal(new[] { "Hom Thong Bananas 1kg", "Fresh Pineapple each", "Nam Dok Mai Mango each", "Young Coconut each" },
                App.Products(output.After("tap Price: high to low").Split("> tap Search")[0]));
            Assert.Equal(new[] { "Thai Sticky Rice 2kg", "Thai Hom Mali Jasmine Rice 5kg", "Rice Noodles Sen Lek 400g", "Brown Jasmine Rice 1kg" },
                App.Products(output.After("tap Z to A").Split("> tap Refine")[0]));
            // The filter lists two shelves whose counts, 3 and 1, add up to the four rice results.
            Assert.Contains("Shelf (2)\n- (3) | Rice\n- (1) | Noodles\n", output.After("tap Z to A"));
            Assert.Equal(new[] { "Rice Noodles Sen Lek 400g" }, App.Products(output.After("tap (1) | Noodles").Split("> tap Refine")[0]));
            // Clear all brings back all four results, the 3 plus 1 counted by the shelf filter.
            Assert.Equal(4, App.Products(output.After("tap Clear all")).Length);
        }

        [Fact]
        public void TypingSuggestsPastSearchesAndFoodWordsAndASuggestionSearches()
        {
            string output = App.Run(App.FirstStart + "tap Search\ntype Search mama\nenter\nback\ntap Search\ntype Search ma\ntap Mama\n");

            // Before anything has been searched, the search screen shows no history.
            Assert.DoesNotContain("Recent searches", output.Substring(output.IndexOf("> tap Search\n")).Split("> type")[0]);
            Assert.Contains("Recent searches\n[Clear]\n- Mama\n", output.After("tap Search"));
            string suggestions = output.After("type Search ma");
            Assert.Contains("- Mama\n", suggestions);
            Assert.Contains("- Mango\n", suggestions);
            Assert.Equal(new[] { "Mama Instant Noodles Tom Yum 5 pack" }, App.Products(output.After("tap Mama")));
        }

        [Fact]
        public void SearchHistoryIsTheSignedInCustomersOwn()
        {
            string output = App.Run(App.FirstStart + App.SignIn + "tap Search\ntype Search mama\nenter\nback\ntap Menu\ntap Sign out\ntap Sign out\ntap OK\n"
                + "tap Search\ntype Search ma\ntype Search rice\nenter\nback\ntap Search\ntap Clear\ntap Yes\nback\n" + App.SignIn + "tap Search\n");

            // While signed out, typing "ma" offers no Mama, so the customer's history stays with
            // the account.
            Assert.DoesNotContain("Mama", output.After("tap OK").Split("> type Search rice")[0]);
            // Clearing history while signed out leaves the customer's Mama entry, which reappears
            // after signing back in.
            Assert.Contains("Recent searches\n[Clear]\n- Mama\n", output.After("tap Search"));
        }

        [Fact]
        public void ProductDetailsShowTheUnitPriceAndTheSignedInCustomerAddsAndRemovesThere()
        {
            // The row shows a unit price matching the pack price, since 239.00 / 5kg = 47.80 per
            // kg.
            const string jasmineRice = "tap 0 | Thai Hom Mali Jasmine Rice 5kg | ฿47.80/kg | ฿239.00";
            string output = App.Run(App.FirstStart + App.SignIn
                + "tap Search\ntype Search jasmine\nenter\n" + jasmineRice + "\ntap Add\ntap Remove item\n");

            string details = output.After(jasmineRice);
            Assert.Contains("฿47.80/kg\n฿239.00\n", details);
            // Opening the details alone puts nothing in the basket.
            Assert.DoesNotContain("Added", details);
            Assert.Contains("1\nIn basket\n[Add]\n[Remove item]\nThai Hom Mali Jasmine Rice 5kg\n", output.After("tap Add"));
            Assert.Contains("0\n[Add]\n[Remove item] (disabled)\nThai Hom Mali", output.After("tap Remove item"));
        }
    }
}
