/*
 * Runs the second step of adding a delivery address. It wraps a postcode lookup result in a
 * NewAddress, shows its fields in a table, and passes itself as the callback target to both the
 * table source and the list screen it pushes. Choosing a house name or property type first records
 * which list is wanted in typeOfInputScreen, so the list callbacks read and write the right
 * collection. SendAddNewAddress builds a provider, attaches handlers and starts the request.
 * Success sets the default delivery address, resets app state and notifies the caller's delegate;
 * failure shows an alert, and some codes offer a retry. On phones, keyboard handling shrinks the
 * table and later restores its first laid-out frame.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using MonoTouch.CoreGraphics;

using Galtatia.iOS.UI;
using Galtatia.Common.Providers;
using Galtatia.iOS.Utils;

using CCube.Core.ActionVOs;
using CCube.Grocery.DataCmdResponseVOs;
using CCube.Grocery.Entity;
using CCube.Grocery.RestResults.Tactical;

using Grocery.Common;
using Grocery.Resources;

namespace Grocery.iOS
{
    
				
	
	public partial class AddNewAddressDetailViewController : GroceryViewController,IAddNewAddressDelegate
	{


        /// <summary>
        /// Popover size used on iPad, passed to SetPreferedPopoverSize in the constructor.
        /// </summary>
        public const int iPadWidth = 442;
        public const int iPadHeight = 644;
        private AddNewDeliveryAddressProvider addAddressProvider;
        /// <summary>
        /// Records whether the three handlers are attached to addAddressProvider, so
        /// AddNewAddressEventHandlers never subscribes or unsubscribes them twice.
        /// </summary>
        private bool addNewAddressEventHandlers = false;

        private NewAddress newAddress;
        private INewAddressAddedDelegate newAddressAddedDelegate;
        /// <summary>
        /// Set to the status code of the latest failed add request in HandleProviderUpdateError.
        /// </summary>
        private int errorStatusCode = 0;

        public enum InputScreenType
        {
            None,
            AddressSelection,
            PropertyTypeSelection
        }

        /// <summary>
        /// Chooses which list the shared HouseNameListViewController shows. GetItemList,
        /// SelectedItem and DidSelectItemIndex branch on it, and any value other than
        /// AddressSelection is treated as the property type list.
        /// </summary>
        private InputScreenType typeOfInputScreen = InputScreenType.None;
		private NewAddressDetailTableSource tableSource;
	
		/// <summary>
		/// Starts empty, is captured once during layout, and is used by ResignGracefully to undo
		/// the keyboard shrink.
		/// </summary>
		private RectangleF originalTableFrame;
        private ErrorPanelView errorPanel;
		
		/// <summary>
		/// Becomes true on the first ItemSelected and false again in ResignGracefully; it gates
		/// both the delayed shrink and the restore.
		/// </summary>
		private bool tableShrunkForKeyboard;
	
        public AddNewAddressDetailViewController (ListAddressesByPostcodeResult postcodeResult, INewAddressAddedDelegate addressAddedDelegate) : base ("AddNewAddressDetailViewController", null)
		{
            // NewAddress holds the house name and property type lists and the current selections
            // that the list callbacks use.
            this.newAddress = new NewAddress(postcodeResult);
			newAddressAddedDelegate = addressAddedDelegate;
			tableShrunkForKeyboard = false;
            SetPreferedPopoverSize(new SizeF(iPadWidth, iPadHeight));
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            this.Title = GroceryResources.Add_New_Address_title;
            AddAccessibilityIDs();
			
        }

        private void AddAccessibilityIDs()
        {
            View.SetAccessibilityId("Add_New_Address_Detail_Home_Accessibility_id");
        }

        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);
            View.BackgroundColor = UIColor.White;
            addressDetailTable.BackgroundColor = UIColor.Clear;
            GroceryIOC.Resolve<IAnalyticsController>().TrackPageName("Add New Address Detail");
        }

        public override void ViewWillAppear(bool animated)
		{
            base.ViewWillAppear(animated);
			// Reloads on every appearance so a selection made on the pushed list screen is shown.
			// tableSource is still null on the first appearance, because it is only created in
			// ViewDidLayoutSubviews.
			addressDetailTable.ReloadData();
            if(tableSource != null)
            {
                tableSource.ValidateFields();
            }
        }
		
		
		public override void ViewDidLayoutSubviews ()
		{
			base.ViewDidLayoutSubviews ();
			
			//Ideally this would be in viewDidLoad but for some reason the table isn't ready so frame is different
			if(originalTableFrame.IsEmpty)
			{
				originalTableFrame = addressDetailTable.Frame;
				
				//Table setup
				tableSource = new NewAddressDetailTableSource(this,this.View.Frame.Width - 30f);
				addressDetailTable.Source = tableSource;
			}
		}
		
        public NewAddress GetNewAddressDetail () 
        {
            return newAddress;
        }

        public void TextFieldSelected (ValidatedRegistrationCell cell) 
        {
            if (iOSUtils.IsiPad == false)
			{
                // Scrolls so the cell sits 60 points below the top of the table: a cell at Y 400
                // gives offset 340. The iPad popover is left unscrolled.
                PointF point = new PointF(0f,(cell.Frame.Y - 60f));
                addressDetailTable.SetContentOffset(point,true);
            }
        }

        public void ResignGracefully () 
        {
            if (iOSUtils.IsiPad == false)
			{
                if(tableShrunkForKeyboard)
                {
                    tableShrunkForKeyboard = false;
                    addressDetailTable.Frame = originalTableFrame;
                    PointF point = addressDetailTable.ContentOffset;
                    // After restoring the frame, scrolls to the bottom, at content height minus
                    // frame height: 900 minus 460 gives 440.
                    point.Y = addressDetailTable.ContentSize.Height - addressDetailTable.Frame.Height;
                    addressDetailTable.SetContentOffset(point,true);
                }
            }
        }
		
		public void ShowChooseAddressList()
		{
            // Must be set before the push, because the pushed list immediately asks GetItemList
            // and SelectedItem, which branch on it.
            this.typeOfInputScreen = InputScreenType.AddressSelection;
            HouseNameListViewController vc = new HouseNameListViewController (this);
            NavigationController.PushViewController (vc, true);
		}
		
		public void ShowChoosePropertyTypeList()
		{
            this.typeOfInputScreen = InputScreenType.PropertyTypeSelection;
            HouseNameListViewController vc = new HouseNameListViewController (this);
            NavigationController.PushViewController (vc, true);
		}

		public List<TextValueEntity> GetItemList()
		{
            if (typeOfInputScreen == InputScreenType.AddressSelection) {
                return this.newAddress.HouseNameList;
            } else {
                return this.newAddress.PropertyTypeList;
            }
        }

        public TextValueEntity SelectedItem()
		{
            if (typeOfInputScreen == InputScreenType.AddressSelection) {
                return this.newAddress.SelectedHouseName;
            } else {
                return this.newAddress.SelectedPropertyType;
            }
        }
		
		public void DidSelectItemIndex(int itemIndex)
		{
            if (typeOfInputScreen == InputScreenType.AddressSelection) {
				// itemIndex must be within the chosen list, or the List indexer throws
				// ArgumentOutOfRangeException.
				this.newAddress.SelectedHouseName = this.newAddress.HouseNameList[itemIndex];
            } else {
				this.newAddress.SelectedPropertyType = this.newAddress.PropertyTypeList[itemIndex];
            }
            NewAddressDetailTableSource source = addressDetailTable.Source as NewAddressDetailTableSource;
            source.ValidateFields();
            addressDetailTable.ReloadData();
            // Reset to None before popping back, so no list screen is considered active.
            typeOfInputScreen = InputScreenType.None;
            NavigationController.PopToViewController(this, true);
		}
		
        public void SendAddNewAddress()
        {
            // Detaches from the previous provider so its events no longer reach this controller.
            // Each send or retry then uses a new provider built from the current newAddress.
            if(addAddressProvider != null)
            {
                AddNewAddressEventHandlers(false);
            }
            addAddressProvider = new AddNewDeliveryAddressProvider(newAddress);
            AddNewAddressEventHandlers(true);
            addAddressProvider.Update(true);
            
        }
		
        /********************************
         * 
         * Keyboard
         * 
         * ******************************************/
        public void ItemSelected(ValidatedRegistrationCell cell)
		{
            // Uses the same 60-point offset as TextFieldSelected.
            PointF point = new PointF(0f,(cell.Frame.Y - 60f));
            if (iOSUtils.IsiPad == false)
			{
                addressDetailTable.SetContentOffset(point,true);
            }
			
			// Only the first selection schedules a shrink; later selections while the flag is set
			// just scroll.
			if(tableShrunkForKeyboard == false)
			{
				tableShrunkForKeyboard = true;
				
				// After 200 ms, and only if ResignGracefully has not cleared the flag in the
				// meantime, the phone table moves to Y 0 with height equal to the view height
				// minus 250: 568 becomes 318.
				NSTimer.CreateScheduledTimer(new TimeSpan(0,0,0,0,200),delegate{
					
					if(tableShrunkForKeyboard)
					{
						if (iOSUtils.IsiPad == false)
						{
							addressDetailTable.Frame = new RectangleF(addressDetailTable.Frame.X,
																0f,
																addressDetailTable.Frame.Width,
																View.Frame.Height - 250f);
						}
					}
				});
				
				
			}
        }

        public void HideErrorPanel()
        {
            if (errorPanel != null) {
                errorPanel.RemoveFromSuperview();
                errorPanel = null;
            }
        }

        public void ShowErrorPanel(ValidatedRegistrationCell cell)
        {
            // Removes any earlier panel so only one is shown at a time.
            HideErrorPanel();
            this.errorPanel = new ErrorPanelView(cell.TextField.DefaultError, (int)cell.TextField.Frame.Width);
            // Centres the panel horizontally in the cell, 31 points below the cell's top: a
            // 320-wide cell with a 200-wide panel gives X 60. Adding it to the table makes it
            // scroll with the cells.
            PointF newOrigin = new PointF((cell.Frame.Width - errorPanel.Frame.Width)/2, cell.Frame.Y + 31);
            errorPanel.Frame = new RectangleF(newOrigin.X, newOrigin.Y, errorPanel.Frame.Width, errorPanel.Frame.Height);
            addressDetailTable.AddSubview(errorPanel);
        }
		
		public InputScreenType GetInputType()
		{
			return typeOfInputScreen;
		}
        

        /// <summary>
        /// Toggles the subscription without repeating it; it does nothing when there is no provider
        /// or the state already matches.
        /// </summary>
        private void AddNewAddressEventHandlers(bool addEventHandlers)
        {
            if (addAddressProvider != null)
            {
                if (addNewAddressEventHandlers != addEventHandlers)
                {
                    if (addEventHandlers)
                    {
                        addAddressProvider.ProviderUpdating += HandleProviderUpdating;
                        addAddressProvider.ProviderUpdated += HandleProviderUpdated;
                        addAddressProvider.ProviderUpdateError += HandleProviderUpdateError;
                    }
                    else
                    {
                        addAddressProvider.ProviderUpdating -= HandleProviderUpdating;
                        addAddressProvider.ProviderUpdated -= HandleProviderUpdated;
                        addAddressProvider.ProviderUpdateError -= HandleProviderUpdateError;
                    }

                    this.addNewAddressEventHandlers = addEventHandlers;
                }
            }
        }
		
        private void HandleProviderUpdating()
        {
            ShowProgress(true, false);
        }

        /// <summary>
        /// Passes the API result's nickname, postcode and click-and-collect flag to the address
        /// controller, resets app state, then notifies the delegate. Handlers stay attached until
        /// the next send or Dispose.
        /// </summary>
        private void HandleProviderUpdated(ActionResponse response)
        {
            ShowProgress(false, false);
            AddNewDeliveryAddressCmdResponse cmdResponseVO = response.ResponseVO as AddNewDeliveryAddressCmdResponse;
            IAddressController addressController = GroceryIOC.Resolve<IAddressController>();
            addressController.SetDefaultDeliveryAddress (
                cmdResponseVO.AddNewDeliveryAddressApiResult.Nickname,
                cmdResponseVO.AddNewDeliveryAddressApiResult.Postcode,
                cmdResponseVO.AddNewDeliveryAddressApiResult.ClickAndCollectAvailable);
            addressController.ResetAppStateOnChangeAddress();
            newAddressAddedDelegate.NewAddresAdded();
            
        }

        private void HandleProviderUpdateError(ActionResponse response)
        {
            ShowProgress(false, false);
            errorStatusCode = response.ResponseVO.StatusCode;
            // Three codes get an OK/Retry alert wired to HandleAlertButton. Every other code,
            // listed or not, gets the same plain OK alert.
            switch (errorStatusCode)
            {
				case 2250:
				case 2255:
				case 2260 : 
                    AppDelegate.Instance().ShowOkRetryAlert(response, ApiErrorContext.AddNewDeliveryAddress, ApplicationContext.AddNewAddress, HandleAlertButton);
                    break;
                case 2200:
                case 2225:
                case 2240:
                    AppDelegate.Instance().ShowOkAlert(response, ApiErrorContext.AddNewDeliveryAddress, ApplicationContext.AddNewAddress);
                    break;
                default:
                    AppDelegate.Instance().ShowOkAlert(response, ApiErrorContext.AddNewDeliveryAddress, ApplicationContext.AddNewAddress);
                    break;

            }
        }
		
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Detaches the provider handlers before the outlets are released, so later
                // provider events cannot reach a disposed table.
                AddNewAddressEventHandlers(false);
                ReleaseDesignerOutlets();
            }
            base.Dispose(disposing);
        }

        private void HandleAlertButton(object sender, UIButtonEventArgs e)
        {
            // Button index 1 resends the same newAddress; any other button only dismisses the
            // alert.
            if (e.ButtonIndex == 1)
            {
                SendAddNewAddress();
            }
        }
    }
}
