/*
 * Lists the user's delivery addresses. The provider sends a parameterless command and, on status
 * 0, copies the returned addresses into its entity list before raising the update event. On any
 * other status it sets the Error state and raises the error event.
 */
using System.Collections.Generic;

using CCube.Core.ActionVOs;
using CCube.Core.DataCmdParamVOs;
using CCube.Grocery.Common.DataCmdResponseVOs;
using CCube.Grocery.DataCmdParamVOs.Tactical;
using CCube.Grocery.DataCmdResponseVOs;
using CCube.Grocery.Entity.Tactical;
using Galtatia.Common.Providers;

namespace Grocery.Common
{		
	public class ListDeliveryAddressesProvider : EntityListProvider<DeliveryAddressEntity>
	{					
		private const string CommandName="GroceryManagerListDeliveryAddresses";
		
		public ListDeliveryAddressesProvider ()
		{
			
		}
		
		protected override DataCmdParamVO CreateDataCmdParam()
		{
			// The request carries no arguments.
			return new ListDeliveryAddressesCmdParamVO ();
		}
		
		protected override string ActionNameForCommand ()
		{
			return ListDeliveryAddressesProvider.CommandName;
		}
		
		protected override void HandleCommandResponse (ActionResponse response)
		{			
			if(response != null) 
			{	
				base.HandleCommandResponse(response);

				if (response.ResponseVO.StatusCode == 0)
				{
					this.state = ProviderState.Idle;
					
					ListDeliveryAddressesCmdResponse resp = (ListDeliveryAddressesCmdResponse)response.ResponseVO;
					
					// A new list is built each time, so a refresh replaces the previous addresses.
					this.entityList = new List<DeliveryAddressEntity>(resp.DeliveryAddressList);
					
					this.OnProviderUpdated(response);
				}
				else
				{
					this.state = ProviderState.Error;
					this.OnProviderUpdateError(response);
				}
			}
		}
	}
}
