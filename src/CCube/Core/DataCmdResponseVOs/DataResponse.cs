using System;

namespace CCube.Core.DataCmdResponseVOs
{
	/// <summary>
	/// Where the data of a response came from.
	/// </summary>
	public enum DataStatus
	{
		Success,
		Updated,
		NoDataFound,
		OFFLINE
	}

	/// <summary>
	/// Base class of the answer to every action: its status and, in the derived "XxxCmdResponse", its data.
	/// </summary>
	public class DataResponse
	{
		public DataResponse()
		{
		}

		public DataResponse(int statusCode, string statusInfo)
		{
			StatusCode = statusCode;
			StatusInfo = statusInfo;
		}

		/// <summary>
		/// 0 on success, otherwise the error number (see <see cref="DataCmdResponse"/>).
		/// </summary>
		public int StatusCode { get; set; }

		public string StatusInfo { get; set; }

		public DataStatus DataStatus { get; set; }

		/// <summary>
		/// The server's time (GMT) when it answered.
		/// </summary>
		public DateTime? GMTServerDatetime { get; set; }
	}
}
