/*
 * Holds the customer's default delivery address as a single shared provider, fetched with the
 * AddressManagerDefaultDeliveryAddress action and rebuilt from the reply's fields. Switching to
 * another address goes through a ChangeAddressProvider that is created once. Its updating, error
 * and updated events are relayed onto this manager. After a successful change, the basket is
 * refreshed and the default address is fetched again. SetDefaultDeliveryAddress can also replace
 * the cached entity locally without a server call.
 */
namespace Grocery.Common {
    using CCube.Core.ActionVOs;
    using CCube.Core.DataCmdParamVOs;
    using CCube.Grocery.DataCmdParamVOs.Tactical;
    using CCube.Grocery.DataCmdResponseVOs;
    using CCube.Grocery.Entity.Tactical;
    using Galtatia.Common.Providers;
    
    public class AddressManager : EntityProvider<DefaultDeliveryAddressEntity>, IAddressController {
        private const string CommandName = "AddressManagerDefaultDeliveryAddress";
        private static object syncRoot = new object();
        /// <summary>
        /// The field is volatile so the lock-free null check in Instance sees a fully constructed
        /// object written by another thread.
        /// </summary>
        private static volatile AddressManager instance;
        private ChangeAddressProvider changeAddress;

        private AddressManager() {
        }

        /// <summary>
        /// Double-checked locking: the outer check skips the lock once the instance exists, and the
        /// inner check stops two threads that both passed the outer check from each creating one.
        /// </summary>
        public static AddressManager Instance {
            get {
                if ((instance == null)) {
                    lock (syncRoot) {
                        if ((instance == null)) {
                            instance = new AddressManager();
                        }
                    }
                }
                return instance;
            }
        }

        protected override DataCmdParamVO CreateDataCmdParam() {
            return new DefaultDeliveryAddressCmdParamVO();
        }

        protected override string ActionNameForCommand() {
            return CommandName;
        }

        protected override void HandleCommandResponse(ActionResponse response) {
            if ((response != null)) {
                base.HandleCommandResponse(response);
                if ((response.ResponseVO.StatusCode == 0)) {
                    state = ProviderState.Idle;
                    // The successful response is kept so that SetDefaultDeliveryAddress can pass
                    // it along later when it raises its own update event.
                    updateResponse = response;
                    DefaultDeliveryAddressCmdResponse defaultDeliveryAddressCmdResponse = ((DefaultDeliveryAddressCmdResponse)(response.ResponseVO));
                    DefaultDeliveryAddressEntity defaultDeliveryAddressEntity = new DefaultDeliveryAddressEntity();
                    defaultDeliveryAddressEntity.ClickAndCollectAvailable = defaultDeliveryAddressCmdResponse.Result.ClickAndCollectAvailable;
                    defaultDeliveryAddressEntity.IsClickAndCollect = defaultDeliveryAddressCmdResponse.Result.IsClickAndCollect;
                    defaultDeliveryAddressEntity.Nickname = defaultDeliveryAddressCmdResponse.Result.Nickname;
                    defaultDeliveryAddressEntity.Postcode = defaultDeliveryAddressCmdResponse.Result.Postcode;
                    defaultDeliveryAddressEntity.VirtualStoreID = defaultDeliveryAddressCmdResponse.Result.VirtualStoreID;
                    entity = defaultDeliveryAddressEntity;
                    OnProviderUpdated(response);
                }
                else {
                    state = ProviderState.Error;
                    OnProviderUpdateError(response);
                }
            }
        }

        public DefaultDeliveryAddressEntity DefaultDeliveryAddress() {
            return entity;
        }

        public IEntityProvider<DefaultDeliveryAddressEntity> AddressProvider() {
            return this;
        }

        /// <summary>
        /// Replaces the cached address without contacting the server. It always marks the address
        /// as not click-and-collect and clears VirtualStoreID. It then raises OnProviderUpdated
        /// with the response stored by the last successful fetch, so listeners get that earlier
        /// response alongside the new entity.
        /// </summary>
        public void SetDefaultDeliveryAddress(string nickName, string postCode, string clickAndCollectAvailable) {
            DefaultDeliveryAddressEntity entity = new DefaultDeliveryAddressEntity();
            entity.ClickAndCollectAvailable = clickAndCollectAvailable;
            entity.IsClickAndCollect = false;
            entity.Nickname = nickName;
            entity.Postcode = postCode;
            entity.VirtualStoreID = "";
            this.entity = entity;
            OnProviderUpdated(updateResponse);
        }
        public void ResetAppStateOnChangeAddress()
        {
            GroceryIOC.Resolve<IBasketController>().RefreshBasketItems();
        }

        /// <summary>
        /// The first call creates the change provider and subscribes the three handlers. Later
        /// calls only change its address id, so the handlers are never attached twice.
        /// </summary>
        public void ChangeAddress(string addressId) {
            if ((changeAddress == null)) {
                changeAddress = new ChangeAddressProvider(addressId);
                changeAddress.ProviderUpdated += new ProviderUpdateHandler(this.HandleProviderUpdated);
                changeAddress.ProviderUpdateError += new ProviderUpdateHandler(this.HandleProviderUpdateError);
                changeAddress.ProviderUpdating += new ProviderHandler(this.HandleProviderUpdating);
            }
            else {
                changeAddress.AddrestId = addressId;
            }
          
            // No new request starts while one is still in flight. A call made during an update
            // only changes the stored id.
            if ((changeAddress.State() != ProviderState.Updating)) {
                changeAddress.Update(true);
            }
        }

        /// <summary>
        /// These handlers relay the change provider's progress and errors onto this manager's own
        /// state and events, so a listener needs only to watch AddressManager.
        /// </summary>
        private void HandleProviderUpdating() {
            state = ProviderState.Updating;
            OnProviderUpdating();
        }

        private void HandleProviderUpdateError(ActionResponse response) {
            state = ProviderState.Error;
            OnProviderUpdateError(response);
        }

        private void HandleProviderUpdated(ActionResponse response) {
            // A non-zero status is not handled here, so the state and the events stay as they
            // were. On success, the basket is refreshed before the default address is fetched
            // again, because both depend on the newly chosen address.
            if ((response.ResponseVO.StatusCode == 0)) {
                // reset the app state
                state = ProviderState.Idle;
                ResetAppStateOnChangeAddress();
                // update the default address
                Update(true);
            }
        }
    }
}
