/*
 * Static entry point to the TinyIoC container. Register and Initialise each run a factory's step
 * only once, using DefaultGroceryFactory when none is given, and Resolve fetches registered
 * services.
 */
using TinyIoC;
namespace Grocery.Common
{
	public class GroceryIOC
	{
		//Calling register multiple times will cause exception.
		protected static bool Initialised = false;
		//Calling register multiple times will cause exception.
		protected static bool Registered = false;

        public GroceryIOC() {}
				
		#region Public

		/// <summary>
		/// Once the flag is set, later calls are ignored even if they pass a different factory.
		/// </summary>
		public static void Register (IGroceryFactory groceryFactory = null)
		{
			if (!Registered) {
				if (groceryFactory == null) {
					groceryFactory = new DefaultGroceryFactory ();
				}
				groceryFactory.RegisterClasses ();
				Registered = true;
			}
		}

		public static void Initialise (IGroceryControlDelegate controlDelegate, IGroceryFactory groceryFactory = null)
		{
			if (!Initialised) {
				if (groceryFactory == null) {
					groceryFactory = new DefaultGroceryFactory ();
				}
				groceryFactory.InitialiseClasses (controlDelegate);
				Initialised = true;
			}
		}

		public static T Resolve <T>(string name = null) where T : class
		{
			T retVal = null;
			// An empty name is treated like null and resolves the unnamed registration.
			if (string.IsNullOrEmpty (name)) {
				retVal = TinyIoCContainer.Current.Resolve<T>();
			}
			else {
				retVal = TinyIoCContainer.Current.Resolve<T>(name);
			}
			return retVal;
		}

		#endregion
	}
}
