/*
 * Add-new-address form contract: it supplies the address being entered and the input screen type,
 * and reacts to field selection and error panels. It also offers address and property-type pick
 * lists with index selection, and sends the new address.
 */
using System.Collections.Generic;
using CCube.Grocery.Entity;
using Grocery.Common;

namespace Grocery.iOS
{
	public interface IAddNewAddressDelegate
	{
		NewAddress GetNewAddressDetail();
		void TextFieldSelected(Galtatia.iOS.UI.ValidatedRegistrationCell cell);
		void ResignGracefully();
		void ShowChooseAddressList();
		void ShowChoosePropertyTypeList();
		void DidSelectItemIndex(int itemIndex);
		List<TextValueEntity> GetItemList();
		TextValueEntity SelectedItem();
		void SendAddNewAddress();
		void ItemSelected (Galtatia.iOS.UI.ValidatedRegistrationCell cell);
		void ShowErrorPanel (Galtatia.iOS.UI.ValidatedRegistrationCell cell);
		void HideErrorPanel ();
		AddNewAddressDetailViewController.InputScreenType GetInputType ();
	}
}
