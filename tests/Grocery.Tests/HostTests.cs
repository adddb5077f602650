using Xunit;

namespace Grocery.Tests
{
    /// <summary>The host stand-in's screen and touches, from the program's start: web pages, links handed to other apps, screens taken off the navigation.</summary>
    public class HostTests
    {
        [Fact]
        public void WebPageLoadsFollowsKeepsItsCookieAndPoppedScreensAreReleased()
        {
            // No "tap Close" here, so the sign in page is still open when the link is followed on
            // it.
            string output = App.Run("tap English\ntap Next\ntap OK, got it\nfollow ?email=somchai@example.com&password=Calnotor1\n"
                + "tap Menu\ntap Clubcard points\ntap OK\ntap Menu\ntap Home\n"
                + "tap Search\ntype Search rice\nenter\nback\ntap Search\ntype Search mango\nenter\nback\ntap Search\ntype Search zzzz\nenter\n");

            // The sign in page is loaded and shown; the link followed on it signs in through the cookie it sets.
            string page = output.After("tap OK, got it");
            Assert.Matches(@"web: http://127\.0\.0\.1:\d+/groceries/en-GB/login\?&appkey=", page);
            Assert.Contains("Sign in with your email address and password", page);
            Assert.Contains("Hello Somchai Jaidee", output.After("tap Menu"));
            // The opened URL is printed right after the touch and before the screen it leads to.
            Assert.StartsWith("> tap OK\n=> opened https://www.calnotor.co.th/clubcard/en-GB\n", output.After("tap OK"));
            // The searches before are gone with their screens: nothing else answers the one that finds nothing.
            string none = output.After("enter");
            Assert.Contains("No products found", none);
            Assert.DoesNotContain("** ", none);
        }
    }
}
