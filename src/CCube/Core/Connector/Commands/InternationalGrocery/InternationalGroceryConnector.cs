/*
 * Turns an action into a blocking HTTP POST, and the JSON reply into the response VO type that
 * ResponseTypes picks from the action name and param VO. Each call adds the connector's Parameters
 * as headers, then a session token, preferring the cached TokenEntity over SessionKey. A
 * non-success HTTP status, an empty reply or an exception comes back as an answer of that same
 * type with ERR_SYSTEM_FAILURE, not as a thrown error.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;

using Newtonsoft.Json;

using CCube.Core.ActionVOs;
using CCube.Core.Common.CoreContext;
using CCube.Core.Connector.Commands.Tactical;
using CCube.Core.DataCmdResponseVOs;
using CCube.Core.Logger;
using Galtatia.Common.Managers;

namespace CCube.Core.Connector.Commands.InternationalGrocery
{
	/// <summary>
	/// Sends each action to the grocery web API: POST {GroceryApiUrl}/{actionName} with the param VO as JSON
	/// and the session token in the <see cref="SessionHeader"/> header; the JSON answer becomes the action's response VO.
	/// </summary>
	public class InternationalGroceryConnector : IConnector, IConnectorCommand
	{
		public const string ApiUrlSetting = "GroceryApiUrl";
		public const string SessionHeader = "X-Session-Token";

		/// <summary>
		/// One client is shared by every call; a request that runs past 30 seconds throws, and the
		/// catch below turns that into a failure answer.
		/// </summary>
		private static readonly HttpClient httpClient = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		public string SessionKey { get; set; }

		public Dictionary<string, string> Parameters { get; set; } = new Dictionary<string, string>();

		public DataResponse Execute(ActionRequest request)
		{
			// Found before the try so the catch can build a failure of the right type.
			Type responseType = ResponseTypes.For(request.ActionName, request.ParamVO);
			string url = ConfigManager.Instance().GetCustomSettingString(ApiUrlSetting);
			try
			{
				// The trim keeps a setting that ends in "/api/" from giving "/api//ListBasket".
				HttpRequestMessage message = new HttpRequestMessage(HttpMethod.Post, url.TrimEnd('/') + "/" + request.ActionName);
				message.Content = new StringContent(JsonConvert.SerializeObject(request.ParamVO), Encoding.UTF8, "application/json");

				foreach (KeyValuePair<string, string> parameter in Parameters)
				{
					// A header name HttpClient does not allow on the request throws here, and the
					// whole action becomes a failure answer.
					message.Headers.Add(parameter.Key, parameter.Value);
				}

				TokenEntity token = CacheHandler.Instance().GetCachedData<TokenEntity>();
				string session = token != null && !string.IsNullOrEmpty(token.SessionToken) ? token.SessionToken : SessionKey;
				if (!string.IsNullOrEmpty(session))
				{
					message.Headers.Add(SessionHeader, session);
				}

				// Send blocks the calling thread; the Controller calls this from a background
				// task.
				using (HttpResponseMessage answer = httpClient.Send(message))
				{
					string json = answer.Content.ReadAsStringAsync().Result;
					if (!answer.IsSuccessStatusCode)
					{
						// A 500 reply to ListBasket gives the StatusInfo "ListBasket answered
						// 500".
						return Failure(responseType, string.Format("{0} answered {1}", request.ActionName, (int)answer.StatusCode));
					}
					DataResponse response = (DataResponse)JsonConvert.DeserializeObject(json, responseType);
					// A body of "null" deserializes to null and is turned into a failure answer.
					return response ?? Failure(responseType, request.ActionName + " answered nothing");
				}
			}
			catch (Exception exception)
			{
				CoreContextManager.Logger.LogMessage(LogTypes.Error, LogLevels.Error,
					string.Format("InternationalGroceryConnector: {0} failed: {1}", request.ActionName, exception.Message));
				return Failure(responseType, exception.Message);
			}
		}

		/// <summary>
		/// An answer of the action's type with the system failure status.
		/// </summary>
		private static DataResponse Failure(Type responseType, string info)
		{
			// Needs a public parameterless constructor, which ResponseTypes requires of every type
			// it returns, DataResponse included.
			DataResponse response = (DataResponse)Activator.CreateInstance(responseType);
			response.StatusCode = DataCmdResponse.ERR_SYSTEM_FAILURE;
			response.StatusInfo = info;
			return response;
		}
	}
}
