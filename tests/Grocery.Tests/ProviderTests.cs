using CCube.Common.Entity.Tactical;
using CCube.Core.ActionVOs;
using CCube.Core.Controller;
using CCube.Core.DataCmdResponseVOs;
using Galtatia.Common.Providers;
using Grocery.Common;
using MonoTouch.UIKit;
using Xunit;

// The app's state is process-wide (Controller, the main loop's queue, the GroceryApiUrl setting): tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Grocery.Tests
{
    /// <summary>
    /// A real provider's request through the framework (Controller, connector, main loop) to the web API replacement.
    /// Each test points the GroceryApiUrl setting (an environment variable overrides it) at its own address.
    /// </summary>
    public class ProviderTests
    {
        /// <summary>Runs the main loop until the provider has its answer.</summary>
        static void RunUntilAnswered(IProvider provider)
        {
            // The wait is capped so a lost answer cannot hang the run. On timeout the loop just
            // ends and the assertions report it.
            DateTime until = DateTime.UtcNow.AddSeconds(30);
            // Both must settle: the provider's state, and the Controller's queue of requests still
            // in flight.
            while ((provider.State() == ProviderState.Updating || Controller.PendingRequests > 0) && DateTime.UtcNow < until)
            {
                // Answers reach the provider only through the main loop's queue, so the loop has
                // to be pumped here.
                UIApplication.RunPending();
                Thread.Sleep(10);
            }
        }

        [Fact]
        public void AppVersionProviderHandsBackTheVersionsTheApiHolds()
        {
            string url = App.FreeUrl();
            // Disposing stops the API at the end of the test.
            using (GroceryApi.Program.Start(url))
            {
                Environment.SetEnvironmentVariable("GroceryApiUrl", url);
                var provider = new AppVersionProvider("Groceries CALNOTOR Thailand", "iOS");
                ActionResponse updated = null;
                // The handler is attached before Update so the answer cannot be raised unseen.
                provider.ProviderUpdated += response => updated = response;

                provider.Update(true);
                // Update returns at once. The answer only arrives while the main loop is run.
                Assert.Equal(ProviderState.Updating, provider.State());
                RunUntilAnswered(provider);

                Assert.NotNull(updated);
                Assert.Equal(ProviderState.Idle, provider.State());
                GetAppVersionEntity version = provider.Entity();
                Assert.Equal("7.4.3", version.LatestApplicationVersion);
                Assert.Equal("7.0", version.MinOSVersion);
                Assert.Equal("8.4", version.MaxOSVersion);
            }
        }

        [Fact]
        public void ProviderRaisesUpdateErrorWhenNothingListens()
        {
            // No API is started at this address, so the request fails.
            Environment.SetEnvironmentVariable("GroceryApiUrl", App.FreeUrl());
            var provider = new AppVersionProvider("Groceries CALNOTOR Thailand", "iOS");
            ActionResponse failed = null;
            provider.ProviderUpdateError += response => failed = response;

            provider.Update(true);
            RunUntilAnswered(provider);

            Assert.NotNull(failed);
            Assert.Equal(ProviderState.Error, provider.State());
            Assert.Equal(DataCmdResponse.ERR_SYSTEM_FAILURE, failed.ResponseVO.StatusCode);
            // A failed update leaves the provider without an entity.
            Assert.Null(provider.Entity());
        }
    }
}
