/*
 * Shows the user's delivery addresses in a table and lets them either make one the default or open
 * a screen to add a new one. On first appearance it subscribes to ListDeliveryAddressesProvider
 * and starts a fetch. A successful fetch installs the table source and scrolls to the current
 * default; errors show alerts and may close the screen. Tapping an address starts a
 * ChangeAddressProvider request; on success the address is stored as the default through
 * IAddressController, the IAddressDidChangedDelegate is told, and the screen is dismissed. Two
 * bool flags record whether each provider's handlers are attached, and handlers are detached after
 * responses and on Dispose.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using MonoTouch.Foundation;
using MonoTouch.UIKit;

using CCube.Core.ActionVOs;
using CCube.Grocery.DataCmdResponseVOs;
using CCube.Grocery.Entity.Tactical;

using Galtatia.Common.Providers;
using Galtatia.Common.Resources;
using Galtatia.iOS.UI;
using Grocery.Common;
using Grocery.Resources;

using Galtatia.iOS.Utils;

namespace Grocery.iOS
{
	[Register ("ListDeliveryAddressViewController")]
	public class ListDeliveryAddressViewController : GroceryViewController, IListDeliveryAddressDelegate, INewAddressAddedDelegate
	{
		/// <summary>
		/// Popover width and starting height on iPad; UpdateListAddressUI later replaces the height
		/// with one based on the table content, capped at 644.
		/// </summary>
		public const int iPadWidth = 442;
		public const int iPadHeight = 260;

		/// <summary>
		/// Taken from the tapped row before the change request, because ChangeAddressUpdated only
		/// gets the response and needs these to store the new default.
		/// </summary>
		string nickName;
		string postCode;

		/// <summary>
		/// Copied from the change-address response and passed on to SetDefaultDeliveryAddress.
		/// </summary>
		private string clickAndCollectAvailable;

		private Grocery.Common.ChangeAddressProvider changeAddressProvide;
		private ListDeliveryAddressesProvider deliveryAddressProvider;

		private IAddressDidChangedDelegate addressDidChangedDelegate;
		/// <summary>
		/// Makes ViewWillAppear subscribe and fetch only once, not again when coming back from the
		/// add-address screen.
		/// </summary>
		private bool firstLoad = true;
		private int errorStatusCodeForListDeliveryAdddress;
		private int errorStatusCodeForChangeDeliveryAdddress;
		/// <summary>
		/// These flags mirror whether handlers are attached, so the toggling methods never add or
		/// remove the same handlers twice.
		/// </summary>
		private bool deliveryAddressEventHandlersAdded = false;
		private bool changeAddressEventHandlersAdded = false;
		private UIImageView line;

		/// <summary>
		/// Kept so a Retry on a change-address error can re-run SelectedIndexpath for the same row.
		/// </summary>
		private int selectedRow;

		/// <summary>
		/// When true, no row is treated as the extra "add new address" row.
		/// </summary>
		private bool isClickAndCollectChangeAddress = false;

		public ListDeliveryAddressViewController (IAddressDidChangedDelegate addressChangedDelegate = null, bool clickAndCollect = false) 
			: base ("ListDeliveryAddressViewController", null, false, false, false, false, false)
		{
			addressDidChangedDelegate = addressChangedDelegate;
			this.isClickAndCollectChangeAddress = clickAndCollect;
			// Set here so the popover size is known before the controller is presented.
			SetPreferedPopoverSize (new SizeF(iPadWidth, iPadHeight));
		}

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();
		
			// The iPad modal gets its own close button; the phone only moves the instruction label
			// into the space.
			if (iOSUtils.IsiPad)
			{
				SetupModalNavButton();
			}
			else
			{
				// the modal screen has no left button (phone only)
				instructionLabel.Frame = new RectangleF (15, 15, 294, 45);
			}
			
			Title = GroceryResources.CHOOSE_AN_ADDRESS;

			// remove table background
			listDeliveryAddressTableView.BackgroundColor = UIColor.Clear;
			// An empty footer view stops the table from drawing separator lines below the last
			// row.
			listDeliveryAddressTableView.TableFooterView = new UIView(new RectangleF(0f, 0f, 0f, 0f));


			instructionLabel.Font = UIFontExtensions.HelveticaFont(13);
			instructionLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
			View.BringSubviewToFront (instructionLabel);
			
			instructionLabel.Text = GroceryResources.LIST_DELIVERY_ADDRESS_INSTRUCTION;

			// Must be created before ViewWillAppear, because AddDeliveryAddressEventHandlers does
			// nothing while the provider is null.
			deliveryAddressProvider = new ListDeliveryAddressesProvider ();

			AddAccessibilityIDs ();
		}

		private void AddAccessibilityIDs()
		{
			View.SetAccessibilityId("List_Delivery_Address_home_accessibility_id");
		}

		private void SetupModalNavButton()
		{
			// discard the old button and revert to default
			close.RemoveFromSuperview();
			close = null;

			// create a modal view nav 'Close' button
			close = new UIButton(UIButtonType.Custom);

			UIImage closeImage = UIImage.FromBundle(DefaultNavigationCloseButtonImage);
			close.Frame = new RectangleF(0, 0, closeImage.Size.Width, closeImage.Size.Height);
			close.BackgroundColor = UIColor.Red;
			close.SetImage(closeImage, UIControlState.Normal);
			close.BackgroundColor = UIColor.Clear;
			close.AccessibilityLabel = CommonResources.TESCOUI_ACCESSIBILITY_CLOSE_VIEW;

			// list delivery address vc is created modally and therefore only has a modal close now. We must close the modal VC then pop the nav stack is triggered by the modal view close
			close.TouchUpInside += (b,e) => 
			{ 
				GaltatiaAppDelegate.Instance().CloseModalViewController(false); 
			};

			SetLeftButton (close);
		}	

		public override bool ShouldAllowLHNDrag ()
		{
			// The left-hand navigation drag is switched off on iPad and left to the base class on
			// phone.
			if (iOSUtils.IsiPad) {
				return false;
			}
			return base.ShouldAllowLHNDrag ();
		}

		public override void ViewWillAppear (bool animated)
		{
			base.ViewWillAppear (animated);

			if (firstLoad) 
			{
				firstLoad = false;
				Initialise();
				// If a fetch is already running, only the spinner is shown; the handlers attached
				// by Initialise will still receive its result.
				if(deliveryAddressProvider.State() == ProviderState.Updating)
				{
					AddressUpdating();
				}
				else 
				{
					this.deliveryAddressProvider.Update(false);
				}
			}
		}



		public override void ViewDidLayoutSubviews ()
		{
			base.ViewDidLayoutSubviews ();
			if (line == null) 
			{
				// A one-point divider placed just above the table's top edge and as wide as the
				// view.
				line = new UIImageView (new RectangleF(0,listDeliveryAddressTableView.Frame.Y-1.0f, this.View.Frame.Width, 1.0f));
			}

			if (iOSUtils.IsiPad) 
			{
				line.Image = UIImage.FromBundle ("Images/iPad/Backgrounds/top_shadow_line.png").CreateResizableImage (new UIEdgeInsets (0,0,0,0));
				// On iPad the shadow line starts hidden; Scrolled fades it in once the table is
				// scrolled.
				line.Alpha = 0.0f;
			} 
			else 
			{
				line.Image = UIImage.FromBundle ("Images/BookASlot/divider_line.png");
			}
			this.View.Add (line);
		}

		public override void ViewDidAppear(bool animated)
		{
			base.ViewDidAppear(animated);

			Grocery.Common.GroceryIOC.Resolve<IAnalyticsController>(null).TrackPageName("Choose an address", false);
		}

		public void InitializeDelegate(IAddressDidChangedDelegate addressChangedDelegate)
		{
			addressDidChangedDelegate = addressChangedDelegate;
		}

		public int DeliveryAddressListCount ()
		{
			return this.deliveryAddressProvider.Count();
		}

		/// <summary>
		/// Called back as the table scrolls. On iPad it fades the shadow in to 0.6 when the offset
		/// is below the top, and out at offset 0 or less. Phones are not affected.
		/// </summary>
		public void Scrolled()
		{
			if (iOSUtils.IsiPad) {
				if (listDeliveryAddressTableView.ContentOffset.Y <= 0) {
					UIView.Animate (0.2f, () => {
						line.Alpha = 0;
					});
				} else {
					UIView.Animate (0.2f, () => {
						line.Alpha = 0.6f;
					});
				}
			}
		}

		/// <summary>
		/// Rows 0 to count-1 are addresses. A row equal to the count is the extra add row. For
		/// example, with 3 addresses, row 3 pushes AddNewAddressViewController, unless the
		/// click-and-collect mode is on.
		/// </summary>
		public void SelectedIndexpath (int row)
		{
			this.selectedRow = row;
			if(!isClickAndCollectChangeAddress && row == DeliveryAddressListCount())
			{
				AddNewAddressViewController viewController = new AddNewAddressViewController(this);
				NavigationController.PushViewController(viewController, true);

			}
			else
			{
				if(!string.IsNullOrEmpty(DeliveryAddressList()[row].AddressID))
				{
					this.changeAddressProvide = new ChangeAddressProvider (DeliveryAddressList()[row].AddressID);
					// Handlers are attached before Update is called so that the provider's events
					// reach this controller.
					AddChangeDeliveryAddressEventHandlers(true);
					nickName = DeliveryAddressList ()[row].Nickname;
					postCode = DeliveryAddressList ()[row].Postcode;
					if(changeAddressProvide.State() == ProviderState.Updating)
					{
						ChangeAddressUpdating();
					}
					else
					{
						this.changeAddressProvide.Update(false);
					}
				}
				else
				{
					// An address without an ID starts no request; the table is just redrawn.
					listDeliveryAddressTableView.ReloadData();
				}
			}
		}

		public Boolean IsClickAndCollectChangeAddress()
		{
			return this.isClickAndCollectChangeAddress;
		} 


		public List <DeliveryAddressEntity> DeliveryAddressList() {
			// Builds a new list on every call, so SelectedIndexpath makes several separate copies.
			return this.deliveryAddressProvider.EntityList ().ToList ();
		}

		/// <summary>
		/// Called by the add-address screen through INewAddressAddedDelegate; nothing happens
		/// unless a change delegate was supplied.
		/// </summary>
		public void NewAddresAdded() {
			if(addressDidChangedDelegate !=null)
			{
				this.addressDidChangedDelegate.AddressChanged();
				this.CloseView ();
			}
		}

		private void CloseView(){
			if (iOSUtils.IsiPad) {
				AppDelegate.Instance ().CloseModalViewController (false);
			} else {
				// On phone this pops back to the delegate, but only when it is a
				// ChooseDeliverySlotViewController.
				NavigationController.PopToViewController (addressDidChangedDelegate as ChooseDeliverySlotViewController, true);
			}
		}

		#region IDisposable implementation

		/// <summary>
		/// Detaches both providers' handlers first; the flags make this a no-op for a provider that
		/// was never subscribed. Because the table field is nulled here, ReleaseDesignerOutlets
		/// then only releases the label.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (disposing) 
			{
				AddDeliveryAddressEventHandlers (false);
				AddChangeDeliveryAddressEventHandlers (false);

				if (listDeliveryAddressTableView != null) {
					if (listDeliveryAddressTableView.Source != null) {
						listDeliveryAddressTableView.Source.Dispose ();
						listDeliveryAddressTableView.Source = null;
					}
					listDeliveryAddressTableView.Dispose ();
					listDeliveryAddressTableView = null;
				}

				ReleaseDesignerOutlets();
			}

			base.Dispose (disposing);
		}

		#endregion

		private void Initialise()
		{
			AddDeliveryAddressEventHandlers(true);
		}

		private void AddChangeDeliveryAddressEventHandlers(bool addEventHandlers)
		{
			if(changeAddressEventHandlersAdded != addEventHandlers)
			{
				if (addEventHandlers) 
				{
					this.changeAddressProvide.ProviderUpdated += this.ChangeAddressUpdated;
					this.changeAddressProvide.ProviderUpdateError += this.ChangeAddressError;
					this.changeAddressProvide.ProviderUpdating += this.ChangeAddressUpdating;	
				} 
				else 
				{
					this.changeAddressProvide.ProviderUpdated -= ChangeAddressUpdated;
					this.changeAddressProvide.ProviderUpdateError -= ChangeAddressError;
					this.changeAddressProvide.ProviderUpdating -= ChangeAddressUpdating;
				}
				changeAddressEventHandlersAdded = addEventHandlers;
			}
		}

		private void AddDeliveryAddressEventHandlers(bool addEventHandlers)
		{
			if(deliveryAddressProvider != null && deliveryAddressEventHandlersAdded != addEventHandlers)
			{
				if (addEventHandlers) 
				{
					this.deliveryAddressProvider.ProviderUpdating += this.AddressUpdating;
					this.deliveryAddressProvider.ProviderUpdated += this.AddressUpdated;
					this.deliveryAddressProvider.ProviderUpdateError += this.AddressErrorUpdate;
				} 
				else 
				{
					this.deliveryAddressProvider.ProviderUpdating -= this.AddressUpdating;
					this.deliveryAddressProvider.ProviderUpdated -= this.AddressUpdated;
					this.deliveryAddressProvider.ProviderUpdateError -= this.AddressErrorUpdate;
				}
				deliveryAddressEventHandlersAdded = addEventHandlers;
			}
		}

		private void ChangeAddressUpdated(ActionResponse response)
		{
			var responseVO = response.ResponseVO as ChangeDeliveryAddressCmdResponse;

			this.clickAndCollectAvailable = responseVO.ClickAndCollectAvailable;

			IAddressController addressController = GroceryIOC.Resolve<IAddressController>(null);
			addressController.SetDefaultDeliveryAddress(this.nickName, this.postCode, this.clickAndCollectAvailable);
			// After storing the new default, app state tied to the old address is reset before
			// anyone is notified.
			addressController.ResetAppStateOnChangeAddress();
			// Handlers are detached before notifying and dismissing, so later events from this
			// provider do not reach the closing screen.
			AddChangeDeliveryAddressEventHandlers(false);
			ShowProgress(false, false);

			if(this.addressDidChangedDelegate != null)
				this.addressDidChangedDelegate.AddressChanged();

			if(iOSUtils.IsiPad)
			{
				AppDelegate.Instance().CloseModalViewController(false);
			}
			else 
			{
				NavigationController.PopViewControllerAnimated(true);
			}

		}

		private void ChangeAddressError(ActionResponse response)
		{
			AddChangeDeliveryAddressEventHandlers(false);
			ShowProgress(false, false);
			listDeliveryAddressTableView.ReloadData();

			errorStatusCodeForChangeDeliveryAdddress = response.ResponseVO.StatusCode;
			// Codes 2250, 2255 and 2260 offer Retry; every other code, listed or not, gets a plain
			// OK alert and the screen stays open.
			switch (errorStatusCodeForChangeDeliveryAdddress)
			{
				case 2250:
				case 2255:
				case 2260:
					// Show Retry/Cancel
					AppDelegate.Instance().ShowOkRetryAlert(response, ApiErrorContext.ChangeDeliveryAddress, ApplicationContext.ChooseAddress, this.HandleAlertForChangeAddess);
					break;

				case 2200:
				case 2225:
				case 2310:
				case 2315:
					// Show OK
					AppDelegate.Instance().ShowOkAlert(response, ApiErrorContext.ChangeDeliveryAddress, ApplicationContext.ChooseAddress, null);
					break;

				default:
					// Show OK
					AppDelegate.Instance().ShowOkAlert(response, ApiErrorContext.ChangeDeliveryAddress, ApplicationContext.ChooseAddress, null);
					break;
			}
		}

		/// <summary>
		/// The Retry button calls SelectedIndexpath again for the stored row, which creates a new
		/// provider and attaches handlers again.
		/// </summary>
		void HandleAlertForChangeAddess(object sender, UIButtonEventArgs e)
		{
			// Retry Clicked
			if (e.ButtonIndex == 1)
			{
				this.SelectedIndexpath (selectedRow);
			}
		}

		private void ChangeAddressUpdating()
		{
			// A change request blocks the whole screen, while the list fetch uses the lighter
			// ShowProgress spinner.
			ShowFullScreenProgress(true, null, null);
		}

		private void AddressUpdating()
		{
			ShowProgress(true, true);
		}

		private void AddressUpdated(ActionResponse response)
		{
			ShowProgress(false, false);
			// The table is only rebuilt for status 0. Handlers are detached in both cases, so the
			// provider's later events are ignored.
			if (response.ResponseVO.StatusCode == 0) 
			{
				UpdateListAddressUI ();
			}
			AddDeliveryAddressEventHandlers(false);
		}

		private void AddressErrorUpdate(ActionResponse response)
		{
			// Set for the OK-alert cases so the screen closes after the alert. The Retry/Cancel
			// case leaves the choice to HandleAlertButton.
			bool closeView = false;
			ShowProgress(false, false);
			errorStatusCodeForListDeliveryAdddress = response.ResponseVO.StatusCode;
			switch (errorStatusCodeForListDeliveryAdddress)
			{
				case 2250:
				case 2255:
				case 2260:
					// Show Retry/Cancel
					AppDelegate.Instance().ShowOkRetryAlert(response, ApiErrorContext.ListDeliveryAddresses, ApplicationContext.ChooseAddress, this.HandleAlertButton);
					break;
				case 2225:
					// Show OK
					AppDelegate.Instance().ShowOkAlert(response, ApiErrorContext.ListDeliveryAddresses, ApplicationContext.ChooseAddress, null);
					closeView = true;
					break;
				default:
					// Show OK
					AppDelegate.Instance().ShowOkAlert(response, ApiErrorContext.ListDeliveryAddresses, ApplicationContext.ChooseAddress, null);
					closeView = true;
					break;
			}

			AddDeliveryAddressEventHandlers(false);

			if (closeView) {
				CloseView ();
			}
		}

		/// <summary>
		/// Retry has to attach handlers again because AddressErrorUpdate removed them; then it
		/// re-fetches or waits for a fetch already in progress. Cancel closes the screen.
		/// </summary>
		void HandleAlertButton(object sender, UIButtonEventArgs e)
		{
			if (e.ButtonIndex == 1)
			{
				AddDeliveryAddressEventHandlers(true);
				if(deliveryAddressProvider.State() == ProviderState.Updating)
				{
					AddressUpdating();
				}
				else 
				{
					this.deliveryAddressProvider.Update(false);
				}
			}
			else 
			{
				CloseView ();
			} 
		}

		private void UpdateListAddressUI ()
		{
			// A new source is built around this controller, which it calls back for the row count
			// and the address list.
			listDeliveryAddressTableView.Source = new ListDeliveryAddressTableViewSource (this);
			listDeliveryAddressTableView.ReloadData ();
			
			// The default row is found by nickname, and if no entry matches it stays 0. For
			// example, with [Home, Work, Flat] and default "Work", the index is 1. If nicknames
			// repeat, the last match wins.
			int defaultAddressIndex = 0;
			string defaultAddressNickName = GroceryIOC.Resolve<IAddressController>(null).DefaultDeliveryAddress().Nickname;
			foreach (var entity in deliveryAddressProvider.EntityList().ToList())
			{
				if(entity.Nickname == defaultAddressNickName)
				{
					defaultAddressIndex = deliveryAddressProvider.EntityList().ToList().IndexOf(entity);
				}
			}
			
			if (iOSUtils.IsiPad) {
				var parent = AppDelegate.Instance().ModalNavController.View;
				// Height is the content height plus the table's top offset plus 44. For example,
				// 300 + 70 + 44 = 414. Anything above 644 is clamped to 644.
				float newHeight = listDeliveryAddressTableView.ContentSize.Height + listDeliveryAddressTableView.Frame.Y + 44f;
				if (newHeight > 644) {
					newHeight = 644;
				}
				UIView.Animate (0.2f, 0, UIViewAnimationOptions.TransitionNone, () => {
					parent.Frame = new RectangleF (parent.Frame.X, parent.Frame.Y, parent.Frame.Width, newHeight);
				}, () => {
				});
				SetPreferedPopoverSize (new SizeF (iPadWidth, newHeight));
			}


			// Scrolls just enough to bring the default address into view.
			listDeliveryAddressTableView.ScrollToRow(NSIndexPath.FromRowSection(defaultAddressIndex, 0), UITableViewScrollPosition.None, true);
		}

		[Outlet]
		private UILabel instructionLabel { get; set; }

		[Outlet]
		private UITableView listDeliveryAddressTableView { get; set; }

		/// <summary>
		/// Disposes each outlet that is still set and nulls it, so a second call or a field already
		/// cleared is skipped.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (instructionLabel != null)
			{
				instructionLabel.Dispose();
				this.instructionLabel = null;
			}

			if (listDeliveryAddressTableView != null) {
				listDeliveryAddressTableView.Dispose ();
				listDeliveryAddressTableView = null;
			}
		}
	}
}
