/*
 * Drives the app with scripted touch lines and checks its text output. Run feeds the touches,
 * optionally with a catalogue file whose app status versions Catalogue has rewritten. Each test
 * cuts the output at an echoed "> tap" line, so it only checks what appears after that touch.
 */
using Xunit;

namespace Grocery.Tests
{
    /// <summary>The program's start: the side menu and the app status check.</summary>
    public class StartTests
    {
        /// <summary>The replacement's catalogue with its app status data changed.</summary>
        static string Catalogue(string currentVersion, string minimumVersion)
        {
            // Returns a path that Run passes on as the catalogue to load.
            return App.Catalogue(catalogue =>
            {
                catalogue["AppStatus"]["CurrentVersion"] = currentVersion;
                catalogue["AppStatus"]["MinimumVersion"] = minimumVersion;
            });
        }

        static string Run(string touches, string cataloguePath = null) => App.Run(touches, cataloguePath);

        const string FirstStart = App.FirstStart;

        [Fact]
        public void MenuButtonShowsTheSideMenuRowsAndHomeComesBack()
        {
            string output = Run(FirstStart + "tap Menu\ntap Browse all groceries\ntap Menu\ntap Home\n");

            // IndexOf finds the first menu tap, so rows printed earlier in the output don't count.
            string menu = output.Substring(output.IndexOf("> tap Menu"));
            foreach (string row in new[] { "Home", "Browse all groceries", "Favourites", "Book a slot", "My orders", "Special offers", "Clubcard points", "Help & support", "ไทย" })
                Assert.Contains("- " + row, menu);
            // Only Home is checked here, after which the menu rows must be gone.
            string home = output.Substring(output.IndexOf("> tap Home"));
            Assert.Contains("[Shop all groceries]", home);
            Assert.DoesNotContain("- Browse all groceries", home);
        }

        [Fact]
        public void AppStatusCheckShowsExpiredAndExpiringAlerts()
        {
            // Current and minimum 8.0.0 are both above the reported 7.4.3, so the expired alert is
            // expected.
            string expired = Run("tap Update now\n", Catalogue("8.0.0", "8.0.0"));
            string afterTap = expired.Substring(expired.IndexOf("> tap Update now"));
            Assert.Contains("** Update available: Version 7.4.3 of this app is no longer supported", afterTap);
            Assert.Contains("[Update now]", afterTap);

            // While the expired alert is up, the English touch is expected to find nothing to
            // press.
            Assert.Contains("! nothing shows English", Run("tap English\n", Catalogue("8.0.0", "8.0.0")));

            // Minimum 7.0.0 is at or below 7.4.3 but current 8.0.0 is newer, so a cancellable
            // alert is expected; cancelling then lets the normal first start run.
            string expiring = Run("tap Cancel\n" + FirstStart, Catalogue("8.0.0", "7.0.0"));
            Assert.Contains("** Update available: A new version of this app is available", expiring);
            Assert.Contains("[Cancel]", expiring);
            Assert.Contains("[Update now]", expiring);
            Assert.Contains("[Sign in]", expiring.Substring(expiring.IndexOf("> tap OK, got it")));
        }
    }
}
