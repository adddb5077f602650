/*
 * Fetches the collection point address for a virtual store and postcode. It supplies the command
 * parameters and command name to the EntityProvider base through overrides. A successful reply
 * becomes a CollectionPointAddressEntity and a failed one sets the error state, and each outcome
 * is announced through the provider events.
 */
using CCube.Core.ActionVOs;
using CCube.Core.DataCmdParamVOs;
using CCube.Grocery.Entity.Tactical;
using Galtatia.Common.Providers;
using CCube.Grocery.DataCmdParamVOs.Tactical;
using CCube.Grocery.DataCmdResponseVOs;

namespace Grocery.Common
{
	public class CollectionPointAddressProvider : EntityProvider<CollectionPointAddressEntity>
    {		
		private const string CommandName = "GroceryManagerGetCollectionPointAddress";		
        private string virtualStoreId;	
		private string postcode;

		public CollectionPointAddressProvider(string virtualStoreId, string postcode) : base()
        {
			this.virtualStoreId = virtualStoreId;
            this.postcode = postcode;
        }

        /* ABSTRACT METHODS */
        
		
		protected override DataCmdParamVO CreateDataCmdParam()
        {
			return new CollectionPointAddressCmdParamVO(this.virtualStoreId, this.postcode);
        }

		protected override string ActionNameForCommand()
		{
			return CommandName;
		}

		protected override void HandleCommandResponse(ActionResponse response)
		{
			
            // A null response is ignored, so state, entity and events all stay as they were.
            if (response != null)
            {
				base.HandleCommandResponse(response);
				
				// Status 0 is the only success. State and entity are set before OnProviderUpdated,
				// so listeners read the new address.
				if (response.ResponseVO.StatusCode == 0)
				{
					state = ProviderState.Idle;
					CollectionPointAddressCmdResponse collectionPointAddressCmdResponse = response.ResponseVO as CollectionPointAddressCmdResponse;
					entity = new CollectionPointAddressEntity(collectionPointAddressCmdResponse.CollectionPointAddress, collectionPointAddressCmdResponse.Postcode);
					OnProviderUpdated(response);
				}
				else
				{  
					// Any non-zero status keeps the previous entity in place and raises the error
					// event instead.
					state = ProviderState.Error;
					OnProviderUpdateError(response);
				}
				
            }
		}
	}
}
