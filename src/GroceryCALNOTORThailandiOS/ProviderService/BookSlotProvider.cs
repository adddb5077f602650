/*
 * Reserves a delivery or collection slot. One of the two Initialise methods records the slot type
 * and ids, and the overrides below then use that type to choose both the command parameters and
 * the command name. The response handling only moves the state to Idle or Error and raises the
 * matching event; no slot data is read back from the reply.
 */
using CCube.Core.ActionVOs;
using CCube.Core.DataCmdParamVOs;
using CCube.Grocery.DataCmdParamVOs.Tactical;
using CCube.Grocery.DataCmdResponseVOs;
using Galtatia.Common.Providers;
using CCube.Grocery;
using TinyIoC;


namespace Grocery.Common
{
	public class BookSlotProvider : Provider, IBookSlotProvider
	{
		protected const string CollectionCommandName = "GroceryManagerReserveCollectionSlot";
		protected const string DeliveryCommandName = "GroceryManagerReserveDeliverySlot";

		protected SlotType slotType;
		protected string slotId;
		protected string virtualStoreId;
		private string postcode;

		public BookSlotProvider()
		{
		}

		public virtual void InitialiseWithDeliverySlot(Slot slotToBook)
		{
			slotType = SlotType.DELIVERY_SLOT;
			slotId = slotToBook.SlotId;
		}

		/// <summary>
		/// Collection slots also carry the virtual store id and postcode. The delivery initialiser
		/// leaves these fields as they were, and CreateDataCmdParam ignores them for delivery.
		/// </summary>
		public virtual void InitialiseWithCollectionSlot(Slot slotToBook, string virtualStoreId, string postcode)
		{
			slotType = SlotType.COLLECTION_SLOT;
			slotId = slotToBook.SlotId;
			this.virtualStoreId = virtualStoreId;
			this.postcode = postcode;
		}

		protected override DataCmdParamVO CreateDataCmdParam()
		{
			// Any slot type other than DELIVERY_SLOT gets the collection parameters, which matches
			// the command name chosen in ActionNameForCommand.
			if (slotType == SlotType.DELIVERY_SLOT)
			{
				return new ReserveDeliverySlotCmdParamVO(slotId, 0);
			}
			else
			{
				return new ReserveCollectionSlotCmdParamVO(slotId, virtualStoreId) { Postcode = postcode };
			}
		}

		protected override string ActionNameForCommand()
		{
			return slotType == SlotType.DELIVERY_SLOT ? DeliveryCommandName : CollectionCommandName;
		}

		protected override void HandleCommandResponse(ActionResponse response)
		{

			// A null response changes nothing; status code 0 counts as success.
			if (response != null)
			{
				base.HandleCommandResponse(response);

				if (response.ResponseVO.StatusCode == 0)
				{
					state = ProviderState.Idle;

					OnProviderUpdated(response);
				}
				else
				{
					state = ProviderState.Error;

					OnProviderUpdateError(response);
				}
			}
		}
	}



}
