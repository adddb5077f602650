using System;
using Grocery.Common;
using Galtatia.Common.Providers;
using CCube.Grocery.Entity.Tactical;
using CCube.Grocery;
using CCube.Core.ActionVOs;
using CCube.Core.Connector;
using CCube.Core.Database;

namespace Grocery.Common
{
	/// <summary>
	/// Caches the app status per app version and raises AppStatusUpdated. EXPIRING_SOON is shown at
	/// most once a day.
	/// </summary>
	public class CALNOTORAppStatusController : IAppStatusController
	{
		private CALNOTORAppStatusProvider statusProvider;
		
		private bool statusHandlersAdded = false;
		
		private AppStatusDataEntity appStatus;
		
		private string applicationVersion;
		
		public CALNOTORAppStatusController ()
		{
		}

		private AppStatusUpdateHandler appStatusUpdatedHandler;
		public event AppStatusUpdateHandler AppStatusUpdated
        {
            // Lock-free subscribe: retries CompareExchange until no other thread changed the
            // delegate between the read and the swap.
            add
            {
            	AppStatusUpdateHandler handler = appStatusUpdatedHandler;
            	AppStatusUpdateHandler newHandler;
				do
				{
					newHandler = handler;
					handler = System.Threading.Interlocked.CompareExchange<AppStatusUpdateHandler>(ref appStatusUpdatedHandler, (AppStatusUpdateHandler)System.Delegate.Combine(newHandler, value), handler);
				} while (handler != newHandler);
            }
            remove
            {
                AppStatusUpdateHandler handler = appStatusUpdatedHandler;
            	AppStatusUpdateHandler newHandler;
				do
				{
					newHandler = handler;
		            handler = System.Threading.Interlocked.CompareExchange<AppStatusUpdateHandler>(ref appStatusUpdatedHandler, (AppStatusUpdateHandler)System.Delegate.Remove(newHandler, value), handler);
				} while (handler != newHandler);
            }
        }
	
		// triggers events
		private void OnAppStatusUpdated (ApplicationStatus status)
        {
            if (this.appStatusUpdatedHandler != null)
            {
                this.appStatusUpdatedHandler(status);
            }
        }
	
		// set up listeners

		private void AddAppStatusHandlers(bool addHandlers) {
			
			// Synchronise the state of the provider handlers with the required state
			if(this.statusProvider!=null && addHandlers != this.statusHandlersAdded) {
				
				// add or remove the handlers
				if(addHandlers) {
				
					// Guarded by statusHandlersAdded, so repeated CheckAppStatus calls never
					// subscribe the same handlers twice.
					this.statusProvider.ProviderUpdated += HandleProviderUpdated;
					this.statusProvider.ProviderUpdateError += HandleProviderUpdateError;
					
				} else {
					this.statusProvider.ProviderUpdated -= HandleProviderUpdated;
					this.statusProvider.ProviderUpdateError -= HandleProviderUpdateError;
				}
				
				// make sure future invocations of this method will have the expected state of the provider method
				this.statusHandlersAdded = addHandlers;
			}
		}
		
		// Handle provider calling back.
		private void HandleProviderUpdateError (CCube.Core.ActionVOs.ActionResponse response)
		{
			// failed to update - use the cached version
			if(this.appStatus != null) {
				// Nothing is raised when no cached status exists.
				ShowMessageForCurrentStatus();
			}
		}
		
		//Handle provider calling back.
		private void HandleProviderUpdated (CCube.Core.ActionVOs.ActionResponse response)
		{					
			// Get the app status from the provider
			AppStatusEntity latestAppStatus = this.statusProvider.Entity();
			
				
			if(latestAppStatus!=null)
			{
				if(this.appStatus == null) {
					// set up the new app status cache
					this.appStatus = new AppStatusDataEntity();
					// Tick zero means "never shown", so a first EXPIRING_SOON status is shown at
					// once.
					this.appStatus.LastCheckDateTime = new DateTime(0);
				}
				
				this.appStatus.AppVersion = applicationVersion;
				// A missing expiry is stored as tick zero.
				this.appStatus.ExpiryDateTime = latestAppStatus.Expiry ?? new DateTime(0);
				this.appStatus.Status = latestAppStatus.Status;
				
				CacheHandler.Instance().SetCachedData<AppStatusDataEntity>(appStatus);
			
				ShowMessageForCurrentStatus();
			}
		}
		
