using System;
using CCube.Core.DataCmdResponseVOs;

namespace Grocery.Common
{
	/// <summary>
	/// Status codes of the web API's answers, by area.
	/// </summary>
	public static class Code
	{
		/// <summary>
		/// Status codes any action may answer.
		/// </summary>
		public enum CoreErrorCode
		{
			SERVICE_SUCCESS = DataCmdResponse.ERR_SUCCESS,
			/// <summary>The customer is already in the programme: the action had already been done.</summary>
			CAL_USER_ALREADY_IN_PROGRAM = 2310
		}

		/// <summary>
		/// Status codes of the basket actions.
		/// </summary>
		public enum BasketErrorCode
		{
			/// <summary>The basket could not be read.</summary>
			URLIMPORT_FAILED = 2320,
			/// <summary>The basket's answer could not be understood.</summary>
			URLIMPORT_INVALID = 2321,
			/// <summary>The web API could not be reached.</summary>
			URLIMPORT_UNAVAILABLE = DataCmdResponse.ERR_SYSTEM_FAILURE
		}
	}
}
