/*
 * Shows the collection points for a postcode and lets the user pick one. ViewDidLoad styles the
 * screen and sends the first request. SendListCollectionPointRequest swaps in a new
 * ListCollectionPointsProvider and subscribes this controller to its updated, error and updating
 * events, which drive the progress indicator, the table and the empty-state view. A successful
 * response installs a new ChooseCollectionPointsTableViewSource built around this controller. The
 * collectionPoints list is filled by CollectionPointList, and PushCollectionSlots later indexes
 * into it. The chosen point either goes back to an optional ICollectionPointsDelegate or opens the
 * slot screen.
 */
using System;
using System.Collections.Generic;
using Galtatia.iOS.UI;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using CCube.Grocery;
using CCube.Grocery.Entity.Tactical;
using System.Linq;
using CCube.Core;
using CCube.Core.ActionVOs;
using CCube.Core.DataCmdResponseVOs;
using CCube.Grocery.DataCmdResponseVOs;
using Galtatia.Common.Providers;
using Grocery.Common;
using Grocery.Resources;
using System.Drawing;

namespace Grocery.iOS
{
    [Register ("ChooseCollectionPointViewController")]
	public class ChooseCollectionPointViewController : GroceryViewController, IChooseCollectionPointSourceDelegate, IAddressDidChangedDelegate
	{
		/// <summary>
		/// Image shown by the empty-state view whenever no collection points can be listed.
		/// </summary>
		const string BookSlotEmptyImagePath = "Images/PLP/book_a_slot_empty_icon.png";

		/// <summary>
		/// Set from the default delivery address, then replaced by each non-blank postcode search
		/// and by AddressChanged; it is passed on with the chosen point.
		/// </summary>
		public string PostCode;
		/// <summary>
		/// Filled only by CollectionPointList; PushCollectionSlots indexes into it, so it must be
		/// filled before a row is picked.
		/// </summary>
		List<CollectionPointEntity> collectionPoints;
		ListCollectionPointsProvider collectionPointProvider;
		/// <summary>
		/// Optional; when set, picking a point reports back to it and pops this screen instead of
		/// pushing the slot screen.
		/// </summary>
		ICollectionPointsDelegate collectionPointsDelegate;
		/// <summary>
		/// Holds the last empty-state view added, so RemoveErrorState can detach it.
		/// </summary>
		EmptyStateView emptyStateView;
		/// <summary>
		/// Records whether the handlers are attached to the current provider, so repeated add or
		/// remove calls do not subscribe twice or unsubscribe needlessly.
		/// </summary>
		bool collectionPointEventHandlersAdded = false;

		//===================================================


		public ChooseCollectionPointViewController () : base ("ChooseCollectionPointViewController", null)
		{
			PostCode = GroceryIOC.Resolve<IAddressController> ().DefaultDeliveryAddress ().Postcode;
		}

		public ChooseCollectionPointViewController (ICollectionPointsDelegate collectionPointsDelegate)
			: base("ChooseCollectionPointViewController", null)
		{
			PostCode = GroceryIOC.Resolve<IAddressController> ().DefaultDeliveryAddress ().Postcode;
			this.collectionPointsDelegate = collectionPointsDelegate;
		}

		/// <summary>
		/// Detaches the provider events on dispose so the provider stops calling into this
		/// controller.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (disposing) 
			{
				AddCollectionPointEventHandlers (false);
			}
			base.Dispose (disposing);
		}

		public override bool ShouldAllowLHNDrag ()
		{
			// Dragging is blocked while the basket is shown or an order is being amended;
			// otherwise the base class decides.
			return !AppDelegate.Instance ().IsBasketShown () && !groceryController.IsInAmendOrderMode () ? base.ShouldAllowLHNDrag() : false;
		}

		//===================================================
		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();

			View.BackgroundColor = UIColorExtensions.GaltatiaGreyBackground();
			collectionPointList.BackgroundColor = UIColor.Clear;
			// A zero-size footer stops UIKit drawing separator lines under the last real row.
			collectionPointList.TableFooterView = new UIView (new RectangleF (0, 0, 0, 0));

			// This is disabled by default for some reason.
			View.UserInteractionEnabled = true;

			// Nav bar title
			UITextAttributes titleAttributes = new UITextAttributes();
			titleAttributes.TextColor = UIColorExtensions.GaltatiaTitleTextColour();
			titleAttributes.TextShadowOffset = new UIOffset(0, 0);
			titleAttributes.TextShadowColor = UIColor.White;
			titleAttributes.Font = Galtatia.iOS.UI.UIFontExtensions.GaltatiaBoldFont(23);
			NavigationController.NavigationBar.SetTitleTextAttributes(titleAttributes);
            
