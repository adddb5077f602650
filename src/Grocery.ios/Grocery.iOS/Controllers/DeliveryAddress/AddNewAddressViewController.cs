/*
 * Runs the first step of adding a delivery address: the user enters a postcode, which
 * PerformSearch upper-cases and validates before starting a lookup through a new
 * ListAddressesByPostcodeProvider. A lookup with status code 0 pushes
 * AddNewAddressDetailViewController with the result and the same INewAddressAddedDelegate, so the
 * detail step reports back to the original caller. An error shows an alert, and for some codes the
 * retry resends whatever the text field holds at that moment. Handlers are attached per request
 * and detached after either outcome. On phones ViewDidLoad sets the frames and adds a divider
 * line. On iPad a search button is added beside the field on the first layout pass, and the
 * keyboard's Search key works on both.
 */
using System;
using System.Drawing;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using CCube.Grocery.RestResults.Tactical;
using Galtatia.iOS.UI;
using Grocery.Common;
using Galtatia.Common.Providers;
using CCube.Core.ActionVOs;
using Galtatia.iOS.Utils;
using Grocery.Resources;

namespace Grocery.iOS
{
	public partial class AddNewAddressViewController : GroceryViewController
	{
		/// <summary>
		/// Popover size used on iPad, passed to SetPreferedPopoverSize in the constructor.
		/// </summary>
		public const int iPadWidth = 442;
		public const int iPadHeight = 200;
		
		/// <summary>
		/// Phone-only frame values applied in ViewDidLoad; the text field reuses the label's X of
		/// 10.
		/// </summary>
		public const float InstructionLabelX = 10f;
		public const float InstructionLabelY = 5f;
		public const float InstructionLabelHeight = 40f;
		public const float InstructionLabelWidth = 250f;
		
		public const float SearchPostcodeTextFieldHeight = 30f;
		public const float SearchPostcodeTextFieldY = 56f;
		public const float SearchPostcodeTextFieldWidth = 300f;

        private ListAddressesByPostcodeProvider addressesByPostcodeProvider;
        /// <summary>
        /// Records whether handlers are attached to addressesByPostcodeProvider, so
        /// AddSearchAddressByPostCodeEventHandlers never subscribes or unsubscribes twice.
        /// </summary>
        private bool addressesByPostcodeEventHandlersAdded = false;
        private ListAddressesByPostcodeResult addressesByPostcodeResult;
        private int errorStatusCode = 0;
        private INewAddressAddedDelegate newAddressAddedDelegate;
		
		private UIButton searchButton;
		private UIImageView line;
		
        public AddNewAddressViewController (INewAddressAddedDelegate addressAddedDelegate) : base ("AddNewAddressViewController", null)
		{
            // Not used here; it is handed on to the detail controller once a lookup succeeds.
            this.newAddressAddedDelegate = addressAddedDelegate;
            SetPreferedPopoverSize(new SizeF(iPadWidth, iPadHeight));
        }

        public override void ViewDidLoad()
		{
            base.ViewDidLoad();
            this.Title = GroceryResources.Add_New_Address_title;
			
			if(iOSUtils.IsiPad == false)
			{
				instructionLabel.Frame = new RectangleF(InstructionLabelX, InstructionLabelY, InstructionLabelWidth, InstructionLabelHeight);
				// Creates the divider only once, even if ViewDidLoad runs again.
				if(line == null)
				{
					// Places the divider 5 points below the label, full width and 1 point tall.
					// The label spans Y 5 to 45, so the line sits at 50, just above the field at
					// 56.
					this.line = new UIImageView(new RectangleF(0f,instructionLabel.Frame.Bottom + 5f, View.Frame.Width, 1f));
				}
				this.line.Image = UIImage.FromBundle("Images/BookASlot/divider_line.png");
				this.searchPostcodeTextField.Frame = new RectangleF(InstructionLabelX, SearchPostcodeTextFieldY, SearchPostcodeTextFieldWidth, SearchPostcodeTextFieldHeight);
				this.View.AddSubview(this.line);
			}
			
			this.instructionLabel.Font = UIFontExtensions.HelveticaFont(13);
			this.instructionLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
			this.View.BringSubviewToFront(this.instructionLabel);
			this.instructionLabel.Text = GroceryResources.Add_New_Address_Instruction;
			// The 32-point margin leaves room for the magnifier, which is centred at X 16.
			this.searchPostcodeTextField.LeftMargin = 32f;
			this.searchPostcodeTextField.Placeholder = GroceryResources.Add_New_Address_SearchTextField_namespace;
			
			this.searchPostcodeTextField.ShouldReturn += TextFieldShouldReturn;
			this.searchPostcodeTextField.ReturnKeyType = UIReturnKeyType.Search;
			this.searchPostcodeTextField.ClearButtonMode = UITextFieldViewMode.WhileEditing;
			
			UIImageView magnifier = new UIImageView(UIImage.FromBundle("Images/Search/header_search_icon_grey.png"));
			this.searchPostcodeTextField.AddSubview(magnifier);
			// Centres the icon vertically in the field: a 30-point field gives Y 15.
			magnifier.Center = new PointF(16f, this.searchPostcodeTextField.Frame.Height/2f);
			
            this.AddAccessibilityIDs();
			
			// Any edit clears a shown validation error, so it does not linger while the user
			// corrects the postcode.
			this.searchPostcodeTextField.EditingChanged += HandleEditingChanged;

        }

