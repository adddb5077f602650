using CCube.Grocery.Entity.Tactical;
using Galtatia.Common.Providers;

namespace Grocery.Common
{
	/// <summary>
	/// The customer's default delivery address and its provider.
	/// </summary>
	public interface IAddressController
	{
		DefaultDeliveryAddressEntity DefaultDeliveryAddress();
		IEntityProvider<DefaultDeliveryAddressEntity> AddressProvider();
		void SetDefaultDeliveryAddress(string nickName, string postCode, string clickAndCollectAvailable);
		void ResetAppStateOnChangeAddress();
	}
}
