/*
 * Parameterless void callback type for signalling that a splash screen has completed.
 */
namespace Grocery.iOS
{
	public delegate void SplashScreenCompletedHandler();
}