        private void AddAccessibilityIDs()
        {
            searchPostcodeTextField.SetAccessibilityId("search_by_postcode");
            View.SetAccessibilityId("Add_New_Address_Home_Accessibility_id");
        }

        private void HandleEditingChanged (object sender, EventArgs e)
		{
			this.searchPostcodeTextField.hideError();
		}
		
		public override void ViewDidAppear (bool animated)
		{
			base.ViewDidAppear (animated);
			GroceryIOC.Resolve<IAnalyticsController>().TrackPageName("Add New Address");
		}
		
		public override void ViewWillLayoutSubviews ()
		{
			base.ViewWillLayoutSubviews ();
			
            this.searchPostcodeTextField.setup();
			
			if (iOSUtils.IsiPad)
			{
				// Layout runs repeatedly, so the button is built only on the first pass.
				if(searchButton == null)
				{
					// The button's frame is calculated by taking the frame of the search input, adding its width and the padding of 19px
					// This gives us the x co-ordinate the button will start at
					var xPosition = this.searchPostcodeTextField.Frame.X + this.searchPostcodeTextField.Frame.Width + 19f;
	
	                // The button width is calculated as the view width, minus the x co-ordinate we calculated above and an offset of 15px (this
	                // should be consistent with other margins throughout the app)
	                var buttonWidth = this.View.Frame.Width - xPosition - 15f;
	                searchButton = GaltatiaButtonExtensions.GaltatiaBlueButton(GroceryResources.AVOCADO_HEADER_SEARCH_LABEL, new SizeF(buttonWidth, 38));

                    // Example: a field at X 10 that is 300 wide gives X 329; in a 442-wide view
                    // the button width is 442 - 329 - 15 = 98.
                    searchButton.Frame = new RectangleF( xPosition, this.searchPostcodeTextField.Frame.Y, this.searchButton.Frame.Width, this.searchButton.Frame.Height );
	                this.searchButton.Font = UIFontExtensions.HelveticaNeueMediumFont(19);
					this.searchButton.SetAccessibilityId("postcode_search_btn");
	                // A tap runs the same PerformSearch as the keyboard's Search key.
	                this.searchButton.TouchUpInside += delegate
	                {					
	                    this.PerformSearch();
	                };
	                this.View.AddSubview(this.searchButton);					
				}
			}
			else
			{
				this.searchPostcodeTextField.Font = UIFontExtensions.HelveticaNeueRegularFont(14f);
			}
		}
	
        public void PerformSearch()
        {
            // Dismisses the keyboard before validating, so an error or progress view is not hidden
            // behind it.
            this.searchPostcodeTextField.ResignFirstResponder();
            // Upper-cases the text before validation, so both the field and the request use the
            // upper-case postcode.
            searchPostcodeTextField.Text = searchPostcodeTextField.Text.ToUpper();
            if(this.searchPostcodeTextField.ValidateField()){
                this.searchPostcodeTextField.hideError();
                SendListAddressByPostCodeRequest(this.searchPostcodeTextField.Text);
            }else{
                this.searchPostcodeTextField.ShowError();
            }
        }

