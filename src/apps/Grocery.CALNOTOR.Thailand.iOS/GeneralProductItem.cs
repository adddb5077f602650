/*
 * Describes one general food item as a name paired with an integer weighting, both plain
 * read-write properties with no validation.
 */
using System.Diagnostics;
using System.Xml.Serialization;

namespace Grocery.Common
{
    public class GeneralFoodItem
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string name;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int weighting;

        public GeneralFoodItem()
        {
        }

        public string Name
        {
			get => name;
			set => name = value;
        }

        /// <summary>
        /// Reads as zero until a value is set.
        /// </summary>
        public int Weighting
        {
			get => weighting;
			set => weighting = value;
        }
    }
}