			Title = GroceryResources.Avocado_Click_and_Collect_Title;
            
            			// Buttons etc
			chooseAdressButton.SetTitle (GroceryResources.Avocado_Choose_Address_Button_Title, UIControlState.Normal);
			chooseAdressButton.SetTitleColor (UIColorExtensions.GaltatiaBlue(), UIControlState.Normal);
			chooseAdressButton.TouchUpInside += HandleChooseAddressClick;

			postcodeTextField.Text = PostCode;
			postcodeTextField.BorderStyle = UITextBorderStyle.None;
			postcodeTextField.TextColor = UIColorExtensions.GaltatiaDarkGrey();
			postcodeTextField.ShouldReturn += TextFieldShouldReturn;
			postcodeTextField.ReturnKeyType = UIReturnKeyType.Search;
			postcodeTextField.AutocorrectionType = UITextAutocorrectionType.No;
			postcodeTextField.ClearButtonMode = UITextFieldViewMode.WhileEditing;

			// An empty string selects the provider's parameterless constructor rather than a
			// postcode search.
			SendListCollectionPointRequest(string.Empty);

			AddAccessibilityIDs ();

			// With this option on, the search bar is hidden and the table is moved up 46 points
			// and grown by 46, so its bottom edge stays where it was.
			if (GroceryIOC.Resolve<IAppOptions>().GetApplicationOption(ApplicationOption.HideChangeAddress))
			{
				postcodeSearchBarBGImageView.Hidden = true;
				postcodeSearchBarBG.Hidden = true;
				searchIcon.Hidden = true;
				postcodeTextField.Hidden = true;
				chooseAdressButton.Hidden = true;

				var f = collectionPointList.Frame;
				// Adjusting" y" so the control doesn't have a gap at the top
				collectionPointList.Frame = new RectangleF (f.X, f.Y - 46, f.Width, f.Height + 46);
			}
		}

		public override void ViewDidAppear (bool animated)
		{
			base.ViewDidAppear (animated);

			GroceryIOC.Resolve<IAnalyticsController>().TrackPageName("Collection points", false);
		}

		public override void TouchesBegan (NSSet touches, UIEvent evt)
		{
			base.TouchesBegan (touches, evt);

			// Any touch on the view dismisses the postcode keyboard.
			UITouch touch = touches.AnyObject as UITouch;
			if (touch != null) {

				postcodeTextField.ResignFirstResponder ();
			}
		}

		public void HandleChooseAddressClick (object sender, EventArgs e)
		{
			if (postcodeTextField.IsFirstResponder)
			{
				postcodeTextField.ResignFirstResponder();
			}

			ListDeliveryAddressViewController listAddressController = new ListDeliveryAddressViewController (this, true);	
			NavigationController.PushViewController (listAddressController, true);
		}

		public bool TextFieldShouldReturn (UITextField textField)
		{
			textField.ResignFirstResponder ();

			// Normalises the entry, e.g. " ab1 2cd " becomes "AB1 2CD"; a whitespace-only entry
			// becomes empty.
			textField.Text = textField.Text.ToUpper().Trim();
            
			// Only a non-empty entry updates PostCode and searches; an empty one shows an error
			// and leaves PostCode unchanged.
			if(textField.Text.Length > 0 &&  textField.Text != string.Empty)
			{
				PostCode = textField.Text;
				SendListCollectionPointRequest(textField.Text);
			}
			else
			{
				GaltatiaAppDelegate.Instance().ShowError(GroceryResources.Error, "Please enter a valid postcode");
			}
			return true;
		}

		#region COLLECTION POINT FUNCTIONS

		/// <summary>
		/// The old provider's handlers must be detached before the field is replaced, because the
		/// added flag belongs to whichever provider the field holds; replacing first would leave
		/// the flag true, and the new provider would never get handlers.
		/// </summary>
		public void SendListCollectionPointRequest(string postcode)
		{
            ShowProgress(true, false);
            RemoveErrorState();

			// Clear out any event handlers for the current providere  
			if (collectionPointProvider != null)
			{
				AddCollectionPointEventHandlers(false);
			}

			// Set up provider
			if (postcode.Equals (string.Empty)) 
			{
				collectionPointProvider = new ListCollectionPointsProvider ();
			} 
			else 
			{
				collectionPointProvider = new ListCollectionPointsProvider (postcode);
			}

			AddCollectionPointEventHandlers(true);
			collectionPointProvider.Update(true);
		}

		/// <summary>
		/// Acts only on a success status code. Other statuses just hide the progress indicator. A
		/// failed data status or an empty list shows the empty state; otherwise the table gets a
		/// fresh source and reloads.
		/// </summary>
		public void HandleCollectionPointResponse(ActionResponse response)
		{
			ShowProgress(false, false);

			if(response.ResponseVO.StatusCode == (int)AppErrorCodes.Success)
			{
				if(response.ResponseVO.DataStatus == DataStatus.Success)
				{
					ListCollectionPointsCmdResponse collectionPointsResonse = response.ResponseVO as ListCollectionPointsCmdResponse;

					if(collectionPointsResonse.CollectionPointList.Count() == 0)
					{
						ShowErrorStatus();
					}
					else
					{
						collectionPointList.Hidden = false;
						RemoveErrorState();

						collectionPointList.Source = new ChooseCollectionPointsTableViewSource(this);
						collectionPointList.ReloadData();
					}
				}
			    else
				{
                    ShowErrorStatus();
				}
			}
		}

		public void ShowErrorStatus()
		{
			collectionPointList.Hidden = true;
			ShowErrorState();
		}

		public void HandleCollectionPointError(ActionResponse response)
		{
            ShowProgress(false, false);

			// Communication-type failures offer OK or Retry. No_Collection_Points goes straight to
			// the empty state with no alert. Any other code shows an OK alert and then the empty
			// state.
			if(response.ResponseVO.StatusCode == (int)AppErrorCodes.Azure_Error || response.ResponseVO.StatusCode == (int)AppErrorCodes.Communication_Error || response.ResponseVO.StatusCode == (int)AppErrorCodes.Service_Provider_Error)
			{
				AppDelegate.Instance().ShowOkRetryAlert(response, ApiErrorContext.ListCollectionPoints, ApplicationContext.ChooseCollectionPoint, HandleListCollectionPointErrorAlert);
			}
			else if(response.ResponseVO.StatusCode == (int)AppErrorCodes.No_Collection_Points)
			{
				collectionPointList.Hidden = true;
				ShowErrorState();
			}
			else
			{
				AppDelegate.Instance ().ShowOkAlert (response, ApiErrorContext.ListCollectionPoints, ApplicationContext.ChooseCollectionPoint, null);
				HandleErrorState();
			}
		}

		/// <summary>
		/// Copies the provider's current entities into collectionPoints with ToList, so indexes
		/// passed to PushCollectionSlots refer to this snapshot.
		/// </summary>
		public List<CollectionPointEntity> CollectionPointList()
		{
			if (postcodeTextField.IsFirstResponder)
			{
				postcodeTextField.ResignFirstResponder();
			}

			collectionPoints = collectionPointProvider.EntityList().ToList();
			return collectionPoints;
		}
        
		/// <summary>
		/// index is a position in collectionPoints as last returned by CollectionPointList.
		/// </summary>
		public void PushCollectionSlots(int index)
		{
			if (postcodeTextField.IsFirstResponder)
			{
				postcodeTextField.ResignFirstResponder();
			}

			if (collectionPointsDelegate != null) 
			{
				// The delegate receives the raw PageNumber string; only the slot screen path below
				// parses it.
				collectionPointsDelegate.CollectionPointChanged (PostCode, collectionPoints [index].VirtualStoreID, collectionPoints[index].PageNumber);
				NavigationController.PopViewControllerAnimated (true);
			} 
			else 
			{
				// PageNumber falls back to 0 when it is null, empty or not an integer, e.g. "3"
				// gives 3 and "abc" gives 0.
				int pageNumber = 0;
				if (!string.IsNullOrEmpty (collectionPoints [index].PageNumber)) 
				{
					int number = 0;
					if (int.TryParse (collectionPoints [index].PageNumber, out number)) 
					{
						pageNumber = number;
					}
				}

				ChooseDeliverySlotViewController chooseSlotController = new ChooseDeliverySlotViewController (SlotType.CollectionPoint, collectionPoints [index].VirtualStoreID, PostCode, pageNumber, 0);
				NavigationController.PushViewController (chooseSlotController, true);
			}
		}

		/// <summary>
		/// Reloads from the default delivery address, then sends the request with an empty string,
		/// not the new postcode, and forwards the change to the delegate if one is set.
		/// </summary>
		public void AddressChanged ()
		{
			PostCode = GroceryIOC.Resolve<IAddressController>().DefaultDeliveryAddress().Postcode;
			postcodeTextField.Text = PostCode;
			SendListCollectionPointRequest (string.Empty);

			if (collectionPointsDelegate != null) 
			{
				collectionPointsDelegate.AddressChanged ();
			}
		}

		#endregion

		#region PROVIDER EVENT HANDLERS

		/// <summary>
		/// Does nothing when there is no provider or when the requested state already matches the
		/// flag, so calling it twice with the same argument is harmless.
		/// </summary>
		void AddCollectionPointEventHandlers(bool addEventHandlers)
		{
			if (collectionPointProvider != null && collectionPointEventHandlersAdded != addEventHandlers) 
			{
				if (addEventHandlers) {
					collectionPointProvider.ProviderUpdated += HandleCollectionPointResponse;
					collectionPointProvider.ProviderUpdateError += HandleCollectionPointError;
					collectionPointProvider.ProviderUpdating += HandleCollectionPointUpdating;

				} else {
					collectionPointProvider.ProviderUpdated -= HandleCollectionPointResponse;
					collectionPointProvider.ProviderUpdateError -= HandleCollectionPointError;
					collectionPointProvider.ProviderUpdating -= HandleCollectionPointUpdating;
				}

				collectionPointEventHandlersAdded = addEventHandlers;
			}
		}

		/// <summary>
		/// Raised by the provider when an update starts, including retries triggered from the error
		/// alert.
		/// </summary>
		void HandleCollectionPointUpdating ()
		{
			ShowProgress (true, false);
		}

        #endregion

		#region OFFLINE STATE
        
		public void ShowErrorState()
		{
			// Fixed 320 by 170 box centred vertically, e.g. a view height of 568 gives y = 284 −
			// 85 = 199.
			RectangleF f = new RectangleF(0, View.Frame.Height/2-85, 320, 170);
			// Loads a new view from the nib on each call and keeps only the latest reference.
			emptyStateView = UIViewExtensions.LoadViewFromNib ("EmptyStateView", this.View) as EmptyStateView;
			emptyStateView.Initialise (UIImage.FromBundle (BookSlotEmptyImagePath), GroceryResources.Avocado_Points_Error_Title, GroceryResources.Avocado_Points_Error_Message, false, f);
			this.View.AddSubview (emptyStateView);
		}

		public void RemoveErrorState()
		{
			if (emptyStateView != null) 
			{	
				emptyStateView.RemoveFromSuperview ();
			}
		}

		// Handler methods

		void HandleListCollectionPointErrorAlert (object sender, UIButtonEventArgs e)
		{
			// Button index 1 re-runs the same provider, whose handlers are still attached; any
			// other button shows the empty state.
			if(e.ButtonIndex == 1)
			{
				collectionPointProvider.Update(true);
			}
			else
			{
				HandleErrorState();
			}
		}

        /// <summary>
        /// Same steps as ShowErrorStatus: hides the table, then adds the empty-state view.
        /// </summary>
        void HandleErrorState()
        {
            collectionPointList.Hidden = true;
            ShowErrorState();
        }

		#endregion

		#region ACCESSIBILITY

		/// <summary>
		/// Fixed accessibility identifiers on the search field, the address button and the root
		/// view.
		/// </summary>
		void AddAccessibilityIDs ()
		{
			postcodeTextField.SetAccessibilityId ("search_by_postcode");
			chooseAdressButton.SetAccessibilityId ("choose_address");
			View.SetAccessibilityId ("List_Collection_Points_Home_Accessibility_id");
		}

		#endregion

		/// <summary>
		/// Outlets are connected from the ChooseCollectionPointViewController nib named in the
		/// constructors.
		/// </summary>
		[Outlet]
		UIButton chooseAdressButton { get; set; }

		[Outlet]
		UITableView collectionPointList { get; set; }

		[Outlet]
		UIView postcodeSearchBarBG { get; set; }

		[Outlet]
		UIImageView postcodeSearchBarBGImageView { get; set; }

		[Outlet]
		UITextField postcodeTextField { get; set; }

		[Outlet]
		UIImageView searchIcon { get; set; }

        /// <summary>
        /// Disposes each outlet that is set and nulls the property.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (chooseAdressButton != null) {
                chooseAdressButton.Dispose ();
                chooseAdressButton = null;
            }
            if (collectionPointList != null) {
                collectionPointList.Dispose ();
                collectionPointList = null;
            }
            if (postcodeTextField != null) {
                postcodeTextField.Dispose ();
                postcodeTextField = null;
            }
            if (postcodeSearchBarBG != null) {
                postcodeSearchBarBG.Dispose ();
                postcodeSearchBarBG = null;
            }
            if (postcodeSearchBarBGImageView != null) {
                postcodeSearchBarBGImageView.Dispose ();
                postcodeSearchBarBGImageView = null;
            }
            if (searchIcon != null) {
                searchIcon.Dispose ();
                searchIcon = null;
            }
        }
	}
}
