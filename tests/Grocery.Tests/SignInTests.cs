using Xunit;

namespace Grocery.Tests
{
    /// <summary>Signing in, registering and signing out on the stand-in pages of the store's sign-in service.</summary>
    public class SignInTests
    {
        /// <summary>What the program showed after each of <paramref name="touches"/>, made after the first start.</summary>
        static string[] Screens(params string[] touches)
        {
            // FirstStart ends with a newline, so its Split yields one more part than it has
            // touches. That extra part is the screen before any touch.
            string[] screens = App.Run(App.FirstStart + string.Join("\n", touches) + "\n").Split("\n> ");
            // The screen before any touch, then one for each touch of the first start.
            return screens[App.FirstStart.Split('\n').Length..];
        }

        [Fact]
        public void CustomerSignsInAndOutThenAnotherSignsIn()
        {
            // Screen indexes start at 0 with "tap Sign in". The first "tap Sign out" asks to
            // confirm; the second answers it.
            string[] screens = Screens("tap Sign in", "follow ?email=somchai@example.com&password=Calnotor1", "tap Menu", "tap Sign out", "tap Sign out", "tap OK", "tap Menu",
                "tap Sign in", "follow ?email=malee@example.com&password=Calnotor2");

            // Screen 2 is the side menu opened after signing in.
            Assert.Contains("Hello Somchai Jaidee", screens[2]);
            Assert.Contains("[Sign out]", screens[2]);
            Assert.Contains("** Are you sure you want to sign out?", screens[3]);
            Assert.Contains("Already a customer?", screens[5]);
            Assert.Contains("[Sign in]", screens[6]);
            // Neither the screen after OK nor the reopened menu still greets anyone.
            Assert.DoesNotContain("Hello", screens[5] + screens[6]);
            // Signed in from the side menu, which stays open.
            Assert.Contains("Hello Malee Srisuk", screens[8]);
        }

        [Fact]
        public void SignedInCustomerKeepsTheirSessionAndBasketAfterARestart()
        {
            // The program is run a second time on the same data, with one "screen" touch.
            string restarted = App.Run(App.FirstStart + App.SignIn + "tap Scan\nscan 8850011108668\ntap Add\nback\n", restart: "screen\n").After("screen");

            // The basket total from the first run is shown again.
            Assert.Contains("[Basket]\n฿89.00\nGuide price\nHello Somchai Jaidee\n", restarted);
            // The pending order's card, then a favourite product's (with its offer, where it has one).
            Assert.Matches(@"Order placed\n.*\n.*\n\[Amend\]\n\[.+\]\n(\[.+\]\n)?฿", restarted);
            Assert.DoesNotContain("went wrong", restarted);
        }

        [Fact]
        public void WrongPasswordKeepsTheSignInPage()
        {
            // The password differs from the right one only in case, and is refused.
            string[] screens = Screens("tap Sign in", "follow ?email=somchai@example.com&password=calnotor1");

            Assert.Contains("== Sign in ==", screens[1]);
            Assert.Contains("The email address or password is not right.", screens[1]);
        }

        [Fact]
        public void NewCustomerRegistersAndARegisteredEmailIsSentToSignIn()
        {
            string[] screens = Screens("tap Register", "follow ?email=ploy@example.com&password=Ploy1234&firstName=Ploy&lastName=Chaiyo", "tap Close");
            Assert.Contains("Hello Ploy Chaiyo", screens[2]);

            // The email differs only in case from one already registered, and is still found.
            screens = Screens("tap Register", "follow ?email=Malee@example.com&password=Ploy1234&firstName=Ploy&lastName=Chaiyo");
            Assert.Contains("** Email already registered", screens[1]);
            // A registered email is sent to the sign-in page, not into the app.
            Assert.Contains("== Sign in ==", screens[1]);
        }
    }
}
