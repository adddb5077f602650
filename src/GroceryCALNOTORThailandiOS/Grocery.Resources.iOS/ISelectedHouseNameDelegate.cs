/*
 * Receives the row index of a chosen house name.
 */
namespace Grocery.iOS
{
	public interface ISelectedHouseNameDelegate
	{
		void SelectedHouseNameIndex(int row);
	}
}
