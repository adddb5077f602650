/*
 * Fetches pending and previous orders in one command. It keeps three lists filled from the same
 * response: the base entity list and previousOrders from the previous orders, and pendingOrders
 * from the pending ones. The two accessors hand these lists out. Reset replaces all three with
 * empty lists. Before any response or Reset, the accessors return null.
 */
using System.Collections.Generic;

using CCube.Core.ActionVOs;
using CCube.Core.DataCmdParamVOs;
using CCube.Grocery.DataCmdParamVOs.Tactical;
using CCube.Grocery.DataCmdResponseVOs;
using CCube.Grocery.Entity.Tactical;
using Galtatia.Common.Providers;

namespace Grocery.Common
{
	public class ListPendingOrders : EntityListProvider<PreviousOrderEntity>, IListPendingOrdersProvider
	{	
		private const string CommandName="listPendingOrderCmdRequest";

        /// <summary>
        /// Holds the same items as entityList, in a separate list instance.
        /// </summary>
        protected List<PreviousOrderEntity> previousOrders;

        protected List<PendingOrderEntity> pendingOrders;

		public ListPendingOrders ()
		{
			
		}

        public IEnumerable<PreviousOrderEntity> PreviousOrders()
        {
            return this.previousOrders;
        }

        public IEnumerable<PendingOrderEntity> PendingOrders()
        {
            return this.pendingOrders;
        }

        #region implemented abstract members of EntityProvider
				
		
		protected override DataCmdParamVO CreateDataCmdParam()
		{
			// Always sends true as the command's only argument.
			return new ListPendingOrdersCmdParamVO(true);
		}
		
		protected override string ActionNameForCommand ()
		{			
			return ListPendingOrders.CommandName;
		}
		
		protected override void HandleCommandResponse (ActionResponse response)
		{			
			if(response != null) 
			{	
				base.HandleCommandResponse(response);

				if (response.ResponseVO.StatusCode == 0)
				{
					this.state = ProviderState.Idle;

                    ListPendingOrdersCmdResponse resp = (ListPendingOrdersCmdResponse)response.ResponseVO;
					
					// entityList and previousOrders are separate copies, so changing one list does
					// not change the other.
					this.entityList = new List<PreviousOrderEntity>(resp.PreviousOrders);

                    this.previousOrders = new List<PreviousOrderEntity>(resp.PreviousOrders);

                    this.pendingOrders = new List<PendingOrderEntity>(resp.PendingOrders);
					
					this.OnProviderUpdated(response);
				}
				else
				{
					this.state = ProviderState.Error;
					this.OnProviderUpdateError(response);
				}
			}
        }

        /// <summary>
        /// After the base reset, the three lists are set to empty instead of null, so callers can
        /// enumerate them without a null check.
        /// </summary>
        public override void Reset()
        {
            base.Reset();

            this.previousOrders = new List<PreviousOrderEntity>();
            
            this.pendingOrders = new List<PendingOrderEntity>();

            this.entityList = new List<PreviousOrderEntity>();
        }
        #endregion
	}
}
