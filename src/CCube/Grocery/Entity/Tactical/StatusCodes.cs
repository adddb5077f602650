using System;

namespace CCube.Grocery.Entity.Tactical
{
	/// <summary>
	/// Status codes (<c>ResponseVO.StatusCode</c>) of the web API's answers, as the order screens tell them apart.
	/// </summary>
	public enum APIError
	{
		ErrorCodeInternalServerError = 500,
		ErrorCodeOrderServiceUnavailable = 503,
		ErrorCodeGatewayTimeout = 504,
		SessionValidationResponseResCode = 2130,
		ErrorCodeAmendExpired = 2260,
		ErrorCodeAmendChangedByDifferentUser = 2280,
		ErrorCodeOrderCannotBeCancelled = 2285,
		ErrorCodeFetchingUserUsualException = 2290,
		ErrorCodeServiceExecutionFault = 2295,
		ErrorCodeCouldNotHandleMangoSOAPFaultMessage = 2296
	}

	/// <summary>
	/// Status codes of the answers to the favourites and dashboard actions.
	/// </summary>
	public enum CoreException
	{
		NoError = 0,
		EcommerceUnavailableException = 2395
	}

	/// <summary>
	/// Status code of a successful answer.
	/// </summary>
	public enum ResponseVOStatus
	{
		RESPONSE_OK = 0
	}

	/// <summary>
	/// Status code of a successful operation.
	/// </summary>
	public enum OperationStatus
	{
		OK = 0
	}
}
