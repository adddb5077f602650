/*
 * Decides whether the order switcher may be shown by querying controllers resolved from
 * GroceryIOC; it returns true only when the option is on, the basket is empty and not updating, no
 * slot is booked, amend mode is off and at least one pending order exists.
 */
using System;
using System.Linq;
using Grocery.Common;

namespace Grocery.iOS
{
    public static class OrderSwitcherHelper
    {
         public static bool ShouldShowOrderSwitcher() {
                    
            // The null checks come first so that the Count() calls below never run on a null
            // sequence.
            if(GroceryIOC.Resolve<IDashboardController>().GetPendingOrders().PendingOrders() != null
               && GroceryIOC.Resolve<IBasketController>().BasketItems()!=null)
            {
                if(GroceryIOC.Resolve<IAppOptions>().GetApplicationOption(ApplicationOption.OrderSwitcherActive)
                       && GroceryIOC.Resolve<IBasketController>().BasketItems().Count() == 0
                       && !GroceryIOC.Resolve<ISlotController>().IsSlotBooked()
                       && !GroceryIOC.Resolve<IBasketController>().BasketItemsAreUpdating()
                       && !GroceryIOC.Resolve<IGroceryController>().IsInAmendOrderMode()
                       && GroceryIOC.Resolve<IDashboardController>().GetPendingOrders().PendingOrders().Count() > 0 )
                {
                            return true;
                }
                else
                    return false;
            }

            else
                return false;
         }
    }
}
