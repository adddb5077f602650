/*
 * Holds a list of general food items behind a plain read-write property; the list stays null until
 * a caller assigns one.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml.Serialization;

namespace Grocery.Common
{
    public class GeneralFoodItems
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private List<GeneralFoodItem> items;

        public GeneralFoodItems()
        {
        }

        public List<GeneralFoodItem> Items
        {
			get => items;
			set => items = value;
        }
    }
}
