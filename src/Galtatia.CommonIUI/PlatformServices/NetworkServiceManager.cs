/*
 * Gives the app one shared access point for network availability, backed by a pluggable
 * INetworkService. Initialise installs the platform service, falling back to
 * DefaultNetworkService, and subscribes to its availability event. That event is re-raised as this
 * manager's own event. NetworkAvailable installs the default on first use if nothing was
 * installed.
 */
using System;

namespace Galtatia.Common.PlatformServices
{
    public sealed class NetworkServiceManager
    {
        /// <summary>
        /// Marked volatile and used with the double-checked lock below, so only one instance is
        /// created when several threads race on first access.
        /// </summary>
        private static volatile NetworkServiceManager instance;
        private static object syncRoot = new Object();

        private INetworkService networkService;

        private NetworkServiceManager()
        {
        }

        public static NetworkServiceManager Instance {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new NetworkServiceManager();
                    }
                }
                return instance;
            }
        }

        public event NetworkAvailabilityHandler NetworkAvailabilityUpdated;

        public bool NetworkAvailable
        {
            get
            {
                if (networkService == null)
                {
                    Initialise();
                }
                return networkService.NetworkAvailable();
            }
        }

        /// <summary>
        /// Passing null or nothing installs DefaultNetworkService, which always reports available.
        /// Calling again subscribes to the new service and leaves the earlier service's
        /// subscription in place.
        /// </summary>
        public void Initialise(INetworkService networkService = null)
        {
            this.networkService = networkService;

            if (this.networkService == null)
            {
                this.networkService = new DefaultNetworkService();
            }
            this.networkService.NetworkAvailabilityUpdated += OnNetworkAvailabilityUpdated;
        }

        void OnNetworkAvailabilityUpdated(bool networkAvailable)
        {
            if (this.NetworkAvailabilityUpdated != null)
            {
                try
                {
                    // Subscriber exceptions are swallowed so the service's callback is not broken.
                    // Handlers after a throwing one in the delegate list are not invoked.
                    NetworkAvailabilityUpdated(networkAvailable);
                }
                catch(Exception)
                {
                    // exceptions thrown by subscribers are ignored
                }
            }
        }
    }
}
