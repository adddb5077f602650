/*
 * Asks the controller for the customer's pending orders and reports the one whose slot starts
 * earliest. FindPendingOrder sends a request built with the command name picked in the
 * constructor, and the controller later calls HandleCommandResponse. That handler either raises
 * PendingOrderResult, possibly with null when the list is empty, or raises PendingOrderError. Both
 * events are raised only if they have subscribers.
 */
using System;
using System.Collections.Generic;
using CCube.Core.ActionVOs;
using CCube.Core.Controller;
using CCube.Grocery.DataCmdParamVOs.Tactical;
using CCube.Grocery.DataCmdResponseVOs;
using CCube.Grocery.Entity.Tactical;

namespace Grocery.Common
{
    //--------------------------------------------------------------------------
    // DESCRIPTION
    //		pending Order finder.
    //--------------------------------------------------------------------------
    #region PendingOrderFinder class

    public class PendingOrderFinder
    {
        private const string PENDING_ORDERS_COMMAND = "RecentOrderListData";
        private const string PENDING_ORDERS_COMMAND_IOS = "listPendingOrderCmdRequest";
        private string commandMagicString;

        /// <summary>
        /// The command name differs between platforms and is fixed for the life of this finder.
        /// </summary>
        public PendingOrderFinder(bool isIOS = false)
        {
            commandMagicString = (!isIOS) ? PENDING_ORDERS_COMMAND : PENDING_ORDERS_COMMAND_IOS;
        }

        public delegate void PendingOrderResultDelegate(
            PendingOrderEntity pendingOrder);
        public event PendingOrderResultDelegate PendingOrderResult;

		public delegate void PendingOrderErrorDelegate();
		public event PendingOrderErrorDelegate PendingOrderError;

        /// <summary>
        /// Returns at once; the result arrives later through HandleCommandResponse and the events.
        /// </summary>
        public void FindPendingOrder(Controller controller)
        {
            ListPendingOrdersCmdParamVO vo
                = new ListPendingOrdersCmdParamVO(false);
            ActionRequest request = new ActionRequest(commandMagicString, vo, new OnControllerResponseToUI(HandleCommandResponse));
            controller.ExecuteCommand(request);
        }

        private void HandleCommandResponse(ActionResponse response)
        {
            try
            {
                ListPendingOrdersCmdResponse cmdResponse = response.ResponseVO as ListPendingOrdersCmdResponse;
                // Any response of another type, or a nonzero status code, is reported as an error.
                if (cmdResponse != null && cmdResponse.StatusCode == 0)
                {

                    IEnumerable<PendingOrderEntity> pendingOrders = cmdResponse.PendingOrders;
                    PendingOrderEntity foundOrder = null;
                    foreach (PendingOrderEntity po in pendingOrders)
                    {
                        // Keeps the earliest start. An order replaces the current pick only when
                        // both starts are set and the pick's start is later. The first order is
                        // always taken, and an order with no start never replaces it. For starts
                        // 10:00, 08:00 and none, the pick goes 10:00, then 08:00, and stays at
                        // 08:00.
                        if ((foundOrder != null) 
                            && !((foundOrder.SlotDateTimeStart != null) 
                            && (po.SlotDateTimeStart != null) 
                            && (foundOrder.SlotDateTimeStart > po.SlotDateTimeStart))
                            )
                        {
                            continue;//Order already found and earlier  
                        }
                        foundOrder = po;
                    }

                    // An empty list still reaches this point and reports null, which means no
                    // pending order.
                    if (PendingOrderResult != null)
                    {
						PendingOrderResult(foundOrder);
                    }

                }

                else 
                { 
                    if(PendingOrderError != null)
                    {
                        PendingOrderError();
                    }
                }

            }

            catch (Exception) 
            {
                if(PendingOrderError != null)
                {
                    PendingOrderError();
                }
            }
        }
    }

    #endregion
}
