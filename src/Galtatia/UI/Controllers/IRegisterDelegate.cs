/*
 * Declares what a registration screen's handler must offer: starting registration, per-cell error
 * panels and selection (keyboard shown by default), resigning input, and showing legal, address,
 * title and customer-service screens.
 */
namespace Galtatia.iOS.UI
{
	public interface IRegisterDelegate
	{
		void StartRegistration();
		
		void ShowErrorPanel(ValidatedRegistrationCell cell, bool autoHide);

		void HideErrorPanel();

		void ItemSelected(ValidatedRegistrationCell cell, bool showKeyboard = true);

		void GracefullResign();

		void ShowTermsAndConditions();

		void ShowGaltatiaPrivacyPolicy();

		void ShowClubCardTermsAndConditions();
		void ShowChooseAddressScreen();

		void ShowTitleList(int y);

		void HideTitleList();

		void ShowCustomerServices();
	}
}
