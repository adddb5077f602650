/*
 * Checks DashboardOrderStatus's summary rules on the enum values alone, with no program or API
 * started: which statuses give a full or short basket summary, full slot info, a slot, or a
 * successful fetch.
 */
using Grocery.Dashboard;
using Xunit;

namespace Grocery.Tests
{
    public class DashboardTests
    {
        [Fact]
        public void OrderStatusDecidesWhichSummaryTheHomeScreenShows()
        {
            Assert.True(DashboardOrderStatus.SlotBookedPreCheckout.HasFullBasketSummary());
            Assert.True(DashboardOrderStatus.AmendingOrder.HasFullSlotInfo());
            Assert.False(DashboardOrderStatus.CheckedOutPendingOrder.HasFullBasketSummary());
            Assert.True(DashboardOrderStatus.CheckedOutPendingOrder.HasShortBasketSummary());
            Assert.False(DashboardOrderStatus.NotFetched.HasSlot());
            Assert.False(DashboardOrderStatus.Error.FetchedOk());
        }
    }
}
