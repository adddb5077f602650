/*
 * Table view modes: editing or default.
 */
namespace Grocery.iOS
{
	public enum TableViewMode
	{
		EditingMode,
		Default
	}
}
