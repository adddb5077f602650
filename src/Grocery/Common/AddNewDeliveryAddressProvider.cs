/*
 * Collects the fields of a new delivery address, either from a string dictionary or from a
 * NewAddress, and holds them until the provider builds its command parameters. The reply from the
 * GroceryManagerAddNewDeliveryAddress action is stored as the provider's entity. Every field
 * starts as an empty string, so a null source leaves all of them empty rather than null.
 */
using System.Collections.Generic;
using CCube.Grocery.Entity.Tactical;
using Galtatia.Common.Providers;
using CCube.Core.DataCmdParamVOs;
using CCube.Grocery.DataCmdParamVOs.Tactical;
using CCube.Core.ActionVOs;
using CCube.Grocery.DataCmdResponseVOs;
using CCube.Grocery.RestResults.Tactical;

namespace Grocery.Common
{
	public class AddNewDeliveryAddressProvider : EntityProvider<AddNewDeliveryAddressResult>
	{
		private const string CommandName = "GroceryManagerAddNewDeliveryAddress";

		private string daytimeNumber = string.Empty, eveningNumber = string.Empty, houseName = string.Empty, 
			mobileNumber = string.Empty, nickname = string.Empty, postcode = string.Empty, propertyType = string.Empty;

		/// <summary>
		/// Indexing the dictionary throws KeyNotFoundException if any of the six required keys or
		/// MobileNumber is absent, so callers must supply every key. A MobileNumber key whose value
		/// is null leaves mobileNumber empty.
		/// </summary>
		public AddNewDeliveryAddressProvider (Dictionary<string, string> dict)
		{
			if (dict != null) {
				daytimeNumber = dict ["DaytimeNumber"];
				eveningNumber = dict ["EveningNumber"];
				houseName = dict ["HouseName"];
				nickname = dict ["Nickname"];
				postcode = dict ["Postcode"];
				propertyType = dict ["PropertyType"];
				
				if (dict ["MobileNumber"] != null)
					mobileNumber = dict ["MobileNumber"];
			}
		}

		/// <summary>
		/// SelectedHouseName and SelectedPropertyType are dereferenced directly, so both must be
		/// non-null. The mobile number is copied only when it is non-empty.
		/// </summary>
		public AddNewDeliveryAddressProvider (NewAddress address)
		{
			if (address != null) {
				daytimeNumber = address.DayTimeNumber;
				eveningNumber = address.EveningNumber;
				houseName = address.SelectedHouseName.Value;
				nickname = address.Nickname;
				postcode = address.Postcode;
				propertyType = address.SelectedPropertyType.Value;

				if (!string.IsNullOrEmpty (address.MobileNumber))
					mobileNumber = address.MobileNumber;
			}
		}

		protected override DataCmdParamVO CreateDataCmdParam ()
		{
			// An empty mobile number picks the six-argument overload, so no mobile value is sent
			// at all rather than an empty one.
			if (string.IsNullOrEmpty (mobileNumber))
				return new AddNewDeliveryAddressCmdParamVO (postcode, nickname, houseName, 
					propertyType, daytimeNumber, eveningNumber);
			else
				return new AddNewDeliveryAddressCmdParamVO (postcode, nickname, houseName, 
					propertyType, daytimeNumber, eveningNumber, mobileNumber);
		}

		protected override string ActionNameForCommand ()
		{
			return CommandName;
		}

		protected override void HandleCommandResponse (ActionResponse response)
		{
			// A null response is ignored and leaves the state unchanged. Status 0 counts as
			// success: the entity is replaced before OnProviderUpdated fires, so listeners read
			// the new result. Any other status sets Error.
			if (response != null) {
				base.HandleCommandResponse (response);
				if (response.ResponseVO.StatusCode == 0) {
					state = ProviderState.Idle;
					AddNewDeliveryAddressCmdResponse cmdResponse = (AddNewDeliveryAddressCmdResponse)response.ResponseVO;
					this.entity = cmdResponse.AddNewDeliveryAddressApiResult;
					OnProviderUpdated (response);
				} else {
					state = ProviderState.Error;
					OnProviderUpdateError (response);
				}
			}
		}
	}
}
