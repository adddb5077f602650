using System;
using System.Collections.Generic;
using System.Xml.Linq;

using CCube.Core.Common.CoreContext;

namespace Galtatia.Common.Managers
{
	/// <summary>
	/// The app's settings, read from the bundle file CustomSettings.xml (<c>&lt;Setting key="..." value="..."/&gt;</c>).
	/// An environment variable named after a setting overrides it (e.g. GroceryApiUrl, for tests).
	/// </summary>
	public class ConfigManager
	{
		public const string SettingsFileName = "CustomSettings.xml";

		private static ConfigManager instance;
		private static readonly object instanceLock = new object();

		private readonly Dictionary<string, string> settings = new Dictionary<string, string>();

		private ConfigManager()
		{
			XDocument document = CoreContextManager.FileManager.LoadXmlDocument(SettingsFileName);
			if (document != null)
			{
				foreach (XElement setting in document.Root.Elements("Setting"))
				{
					settings[(string)setting.Attribute("key")] = (string)setting.Attribute("value");
				}
			}
		}

		public static ConfigManager Instance()
		{
			lock (instanceLock)
			{
				if (instance == null)
				{
					instance = new ConfigManager();
				}
				return instance;
			}
		}

		/// <summary>
		/// The setting's value; null when there is none.
		/// </summary>
		public string GetCustomSettingString(string key)
		{
			string value = Environment.GetEnvironmentVariable(key);
			if (value == null)
			{
				settings.TryGetValue(key, out value);
			}
			return value;
		}

		/// <summary>
		/// The setting read as true/false; false when there is none.
		/// </summary>
		public bool GetCustomSettingBool(string key)
		{
			bool value;
			return bool.TryParse(GetCustomSettingString(key), out value) && value;
		}
	}
}
