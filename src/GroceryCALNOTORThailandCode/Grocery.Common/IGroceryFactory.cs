/*
 * Registers classes and initialises them with an IGroceryControlDelegate.
 */
namespace Grocery.Common
{
	public interface IGroceryFactory
	{
		void RegisterClasses();

		void InitialiseClasses(IGroceryControlDelegate controlDelegate);
	}
}
