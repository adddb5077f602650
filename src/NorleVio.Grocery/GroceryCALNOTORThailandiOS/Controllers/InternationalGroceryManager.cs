/*
 * A singleton grocery manager that lazily resolves an IAppStatusController, checks the app version
 * through it and reacts to its status updates. An Expired status signs out a signed-in user, and
 * every status is then passed to the grocery control delegate.
 */
using CCube.Grocery;
using CCube.Core.ActionVOs;

namespace Grocery.Common
{
    public class InternationalGroceryManager : GroceryManager
    {
        private IAppStatusController appStatusController;

        protected InternationalGroceryManager()
        {

        }

        public static InternationalGroceryManager Instance
        {
            get
            {
                // Uses double-checked locking on the base class's instance and syncRoot, so only
                // one thread creates the manager.
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new InternationalGroceryManager();
                    }
                }
                return instance as InternationalGroceryManager;
            }
        }

        public override void UpdateApplicationStatus()
        {
            CreateAppStatusController();

            appStatusController.CheckAppStatus(GroceryControlDelegate().ApplicationVersionNumber());

        }

        public override CCube.Grocery.ApplicationStatus GetApplicationStatus()
        {
            CreateAppStatusController();

            return appStatusController.GetApplicationStatus();
        }


        private void CreateAppStatusController()
        {
            // The controller is resolved and subscribed once, and later calls reuse it, so
            // HandleAppStatusUpdated is attached only once.
            if (appStatusController == null)
            {
                appStatusController = GroceryIOC.Resolve<IAppStatusController>(null);

                appStatusController.AppStatusUpdated += HandleAppStatusUpdated;
            }
        }

        private void HandleAppStatusUpdated(CCube.Grocery.ApplicationStatus status)
        {

			//We will not consider version update
            if (status == CCube.Grocery.ApplicationStatus.Expired)
            {
                // ForceLogout runs only when a user is signed in. Every status, Expired included,
                // is then forwarded below.
                if (GroceryIOC.Resolve<IGroceryController>(null).SignedIn())
                {
                    GroceryControlDelegate().ForceLogout(false);
                }

            }


            GroceryControlDelegate().ApplicationStatusUpdated(status);


        }
    }
}
