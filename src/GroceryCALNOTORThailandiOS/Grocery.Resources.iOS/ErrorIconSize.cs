/*
 * Three error icon sizes: small, medium and large.
 */
namespace Grocery.iOS
{
	public enum ErrorIconSize
	{
		Small,
		Medium,
		Large
	}
}
