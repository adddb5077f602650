using System.Collections.Generic;
using CCube.Core.Common.CoreContext;

namespace Grocery.Common
{
    /// <summary>
    /// Equality comparer for Slot Start and Duration values,
    /// comparing them by their start time.
    /// </summary>
    public class SlotStartDurationComparer : IEqualityComparer<SlotStartDuration>
    {
        /// <summary>
        /// Slots with the same Start are equal whatever their Duration. Distinct or a set therefore
        /// keeps only the first of them.
        /// </summary>
        public SlotStartDurationComparer() { }

        /// <summary>
        /// Determines whether two objects have the same start time.
        /// </summary>
        /// <param name="x">One object to compare.</param>
        /// <param name="y">The other object to compare.</param>
        /// <returns>
        /// True if both objects are not null and have the same Start value; otherwise false.
        ///</returns>
        public bool Equals(SlotStartDuration x, SlotStartDuration y)
        {
            // Null is never equal to anything, not even to another null.
            if (x != null && y != null)
                return x.Start == y.Start;

            return false;
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <param name="x">The source of the hash function</param>
        /// <returns>
        /// A hash function of the Start value or negative one (-1)
        /// if the source object was null
        /// </returns>
        public int GetHashCode(SlotStartDuration x)
        {
            if (x != null)
            {
                return x.Start.GetHashCode();
            }
            // All nulls share one hash. Since Equals never matches null, this only groups them
            // into the same bucket.
            return -1;
        }
    }
}
