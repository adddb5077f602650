/*
 * Declares a parameterless request to show the title list, unlike IRegisterDelegate's positioned
 * variant.
 */
namespace Galtatia.iOS.UI
{
	public interface ITitleDelegate
	{
		void ShowTitleList();
	}
}
