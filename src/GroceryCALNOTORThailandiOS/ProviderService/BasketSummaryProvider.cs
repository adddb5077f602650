/*
 * Sends the basket summary command and, when the reply succeeds, keeps its basket id, product
 * category version number and amend-order flag for callers to read through the read-only
 * properties.
 */
using Grocery.Resources;
using CCube.Core.ActionVOs;
using CCube.Core.DataCmdParamVOs;
using CCube.Grocery.DataCmdParamVOs.Tactical;
using CCube.Grocery.DataCmdResponseVOs;
using Galtatia.Common.Providers;
using CCube.Grocery;
using TinyIoC;

namespace Grocery.Common
{
	public class BasketSummaryProvider : Provider
	{
		private const string CommandName = "GroceryManagerBasketSummary";

		private string productCategoryVersionNo;
		public string ProductCategoryVersionNo { get { return productCategoryVersionNo; } }

		private string basketId;
		public string BasketId { get { return basketId; } }

		private bool inAmendOrderMode;
		public bool InAmendOrderMode { get { return inAmendOrderMode; } }

		public BasketSummaryProvider() : base() { }

		protected override DataCmdParamVO CreateDataCmdParam() { return new BasketSummaryCmdParamVO(); }
		protected override string ActionNameForCommand() { return CommandName; }

		protected override void HandleCommandResponse(ActionResponse response)
		{
			// A null response is ignored: the state, the stored values and the events all stay
			// untouched.
			if (response != null)
			{
				base.HandleCommandResponse(response);

				// Status code 0 is the success case; any other code keeps the values from the last
				// successful reply and sets the Error state.
				if (response.ResponseVO.StatusCode == 0)
				{
					state = ProviderState.Idle;

					var basketSummaryResponseVO = response.ResponseVO as BasketSummaryCmdResponse;

					// The values are assigned before OnProviderUpdated is raised, so handlers that
					// read the properties see this reply's data.
					basketId = basketSummaryResponseVO.BasketId;
					productCategoryVersionNo = basketSummaryResponseVO.ProductCategoryVersionNo;
					inAmendOrderMode = basketSummaryResponseVO.InAmendOrderMode;

					OnProviderUpdated(response);
				}
				else
				{
					state = ProviderState.Error;

					OnProviderUpdateError(response);
				}
			}
		}
	}
}
