/*
 * Lists the collection points for a postcode. The provider is optionally built with that postcode
 * and sends it as the command parameter. It turns a status-0 response into its entity list and
 * raises the update event. Any other status sets the Error state and raises the error event.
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
	public class ListCollectionPointsProvider : EntityListProvider<CollectionPointEntity>
	{					
		private const string CommandName="GroceryManagerListCollectionPoints";
		
		private string postcode = string.Empty;

		public ListCollectionPointsProvider ()
		{
			
		}

		/// <summary>
		/// Chains to the parameterless constructor. If that constructor is used alone, the postcode
		/// sent is the empty string the field starts with.
		/// </summary>
		public ListCollectionPointsProvider(string postcode) : this()
		{
			this.postcode = postcode;
		}
		
		protected override DataCmdParamVO CreateDataCmdParam()
		{
			return new ListCollectionPointCmdParamVO (postcode);
		}
		
		protected override string ActionNameForCommand ()
		{
			return ListCollectionPointsProvider.CommandName;
		}
		
		protected override void HandleCommandResponse (ActionResponse response)
		{			
			if(response != null) 
			{	
				base.HandleCommandResponse(response);

				if (response.ResponseVO.StatusCode == 0)
				{
					this.state = ProviderState.Idle;
					
					ListCollectionPointsCmdResponse resp = (ListCollectionPointsCmdResponse)response.ResponseVO;
					
					// Copying into a new list replaces any earlier results instead of adding to
					// them.
					this.entityList = new List<CollectionPointEntity>(resp.CollectionPointList);
					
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
