using System;
using CCube.Core.Common.CoreContext;

namespace Grocery.Common
{
    /// <summary>
    /// Slot Start and Duration data type. This data type
    /// is used to enable the Grocery Managers day 
    /// slots management.
    /// </summary>
    public class SlotStartDuration
    {
        /// <summary>
        /// DaySlots reads Start as an hour of the day and Duration as a number of hours. A Start
        /// outside 0 to 23 throws when the slot time is built.
        /// </summary>
        public SlotStartDuration() { }

        /// <summary>
        /// Gets and sets the start time.
        /// </summary>
        /// <value>Start - Type: Int32</value>
        public int Start { get; set; }

        /// <summary>
        /// Gets and sets the duration
        /// </summary>
        /// <value>Duration - Type: Int32</value>
        public int Duration { get; set; }
    }
}
