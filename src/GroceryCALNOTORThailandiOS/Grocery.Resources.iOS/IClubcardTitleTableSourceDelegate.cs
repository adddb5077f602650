/*
 * Asks the delegate to show the title list.
 */
namespace Grocery.iOS
{
	public interface IClubcardTitleTableSourceDelegate
	{
		void ShowTitleList ();
	}
}
