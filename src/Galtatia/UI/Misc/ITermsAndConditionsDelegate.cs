/*
 * Declares requests to show terms and conditions, the privacy policy and Clubcard terms.
 */
namespace Galtatia.iOS.UI
{
	public interface ITermsAndConditionsDelegate
	{
		void ShowTermsAndConditions();

		void ShowGaltatiaPrivacyPolicy();

		void ShowClubCardTermsAndConditions();
	}
}
