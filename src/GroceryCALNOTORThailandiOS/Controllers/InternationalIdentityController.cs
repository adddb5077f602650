/*
 * Signs a user in from a web session cookie. StartIdentityAuthentication takes a session id and
 * refresh id from the cookie, forces a login with that id, subscribes to a GetProfileProvider and
 * asks it to update. When a profile arrives, the token pair is stored, login is forced again and
 * the grocery controller is told who is signed in. A failed update drops the provider, and status
 * code 3010 also clears the ids. The provider's events are relayed to this class's own events.
 */
using System;
using CCube.Core.ActionVOs;
using CCube.Core.Common.CoreContext;
using CCube.Core.Controller;
using CCube.Core.Logger;
using CCube.Identity.DataCmdParamVOs.Tactical;
using CCube.Identity.DataCmdResponseVOs.Tactical;
using CCube.Identity.Entity.Tactical;
using Galtatia.Common.Providers;

namespace Grocery.Common
{
    public class InternationalIdentityController : IDisposable
    {
        #region Private members

        private string sessionCookie = string.Empty;
        private string sessionId = string.Empty;
        /// <summary>
        /// Filled together with sessionId by GetUserSession. Both are stored as the token pair once
        /// a profile arrives, and both are cleared by CancelIdentityAuthentication.
        /// </summary>
        private string refreshId = string.Empty;
        private GetProfileProvider profileProvider = null;
        /// <summary>
        /// Records whether the three handlers are attached to profileProvider, so attaching or
        /// detaching twice has no effect.
        /// </summary>
        private bool ProfileHandlersAdded = false;

        #endregion

        public event ProviderHandler ControllerUpdating;
        public event ProviderUpdateHandler ControllerUpdated;
        public event ProviderUpdateHandler ControllerUpdateError;

        #region Public methods

        public InternationalIdentityController()
        {
        }

        public void Dispose()
        {
            // Detaches before dropping the provider so that the provider keeps no handler pointing
            // back to this controller.
            AddProfileEventHandlers(false);
            profileProvider = null;
        }

        private void AddProfileEventHandlers(bool addHandlers)
        {
            // Acts only on a change of state. For example, calling with true while the handlers
            // are attached does nothing, so repeated StartIdentityAuthentication calls do not
            // subscribe twice.
            if (ProfileHandlersAdded != addHandlers)
            {
                if (addHandlers)
                {
                    profileProvider.ProviderUpdated += HandleProviderUpdated;
                    profileProvider.ProviderUpdating += HandleProviderUpdating;
                    profileProvider.ProviderUpdateError += HandleProviderUpdateError;
                }
                else
                {
                    profileProvider.ProviderUpdated -= HandleProviderUpdated;
                    profileProvider.ProviderUpdating -= HandleProviderUpdating;
                    profileProvider.ProviderUpdateError -= HandleProviderUpdateError;
                }
                ProfileHandlersAdded = addHandlers;
            }
        }

        private void HandleProviderUpdating()
        {
            OnControllerUpdating();
        }

        private void HandleProviderUpdated(ActionResponse response)
        {
            // update the grocery controller
            GetProfileCmdResponse profileResponse = response.ResponseVO as GetProfileCmdResponse;
            // Without a profile the sign-in steps are skipped, but ControllerUpdated is still
            // raised below with the same response.
            if (profileResponse!=null && profileResponse.GetProfile != null)
            {
                CALNOTORCommonWebHelper.SetTokenEntity(sessionId,refreshId);
                CALNOTORCommonWebHelper.ForceLogin(sessionId);
                GroceryIOC.Resolve<IGroceryController>(null).UpdateSignedIn(profileResponse.CustomerProfile.Email, profileResponse.GetProfile.CustomerName,
                    profileResponse.AddressProfile.AddressId, response);

            }
            OnControllerUpdated(response);
        }

        private void HandleProviderUpdateError(ActionResponse response)
        {
            // Detaching resets ProfileHandlersAdded to false. Otherwise the next
            // StartIdentityAuthentication would see the flag set and skip attaching handlers to
            // the newly created provider.
            AddProfileEventHandlers(false);
            profileProvider = null;

            // Only this status code clears the stored session. Other errors keep sessionId and
            // refreshId and are only reported.
            if (response.ResponseVO.StatusCode == 3010)
            {
                CancelIdentityAuthentication();
            }

            OnControllerUpdateError(response);
        }

        private void OnControllerUpdating()
        {
            if (ControllerUpdating != null)
            {

                // Subscriber exceptions are logged at verbose level and swallowed, so a failing
                // listener does not propagate into the provider's callback. The other two raisers
                // do the same.
                try
                {
                    ControllerUpdating();
                }
                catch (Exception ex)
                {
                    CoreContext.CoreContextManager.Logger.LogMessage(LogTypes.InfraCore, LogLevels.VerboseLogging,
                        string.Format("*** Exception in InternationalIdentityController OnControllerUpdating event :{0}", ex.Message));
                }
            }
        }
        private void OnControllerUpdated(ActionResponse response)
        {
            if (ControllerUpdated != null)
            {
                try
                {
                    ControllerUpdated(response);
                }
                catch (Exception ex)
                {
                    CoreContext.CoreContextManager.Logger.LogMessage(LogTypes.InfraCore, LogLevels.VerboseLogging,
                        string.Format("*** Exception in InternationalIdentityController OnControllerUpdated event :{0}", ex.Message));
                }
            }
        }

        private void OnControllerUpdateError(ActionResponse response)
        {
            if (ControllerUpdateError != null)
            {
                try
                {
                    ControllerUpdateError(response);
                }
                catch (Exception ex)
                {
                    CoreContext.CoreContextManager.Logger.LogMessage(LogTypes.InfraCore, LogLevels.VerboseLogging,
                        string.Format("*** Exception in InternationalIdentityController OnControllerUpdateError event :{0}", ex.Message));
                }
            }
        }

        /// <summary>
        /// Returns true once the profile request is sent, and false when the cookie is empty or
        /// yields no session id. GetUserSession writes straight into the fields, so even a failed
        /// call replaces earlier ids.
        /// </summary>
        public bool StartIdentityAuthentication(string sessionCookie)
        {
            if (!string.IsNullOrEmpty(sessionCookie))
            {
                CALNOTORCommonWebHelper.GetUserSession(sessionCookie,out sessionId,out refreshId);
                if (!string.IsNullOrEmpty(sessionId))
                {
                    // Recreates a provider dropped by an earlier error and reuses an existing one.
                    if (profileProvider == null)
                    {
                        profileProvider = new GetProfileProvider();
                    }
                        CALNOTORCommonWebHelper.ForceLogin(sessionId);
                        AddProfileEventHandlers(true);
                        profileProvider.Update(true);
                        return true;
                    }

            }
            return false;
        }

        /// <summary>
        /// Forces login with the now-empty session id. The profile provider and its handlers are
        /// left as they are.
        /// </summary>
        public void CancelIdentityAuthentication()
        {
            sessionId = string.Empty;
            refreshId = string.Empty;
            CALNOTORCommonWebHelper.ForceLogin(sessionId);
        }


        #endregion
    }
}
