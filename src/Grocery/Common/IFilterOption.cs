using System;
using CCube.Grocery.Common.DataCmdParamVOs.Tactical;
using CCube.Grocery.Common.DataCmdResponseVOs;

namespace Grocery.Common
{
	/// <summary>
	/// The filters offered for a product list, read from the web API's answer, and the ones chosen.
	/// </summary>
	public interface IFilterOption
	{
		bool IsInitialised { get; }
		IFilterSelectedState CurrentSelectedState { get; }
		void Initialise(FilterCmdResponseBase filterCmdResponse);
		void UpdateWithRequestResponse(FilterCommandParamBase filterCmdRequest, FilterCmdResponseBase filterCmdResponse, IFilterSelectedState updatingFilterSelectedState);
		void UpdateCmdParamWithSelectedState(FilterCommandParamBase filterCmdRequest, IFilterSelectedState selectedState);
	}
}
