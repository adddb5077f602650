/*
 * Loads the user's shopping lists with the "ListShoppingLists" command and keeps them in
 * entityList from the entity list provider base. On a successful response the list is replaced and
 * lists with zero items are dropped. The view-more flag is then recomputed from the remaining
 * count before the updated event is raised, so listeners see the pruned list and a matching flag.
 * A failure sets the error state and raises the error event instead. ShowViewMore and
 * PreviousXmasListID read the state left by the last successful response.
 */
using System;
using CCube.Core.ActionVOs;     
using CCube.Core.DataCmdResponseVOs;
using System.Collections.Generic;
using Galtatia.Common.Providers;
using CCube.Grocery.DataCmdParamVOs.Tactical;
using CCube.Grocery.DataCmdResponseVOs;
using CCube.Grocery.Entity.Tactical;
using CCube.Core.Controller;
using CCube.Core.DataCmdParamVOs;
using Galtatia.Common;
using CCube.Core.Common;
using CCube.Core.Logger;
using Grocery.Resources;
using CCube.Grocery.Common.Utils;

namespace Grocery.Common
{
    /// <summary>
    /// Shopping List Provider
    /// </summary>
    public class ShoppingListsProvider : EntityListProvider<ShoppingListEntity>,IShoppingListsController
    {
        /// <summary>
        /// Constant holds the command name.
        /// </summary>
        private const string CommandName = "ListShoppingLists";

        /// <summary>
        /// Show/Hide View more
        /// </summary>
        private bool shouldShowViewMore = false;

        public ShoppingListsProvider()
        {
        }

        #region ActionManager Specific Functions
        /// <summary>
        /// Identifying a command request.
        /// </summary>
        /// <returns></returns>
        protected override string ActionNameForCommand()
        {
            return CommandName;
        }

        /// <summary>
        /// Creates Data Command Parameter.
        /// </summary>
        /// <returns></returns>
        protected override DataCmdParamVO CreateDataCmdParam()
        {
            return new ListShoppingListsCmdParamVO();
        }

        /// <summary>
        /// Handles command response.
        /// </summary>
        /// <param name="response"></param>
        protected override void HandleCommandResponse(ActionResponse response)
        {
            // A null response is ignored, so the state, the list and the view-more flag stay as
            // they were.
            if (response != null)
            {
                base.HandleCommandResponse(response);
                if (response.ResponseVO.StatusCode == (int)CommandStatusCode.Success)
                {
                    state = ProviderState.Idle;
                    var commandResponse = response.ResponseVO as ListShoppingListsCmdResponse;
                    entityList = new List<ShoppingListEntity>(commandResponse.ShoppingListEntityList);
                    // Pruning must come before SetShouldShowViewMore so that the flag counts only
                    // non-empty lists. For example, five lists of which three are empty leave two,
                    // which keeps View more hidden.
                    DeleteEmptyLists();
                    SetShouldShowViewMore();
                    this.OnProviderUpdated(response);
                }
                else
                {
                    state = ProviderState.Error;
                    this.OnProviderUpdateError(response);
                }
            }
        }

        #endregion

        #region Shopping List Helper methods
        /// <summary>
        /// Deletes empty shopping lists
        /// </summary>
        private void DeleteEmptyLists()
        {
            // When IsEntityListAvailable is false, the list is left untouched.
            if (IsEntityListAvailable())
            {
                entityList.RemoveAll(delegate(ShoppingListEntity shoppinglist) { return shoppinglist.ItemsCount == 0; });
            }
        }

        /// <summary>
        /// Sets the flag to True or False to show/hide the ViewMore button
        /// </summary>
        private void SetShouldShowViewMore()
        {
            if (IsEntityListAvailable())
            {
                // More than two lists turn the flag on: three lists show View more, while two or
                // fewer hide it. When IsEntityListAvailable is false, the flag keeps its previous
                // value, which starts as false.
                if (entityList.Count > 2)
                {
                    this.shouldShowViewMore = true;
                }
                else
                {
                    this.shouldShowViewMore = false;
                }
            }
        }

        /// <summary>
        /// Returns flag to show/hide the ViewMore button
        /// </summary>
        /// <returns></returns>
        public bool ShowViewMore()
        {
            return this.shouldShowViewMore;
        }

        /// <summary>
        /// Gets the ListID for xmas list
        /// </summary>
        public string PreviousXmasListID()
        {
            if (IsEntityListAvailable())
            {
                // Matching uses an exact, case-sensitive comparison with the Xmas list name
                // resource. Exists and Find each scan the list, and if several lists share that
                // name, the first match wins.
                if (entityList.Exists(delegate(ShoppingListEntity shoppinglist) { return shoppinglist.Name.Equals(StringResources.Str_XmasListName); }))
                {
                    return entityList.Find(delegate(ShoppingListEntity shoppinglist) { return shoppinglist.Name.Equals(StringResources.Str_XmasListName); }).ShoppingListId;
                }
            }
            // An empty string means that no list has that name or that no list is available.
            return string.Empty;
        }

        #endregion
    }
}
