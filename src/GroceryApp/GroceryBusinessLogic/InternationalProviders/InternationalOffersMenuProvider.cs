/*
 * Builds the special-offers menu from the "Superdepartment" facet category of a special-offers
 * response. Each facet becomes one menu item, with its id as a string and its name. Success
 * rebuilds the list and signals an update; a missing or mistyped response, or a non-OK status,
 * sets the error state.
 */
using CCube.Core.ActionVOs;
using CCube.Core.DataCmdParamVOs;
using CCube.Core.DataCmdResponseVOs;
using System.Linq;
using CCube.Grocery.DataCmdResponseVOs;
using System.Collections.Generic;
using CCube.Grocery.Entity.Tactical;
using Galtatia.Common.Providers;
using CCube.Grocery.DataCmdParamVOs.Tactical;

namespace Grocery.Common
{
	/// <summary>
	/// 	International offers menu provider.
	/// </summary>
	public class InternationalOffersMenuProvider :  OffersMenuProvider
	{
		#region Constructor
	
		public InternationalOffersMenuProvider () : base()
		{
		}

		#endregion

		protected override DataCmdParamVO CreateDataCmdParam() {
			ListSpecialOffersMenuCmdParamVO cmdParam = new ListSpecialOffersMenuCmdParamVO();
			cmdParam.Count = 0;
			return cmdParam;
		}

		protected override void HandleCommandResponse (ActionResponse response)
		{
			if (response != null) {

				// The as cast yields null for any other response type, which sends it to the error
				// branch instead of throwing.
				ListSpecialOffersMenuCmdResponse cmd = response.ResponseVO as ListSpecialOffersMenuCmdResponse;

				if (cmd != null && cmd.StatusCode == (int)Errors.ERROR_CCUBE_OK) { 
					
					this.state = ProviderState.Idle;

					// The list is replaced on every successful response. Items from an earlier
					// call never remain, and the menu is empty when there are no facets.
					this.menuItems = new List<ListSpecialOffersMenuEntity>();
					
					// filter the response object to the required list of offers
					if(cmd.Facets != null && cmd.Facets.Any()){
					
						// Only the first category named exactly "Superdepartment" is read; other
						// facet categories are ignored.
						FacetCategoryEntity superDepartmentCategory = 
							cmd.Facets.FirstOrDefault(i=>i.Category == "Superdepartment");
						
						if(superDepartmentCategory != null){
							
							foreach(FacetEntity offer in superDepartmentCategory.Facets){
								ListSpecialOffersMenuEntity menuItem = new ListSpecialOffersMenuEntity();
								
								menuItem.Id = offer.FacetId.ToString();
								menuItem.Name = offer.FacetName;

								this.menuItems.Add(menuItem);
							}
						
						}	
					
					}
					
					//Let other components to know the Command complete status.
					OnProviderUpdated (response);
				} else {
					this.state = ProviderState.Error;
					//Let other components to know about error
					OnProviderUpdateError (response);
				}
			}
		}
		
	}//Class-InternationalOffersMenuProvider
}
