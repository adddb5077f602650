/*
 * Callback for a successful ClubCard update.
 */
namespace Grocery.iOS
{
	public interface IClubcardRegistrationDelegate
	{
		void ClubCardUpdatedSucessfully();
	}
}