		#region IAppStatusController implementation
		
		/// <summary>
		/// Shows EXPIRING_SOON once per 24 hours. If it was last shown Monday 10:00, it stays
		/// hidden until Tuesday 10:00. The cache is saved before the event is raised, so the
		/// last-shown time persists.
		/// </summary>
		private void ShowMessageForCurrentStatus(){
			if(appStatus!=null) {
				if (appStatus.Status == "EXPIRING_SOON") {
					if(DateTime.Now < appStatus.LastCheckDateTime.AddDays(1)) {
						// do not show message - have already shown it today 
						return;
					}
					// set last check to now - we will show it now.
					appStatus.LastCheckDateTime = DateTime.Now;
				} else {
					// if not expiring soon, don't want to trigger based on last date
					appStatus.LastCheckDateTime = new DateTime(0);
				}
				
				CacheHandler.Instance().SetCachedData<AppStatusDataEntity>(appStatus);
				OnAppStatusUpdated(StatusForString(appStatus.Status));
			}
		}
		
		/// <summary>
		/// Matching is case-sensitive. Null, empty or unrecognised strings give Unknown.
		/// </summary>
		private ApplicationStatus StatusForString (string status){
			ApplicationStatus statusToReturn = ApplicationStatus.Unknown;
					
			if (!string.IsNullOrEmpty(status)) {
				switch(status) {
				case "EXPIRED":
					statusToReturn = ApplicationStatus.Expired;
					break;
				case "EXPIRING_SOON":
					statusToReturn = ApplicationStatus.ExpiringSoon;
					break;
				case "LIVE":
					statusToReturn = ApplicationStatus.Live;
					break;
				case "TEMP_UNAVAILABLE":
					statusToReturn = ApplicationStatus.TempUnavailable;
					break;
				default:
					statusToReturn = ApplicationStatus.Unknown;
					break;
				}
			}
			return statusToReturn;
		}
		
		public void CheckAppStatus (string applicationVersion)
		{
			// get the app status
			
			// If no app status request has been processed for this session,
			// then get it and process it.
			if(this.statusProvider == null) {
				this.statusProvider = new CALNOTORAppStatusProvider();
			}
			
			// if not already updating, update it now
			if(statusProvider.State() != ProviderState.Updating) {
				
				// Set before the cache is read, so the version check below compares against the
				// caller's version.
				this.applicationVersion = applicationVersion;
				
				// Get the cached status version for this version of the app
				this.appStatus = CacheHandler.Instance().GetCachedData<AppStatusDataEntity>();
				
				if(this.appStatus != null) {
					// check everything
					if(this.appStatus.AppVersion != this.applicationVersion){
						// if not the same version, clear it and reset it
						CacheHandler.Instance ().ClearCachedData<AppStatusDataEntity>();
						this.appStatus = null;
					} else {
						// Give user the current status
						// don't do for others as we will handle in provider call back
						ApplicationStatus cachedStatus = StatusForString(appStatus.Status);
						// Only blocking states are raised straight from the cache. Others wait for
						// the provider callback, which also applies the once-a-day rule.
						if(cachedStatus == ApplicationStatus.Expired || cachedStatus == ApplicationStatus.TempUnavailable){
							OnAppStatusUpdated(cachedStatus);
						}
					}
				}
				
				// Handlers are attached before Update starts, so no completion raised by Update is
				// missed.
				AddAppStatusHandlers(true);
				// Now update with the new one
				statusProvider.Update(true);
			}
		}
		
		public ApplicationStatus GetApplicationStatus () 
		{
			if(this.appStatus == null) {
				// Loads the cache without the version check that CheckAppStatus performs.
				appStatus = CacheHandler.Instance().GetCachedData<AppStatusDataEntity>();
			}
			
			if(appStatus == null) {
				return ApplicationStatus.Unknown;
			}
			
			// return as enum
			return StatusForString(appStatus.Status);
		}
		#endregion
		
	}
}
