using System;

namespace Grocery.Common
{
    /// <summary>
    /// Represents a Grocery time slot
    /// </summary>
    public class Slot
    {
        /// <summary>
        /// Until set, ids are null, Available is false, the charge is zero and both times are
        /// DateTime.MinValue. DaySlots always fills every field except cheapestSlot.
        /// </summary>
        public Slot() { }

        /// <summary>
        /// SlotVO ID
        /// </summary>        
        public string SlotId { get; set; }

        /// <summary>
        /// Branch ID
        /// </summary>        
        public string BranchId { get; set; }

        /// <summary>
        /// Is SlotVO available for Ecom Usage
        /// </summary>        
        public bool Available { get; set; }

        /// <summary>
        /// Service charge associated
        /// </summary>
        public float ServiceCharge { get; set; }

        /// <summary>
        /// Start of Time Slot
        /// </summary>
        public DateTime StartTime { get; set; }

        /// <summary>
        /// End of Time Slot
        /// </summary>
        public DateTime EndTime { get; set; }

        /// <summary>
        /// The cheapest slot sorted by ServiceCharge.
        /// </summary>
        public bool cheapestSlot { get; set; }
    }
}
