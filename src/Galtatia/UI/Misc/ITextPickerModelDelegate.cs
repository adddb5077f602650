/*
 * Declares a callback reporting which picker item index was selected.
 */
namespace Galtatia.iOS.UI
{
	public interface ITextPickerModelDelegate
	{
		void ItemSelected(int indexItem);
	}
}
