/*
 * Requests special-offer products, either filtered to one super department (offerId) or
 * unfiltered. For an unfiltered request, page 1 of the response is cut to a random subset and
 * shuffled, and its paging count is updated. The result is rebuilt as a new response before the
 * base provider handles it. Other responses, including errors, go to the base handler unchanged.
 */
using System;
using CCube.Grocery.Common.DataCmdParamVOs.Tactical;
using CCube.Grocery.DataCmdParamVOs.Tactical;
using CCube.Core.ActionVOs;
using CCube.Core.DataCmdParamVOs;
using System.Linq;
using CCube.Core.DataCmdResponseVOs;
using CCube.Grocery.DataCmdResponseVOs;
using CCube.Grocery.Entity.Tactical;
using Galtatia.Common.Providers;
using System.Collections.Generic;

namespace Grocery.Common
{
	/// <summary>
	/// 	International products for special offer provider.
	/// </summary>
	public class InternationalProductsForSpecialOfferProvider : ProductsForSpecialOfferProvider
	{
		/// <summary>
		/// An unfiltered request asks for 60 products, and RequiredProductCount then trims page 1
		/// down to 20.
		/// </summary>
		private const int AllProductOfferCount = 60;
		private const int RequiredProductCount = 20;
		
		#region Constructor
	
		public InternationalProductsForSpecialOfferProvider () : base()
		{
		}

		#endregion

		// Overridden methods
		public override FilterCommandParamBase CreateSortFilterPagedCmdParam(int page){
			ListProductsBySpecialOfferCmdParamVO cmdParam = new ListProductsBySpecialOfferCmdParamVO(string.Empty, page);
			// A filtered request sets only SuperDepartment and leaves Count unset; an unfiltered
			// one sets only Count.
			if(!string.IsNullOrEmpty(this.offerId)){
				cmdParam.SuperDepartment = this.offerId; 
			} else {
				cmdParam.Count = AllProductOfferCount;
			}
			return cmdParam;
		}
		
		// Overridden methods
		protected override void HandleCommandResponse (ActionResponse response)
		{
			if (response != null) {
				
				ActionResponse responseToHandle = response;
				
				if (response.ResponseVO.StatusCode == (int)Errors.ERROR_CCUBE_OK) {
					
					this.state = ProviderState.Idle;
					
					 ListProductsBySpecialOfferCmdParamVO cmdParam = 
						response.ReqParamVO as ListProductsBySpecialOfferCmdParamVO;
						
					// Reads the request parameters from the response, so only responses to
					// unfiltered requests are trimmed.
					if(cmdParam != null && string.IsNullOrEmpty(cmdParam.SuperDepartment)) {
						ListProductsBySpecialOfferCmdResponse cmdResponse = 
							response.ResponseVO as ListProductsBySpecialOfferCmdResponse;
						
						if(cmdResponse.ListProductsEntity != null) {
							
							List<ProductEntity> productList = cmdResponse.ListProductsEntity.ToList();
							if(cmdResponse.PageNumber == 1) {
								// shuffle and take only required no.
								Random rnd = new Random();
								// Random removal until 20 remain. For example, 60 products mean 40
								// removals; a list of 20 or fewer is kept whole.
								while(productList.Count > RequiredProductCount) {
									int indexToRemove = rnd.Next(productList.Count);
									productList.RemoveAt(indexToRemove);
								}
								
								productList = Randomize<ProductEntity>(productList).ToList();
								
								// set the count
								PageInformationEntity paging = cmdResponse.PageInformation;
								// This changes the PageInformation object taken from the received
								// response and reuses it in the new one.
								paging.Count = productList.Count;
								
								// Now create handler 
								ListProductsBySpecialOfferCmdResponse productResponse = 
									new ListProductsBySpecialOfferCmdResponse(cmdResponse.StatusCode,
																			cmdResponse.StatusInfo,
																			cmdResponse.DataStatus,
																			productList,
																			cmdResponse.Facets,
																			paging);
																	
								responseToHandle = new ActionResponse(response.ActionName,
												response.RequestId,
												response.ReqParamVO,
												productResponse);
							} 
						}
					}
				}
				// Runs for both success and error, so state and error signalling on a non-OK
				// status are left to the base class.
				base.HandleCommandResponse (responseToHandle);
			}
		}

		private IEnumerable<T> Randomize<T>(IEnumerable<T> source)
		{
		    Random rnd = new Random();
		    // OrderBy draws one random key per element, and sorting by those keys gives a random
		    // order.
		    return source.OrderBy<T, int>((item) => rnd.Next());
		}
		
	}//Class-InternationalProductsForSpecialOfferProvider
}
