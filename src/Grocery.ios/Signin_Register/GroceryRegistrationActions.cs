/*
 * Supplies the registration behaviour for a user identity action. CreateProvider returns the
 * register provider. On success, the registration is recorded in analytics and then the
 * registration flag on the shared grocery manager is cleared. On error, an OK alert is shown in
 * the add-profile error context.
 */
using Galtatia.Common.Managers;
using CCube.Core.ActionVOs;
using Galtatia.Common.Providers;
using Galtatia.Common.Providers.IdentityV1;
using Grocery.Common;
using CCube.Core.Common.CoreContext;
using CCube.Core.Logger;
using Galtatia.Common;

namespace Grocery.iOS
{
    public class GroceryRegistrationActions : IUserIdentityAction
    {
        public GroceryRegistrationActions()
        {
        }

        public Provider CreateProvider()
        {
            return new RegisterV1UserProvider();
        }

        public void ActionSuccess(ActionResponse response, UserIdentityResponseData data)
        {
            GroceryIOC.Resolve<IAnalyticsController>().TrackSucsessfulRegistration();

            GroceryManager.Instance.SetRegistrationFlag(false);
        }

        public bool ActionError(ActionResponse response)
        {
            AppDelegate.Instance().ShowOkAlert(response, ApiErrorContext.AddProfile, ApplicationContext.Register);
            // Returns false in every case, after the alert has been shown.
            return false;
        }
    }
}
