/*
 * Holds two read-only flags, applicable and available, for a filter. Values are fixed at
 * construction and can be copied from another instance.
 */
namespace Grocery.Common
{
	public class FilterAvailability
	{
        bool applicable;
        bool available;

		public FilterAvailability ()
		{
            applicable = false;
            available = false;
		}

		public FilterAvailability (bool applicable, bool available)
		{
            this.applicable = applicable;
            this.available = available;
		}
        
        public FilterAvailability (FilterAvailability availability)
        {
            // Copying from null leaves both flags false, the same as the parameterless
            // constructor.
            if (availability != null)
            {
                this.applicable = availability.Applicable;
                this.available = availability.Available;
            }
        }

        public bool Applicable
        {
            get
            {
                return applicable;
            }
        }
        
        public bool Available
        {
            get
            {
                return available;
            }
        }
	}
}
