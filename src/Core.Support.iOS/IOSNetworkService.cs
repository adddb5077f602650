/*
 * Adapts iOS reachability to the shared network-service contract. The constructor keeps one
 * Reachability object for internet reachability and subscribes to its updates. Each update becomes
 * a true/false availability event for subscribers. NetworkAvailable answers on demand from a fresh
 * reachability query instead of the stored object.
 */
using System;
using Galtatia.Common.PlatformServices;
using CCube.IOS.Core.External;

namespace Core.Support.iOS
{
    public class IOSNetworkService : INetworkService
    {
        #region Private Fields
        /// <summary>
        /// Kept in a field so the subscription made in the constructor stays attached to an object
        /// this service references.
        /// </summary>
        Reachability reachability;
        #endregion

        #region Constructors

        public IOSNetworkService()
        {
            reachability = Reachability.ReachabilityForInternet(true);
            reachability.ReachabilityUpdated += HandleReachabilityUpdated;
        }
        #endregion

        #region Public Properties

        public event NetworkAvailabilityHandler NetworkAvailabilityUpdated;

        public bool NetworkAvailable()
        {
            return Reachability.ReachabilityForInternet(true).CurrentStatus != ReachabilityStatus.Unreachable;
        }
        #endregion

        #region Private Functions

        private void HandleReachabilityUpdated(object sender, ReachabilityEventArgs e)
        {
            // Any status other than Unreachable counts as available, the same rule
            // NetworkAvailable applies.
            OnNetworkAvailabilityUpdated(e.Status != ReachabilityStatus.Unreachable);
        }

        public void OnNetworkAvailabilityUpdated(bool networkAvaiable)
        {
            if (this.NetworkAvailabilityUpdated != null)
            {
                try
                {
                    // A throwing subscriber is logged to the console and does not propagate back
                    // into the reachability callback.
                    NetworkAvailabilityUpdated(networkAvaiable);
                }
                catch(Exception error)
                {
                    Console.WriteLine("Exception in network availability updated : {0}", error.Message);
                }
            }
        }
        #endregion
    }
}
