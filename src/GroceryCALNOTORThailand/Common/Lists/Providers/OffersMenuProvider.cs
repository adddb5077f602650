/*
 * Fetches the special-offers menu and exposes it through MenuItems. Unlike the other providers
 * here, it checks the response type with a safe cast instead of a direct cast. It does not call a
 * base response handler before setting its own state and raising the update or error event.
 */
using System.Collections.Generic;
using CCube.Core.ActionVOs;
using CCube.Core.DataCmdParamVOs;
using CCube.Core.DataCmdResponseVOs;
using CCube.Grocery.DataCmdParamVOs.Tactical;
using CCube.Grocery.DataCmdResponseVOs;
using CCube.Grocery.Entity.Tactical;
using Galtatia.Common.Providers;

namespace Grocery.Common
{
    public class OffersMenuProvider : Provider, IOffersMenuProvider
    {
        const string CommandName = "ListSpecialOffersMenu";

        protected List<ListSpecialOffersMenuEntity> menuItems;

        public OffersMenuProvider()
            : base()
        {
        }

        #region IOffersMenuProvider implementation

        public List<CCube.Grocery.Entity.Tactical.ListSpecialOffersMenuEntity> MenuItems()
        {
            return this.menuItems;
        }

        #endregion

        #region implemented abstract members of DataProvider

        protected override DataCmdParamVO CreateDataCmdParam()
        {
            return new ListSpecialOffersMenuCmdParamVO();
        }

        protected override void HandleCommandResponse(ActionResponse response)
        {
            if (response != null)
            {
                // If the payload is another type, the safe cast yields null and the response is
                // treated as an error below.
                ListSpecialOffersMenuCmdResponse resp = response.ResponseVO as ListSpecialOffersMenuCmdResponse;

                // Success needs both the expected type and status 0. Otherwise the provider sets
                // Error and raises the error event.
                if (resp != null && resp.StatusCode == 0)
                {
                    this.state = ProviderState.Idle;

                    // The list is stored as-is, not copied. If the returned collection is not a
                    // List instance, menuItems becomes null.
                    this.menuItems = resp.ListSpecialOffersMenuList as List<ListSpecialOffersMenuEntity>;

                    this.OnProviderUpdated(response);
                }
                else
                {
                    this.state = ProviderState.Error;
                    this.OnProviderUpdateError(response);
                }
            }

        }

        protected override string ActionNameForCommand()
        {
            return OffersMenuProvider.CommandName;
        }

        #endregion
    }
}
