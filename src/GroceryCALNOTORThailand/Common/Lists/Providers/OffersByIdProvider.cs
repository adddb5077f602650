/*
 * Fetches the products in one offer. The offer id given at construction is sent as the command
 * parameter. On status 0 the product list is replaced and the update event is raised. Any other
 * status sets the Error state and raises the error event.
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
	public class OffersByIdProvider : ProductProvider
	{	
		private const string CommandName="ListByOfferID";

		private string offerId;
		
		/// <summary>
		/// Passes false to the base as includeOffers.
		/// </summary>
		public OffersByIdProvider (string offerId) : base(false)
		{
			this.offerId = offerId;
		}
		
		protected override DataCmdParamVO CreateDataCmdParam ()
		{
			return new ListProductsByOfferCmdParamVO (this.offerId);
		}
		
		protected override void HandleCommandResponse (ActionResponse response)
		{			
			if(response != null) 
			{	
				base.HandleCommandResponse(response);

				if (response.ResponseVO.StatusCode == 0)
				{
					this.state = ProviderState.Idle;

					ListProductsByOfferCmdResponse resp = (ListProductsByOfferCmdResponse)response.ResponseVO;
					
					// Replaces, not extends, any earlier product list.
					this.productList = new List<ProductEntity>(resp.Entity);
					
					this.OnProviderUpdated(response);
				}
				else
				{
					this.state = ProviderState.Error;
					this.OnProviderUpdateError(response);
				}
			}
		}
		
		protected override string ActionNameForCommand ()
		{			
			return OffersByIdProvider.CommandName;
		}
	}
}
