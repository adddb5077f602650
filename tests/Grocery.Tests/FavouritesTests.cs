/*
 * A guest who touches Favourites is sent to sign in; once the sign-in link is followed, Favourites
 * lists the customer's ordered products with none in the basket, and Add on the first row puts
 * that product there.
 */
using Xunit;

namespace Grocery.Tests
{
    /// <summary>Favourites from the side menu: the products the customer has ordered.</summary>
    public class FavouritesTests
    {
        [Fact]
        public void GuestIsSentToSignInThenTheCustomersFavouritesAreListedAndAddedToTheBasket()
        {
            string output = App.Run(App.FirstStart + "tap Menu\ntap Favourites\nfollow ?email=somchai@example.com&password=Calnotor1\ntap Menu\ntap Favourites\ntap Add\n");

            // The text between the first and second Favourites touches is the guest's answer,
            // which is the sign in page.
            Assert.Contains("== Sign in ==", output.Split("> tap Favourites")[1]);
            string favourites = output.After("tap Favourites");
            Assert.Contains("- 0 | Thai Hom Mali Jasmine Rice 5kg | ฿47.80/kg | ฿239.00\n", favourites);
            Assert.Contains("- 0 | Squid Brand Fish Sauce 700ml | ฿60.00/litre | ฿42.00\n", favourites);
            Assert.Contains("- 0 | Nam Dok Mai Mango each | ฿35.00/each | ฿35.00 | Save 20%\n", favourites);
            string added = output.After("tap Add");
            Assert.Contains("[Basket]\n฿239.00\nGuide price\n", added);
            Assert.Contains("- 1 | In basket | Thai Hom Mali Jasmine Rice 5kg |", added);
        }
    }
}
