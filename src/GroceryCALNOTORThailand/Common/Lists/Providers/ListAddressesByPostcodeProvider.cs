/*
 * Fetches the addresses for one postcode through the provider framework. The overrides supply the
 * command parameters and action name. On a response with status 0 they store the result as the
 * provider's single entity and raise the update event. Any other status sets the Error state and
 * raises the error event.
 */
using CCube.Core.ActionVOs;
using CCube.Core.DataCmdParamVOs;
using CCube.Grocery.DataCmdParamVOs.Tactical;
using CCube.Grocery.DataCmdResponseVOs;
using CCube.Grocery.RestResults.Tactical;
using Galtatia.Common.Providers;

namespace Grocery.Common
{
	public class ListAddressesByPostcodeProvider : EntityProvider<ListAddressesByPostcodeResult>
	{					
		private const string CommandName="GroceryManagerListAddressesByPostcode";
		
		private string postcode = string.Empty;

		public ListAddressesByPostcodeProvider (string postcode)
		{
			this.postcode = postcode;
		}
		
		protected override DataCmdParamVO CreateDataCmdParam()
		{
			return new ListAddressesByPostcodeCmdParamVO (postcode);
		}
		
		protected override string ActionNameForCommand ()
		{
			return ListAddressesByPostcodeProvider.CommandName;
		}
		
		/// <summary>
		/// A null response is ignored, so the state stays unchanged and no event fires.
		/// </summary>
		protected override void HandleCommandResponse (ActionResponse response)
		{			
			if(response != null) 
			{	
				base.HandleCommandResponse(response);

				if (response.ResponseVO.StatusCode == 0)
				{
					this.state = ProviderState.Idle;
					
					// The cast assumes a successful response always carries this response type.
					ListAddressesByPostcodeCmdResponse resp = (ListAddressesByPostcodeCmdResponse)response.ResponseVO;
					
					this.entity = resp.Response;
					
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
