// Third Party
using System.Collections.Generic;

// CCube
using CCube.Grocery.DataCmdParamVOs.Tactical;
using CCube.Grocery.Entity.Tactical;
using CCube.Grocery.DataCmdResponseVOs;
using CCube.Grocery.Common.DataCmdParamVOs.Tactical;
using CCube.Core.Controller;
using CCube.Core.Common;
using CCube.Core.DataCmdResponseVOs;
using CCube.Core.DataCmdParamVOs;
using CCube.Core.ActionVOs;
using CCube.Common.Entity;
using CCube.Core.Database;
using Galtatia.Common.Providers;

namespace Grocery.Common
{
	/**
 	  * USUALS Implementation
 	  */
	public class UsualsProvider: SortFilterPagedProductProvider
	{
		/// <summary>
		/// The action name sent for every usuals request.
		/// </summary>
		const string CommandName = "ListUsuals";

		/// <summary>
		/// Always requests usuals with offers included.
		/// </summary>
		public UsualsProvider():base(true)
		{

		}

		public override FilterCommandParamBase CreateSortFilterPagedCmdParam(int page)
		{
			// Creates only the page parameter; the base class then adds the pending sort and
			// filter.
			return new ListUsualCmdParamVO(page);
		}

		protected override void HandleCommandResponse (ActionResponse response)
		{
			if (response != null)
			{
				// The base handler runs first, so sort and filter state is committed before the
				// product list changes and listeners are notified.
				base.HandleCommandResponse (response);
				
				if (response.ResponseVO.StatusCode == 0)
				{
					state = ProviderState.Idle;

					ListUsualCmdResponse cmdResp = response.ResponseVO as ListUsualCmdResponse;

					// Page 1 or lower replaces the list and later pages append. The usuals are
					// added without removing unavailable products.
					if (currentPage <= 1)
					{
						productList = new List<ProductEntity>(cmdResp.UsualList);
					}
					else
					{
						productList.AddRange(cmdResp.UsualList);
					}

					OnProviderUpdated(response);
				}
				else
				{
					state = ProviderState.Error;
					OnProviderUpdateError(response);
				}
			}
		}
			
		protected override string ActionNameForCommand()
		{
			return CommandName;
		}
	}
}
