/*
 * Supplies the department list returned by the "GetSuperDepartments" command, together with a
 * categories version string sent in the same response. The overridden hooks give the base provider
 * a range parameter object and the command name. HandleCommandResponse stores the ranges and
 * version and moves the provider to Idle or Error. Reset empties both before the base reset runs.
 */
using System;
using System.Collections.Generic;
using CCube.Core.ActionVOs;
using CCube.Core.Common.CoreContext;
using CCube.Core.DataCmdParamVOs;
using CCube.Grocery.DataCmdParamVOs.Tactical;
using CCube.Grocery.DataCmdResponseVOs;
using CCube.Grocery.Entity.Tactical;
using CCube.Grocery.RestResults.Tactical;
using Galtatia.Common.Providers;
namespace Grocery.Common
{
    public class ProductCategoriesProvider : EntityListProvider<Department>
    {
        const string CommandName = "GetSuperDepartments";

        /// <summary>
        /// Set only from a successful response and emptied by Reset; it is null before either
        /// happens.
        /// </summary>
        string productCategoriesVersion;
        public ProductCategoriesProvider():base()
        {
            
        }
        public String ProductCategoriesVersion
        {
            get
            {
                return productCategoriesVersion;
            }
        }
        protected override DataCmdParamVO CreateDataCmdParam()
        {
            return new RangeCmdParamVO();
        }

        protected override string ActionNameForCommand()
        {
            return CommandName;
        }

        /// <summary>
        /// A null response is ignored. Otherwise base handling runs first. Status 0 with data moves
        /// the provider to Idle and replaces the list. Status 0 with NoDataFound, or any nonzero
        /// status, moves it to Error and keeps the previous list and version.
        /// </summary>
        protected override void HandleCommandResponse(ActionResponse response)
        {
            if (response != null)
            {
                base.HandleCommandResponse(response);
                if (response.ResponseVO.StatusCode == 0)
                {
                    if (response.ResponseVO.DataStatus != CCube.Core.DataCmdResponseVOs.DataStatus.NoDataFound)
                    {
                        state = ProviderState.Idle;
                        RangeCmdResponse productCategoryResponse = response.ResponseVO as RangeCmdResponse;
                        // The ranges are copied into a new list, so adding or removing items in
                        // the response's collection later does not change the stored list.
                        entityList = new List<Department>(productCategoryResponse.Ranges);
                        productCategoriesVersion = productCategoryResponse.ProductCategoriesVersion;
                        OnProviderUpdated(response);
                    }
                    else
                    {
                        state = ProviderState.Error;
                        OnProviderUpdateError(response);
                    }
                }
                else
                {
                    state = ProviderState.Error;
                    OnProviderUpdateError(response);
                }
            }
        }
        public override void Reset()
        {
             // The list and version are cleared here, before base.Reset runs.
             entityList = new List<Department>();
             productCategoriesVersion = String.Empty;
             base.Reset();
        }
    }
}
