/*
 * Looks up a localisation string by its constant key.
 */
namespace Grocery.Common
{
	public interface IResourceService
	{
		string GetLocalisationString(string Constant);
	}
}
