using System;
using System.Net.NetworkInformation;

namespace CCube.IOS.Core.External
{
    /// <summary>
    /// Whether the internet can be reached.
    /// </summary>
    public enum ReachabilityStatus
    {
        Unreachable,
        Reachable
    }

    /// <summary>
    /// Carries the new status when the internet becomes reachable or unreachable.
    /// </summary>
    public class ReachabilityEventArgs : EventArgs
    {
        public ReachabilityEventArgs(ReachabilityStatus status)
        {
            Status = status;
        }

        public ReachabilityStatus Status { get; private set; }
    }

    /// <summary>
    /// Tells whether the internet can be reached through the device's network interfaces, and when that changes.
    /// </summary>
    public class Reachability
    {
        public event EventHandler<ReachabilityEventArgs> ReachabilityUpdated;

        private Reachability(bool startNotifier)
        {
            if (startNotifier)
            {
                NetworkChange.NetworkAvailabilityChanged += HandleNetworkAvailabilityChanged;
            }
        }

        /// <summary>
        /// The reachability of the internet.
        /// </summary>
        /// <param name="startNotifier">Whether to raise <see cref="ReachabilityUpdated"/> when the network comes or goes.</param>
        public static Reachability ReachabilityForInternet(bool startNotifier)
        {
            return new Reachability(startNotifier);
        }

        public ReachabilityStatus CurrentStatus
        {
            get
            {
                return NetworkInterface.GetIsNetworkAvailable() ? ReachabilityStatus.Reachable : ReachabilityStatus.Unreachable;
            }
        }

        public bool IsReachable
        {
            get
            {
                return CurrentStatus != ReachabilityStatus.Unreachable;
            }
        }

        private void HandleNetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
        {
            EventHandler<ReachabilityEventArgs> handler = ReachabilityUpdated;
            if (handler != null)
            {
                handler(this, new ReachabilityEventArgs(e.IsAvailable ? ReachabilityStatus.Reachable : ReachabilityStatus.Unreachable));
            }
        }
    }
}
