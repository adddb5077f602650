/*
 * Declares storage of settings by name, with setters taking a bool, an object or a string, getters
 * returning a string or a bool, and removal of string settings.
 */
namespace Galtatia.Common.PlatformServices
{
	public interface ISettingsService
	{
		void SetSetting(string settingName, bool settingValue);

		void SetSetting(string settingName, object settingValue);

		void SetStringSetting(string settingsName, string settingValue);

		string GetSetting(string settingName);

		bool GetBoolSetting(string settingName);

		string GetStringSetting(string settingName);

		void RemoveStringSetting(string settingName);
	}
}
