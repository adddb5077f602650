/*
 * Persists app settings in the iOS standard user defaults store, keyed by setting name. Booleans
 * are stored natively, arbitrary objects as JSON text and strings as given, and each write or
 * remove calls Synchronize right after. Reads return the stored string or bool directly, except
 * that GetStringSetting turns a missing or empty value into an empty string.
 */
using System;
using Galtatia.Common.PlatformServices;
using MonoTouch.Foundation;
using Newtonsoft.Json;

namespace Core.Support.iOS
{
    public class SettingsService : ISettingsService
    {
        
        #region Constructors
        
        public SettingsService()
        {
        }
        
        #endregion
        
        #region Public Properties
        public void SetSetting(string settingName, bool settingValue)
        {
            NSUserDefaults.StandardUserDefaults.SetBool(settingValue, settingName);
            NSUserDefaults.StandardUserDefaults.Synchronize();
        }

        public void SetSetting(string settingName, object settingValue)
        {
            // The object is serialized to JSON, so GetSetting on the same key returns JSON text;
            // for example 5 comes back as "5" and the string a comes back with its quotes.
            string value = JsonConvert.SerializeObject(settingValue);
            NSUserDefaults.StandardUserDefaults.SetString(value, settingName);
            NSUserDefaults.StandardUserDefaults.Synchronize();
        }

        public void SetStringSetting(string settingName, string settingValue)
        {
            // The write is skipped for a null or empty name; the value itself is not checked.
            if (!String.IsNullOrEmpty(settingName))
            {
                NSUserDefaults.StandardUserDefaults.SetString(settingValue, settingName);
                NSUserDefaults.StandardUserDefaults.Synchronize();
            }
        }
        
        public bool GetBoolSetting(string settingName)
        {
            // A key that was never set reads as false, so false and missing cannot be told apart.
            return NSUserDefaults.StandardUserDefaults.BoolForKey(settingName);
        }

        public string GetSetting(string settingName)
        {
            return NSUserDefaults.StandardUserDefaults.StringForKey(settingName);
        }

        public string GetStringSetting(string settingName)
        {
            // Null from a missing key is normalized to String.Empty here, while GetSetting passes
            // it through unchanged.
            string value = NSUserDefaults.StandardUserDefaults.StringForKey(settingName);
            if (!String.IsNullOrEmpty(value))
            {
                return value;
            }
            return String.Empty;
        }
        
        public void RemoveStringSetting(string settingName)
        {
            NSUserDefaults.StandardUserDefaults.RemoveObject(settingName);
            NSUserDefaults.StandardUserDefaults.Synchronize();
        }

        #endregion
    }
}
