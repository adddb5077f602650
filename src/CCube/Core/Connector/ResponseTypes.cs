using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using CCube.Core.DataCmdParamVOs;
using CCube.Core.DataCmdResponseVOs;

namespace CCube.Core.Connector
{
	/// <summary>
	/// Finds the response VO type of an action among the loaded response types (classes derived from <see cref="DataResponse"/>):
	/// the one named after the param VO ("XxxCmdParamVO" answers "XxxCmdResponse"), else the one whose stem ends the action name
	/// ("BasketManagerListBasket" answers "ListBasketCmdResponse"), else <see cref="DataResponse"/>.
	/// </summary>
	public static class ResponseTypes
	{
		private const string ParamSuffix = "CmdParamVO";
		private const string ResponseSuffix = "CmdResponse";

		private static Dictionary<string, Type> byName;

		public static Type For(string actionName, DataCmdParamVO paramVO)
		{
			Dictionary<string, Type> types = Types();
			Type found;

			if (paramVO != null)
			{
				string paramName = paramVO.GetType().Name;
				if (paramName.EndsWith(ParamSuffix)
					&& types.TryGetValue(paramName.Substring(0, paramName.Length - ParamSuffix.Length) + ResponseSuffix, out found))
				{
					return found;
				}
			}

			found = types
				.Where(pair => pair.Key.EndsWith(ResponseSuffix))
				.Select(pair => new { Stem = pair.Key.Substring(0, pair.Key.Length - ResponseSuffix.Length), Type = pair.Value })
				.Where(entry => entry.Stem.Length > 0 && actionName != null && actionName.EndsWith(entry.Stem, StringComparison.OrdinalIgnoreCase))
				.OrderByDescending(entry => entry.Stem.Length)
				.Select(entry => entry.Type)
				.FirstOrDefault();

			return found ?? typeof(DataResponse);
		}

		private static Dictionary<string, Type> Types()
		{
			lock (typeof(ResponseTypes))
			{
				if (byName == null)
				{
					byName = new Dictionary<string, Type>();
					foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
					{
						Type[] assemblyTypes;
						try
						{
							assemblyTypes = assembly.GetTypes();
						}
						catch (ReflectionTypeLoadException exception)
						{
							assemblyTypes = exception.Types.Where(t => t != null).ToArray();
						}
						foreach (Type type in assemblyTypes)
						{
							if (type.IsClass && !type.IsAbstract && typeof(DataResponse).IsAssignableFrom(type)
								&& type.GetConstructor(Type.EmptyTypes) != null)
							{
								byName[type.Name] = type;
							}
						}
					}
				}
				return byName;
			}
		}
	}
}
