/*
 * Handles sign-in through the user identity action interface. CreateProvider returns the sign-in
 * provider. On success, the keychain is cleared, then the grocery controller is updated with the
 * response and the signed-in email address, and the sign-in is tracked in analytics. Errors show
 * an OK alert in the login context.
 */
using CCube.Core.ActionVOs;
using CCube.Core.Common.CoreContext;
using Grocery.Common;
using Galtatia.Common.Managers;
using Galtatia.Common.Providers;
using Galtatia.Common.Providers.IdentityV1;

namespace Grocery.iOS
{
    public class GrocerySigninActions : IUserIdentityAction
    {
        public GrocerySigninActions()
        {
        }

        public Provider CreateProvider()
        {
            return new SigninV1Provider();
        }

        public void ActionSuccess(ActionResponse response, UserIdentityResponseData data)
        {
            //Remove redundant shopper where neccesary.
            AppDelegate.Instance().ClearKeychain();

            // The following line reads EmailAddress from this cast, so data is expected to be a
            // SigninResponseData.
            SigninResponseData signinData = data as SigninResponseData;
            GroceryIOC.Resolve<IGroceryController>().UpdateSignedInResponse(response, signinData.EmailAddress);

            GroceryIOC.Resolve<IAnalyticsController>().TrackSuccessfulSignIn();

        }

        public bool ActionError(ActionResponse response)
        {
            AppDelegate.Instance().ShowOkAlert(response, ApiErrorContext.Login, ApplicationContext.SignIn);
            // Returns false in every case, after the alert has been shown.
            return false;
        }
    }
}
