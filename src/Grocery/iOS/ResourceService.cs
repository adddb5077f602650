/*
 * Returns the text for a localisation key from GroceryResources' ResourceManager, using
 * GroceryResources.Culture.
 */
using Grocery.Common;
using Grocery.Resources;

namespace Grocery.iOS
{
	public class ResourceService:IResourceService
	{
		public ResourceService()
		{
		}

		#region IResourceService implementation
		
		public string GetLocalisationString (string Constant)
		{
			return GroceryResources.ResourceManager.GetString(Constant,GroceryResources.Culture);
		}
		

		#endregion
	}
}
