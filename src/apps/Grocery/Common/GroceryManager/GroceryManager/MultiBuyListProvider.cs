using System.Collections.Generic;
using CCube.Grocery.DataCmdParamVOs.Tactical;
using CCube.Grocery.DataCmdResponseVOs;
using CCube.Core.DataCmdParamVOs;
using CCube.Grocery.Entity.Tactical;
using CCube.Core.Controller;
using CCube.Core.ActionVOs;
using Galtatia.Common.Providers;

namespace Grocery.Common
{
	// This provider can be used to retrieve multi buy lists from server. 
	// This created for use in Order Builder functionality.
	// BuyListIds is a list of strings representing the Buy Lists in HTTP API
	// during an HTTP API there will be no paging support. 
	public class MultiBuyListProvider: ProductProvider
	{
		const string CommandName = "GetBuyList";
		
		List<string> buyListIds;
		List<int> requestIds;
		Dictionary<string, ProviderState> providerStateForEachBuyListIdRequest;
		Dictionary<int, string> buyListRequestIdMapping;
		/// <summary>
		/// Set just before CreateDataCmdParam inside the Update loop, so each request carries its
		/// own buy list id.
		/// </summary>
		private string BuylistRequestToBeSent;
		
		public MultiBuyListProvider(List<string> buyListIds, bool includeOffers) :
		base(includeOffers)
		{
			this.buyListIds = buyListIds;
			providerStateForEachBuyListIdRequest = new Dictionary<string, ProviderState>();
			buyListRequestIdMapping = new Dictionary<int, string>();
			requestIds = new List<int>();
		}
		
		public List<string> BuyListIds
		{
			get
			{
				return buyListIds;
			}
			set
			{
				buyListIds = value;
			}
		}
		
		protected override string ActionNameForCommand()
		{
			return CommandName;
		}
		
		// this creates the command parameter required for the controller command to return products of a buy list with a particular buy list id
		// this buy list  id will be held in the variable BuylistRequestToBeSent.
		protected override DataCmdParamVO CreateDataCmdParam()
		{
			return new BuyListCmdParamVO(BuylistRequestToBeSent);
		}
		
		/**
		 *  This is a overriden method of Provider class, 
		 */
		public override void Update(bool forceApi)
		{
			// A second Update while requests are outstanding is ignored. With an empty id list no
			// request is sent, state is unchanged and no event fires.
			if (state != ProviderState.Updating) 
			{
				entityList = new List<ProductEntity> ();
				// One command per buy list. With two ids, two requests go out and their products
				// are merged into entityList in arrival order.
				foreach (string id in buyListIds) 
				{
					BuylistRequestToBeSent=id;
					DataCmdParamVO CmdParam = CreateDataCmdParam ();
					commandRequestId = CCube.Core.Controller.Controller.Instance ().ExecuteCommand (new ActionRequest (ActionNameForCommand (), CmdParam, HandleCommandResponse, forceApi));
					requestIds.Add (commandRequestId);
					buyListRequestIdMapping.Add(commandRequestId,BuylistRequestToBeSent);
					state = ProviderState.Updating;
					OnProviderUpdating ();
				}

			}
		}

		protected override void HandleCommandResponse (ActionResponse response)
		{

			requestIds.Remove (response.RequestId);
			string buyListId = string.Empty;
			buyListRequestIdMapping.TryGetValue (response.RequestId,out buyListId);
			// Removing before adding keeps Add from throwing when the same buy list id appears
			// twice.
			providerStateForEachBuyListIdRequest.Remove (buyListId);

			if (response.ResponseVO.StatusCode == 0)
			{
				providerStateForEachBuyListIdRequest.Add (buyListId, ProviderState.Idle);
				BuyListCmdResponse cmdResponse = response.ResponseVO as BuyListCmdResponse;
				IEnumerable<ProductEntity> products = ProductProvider.RemoveUnavailableWhyNotTryProducts(cmdResponse.Products);
				entityList.AddRange (products);
			} else 
			{
				providerStateForEachBuyListIdRequest.Add (buyListId, ProviderState.Error);
			}

			buyListRequestIdMapping.Remove (response.RequestId);
			// The combined state is decided only after every request of this update has answered.
			if(buyListRequestIdMapping.Count==0)
			{
				DecideProviderState(response);
			}
		}

		private void DecideProviderState(ActionResponse response)
		{
			if (requestIds.Count == 0) {
				// The provider errors only if no buy list succeeded. One successful list is enough
				// for Idle.
				bool allStatesHasErrors = true;
				foreach (KeyValuePair<string,ProviderState> pair in providerStateForEachBuyListIdRequest) {
					if (pair.Value == ProviderState.Idle) {
						allStatesHasErrors = false;
					}
				}
				
				if(allStatesHasErrors){
					state = ProviderState.Error;
					OnProviderUpdateError (response);
				}
				else
				{
					state = ProviderState.Idle;
					OnProviderUpdated (response);
				}
			}
		}

		public override void Cancel ()
		{
			// Cancels every outstanding request and drops the id mapping. No update or error event
			// is raised.
			if (state == ProviderState.Updating) {
				foreach (int requestId in requestIds){
					CCube.Core.Controller.Controller.Instance ().CancelCommand (requestId);
				}
				requestIds.Clear ();
				buyListRequestIdMapping.Clear ();
				state = ProviderState.Idle;
			}
		}
	}
}
