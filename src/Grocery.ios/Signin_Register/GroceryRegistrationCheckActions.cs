/*
 * Pairs the registration-check provider with its outcome handling: a successful check needs no
 * further work, and an error shows an OK alert.
 */
using Grocery.Common;
using Galtatia.Common.Managers;
using CCube.Core.ActionVOs;
using Galtatia.Common.Providers;
using Galtatia.Common.Providers.IdentityV1;

namespace Grocery.iOS
{
    public class GroceryRegistrationCheckActions : IUserIdentityAction
    {
        public GroceryRegistrationCheckActions()
        {
        }

        public Provider CreateProvider()
        {
            return new RegistrationV1CheckProvider();
        }

        public void ActionSuccess(ActionResponse response, UserIdentityResponseData data)
        {
           //nothing to do if success
        }

        public bool ActionError(ActionResponse response)
        {
            // The error context here is Register, where the registration actions use AddProfile;
            // the method returns false every time.
            AppDelegate.Instance().ShowOkAlert(response, ApiErrorContext.Register, ApplicationContext.Register);
            return false;
        }
    }
}
