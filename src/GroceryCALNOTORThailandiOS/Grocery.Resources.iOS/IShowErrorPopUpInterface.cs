/*
 * Receives presses of an error pop-up's first and second buttons.
 */
namespace Grocery.iOS
{
	public interface IShowErrorPopUpInterface
	{
		void FirstButtonClicked();

		void SecondButtonClicked();
	}
}
