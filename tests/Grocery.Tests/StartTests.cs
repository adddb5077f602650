using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using Xunit;

namespace Grocery.Tests
{
    /// <summary>
    /// The program started as main.cs starts it, in its own process, against the web API replacement started here:
    /// the touches go in on standard input and the screens come out on standard output.
    /// </summary>
    public class StartTests
    {
        static string FreeUrl()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return "http://127.0.0.1:" + port;
        }

        /// <summary>The replacement's catalogue with its app status data changed.</summary>
        static string Catalogue(string currentVersion, string minimumVersion)
        {
            JsonNode catalogue = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "catalogue.json")));
            catalogue["AppStatus"]["CurrentVersion"] = currentVersion;
            catalogue["AppStatus"]["MinimumVersion"] = minimumVersion;
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
            File.WriteAllText(path, catalogue.ToJsonString());
            return path;
        }

        /// <summary>Starts the program with <paramref name="touches"/> as its input; returns what it showed.</summary>
        static string Run(string touches, string cataloguePath = null)
        {
            string url = FreeUrl();
            using (GroceryApi.Program.Start(url, cataloguePath))
            {
                string app = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../../src/bin",
                    new DirectoryInfo(AppContext.BaseDirectory).Parent.Name, "net10.0", "Grocery.CALNOTOR.iOS.dll"));
                var start = new ProcessStartInfo("dotnet", "\"" + app + "\"")
                {
                    RedirectStandardInput = true,
                    RedirectStandardOutput = true,
                    UseShellExecute = false,
                };
                start.Environment["GroceryApiUrl"] = url;
                start.Environment["GROCERY_HOME"] = Directory.CreateTempSubdirectory().FullName;
                using (Process program = Process.Start(start))
                {
                    program.StandardInput.Write(touches);
                    program.StandardInput.Close();
                    string output = program.StandardOutput.ReadToEnd();
                    Assert.True(program.WaitForExit(60000));
                    Assert.Equal(0, program.ExitCode);
                    return output;
                }
            }
        }

        /// <summary>The first start: the language, then the quick guide, then the home screen.</summary>
        const string FirstStart = "tap English\ntap Next\ntap OK, got it\n";

        [Fact]
        public void MenuButtonShowsTheSideMenuRowsAndHomeComesBack()
        {
            string output = Run(FirstStart + "tap Menu\ntap Browse all groceries\ntap Menu\ntap Home\n");

            string menu = output.Substring(output.IndexOf("> tap Menu"));
            foreach (string row in new[] { "Home", "Browse all groceries", "Favourites", "Book a slot", "My orders", "Special offers", "Clubcard points", "Help & support", "ไทย" })
                Assert.Contains("- " + row, menu);
            string home = output.Substring(output.IndexOf("> tap Home"));
            Assert.Contains("[Shop all groceries]", home);
            Assert.DoesNotContain("- Browse all groceries", home);
        }

        [Fact]
        public void AppStatusCheckShowsExpiredAndExpiringAlerts()
        {
            string expired = Run("tap Update now\n", Catalogue("8.0.0", "8.0.0"));
            string afterTap = expired.Substring(expired.IndexOf("> tap Update now"));
            Assert.Contains("** Update available: Version 7.4.3 of this app is no longer supported", afterTap);
            Assert.Contains("[Update now]", afterTap);

            Assert.Contains("! nothing shows English", Run("tap English\n", Catalogue("8.0.0", "8.0.0")));

            string expiring = Run("tap Cancel\n" + FirstStart, Catalogue("8.0.0", "7.0.0"));
            Assert.Contains("** Update available: A new version of this app is available", expiring);
            Assert.Contains("[Cancel]", expiring);
            Assert.Contains("[Update now]", expiring);
            Assert.Contains("[Sign in]", expiring.Substring(expiring.IndexOf("> tap OK, got it")));
        }
    }
}
