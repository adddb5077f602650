/*
 * Static helpers for signed-in web sessions. They decode session and refresh tokens from an
 * encoded cookie, cache the tokens as a TokenEntity for the connector code, push a session key
 * into the international API connector, and insert the selected language culture into a URL
 * template.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CCube.Core.Connector.Commands;
using CCube.Core.Connector;
using Grocery.Common;
using Newtonsoft.Json.Linq;
using CCube.Identity.Entity.Tactical;
using System.Reflection;
using CCube.Core.Connector.Commands.Tactical;

namespace Grocery.Common
{
	/// <summary>
	/// Common functionality for both iOS and android platforms
	/// </summary>
	public static class CALNOTORCommonWebHelper
	{
		public static void GetUserSession(string encodedCookie, out string calnotorSession, out string calnotorRefresh)
		{
			calnotorSession = string.Empty;
			calnotorRefresh = string.Empty;

			if (!string.IsNullOrEmpty(encodedCookie))
			{
				try
				{
					// The cookie is Base64 text of UTF-8 JSON; bad Base64 or bad JSON throws and
					// lands in the catch, leaving both outputs empty.
					byte[] data = System.Convert.FromBase64String(encodedCookie);
					string decodedString = System.Text.Encoding.UTF8.GetString(data);

					var parsedJson = JObject.Parse(decodedString);

					if (parsedJson != null)
					{
						calnotorSession = parsedJson["calnotor-session"].ToString();
						// A missing key makes the indexer return null and ToString throw, so a
						// cookie with only the session key yields that session and an empty
						// refresh value.
						calnotorRefresh = parsedJson["calnotor-refresh"].ToString();
					}
				}
				catch (Exception exc)
				{
					Console.WriteLine("Error deserialising json : {0}", exc.Message);
				}
			}
		}

		public static void SetTokenEntity(string sessionId, string refreshId)
		{
			TokenEntity tokenEntity = new TokenEntity();
			tokenEntity.SessionToken = sessionId;
			tokenEntity.RefreshToken = refreshId;

			// store the token entity in the cache so that the connector code can retrieve it
			CacheHandler.Instance().SetCachedData<TokenEntity>(tokenEntity);
		} 

		public static void ForceLogin(string sessionKey)
		{
			// get the connectors held by the connector manager
			var connectorDictionaryField = typeof(ConnectorManager).GetField("connectorDictionary", BindingFlags.Instance | BindingFlags.NonPublic);
			// Reads the non-public instance field connectorDictionary of the manager singleton by
			// reflection; the lookup below throws KeyNotFoundException if no connector has that
			// name.
			Dictionary<string, IConnector> connectorsByName = (Dictionary<string, IConnector>)connectorDictionaryField.GetValue(ConnectorManager.Instance());
			
			var internationalConnector = connectorsByName["INTERNATIONALAPI"];

			var connectorCommand = internationalConnector as CCube.Core.Connector.Commands.InternationalGrocery.IConnectorCommand;
			connectorCommand.SessionKey = sessionKey;
		}

		public static string UrlForCurrentCulture(string urlPath)
		{
			// urlPath is a format string, so "/{0}/search" with culture en-GB becomes
			// "/en-GB/search".
			var culture = GroceryIOC.Resolve<ILanguageController>().GetSelectedLanguageCulture();
			// get the culture title for the request
			return string.Format(urlPath, culture);
		}
	}
}
