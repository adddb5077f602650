using System;
using System.Collections.Generic;
using System.Linq;
using CCube.Core.Common.CoreContext;

namespace Grocery.Common
{
    /// <summary>
    /// Holds the time slots of a single day. This data type
    /// is used to enable the Grocery Managers day 
    /// slots management.
    /// </summary>
    public class DaySlots
    {
        /// <summary>
        /// constructor function
        /// </summary>
        public DaySlots(DateTime dayDate, int weekNumber)
        {
            this.dayDate = dayDate;
            this.weekNumber = weekNumber;
            // Slots stays null until one of the Initialise methods runs. Before that, MorningSlots
            // and AfternoonSlots return null.
            this.slotsLoaded = false;
        }

        /// <summary>
        /// Function to Initialise the Slot List for a Day
        /// This is used to preserve the order of the slots
        /// by slots that are available and by the ones that are not
        /// </summary>
        /// <param name="startDurations"></param>
        /// <param name="inSlots"></param>
        public void InitialiseDaySlots(IEnumerable<SlotStartDuration> startDurations, IEnumerable<Slot> inSlots)
        {
            try
            {
                // This is set before the list is built. If building throws, SlotsLoaded is still
                // true and the list holds only the slots added so far.
                this.slotsLoaded = true;
                // Each call replaces the whole list. Slot objects from an earlier call are left
                // untouched.
                slots = new List<Slot>();

                // Populate store slots
                if (startDurations != null)
                {
                    foreach (SlotStartDuration storeSlot in startDurations)
                    {
                        Slot entity = new Slot();
                        entity.SlotId = string.Empty;
                        entity.BranchId = string.Empty;
                        // Every store slot starts unavailable, with empty ids and zero charge.
                        // Only a matching available server slot turns it on.
                        entity.Available = false;
                        entity.ServiceCharge = 0.0f;
                        // The time of day of dayDate is dropped. Start 14 with Duration 2 gives
                        // 14:00 to 16:00 on that date.
                        entity.StartTime = new DateTime(this.dayDate.Year, this.dayDate.Month, this.dayDate.Day, storeSlot.Start, 0, 0);
                        entity.EndTime = entity.StartTime.AddHours(storeSlot.Duration);

                        slots.Add(entity);
                    }
                }

                // Now overlay whatever slots came back from server as available
                if (inSlots != null)
                {
                    // A server slot never adds to the list. One with no store slot at the same
                    // start is dropped. If two server slots share a start, the later one's values
                    // win.
                    foreach (Slot serverSlot in inSlots)
                    {
                        // Ignore any unavailable slot
                        if (serverSlot.Available)
                        {
                            // StartTime must match exactly, date included. Find returns the first
                            // match, so with duplicate store starts only the first one is
                            // overlaid. The store slot keeps its own EndTime.
                            Slot existingStoreSlot = slots.Find(delegate(Slot i) { return i.StartTime.Equals(serverSlot.StartTime); } );                            
                            if (existingStoreSlot != null)
                            {
                                existingStoreSlot.SlotId = serverSlot.SlotId;
                                existingStoreSlot.BranchId = serverSlot.BranchId;
                                existingStoreSlot.Available = true;
                                existingStoreSlot.ServiceCharge = serverSlot.ServiceCharge;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Function to Initialise the Slot List for a Day
        /// with unavailable hourly slots from 09:00 to 18:00
        /// </summary>
        public void InitialiseDaySlotsEmpty()
        {
            try
            {
                this.slotsLoaded = true;
                slots = new List<Slot>();

                // Nine one-hour slots starting 09:00 through 17:00. The last one ends at 18:00.
                for (int i = 9; i < 18; i++)
                {
                    SlotStartDuration storeSlot = new SlotStartDuration();
                    storeSlot.Start = i;
                    storeSlot.Duration = 1;

                    Slot entity = new Slot();
                    entity.SlotId = string.Empty;
                    entity.BranchId = string.Empty;
                    entity.Available = false;
                    entity.ServiceCharge = 0.0f;
                    entity.StartTime = new DateTime(this.dayDate.Year, this.dayDate.Month, this.dayDate.Day, storeSlot.Start, 0, 0);
                    entity.EndTime = entity.StartTime.AddHours(storeSlot.Duration);

                    slots.Add(entity);
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Gets the Week Number
        /// </summary>
        /// <value>WeekNumer - Type: Int32</value>
        public int WeekNumber
        {
            get
            {
                return this.weekNumber;
            }
        }

        /// <summary>
        /// Gets the SlotVo Loaded Indicator
        /// </summary>
        /// <value>SlotsLoaded - Type: Boolean</value>
        public bool SlotsLoaded
        {
            get
            {
                return this.slotsLoaded;
            }
        }

        /// <summary>
        /// Gets the Day date
        /// </summary>
        /// <value>DayDate - Type: DateTime</value>
        public DateTime DayDate
        {
            get
            {
                return this.dayDate;
            }
        }

        /// <summary>
        /// Gets the Slot List
        /// </summary>
        /// <value>Slots - Type: List Slot</value>
        public IEnumerable<Slot> Slots
        {
            get
            {
                // This is the internal list itself, not a copy. It is null before initialisation.
                return this.slots;
            }
        }

        /// <summary>
        /// Returns the slots starting before 12:00
        /// </summary>
        /// <returns></returns>
        public IEnumerable<Slot> MorningSlots()
        {
            if (this.slotsLoaded && this.slots != null && this.slots.Count > 0)
            {
                // Returns a new list. Returns null, not an empty list, when nothing is loaded. A
                // slot starting at 11:30 counts as morning.
                return this.slots.Where(i => i.StartTime.Hour < 12).ToList();
            }

            return null;
        }

        /// <summary>
        /// Return the slots starting from 12:00
        /// </summary>
        /// <returns></returns>
        public IEnumerable<Slot> AfternoonSlots()
        {
            if (this.slotsLoaded && this.slots != null && this.slots.Count > 0)
            {
                // Uses the complement of the morning test, so every slot falls in exactly one of
                // the two lists.
                return this.slots.Where(i => i.StartTime.Hour >= 12).ToList();
            }

            return null;
        }

        /// <summary>
        /// Day Date
        /// </summary>
        private DateTime dayDate;

        /// <summary>
        /// Slot Loaded
        /// </summary>
        private bool slotsLoaded;

        /// <summary>
        /// Week Number
        /// </summary>
        private int weekNumber;

        /// <summary>
        /// Slots
        /// </summary>
        private List<Slot> slots;
    }

}
