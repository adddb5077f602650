/*
 * Turns a bundle resource path into the path for the selected language. The culture en-GB gets the
 * path unchanged, and any other culture gets a folder prefix read from its ResourcePath-{culture}
 * setting.
 */
using Grocery.Common;
using Galtatia.Common.Managers;
using System.IO;


namespace Grocery.iOS
{
    public static class ImageLocaleHelper
    {
        const string EnglishLocaleName = "en-GB";
  
        const string LocaleSettingKey = "ResourcePath-{0}";

        static string LocaleExtension = string.Empty;
        
        public static string FilenameForLocale(string resourceFilename)
        {
            var languageController = GroceryIOC.Resolve<Grocery.Common.ILanguageController>();

            string currentLanguage = languageController.GetSelectedLanguageCulture().Name;

            if (currentLanguage == EnglishLocaleName)
                return resourceFilename;
          
            // The prefix is read from settings only while the cached value is empty, and is then
            // reused on later calls.
            if (string.IsNullOrEmpty(LocaleExtension))
            {
                LocaleExtension = ConfigManager.Instance().GetCustomSettingString(string.Format(LocaleSettingKey, currentLanguage));
            }
        
            return Path.Combine(LocaleExtension, resourceFilename);
        }
    }
}
