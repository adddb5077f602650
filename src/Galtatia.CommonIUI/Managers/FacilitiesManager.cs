/*
 * Loads a list of name-to-replacement pairs from an XML file and uses it to translate names.
 * Initialise must run before Mapped. Mapped does a case-insensitive lookup and falls back to the
 * input name when no entry matches. The nested classes are the XML-serializable shape of that
 * file.
 */
using System.Xml.Serialization;
using System.IO;
using System.Diagnostics;
using System;
using System.Collections.Generic;

namespace Galtatia.Common.Managers
{
	public class FacilitiesManager
	{
		const string kStoreFacilitiesConfigXml = "StoreFacilities.xml";

		public StoreFacilityMap _facilityMap;

		public FacilitiesManager ()
		{
		}

		public void Initialise ()
		{
            try
            {
                // The path is relative, so it resolves against the process working directory; load
                // failures are only logged, which leaves _facilityMap as it was.
                TextReader reader = new StreamReader(kStoreFacilitiesConfigXml);
                XmlSerializer serializer = new XmlSerializer(typeof(StoreFacilityMap));
                _facilityMap = (StoreFacilityMap)serializer.Deserialize(reader);
            }
            catch (Exception error)
            {
                Console.WriteLine(error.Message + error.InnerException);
            }
		}

		public string Mapped (string mapped)
		{
			// Both sides are lowercased, so "WiFi" matches an entry named "wifi"; List.Find
			// returns the first match in file order.
			var foundFacility =  _facilityMap.Items.Find (i => i.Name.ToLower ().Equals (mapped.ToLower ()));
			if (foundFacility != null)
				return foundFacility.ReplacementName;
			else
				return mapped;
		}

		public class StoreFacilityMap
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			List<StoreFacilityItem> _items;

			public StoreFacilityMap ()
			{
			}

			public List<StoreFacilityItem> Items {
				get { return _items; }
				set { _items = value; }
			}
		}

		public class StoreFacilityItem
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			string _name;

			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			string _replacementName;

			public StoreFacilityItem ()
			{
			}

			public string Name {
				get { return _name; }
				set { _name = value; }
			}

			public string ReplacementName {
				get { return _replacementName; }
				set { _replacementName = value; }
			}
		}

	}
}
