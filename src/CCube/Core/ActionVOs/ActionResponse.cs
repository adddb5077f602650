using System;

using CCube.Core.DataCmdParamVOs;
using CCube.Core.DataCmdResponseVOs;

namespace CCube.Core.ActionVOs
{
	/// <summary>
	/// The answer to an <see cref="ActionRequest"/>: the request it answers and the response VO.
	/// </summary>
	public class ActionResponse
	{
		public ActionResponse(string actionName, int requestId, DataCmdParamVO reqParamVO, DataResponse responseVO)
		{
			ActionName = actionName;
			RequestId = requestId;
			ReqParamVO = reqParamVO;
			ResponseVO = responseVO;
		}

		public string ActionName { get; private set; }

		public int RequestId { get; private set; }

		public DataCmdParamVO ReqParamVO { get; private set; }

		public DataResponse ResponseVO { get; private set; }
	}
}
