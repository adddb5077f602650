/*
 * Requests that an existing order, identified by its number, be reopened for amendment through the
 * GroceryManagerAmendOrder action. It holds no entity. On success it passes the basket surcharge
 * messages from the reply to the surcharge controller and then reports completion.
 */
using Galtatia.Common.Providers;
using CCube.Core.DataCmdParamVOs;
using CCube.Grocery.DataCmdParamVOs.Tactical;
using CCube.Core.ActionVOs;
using CCube.Grocery.DataCmdResponseVOs;

namespace Grocery.Common
{
    public class AmendOrderProvider : Provider
    {
        private const string CommandName = "GroceryManagerAmendOrder";
        private string orderNumber;
        public string OrderNumber { get { return orderNumber; } }

        public AmendOrderProvider(string orderNumber)
        {
            this.orderNumber = orderNumber;
        }

        protected override DataCmdParamVO CreateDataCmdParam()
        {
            AmendOrderCmdParamVO vo = new AmendOrderCmdParamVO(orderNumber);
            // The flag asks for surcharge messages in the reply, and these are read out in
            // HandleCommandResponse.
            vo.IsSurchargeMessageRequired = true;
            return vo;
        }

        protected override string ActionNameForCommand()
        {
            return CommandName;
        }

        protected override void HandleCommandResponse(ActionResponse response)
        {
            if (response != null)
            {
                base.HandleCommandResponse(response);
                if (response.ResponseVO.StatusCode == 0)
                {
                    AmendOrderCmdResponse cmdResponse = (AmendOrderCmdResponse)response.ResponseVO;
                    // The surcharge controller is updated before the state becomes Idle and
                    // listeners are notified, so handlers of the update event see current
                    // surcharge text.
                    GroceryIOC.Resolve<ISurchargeController>().UpdateSurchargeManager(cmdResponse.BasketSurchargeMsg, cmdResponse.BasketSurchargeHelpMsg);
                    state = ProviderState.Idle;
                    OnProviderUpdated(response);
                }
                else
                {
                    state = ProviderState.Error;
                    OnProviderUpdateError(response);
                }
            }
        }
    }
}
