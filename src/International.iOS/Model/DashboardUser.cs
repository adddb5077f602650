/*
 * Answers the dashboard's questions about the customer by asking the grocery controller on every
 * read. It keeps no cached name or sign-in state of its own.
 */
using CCube.Core.Controller;
using CCube.Core.ActionVOs;
using CCube.Core.DataCmdResponseVOs;
using CCube.Grocery.DataCmdParamVOs.Tactical;
using Grocery.Common;

namespace Grocery.Dashboard.Model
{
    public class DashboardUser
    {
        IGroceryController groceryController;
        public DashboardUser()
        {
            groceryController = GroceryIOC.Resolve<IGroceryController>();
        }

        public string GreetingName
        {
            get { return groceryController.CustomerName(); }
        }

        public bool SignedIn
        {
            get { return groceryController.SignedIn(); }
        }
    }
}
