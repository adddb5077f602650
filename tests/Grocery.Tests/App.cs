using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Text.Json.Nodes;
using System.Xml.Linq;
using Xunit;

namespace Grocery.Tests
{
    /// <summary>
    /// The program started as main.cs starts it, in its own process, against the web API replacement started here:
    /// the touches go in on standard input and the screens come out on standard output.
    /// </summary>
    static class App
    {
        /// <summary>The first start: the language, the quick guide, the sign in page (closed), then the home screen.</summary>
        public const string FirstStart = "tap English\ntap Next\ntap OK, got it\ntap Close\n";

        /// <summary>A guest signs in as Somchai, on the sign in page's stand-in.</summary>
        public const string SignIn = "tap Sign in\nfollow ?email=somchai@example.com&password=Calnotor1\n";

        /// <summary>An address on this machine with a port nothing listens on.</summary>
        public static string FreeUrl()
        {
            // Port 0 makes the system pick an unused port. The listener is stopped at once so the
            // API replacement can bind that same port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return "http://127.0.0.1:" + port;
        }

        /// <summary>The replacement's catalogue, changed by <paramref name="change"/>, in a file of its own.</summary>
        public static string Catalogue(Action<JsonNode> change)
        {
            JsonNode catalogue = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "catalogue.json")));
            change(catalogue);
            // Each call gets a file with a new name, so tests running in parallel never share a
            // catalogue.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
            File.WriteAllText(path, catalogue.ToJsonString());
            return path;
        }

        /// <summary>
        /// Starts the API replacement and the program with <paramref name="touches"/> as its input; returns what it showed.
        /// Every setting that points at the replacement's default address is pointed at this run's own.
        /// <paramref name="withApi"/> is called with the API's address before the program starts and <paramref name="afterwards"/> once it has ended.
        /// With <paramref name="restart"/>, the program is started again on the same documents folder with those touches, and its output follows the first's.
        /// </summary>
        public static string Run(string touches, string cataloguePath = null, Action<string> withApi = null, Action<string> afterwards = null, string restart = null)
        {
            string url = FreeUrl();
            using (GroceryApi.Program.Start(url, cataloguePath))
            {
                // Five levels up from tests/Grocery.Tests/bin/Debug/net10.0/ is the root. The
                // parent folder's name ("Debug" here) picks the same build configuration under
                // src/bin.
                string app = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../../src/bin",
                    new DirectoryInfo(AppContext.BaseDirectory).Parent.Name, "net10.0", "Grocery.CALNOTOR.iOS.dll"));
                var start = new ProcessStartInfo("dotnet", "\"" + app + "\"")
                {
                    RedirectStandardInput = true,
                    RedirectStandardOutput = true,
                    UseShellExecute = false,
                };
                // Every Setting needs a value attribute. A value such as DefaultUrl + "/checkout"
                // becomes url + "/checkout" in the environment variable named by its key. Other
                // settings keep the file's value.
                foreach (XElement setting in XDocument.Load(Path.Combine(Path.GetDirectoryName(app), "CustomSettings.xml")).Descendants("Setting"))
                {
                    string value = (string)setting.Attribute("value");
                    if (value.StartsWith(GroceryApi.Program.DefaultUrl))
                        start.Environment[(string)setting.Attribute("key")] = url + value.Substring(GroceryApi.Program.DefaultUrl.Length);
                }
                // One documents folder per Run, created before the loop, so the restarted program
                // sees what the first one saved.
                start.Environment["GROCERY_HOME"] = Directory.CreateTempSubdirectory().FullName;
                withApi?.Invoke(url);
                string output = "";
                foreach (string run in restart == null ? new[] { touches } : new[] { touches, restart })
                {
                    using (Process program = Process.Start(start))
                    {
                        program.StandardInput.Write(run);
                        // Closing input ends Screen.Run's loop, and with it the program. Without
                        // this, ReadToEnd would wait forever.
                        program.StandardInput.Close();
                        // The output is read to its end before waiting, so a full pipe cannot hold
                        // the program up.
                        output += program.StandardOutput.ReadToEnd();
                        Assert.True(program.WaitForExit(60000));
                        Assert.Equal(0, program.ExitCode);
                    }
                }
                afterwards?.Invoke(url);
                return output;
            }
        }

        /// <summary>The names of the product rows the program showed last in <paramref name="output"/>, in their order.</summary>
        public static string[] Products(string output)
        {
            // The +1 skips the newline before "> ". With no touch at all, LastIndexOf gives -1 and
            // the whole output is searched. "- 0 | Squid Brand Fish Sauce 700ml | …" yields "Squid
            // Brand Fish Sauce 700ml".
            string screen = output.Substring(output.LastIndexOf("\n> ") + 1);
            return Regex.Matches(screen, @"^- \d+ \| ([^|]+) \|", RegexOptions.Multiline).Select(m => m.Groups[1].Value).ToArray();
        }

        /// <summary>What the program showed from the touch <paramref name="touch"/> on (its last one when it was made more than once).</summary>
        public static string After(this string output, string touch)
        {
            // The result runs to the end of the output, so it also holds every later touch.
            int at = output.LastIndexOf("> " + touch + "\n");
            Assert.True(at >= 0, "no touch " + touch);
            return output.Substring(at);
        }
    }
}