        /// <summary>
        /// Bound to ShouldReturn in ViewDidLoad; the Search return key triggers the same path as
        /// the iPad button.
        /// </summary>
        public bool TextFieldShouldReturn (UITextField textField) 
        {
            this.PerformSearch();
            return true;
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                AddSearchAddressByPostCodeEventHandlers(false);
                ReleaseDesignerOutlets();
            }
            base.Dispose(disposing);
        }

        private void SendListAddressByPostCodeRequest(string postCode)
        {
            // Builds a new provider for each lookup, so handlers attach to this request's
            // provider.
            addressesByPostcodeProvider = new ListAddressesByPostcodeProvider(postCode);
            AddSearchAddressByPostCodeEventHandlers(true);

            // If the provider already reports Updating, this only shows progress rather than
            // starting a second update; otherwise it starts one with Update(false).
            if (addressesByPostcodeProvider.State() == ProviderState.Updating) 
            {
                this.ProvideUpdating();
            }
			else
			{
                addressesByPostcodeProvider.Update(false);
            }
        }

        private void AddSearchAddressByPostCodeEventHandlers(bool addEventHandlers)
        {
            if (addressesByPostcodeProvider != null)
            {
                if (addressesByPostcodeEventHandlersAdded != addEventHandlers)
                {
                    if (addEventHandlers)
                    {
                        addressesByPostcodeProvider.ProviderUpdating += ProvideUpdating;
                        addressesByPostcodeProvider.ProviderUpdated += ProvideUpdated;
                        addressesByPostcodeProvider.ProviderUpdateError += ProvideUpdateError;
                    }
                    else
                    {
                        addressesByPostcodeProvider.ProviderUpdating -= ProvideUpdating;
                        addressesByPostcodeProvider.ProviderUpdated -= ProvideUpdated;
                        addressesByPostcodeProvider.ProviderUpdateError -= ProvideUpdateError;
                    }

                    this.addressesByPostcodeEventHandlersAdded = addEventHandlers;
                }
            }
        }

        private void ProvideUpdating()
        {
            ShowProgress(true, true);
        }

        private void ProvideUpdated(ActionResponse response)
        {
            ShowProgress(false, false);
            // Only status code 0 pushes the detail screen. Any other code reaching this handler
            // just hides progress.
            if (response.ResponseVO.StatusCode == 0)
            {
                addressesByPostcodeResult = addressesByPostcodeProvider.Entity();
                AddNewAddressDetailViewController vc = new AddNewAddressDetailViewController(addressesByPostcodeResult, newAddressAddedDelegate);
                NavigationController.PushViewController (vc, true);
            }
            // Detaches on both paths so this provider's later events are ignored; the next search
            // attaches to a new provider.
            AddSearchAddressByPostCodeEventHandlers(false);

        }

        private void ProvideUpdateError(ActionResponse response)
        {
            ShowProgress(false, false);
            errorStatusCode = response.ResponseVO.StatusCode;
            // Three codes get an OK/Retry alert wired to HandleAlertButton. All other codes,
            // listed or not, get the same plain OK alert.
            switch (errorStatusCode)
            {
				case 2250 : 
				case 2255 :
				case 2260 :
                    AppDelegate.Instance().ShowOkRetryAlert(response, ApiErrorContext.ListAddressesByPostCode, ApplicationContext.AddNewAddress, HandleAlertButton);
                    break;
					
                case 2200:
                case 2240:
                case 2320:
                case 2335:
                    AppDelegate.Instance().ShowOkAlert(response, ApiErrorContext.ListAddressesByPostCode, ApplicationContext.AddNewAddress);
                    break;
                default:
                    AppDelegate.Instance().ShowOkAlert(response, ApiErrorContext.ListAddressesByPostCode, ApplicationContext.AddNewAddress);
                    break;
            }
            // Detaches after the alert is shown; a retry reattaches through
            // SendListAddressByPostCodeRequest.
            AddSearchAddressByPostCodeEventHandlers(false);
        }

        private void HandleAlertButton(object sender, UIButtonEventArgs e)
        {
            // Button index 1 retries with the field's current text, which may have been edited
            // since the failed search and is not re-validated here.
            if (e.ButtonIndex == 1)
            {
                SendListAddressByPostCodeRequest(searchPostcodeTextField.Text);
            }
        }
    }
}
