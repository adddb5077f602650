/*
 * Provides one lazily created, process-wide registry of .NET ResourceManager objects keyed by a
 * resource-type name. Strings are looked up with a culture that starts as the current thread's UI
 * culture. Callers Install each manager first, and GetString, Format and GetPluralString then
 * resolve keys through that registry. Format fills placeholders in the looked-up text, and
 * GetPluralString chooses between two keys by count.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using System.Threading;
using System.Diagnostics;
using System.Globalization;



namespace Galtatia.Common.Managers
{
    public class GaltatiaResourceManager
    {    
        /// <summary>
        /// Key name for a shared resource set; it only resolves once a manager is installed under
        /// it.
        /// </summary>
        public const string CommonResources = "CommonResources";
         
        Dictionary<string, ResourceManager> resourceManagers;
       
        private static GaltatiaResourceManager instance;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private CultureInfo _CurrentLanguage;
        
        /// <summary>
        /// Protected so instances come through Instance; the culture is captured once here, and
        /// later changes to the thread's culture are not picked up unless CurrentLanguage is set
        /// again.
        /// </summary>
        protected GaltatiaResourceManager()
        {
            resourceManagers = new Dictionary<string, ResourceManager>();
            CurrentLanguage = Thread.CurrentThread.CurrentUICulture;
        }
        
        public CultureInfo CurrentLanguage
        {
            get { return _CurrentLanguage; }
            set { _CurrentLanguage = value; }
        }

        /// <summary>
        /// getter for the GaltatiaResourceManager instance.
        /// </summary>
        /// <returns>The  instance of the GaltatiaResourceManager.</returns>
        public static GaltatiaResourceManager Instance
        {
            get
            {
                if (instance == null)
                    instance = new GaltatiaResourceManager();
                return instance;
            }
        }

        public void Install(string resourceType, ResourceManager manager)
        {
            // Dictionary.Add throws ArgumentException if a manager is already installed under this
            // resource type, so each type can be installed once.
            resourceManagers.Add(resourceType, manager);
        }

        public string GetString(string resourceType, string typeKey)
        {
            ResourceManager manager;
            // A missing resource type leaves manager null and raises a plain Exception; a missing
            // key inside a found manager yields null from ResourceManager.GetString.
            resourceManagers.TryGetValue(resourceType, out manager);
            if (manager == null)
                throw new Exception("Resource not found");
            return manager.GetString(typeKey, CurrentLanguage);
        }

        /// <summary>
        /// Format a known resource, replacing refs with the arguments passed.
        /// </summary>
        /// <param name="resourceType">The type of resource to be used.</param>
        /// <param name="format">The resource key.</param>
        /// <param name="args">The argument list.</param>
        /// <returns>The formatted resource string.</returns>
        public string Format(string resourceType, string format, params object[] args)
        {
            try
            {
                // Only FormatException is caught, and it returns the key itself; an unknown
                // resource type still throws from GetString.
                return string.Format(GetString(resourceType, format), args);
            }
            catch (FormatException fe)
            {
                Console.WriteLine("Invalid string format exception: {0}", fe.ToString());
                return format;
            }
        }

        public string GetPluralString(string resourceType, string singularMessage, string pluralMessage, int n)
        {
            // Example: n = 1 formats singularMessage, while n = 0 or n = 2 formats pluralMessage;
            // n is passed as argument {0} in both cases.
            return Format(resourceType, n != 1 ? pluralMessage : singularMessage, n);
        }

    }
}
