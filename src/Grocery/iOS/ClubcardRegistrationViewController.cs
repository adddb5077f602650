/*
 * Shows a form that takes a postcode and a card number, checks them, and registers the card
 * through a points provider, in either add mode or edit mode. The mode is fixed at construction:
 * passing a delegate selects edit mode, which prefills the stored values, hides the join link and
 * shows Save and Remove instead of Add. Field events feed CanContinue, which enables the buttons
 * from the fields' validation and an edited flag. Add and Save run a local check-digit test, then
 * subscribe to the provider's events and start or wait on an update. A successful update stores
 * the card data and navigates away, and the handlers are detached once the update ends or the
 * controller is disposed.
 */
using CCube.Core.ActionVOs;
using CCube.IOS.Core.Extensions;
using Grocery.Common;
using Grocery.Resources;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using System;
using System.Collections.Generic;
using System.Drawing;
using Galtatia.Common.Providers;
using Galtatia.Common.Resources;
using Galtatia.iOS.UI;
using Galtatia.iOS.Utils;

namespace Grocery.iOS
{
    /// <summary>
    /// Exposes the class to the Objective-C runtime under this name, so the nib can refer to it.
    /// </summary>
    [Register("ClubcardRegistrationViewController")]
    public class ClubcardRegistrationViewController : GroceryViewController, Galtatia.iOS.UI.ScanBarcodeViewController.IDelegate
    {
        /// <summary>
        /// Set only in the constructor. True when a delegate was given, and it then drives layout,
        /// titles, button visibility, prefilling and navigation after saving.
        /// </summary>
        private bool isInEditMode = false;
        /// <summary>
        /// The field currently being edited, set in HandleEditingDidBegin and cleared by
        /// HideKeyboard so that the keyboard is dismissed only once.
        /// </summary>
        private ValidatedTextField currentField;
        /// <summary>
        /// Filled by SetupFormField in call order, postcode first and then card number; the
        /// keyboard toolbar uses this order for previous and next.
        /// </summary>
        private List<ValidatedTextField> validateFields;
        private ClubcardPointProvider clubcardPointProvider;
        /// <summary>
        /// Records whether the three provider handlers are attached, so that adding twice or
        /// removing twice is a no-op.
        /// </summary>
        private bool clubcardPointProviderEventHandlersAdded;
        private UIButton addClubcardButton;
        private UIButton saveButton;
        private IClubcardRegistrationDelegate clubcardRegistrationDelegate = null;
        /// <summary>
        /// Set only by real edits or a scan, never by prefilling. Save stays disabled in edit mode
        /// until the user changes something.
        /// </summary>
        private bool textFieldGotEdited = false;
        UIButton removeClubcardButton;
        GaltatiaFullScreenProgressView busy;
        /// <summary>
        /// Makes the one-time field setup in ViewDidLayoutSubviews run only on the first layout
        /// pass.
        /// </summary>
        bool formFieldsSetup = false;
        /// <summary>
        /// Passed to analytics when a card is added, to tell scanned numbers from typed ones.
        /// </summary>
        bool clubcardScanned = false;
        /// <summary>
        /// Created only in add mode; stays null in edit mode.
        /// </summary>
        private ClubcardAppView cardAppView;
        
        /// <summary>
        /// Loads the nib named after this class. A non-null delegate switches the screen into edit
        /// mode.
        /// </summary>
        public ClubcardRegistrationViewController(IClubcardRegistrationDelegate clubcardDelegate = null)
            : base("ClubcardRegistrationViewController", null)
        {
            clubcardRegistrationDelegate = clubcardDelegate;

            if (clubcardRegistrationDelegate == null)
            {
                isInEditMode = false;
            }
            else
            {
                isInEditMode = true;
            }

            //Setup popover size
            if (iOSUtils.IsiPad)
            {
                // On iPad the popover is 422x395 points for adding and shrinks to 423x242 in edit
                // mode, where the top banner and the join link are not shown.
                SizeF size = new SizeF(422, 395);
                if (isInEditMode)
                {
                    size = new SizeF(423, 242);
                }

                SetPreferedPopoverSize(size);

            }
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
			// Gives UI tests a stable identifier for the root view.
			View.SetAccessibilityId("clubcard_home_accessibility_id");

            if (isInEditMode)
            {
                Title = GroceryResources.AVOCADO_CLUBCARD_CHANGE_BUTTON_TITLE;
            }
            else
            {
                Title = GroceryResources.LHN_Add_your_Clubcard;
                // The banner view is only added in add mode; SetupiPadLayout touches it only under
                // the same condition.
                cardAppView = (ClubcardAppView)ViewExtensions.LoadViewFromNib("ClubcardAppView", this.View);
                cardAppView.Frame = new RectangleF(15, 18, cardAppView.Frame.Width, 60);
                scrollPanel.AddSubview(cardAppView);
                cardAppView.Initialise();
            }

            View.BackgroundColor = UIColor.White;
            
            // Must exist before the first layout pass, because ViewDidLayoutSubviews calls
            // SetupFormField, which appends to it.
            validateFields = new List<ValidatedTextField>();

            dontHaveClubcardLabel.Text = GroceryResources.Dont_have_clubcard_text;
            dontHaveClubcardLabel.Font = UIFontExtensions.HelveticaNeueFont(14);
            dontHaveClubcardLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();

            // Lets the card field count as valid when empty at the field level. The check-digit
            // test in RegisterClubcard rejects empty or all-zero numbers anyway.
            clubcardTextField.CanBeEmpty = true;

            joinClubcardButton.SetTitle(GroceryResources.Join_Clubcard_Buttontitle, UIControlState.Normal);
            joinClubcardButton.Font = UIFontExtensions.HelveticaNeueFont(14);
            joinClubcardButton.SetTitleColor(UIColorExtensions.GaltatiaTextBlue(), UIControlState.Normal);
            joinClubcardButton.TouchUpInside += HandleClubcardJoinTouchUpInside;

            clubcardTextField.AutocapitalizationType = UITextAutocapitalizationType.AllCharacters;
            clubcardTextField.AutocorrectionType = UITextAutocorrectionType.No;

            postcodeTextField.AutocapitalizationType = UITextAutocapitalizationType.AllCharacters;
            postcodeTextField.AutocorrectionType = UITextAutocorrectionType.No;

            clubcardTextField.KeyboardType = UIKeyboardType.NumberPad;
            // Both fields also get HandleEditingChanged later via SetupFormField; this handler's
            // only extra job is to mark the form as edited.
            clubcardTextField.EditingChanged += TextFieldDidChangeEditing;
            postcodeTextField.EditingChanged += TextFieldDidChangeEditing;

            // The Add button is placed 40 points below the card field and starts disabled until
            // CanContinue finds both fields valid.
            UIButton addCardButton = GaltatiaButtonExtensions.GaltatiaBlueButton(GroceryResources.Add_Clubcard_Buttontitle, new SizeF(290, 40));
            addCardButton.Frame = new RectangleF(15, clubcardTextField.Frame.Bottom + 40, 295, 40);
            scrollPanel.AddSubview(addCardButton);
            this.addClubcardButton = addCardButton;
            addClubcardButton.Enabled = false;
            addClubcardButton.TouchUpInside += RegisterClubcard;

            // Scanning is offered only when the device reports a camera.
            cameraButton.Enabled = CCube.IOS.Core.DeviceUtility.IsCameraAvailable();
            cameraButton.TouchUpInside += ScanClubcard;
            cameraButton.Font = UIFontExtensions.HelveticaNeueFont(16);
            cameraButton.SetTitleColor(UIColor.Gray, UIControlState.Normal);

            // Remove and Save share a row at y 151. Their widths are recomputed from the card
            // field width on the first layout.
            UIButton remvCardButton = GaltatiaButtonExtensions.GaltatiaGreyButton(GroceryResources.Remove_Card_Buttontitle, new SizeF(140, 30));
            remvCardButton.Frame = new RectangleF(15, 151, 140, 30);
            scrollPanel.AddSubview(remvCardButton);
            this.removeClubcardButton = remvCardButton;

            removeClubcardButton.TouchUpInside += RemoveClubcard;

            UIButton sveButton = GaltatiaButtonExtensions.GaltatiaBlueButton(GroceryResources.Save_Buttontitle, new SizeF(140, 30));
            sveButton.Frame = new RectangleF(167, 151, 140, 30);
            sveButton.SetTitleColor(UIColorExtensions.TextWhiteColor(), UIControlState.Normal);
            scrollPanel.AddSubview(sveButton);
            this.saveButton = sveButton;

            saveButton.Enabled = false;
            saveButton.TouchUpInside += SaveClubcard;

            // Must come after all three buttons are created, because it sets Hidden on each of
            // them.
            SetUpEditModeConfiguration();

            busy = new GaltatiaFullScreenProgressView();
            busy.HideProgress();

            if (!iOSUtils.IsiPad)
            {
                leftNavigationButton.TouchUpInside += HandleLeftMenuPressed;
                scrollPanel.AlwaysBounceVertical = true;
            }
            else
            {
                // iPad replaces the nib's left button with a close or back button, then nudges the
                // frames into place for the popover.
                SetupModalNavButton();
                SetupiPadLayout();
            }

            AddAccessibilityIDs();
        }

        /// <summary>
        /// The one-time block runs here rather than in ViewDidLoad so the nib frames are final.
        /// SetupiPadLayout has already shifted them by this point on iPad.
        /// </summary>
        public override void ViewDidLayoutSubviews()
        {
            base.ViewDidLayoutSubviews();

            if (!formFieldsSetup)
            {
                if (isInEditMode)
                {
                    // In edit mode the banner is absent, so the fields, divider and camera button
                    // move up 102 points to close the gap.
                    postcodeTextField.Frame = new RectangleF(postcodeTextField.Frame.X, postcodeTextField.Frame.Y - 102, postcodeTextField.Frame.Width, postcodeTextField.Frame.Height);
                    clubcardTextField.Frame = new RectangleF(clubcardTextField.Frame.X, clubcardTextField.Frame.Y - 102, clubcardTextField.Frame.Width, clubcardTextField.Frame.Height);
                    scanDivider.Frame = new RectangleF(scanDivider.Frame.X, clubcardTextField.Frame.Y + 5, scanDivider.Frame.Width, scanDivider.Frame.Height);
                    cameraButton.Frame = new RectangleF(cameraButton.Frame.X, clubcardTextField.Frame.Y + 10, cameraButton.Frame.Width, cameraButton.Frame.Height);
                }

                // Call order sets toolbar order: postcode is index 0 and card number is index 1.
                SetupFormField(postcodeTextField, CommonResources.Registration_Postcode_Placeholder);
                SetupFormField(clubcardTextField, CommonResources.Registration_CCNumber_Placeholder);

                formFieldsSetup = true;
                addClubcardButton.Frame = new RectangleF(addClubcardButton.Frame.X, addClubcardButton.Frame.Y, postcodeTextField.Frame.Width,
                                              addClubcardButton.Frame.Height);
                // Splits the card field width into two buttons with a 10-point gap. For example, a
                // width of 290 gives each button 140, and Save starts 150 points right of Remove's
                // X.
                removeClubcardButton.Frame = new RectangleF(removeClubcardButton.Frame.X, removeClubcardButton.Frame.Y, (clubcardTextField.Frame.Width / 2) - 5, removeClubcardButton.Frame.Height);
                saveButton.Frame = new RectangleF(removeClubcardButton.Frame.X + removeClubcardButton.Frame.Width + 10, saveButton.Frame.Y, (clubcardTextField.Frame.Width / 2) - 5, saveButton.Frame.Height);
            }

        }

        #region -->  iPad Specific

        /// <summary>
        /// Offsets here are relative to the nib frames and assume a single call from ViewDidLoad;
        /// calling it again would shift everything a second time.
        /// </summary>
        void SetupiPadLayout()
        {
            addClubcardButton.Frame = new RectangleF(addClubcardButton.Frame.X + 5, addClubcardButton.Frame.Y - 20, addClubcardButton.Frame.Width, addClubcardButton.Frame.Height);
            addClubcardButton.Font = UIFontExtensions.HelveticaNeueBoldFont(18);
            clubcardLinkView.Frame = new RectangleF(clubcardLinkView.Frame.X + 5, clubcardLinkView.Frame.Y - 28, clubcardLinkView.Frame.Width, clubcardLinkView.Frame.Height);
            if (!isInEditMode)
            {
                cardAppView.Frame = new RectangleF(20, 31, 382, 60);
            }

            joinClubcardButton.Frame = new RectangleF(joinClubcardButton.Frame.X, joinClubcardButton.Frame.Y - 9, joinClubcardButton.Frame.Width, joinClubcardButton.Frame.Height);
            externalAppLinkImageView.Frame = new RectangleF(externalAppLinkImageView.Frame.X - 15, joinClubcardButton.Frame.Y + 6,
                                                            externalAppLinkImageView.Frame.Width, externalAppLinkImageView.Frame.Height);

            if (isInEditMode)
            {
                postcodeTextField.Frame = new RectangleF(postcodeTextField.Frame.X + 5, postcodeTextField.Frame.Y + 1, postcodeTextField.Frame.Width - 10, postcodeTextField.Frame.Height);
                clubcardTextField.Frame = new RectangleF(clubcardTextField.Frame.X + 5, clubcardTextField.Frame.Y + 1, clubcardTextField.Frame.Width - 10, clubcardTextField.Frame.Height);
                scanDivider.Frame = new RectangleF(scanDivider.Frame.X + 4, clubcardTextField.Frame.Y + 5, scanDivider.Frame.Width, scanDivider.Frame.Height);
                cameraButton.Frame = new RectangleF(cameraButton.Frame.X, clubcardTextField.Frame.Y + 10, cameraButton.Frame.Width, cameraButton.Frame.Height);

                // These size changes apply before ViewDidLayoutSubviews, which then resets the
                // widths of Remove and Save from the card field width.
                removeClubcardButton.Frame = new RectangleF(removeClubcardButton.Frame.X + 5, removeClubcardButton.Frame.Y - 23, removeClubcardButton.Frame.Width + 2, removeClubcardButton.Frame.Height + 10);
                removeClubcardButton.Font = UIFontExtensions.HelveticaNeueMediumFont(19);
                saveButton.Frame = new RectangleF(saveButton.Frame.X + 1, saveButton.Frame.Y - 23, saveButton.Frame.Width + 2, saveButton.Frame.Height + 10);
                saveButton.Font = UIFontExtensions.HelveticaNeueMediumFont(19);
            }
            else
            {
                postcodeTextField.Frame = new RectangleF(postcodeTextField.Frame.X + 5, postcodeTextField.Frame.Y + 5, postcodeTextField.Frame.Width - 10, postcodeTextField.Frame.Height);
                clubcardTextField.Frame = new RectangleF(clubcardTextField.Frame.X + 5, clubcardTextField.Frame.Y + 5, clubcardTextField.Frame.Width - 10, clubcardTextField.Frame.Height);
                scanDivider.Frame = new RectangleF(scanDivider.Frame.X + 4, clubcardTextField.Frame.Y + 5, scanDivider.Frame.Width, scanDivider.Frame.Height);
                cameraButton.Frame = new RectangleF(cameraButton.Frame.X, clubcardTextField.Frame.Y + 10, cameraButton.Frame.Width, cameraButton.Frame.Height);
            }
        }

		/// <summary>
		/// This screen opts out of the bar the base controller would otherwise show.
		/// </summary>
		public override bool ShouldShowAmendBar()
		{
			return false;
		}

		public override void ViewDidAppear(bool animated)
		{
			base.ViewDidAppear(animated);

			// Reports a different page name for each mode.
			if (isInEditMode)
			{
				GroceryIOC.Resolve<IAnalyticsController>().TrackPageName("Edit Clubcard", false);
			}
			else
			{
				GroceryIOC.Resolve<IAnalyticsController>().TrackPageName("Add Clubcard", false);
			}
		}
        #endregion

        #region --> UI Helpers

        /// <summary>
        /// Scrolls the panel back to the top, animating only when it is not already there.
        /// </summary>
        public void GracefullResign()
        {
            var offset = scrollPanel.ContentOffset;
            if (scrollPanel.ContentOffset.Y != 0)
            {
                offset.Y = 0;
                scrollPanel.SetContentOffset(offset, true);
            }
        }

        /// <summary>
        /// Configures a form field so that Done dismisses the keyboard and scrolls back, registers
        /// it for toolbar navigation, and hooks the validation and scrolling handlers.
        /// </summary>
        protected void SetupFormField(ValidatedTextField textField, string hint)
        {
            textField.ReturnKeyType = UIReturnKeyType.Done;

            textField.ShouldReturn += tf =>
                                          {                   
                                              GracefullResign();
                                              textField.ResignFirstResponder();
                                              return true;
                                          };

            textField.setup();
            textField.Placeholder = hint;
            validateFields.Add(textField);

            textField.EditingDidEnd += HandleEditingDidEnd;
            textField.EditingChanged += HandleEditingChanged;
            textField.EditingDidBegin += HandleEditingDidBegin;

            // The previous/next toolbar is added on phones only.
            if (!iOSUtils.IsiPad)
                AttachKeyboardToolbar(textField);
        }

        /// <summary>
        /// The first handler moves to the previous field, or dismisses the keyboard when on the
        /// first one. The second moves to the next field, or dismisses on the last. With two
        /// fields, Previous on postcode and Next on card number both close the keyboard.
        /// </summary>
        public void AttachKeyboardToolbar(ValidatedTextField textField)
        {
            KeyboardToolbarView.AttachToolbar(textField, (sender, e) =>
                                                             {
                                                                 int currentIndex = validateFields.IndexOf(textField);
                                                                 if (currentIndex > 0)
                                                                 {
                                                                     ValidatedTextField previousTextField =
                                                                         validateFields[currentIndex - 1];
                                                                     previousTextField.BecomeFirstResponder();
                                                                 }
                                                                 else
                                                                 {
                                                                     GracefullResign();
                                                                     textField.ResignFirstResponder();
                                                                 }
                                                             },
                                                                            (sender, e) =>
                                                             {
                                                                 int currentIndex = validateFields.IndexOf(textField);
                                                                 if (currentIndex + 1 < validateFields.Count)
                                                                 {
                                                                     ValidatedTextField nextTextField =
                                                                         validateFields[currentIndex + 1];
                                                                     nextTextField.BecomeFirstResponder();
                                                                 }
                                                                 else
                                                                 {
                                                                     GracefullResign();
                                                                     textField.ResignFirstResponder();
                                                                 }

                                                             });
        }

        /// <summary>
        /// An error is shown only when the field is invalid and not empty, so leaving a blank field
        /// shows no error. The buttons are then re-evaluated.
        /// </summary>
        void HandleEditingDidEnd(object sender, EventArgs e)
        {
            GracefullResign();
            ValidatedTextField textField = sender as ValidatedTextField;

            if (!textField.ValidateField() && (textField.Text.Length > 0))
            {
                textField.ShowError();
            }
            else
            {
                textField.hideError();
            }
            CanContinue();
        }

        /// <summary>
        /// Errors are cleared as soon as the text becomes valid, but typing never raises a new
        /// error; that waits for EditingDidEnd.
        /// </summary>
        void HandleEditingChanged(object sender, EventArgs e)
        {
            ValidatedTextField textField = sender as ValidatedTextField;
            if (textField.ValidateField() && textField.HasError)
            {
                textField.hideError();
            }
            CanContinue();
        }

        /// <summary>
        /// Add and Remove follow field validity. Save also needs textFieldGotEdited, so an
        /// untouched prefilled form in edit mode keeps Save disabled.
        /// </summary>
        protected void CanContinue()
        {
            addClubcardButton.Enabled = ValidateFields();
            // A valid form also clears any error state on the card field, including its separate
            // error panel.
            if (addClubcardButton.Enabled)
            {
                clubcardTextField.hideErrorPanel();
                clubcardTextField.hideError();
            }

            saveButton.Enabled = ValidateFields();
            removeClubcardButton.Enabled = ValidateFields();

            if (saveButton.Enabled && textFieldGotEdited)
            {
                saveButton.Enabled = true;
            }
            else
            {
                saveButton.Enabled = false;
            }
        }

        /// <summary>
        /// Scrolls the panel so the field sits 30 points below the top (22 points in edit mode on
        /// iPad and larger phones). It then enlarges the content height (620 on phone, 420 or 250
        /// on iPad) so the offset can be reached above the keyboard.
        /// </summary>
        void HandleEditingDidBegin(object sender, EventArgs e)
        {
            currentField = sender as ValidatedTextField;
            UITextField textField = sender as UITextField;
            PointF point;
            if (!iOSUtils.UserInterfaceIsPhone5 && !iOSUtils.IsiPad)
            {
                point = new PointF(0, textField.Frame.Y - 30);
            }
            else
            {
				point = new PointF(0, textField.Frame.Y - 30);
				if (isInEditMode)
				{
					point = new PointF(0, textField.Frame.Y - 22);
				}
            }
            scrollPanel.SetContentOffset(point, true);


            SizeF size ;

            if (iOSUtils.IsiPad)
            {
                size = new SizeF(scrollPanel.ContentSize.Width, 420);
                if (isInEditMode)
                {
                    size = new SizeF(scrollPanel.ContentSize.Width, 250);
                }
            }
            else
            {
                size = new SizeF(scrollPanel.ContentSize.Width, 620);
            }
            scrollPanel.ContentSize = size;
        }

        /// <summary>
        /// Stops at the first invalid field, postcode before card number.
        /// </summary>
        protected bool ValidateFields()
        {
            if (!postcodeTextField.ValidateField())
            {
                return false;
            }

            if (!clubcardTextField.ValidateField())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Add and Save both come here. A failed check digit shows an alert and makes no request;
        /// otherwise the provider is initialised with the form values and its events are hooked
        /// before any update starts.
        /// </summary>
        void RegisterClubcard(object sender, EventArgs e)
        {
            HideKeyboard();
            var cc = clubcardTextField.Text;
            if (!IsValidCheckForDigit(cc))
            {
                var errorAlert = new UIAlertView(GroceryResources.ADDCLUBCARD, GroceryResources.AVOCADO_CLUBCARD_ERROR_MESSAGE, null, GroceryResources.OK, null);
                errorAlert.Show();
            }
            else
            {
                groceryController.InitialiseClubcardPointsProvider(postcodeTextField.Text, cc);
                clubcardPointProvider = groceryController.ClubcardPointsProvider() as ClubcardPointProvider;
                AddClubcardPointProviderEventHandlers(true);

                // When an update is already running, only the progress indicator is shown; the
                // attached handlers still receive that update's result instead of starting a
                // second one.
                if (clubcardPointProvider.State() == ProviderState.Updating)
                    ProvideUpdating();
                else
                    clubcardPointProvider.Update(true);
            }
        }

        /// <summary>
        /// A weighted mod-10 check over every character but the last, with weights 2,1,2,1 from the
        /// left and two-digit products reduced to the sum of their digits. For example, "18": digit
        /// 1 times 2 is 2, so the checksum is 10 - 2 = 8, which matches the last digit. "12" fails.
        /// </summary>
        private bool IsValidCheckForDigit(string ccText)
        {
            // Empty and all-zero input is rejected before any arithmetic.
            var nonZeroText = ccText.Replace("0", "");
            if (string.IsNullOrEmpty(nonZeroText))
            {
                return false;
            }

            int sumOftwoDigit = 0;
            int weight = 0;
            string even = "";
            try
            {

                for (int i = 0; i < ccText.Length - 1; i++)
                {

                    // Each character is converted on its own; a non-digit throws and is turned
                    // into false by the catch below.
                    var numberValue = Convert.ToInt32(even + ccText[i]);

                    //get weight from weight matrix
                    if (i % 2 == 0)
                    {
                        weight = 2;
                    }
                    else
                    {
                        weight = 1;
                    }
                    //multiply each numbervalue by weight
                    var productValue = numberValue * weight;

                    //get some of each digit for two digits
                    var productSum = (productValue / 10) + (productValue % 10);

                    //sum each scenario
                    sumOftwoDigit += productSum;

                }
                //subtracting mod  yeilds the checksum from total some.
                int checkSum = (10 - (sumOftwoDigit % 10));
                // A sum that is already a multiple of 10 must give check digit 0, not 10. A
                // single-character input sums to 0 and so needs a last digit of 0.
                if (checkSum == 10)
                    checkSum = 0;


                //converting string to integer to compare chekcsum and last number in CCnumber
                var lastNumberInCCNumber = Convert.ToInt32(ccText.Substring(ccText.Trim().Length - 1));

                // Passes only when the last character equals the computed check digit.
                if (lastNumberInCCNumber == checkSum)
                {
                    return true;
                }
                else
                {
                    return false;
                }

            }
            catch (Exception)
            {
                return false;
            }

        }

        /// <summary>
        /// Asks for confirmation first; the removal happens in RemoveConfirmation.
        /// </summary>
        void RemoveClubcard(object sender, EventArgs e)
        {
            var removeClubcard = new UIAlertView(string.Empty, GroceryResources.AVOCADO_CLUBCARD_REMOVE_CARD_MESSAGE, null, GroceryResources.NO, new string[] { GroceryResources.YES });
            removeClubcard.Clicked += RemoveConfirmation;
            removeClubcard.Show();
        }

        void RemoveConfirmation(object sender, MonoTouch.UIKit.UIButtonEventArgs e)
        {
            // Index 0 is the cancel button (No), and index 1 is Yes.
            if (e.ButtonIndex == 1)
            {
                GroceryIOC.Resolve<IAnalyticsController>().TrackRemoveClubCard();
                groceryController.Clubcard().ClearClubcardData();
                // After the stored data is cleared, the navigation controller moves to a new
                // controller built without a delegate, that is, in add mode.
                AppDelegate.Instance().PopToViewControllerInNavgiationController(NavigationController, new ClubcardRegistrationViewController());
            }
        }

        /// <summary>
        /// Save reuses the Add flow. The mode then decides in ShowClubCardAfterSavingDetails
        /// whether to pop or to replace the stack.
        /// </summary>
        void SaveClubcard(object sender, EventArgs e)
        {
            RegisterClubcard(sender, e);
        }

        void HandleClubcardJoinTouchUpInside(object sender, EventArgs e)
        {
            var linkAlert = new UIAlertView("", GroceryResources.LHN_Alert_Message_leaving_the_App, null, GroceryResources.Cancel, new string[] { GroceryResources.OK });
            linkAlert.Show();
            // Subscribing after Show still works, because the handler runs only on a later tap.
            linkAlert.Clicked += LoadWebView;
        }

        void LoadWebView(object sender, UIButtonEventArgs e)
        {
            // Index 1 is the OK button, which confirms leaving the app; Cancel does nothing.
            if (e.ButtonIndex == 1)
            {
                this.HideKeyboard();
                UIApplication.SharedApplication.OpenUrl(new NSUrl("https://m.shop.example/mt/secure.shop.example/clubcard/myaccount/join/home.aspx&un_jtt_redirect"));
            }
        }

        public void ScanClubcard(object obj, EventArgs args)
        {
            // Ends editing so the keyboard is gone before the scanner is pushed. The scanner
            // reports back through BarcodeScanned with this controller as its delegate.
            View.EndEditing (true);
            ScanClubcardViewController scanClubcardViewController = new ScanClubcardViewController (this);
            NavigationController.PushViewController (scanClubcardViewController, true); 
        }

        /// <summary>
        /// Dismisses the keyboard only if a field is active, but always re-evaluates the buttons.
        /// </summary>
        public void HideKeyboard()
        {
            if (currentField != null)
            {
                currentField.ResignFirstResponder();               
                currentField = null;
                GracefullResign();
            }
            CanContinue();
        }

        /// <summary>
        /// Attaches or detaches the three handlers only when the requested state differs from the
        /// recorded one and a provider exists. This avoids duplicate subscriptions across repeated
        /// Add or Save taps.
        /// </summary>
        private void AddClubcardPointProviderEventHandlers(bool addEventHandlers)
        {
            if (clubcardPointProvider != null && clubcardPointProviderEventHandlersAdded != addEventHandlers)
            {
                if (addEventHandlers)
                {
                    clubcardPointProvider.ProviderUpdating += ProvideUpdating;
                    clubcardPointProvider.ProviderUpdated += ProvideUpdated;
                    clubcardPointProvider.ProviderUpdateError += ProvideUpdateError;
                }
                else
                {
                    clubcardPointProvider.ProviderUpdating -= ProvideUpdating;
                    clubcardPointProvider.ProviderUpdated -= ProvideUpdated;
                    clubcardPointProvider.ProviderUpdateError -= ProvideUpdateError;
                }

                clubcardPointProviderEventHandlersAdded = addEventHandlers;
            }
        }

        void ProvideUpdating()
        {
            AppDelegate.Instance().ShowProgress(true, string.Empty, string.Empty);
        }

        /// <summary>
        /// A non-zero status on the updated event only hides progress. The handlers are detached in
        /// every case, so a later tap on Add must subscribe again.
        /// </summary>
        void ProvideUpdated(ActionResponse response)
        {
            AppDelegate.Instance().ShowProgress(false, string.Empty, string.Empty);
            if (response.ResponseVO.StatusCode == 0)
            {
                ShowClubCardAfterSavingDetails(clubcardPointProvider.Entity().ClubcardPoints, clubcardPointProvider.Entity().Value);
            }
            AddClubcardPointProviderEventHandlers(false);
        }

        /// <summary>
        /// Saves the form values with the given points and value, using the customer name only when
        /// signed in and an empty string otherwise. Add mode then replaces the whole navigation
        /// stack so Back cannot return to the form; edit mode simply pops.
        /// </summary>
        void ShowClubCardAfterSavingDetails(int clubcardPoint, float value)
        {
            AppDelegate.Instance().ShowProgress(false, string.Empty, string.Empty);
            GroceryIOC.Resolve<IAnalyticsController>().TrackAddClubCard(clubcardScanned);
            var customerName = string.Empty;
            if (groceryController.SignedIn())
            {
                customerName = groceryController.CustomerName();
            }

            groceryController.Clubcard().SaveClubcardData(postcodeTextField.Text, clubcardTextField.Text, clubcardPoint, value, customerName);
            if (!isInEditMode)
            {
                NavigationController.SetViewControllers(new UIViewController[] { new ClubcardViewController(false) }, true);
            }
            else
            {
                NavigationController.PopViewControllerAnimated(true);
            }
        }

        void ProvideUpdateError(ActionResponse response)
        {
            AppDelegate.Instance().ShowProgress(false, string.Empty, string.Empty);
            // One specific status code gets an alert with an edit button and a continue button
            // that leads to HandleAlertPopUp. Every other code gets a plain OK alert.
            switch (response.ResponseVO.StatusCode)
            {
                case 2275:

                    AppDelegate.Instance().ShowErrorAlert(response, ApiErrorContext.ClubcardPoints, ApplicationContext.AddClubcard, GroceryResources.CLUBCARD_REGISTRATION_ALERT_EDIT_BUTTONTITLE, new string[] { GroceryResources.CLUBCARD_REGISTRATION_ALERT_CONTINUE_BUTTONTITLE }, HandleAlertPopUp);
                    break;
                default:
                    AppDelegate.Instance().ShowOkAlert(response, ApiErrorContext.ClubcardPoints, ApplicationContext.AddClubcard);
                    break;
            }
            AddClubcardPointProviderEventHandlers(false);
        }

        /// <summary>
        /// Index 1 continues: the card is saved with zero points and zero value, even though the
        /// update failed.
        /// </summary>
        void HandleAlertPopUp(object sender, UIButtonEventArgs e)
        {
            if (e.ButtonIndex == 1)
            {
                ShowClubCardAfterSavingDetails(0, 0.0f);
            }
        }

        #region IBarcodeDelegate members
        /// <summary>
        /// Setting Text in code raises no EditingChanged event in UIKit, so the edited flag and the
        /// button refresh are done here by hand. The scanner is popped before the form is
        /// re-evaluated.
        /// </summary>
        public void BarcodeScanned(string clubcard)
        {
            clubcardScanned = true;
            clubcardTextField.Text = clubcard;
            NavigationController.PopViewControllerAnimated(true);
            textFieldGotEdited = true;
            CanContinue();
        }


        void HandleLeftMenuPressed(object sender, EventArgs e)
        {
            this.HideKeyboard();
        }
        #endregion

        /// <summary>
        /// Add mode shows the Add button and the join link. Edit mode shows Save and Remove and
        /// prefills both fields from the stored card data without marking the form as edited.
        /// </summary>
        void SetUpEditModeConfiguration()
        {
            if (!isInEditMode)
            {
                addClubcardButton.Hidden = false;
                saveButton.Hidden = true;
                removeClubcardButton.Hidden = true;
                dontHaveClubcardLabel.Hidden = false;
                joinClubcardButton.Hidden = false;
                externalAppLinkImageView.Hidden = false;
            }
            else
            {
                addClubcardButton.Hidden = true;
                saveButton.Hidden = false;
                removeClubcardButton.Hidden = false;
                externalAppLinkImageView.Hidden = true;
                dontHaveClubcardLabel.Hidden = true;
                joinClubcardButton.Hidden = true;
                postcodeTextField.Text = groceryController.Clubcard().ClubcardPostcode;
                clubcardTextField.Text = groceryController.Clubcard().ClubcardNumber;
            }
        }

        /// <summary>
        /// Accepts every change unchanged.
        /// </summary>
        public bool HandleShouldChangeCharacters(UITextField textField, NSRange range, string replacementString)
        {
            return true;
        }

        /// <summary>
        /// Marks the form as edited so Save can become enabled.
        /// </summary>
        public void TextFieldDidChangeEditing(object sender, EventArgs e)
        {
            textFieldGotEdited = true;
            CanContinue();
        }

        /// <summary>
        /// When the parent holds at most one child, this screen is the root of its container, so a
        /// close button dismisses the modal. Otherwise a back button ends editing and pops.
        /// </summary>
        private void SetupModalNavButton()
        {
            //If navigation controller exists, that means the back nav button will be set,
            //so clients can't add a close button

            if (this.ParentViewController.ChildViewControllers.Length <= 1)
            {
                leftNavigationButton = new UIButton(UIButtonType.Custom);

                UIImage closeImage = UIImage.FromBundle(DefaultNavigationCloseButtonImage);
                leftNavigationButton.Frame = new RectangleF(0, 0, closeImage.Size.Width, closeImage.Size.Height);
                leftNavigationButton.BackgroundColor = UIColor.Red;
                leftNavigationButton.SetImage(closeImage, UIControlState.Normal);
                leftNavigationButton.BackgroundColor = UIColor.Clear;
                leftNavigationButton.AccessibilityLabel = CommonResources.TESCOUI_ACCESSIBILITY_CLOSE_VIEW;
                leftNavigationButton.TouchUpInside += (s, e) => GaltatiaAppDelegate.Instance().CloseModalViewController(false);
            }
            else
            {
                UIImage backButtonImage = UIImage.FromBundle(DefaultNavigationBackButtonImage);
                leftNavigationButton = new UIButton(UIButtonType.Custom);
                leftNavigationButton.Frame = new RectangleF(0, 0, backButtonImage.Size.Width, backButtonImage.Size.Height);
                leftNavigationButton.SetImage(backButtonImage, UIControlState.Normal);
                leftNavigationButton.BackgroundColor = UIColor.Clear;
                leftNavigationButton.TouchUpInside += (s, e) =>
                                   {
                                       this.View.EndEditing(true);
                                       this.NavigationController.PopViewControllerAnimated(true);
                                   };
            }

            SetLeftButton(leftNavigationButton);
        }
        #endregion

        /// <summary>
        /// Detaching the provider handlers here stops the provider's events from keeping a
        /// reference to this controller or calling it after disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                AddClubcardPointProviderEventHandlers(false);
            }

            base.Dispose(disposing);
        }
		
		/// <summary>
		/// Stable identifiers that UI tests can use to find the controls.
		/// </summary>
		void AddAccessibilityIDs()
		{
            addClubcardButton.SetAccessibilityId("add_clubcard_btn");
            clubcardTextField.SetAccessibilityId("clubcard_number");
            cameraButton.SetAccessibilityId("camera_btn");
            postcodeTextField.SetAccessibilityId("postcode");
            joinClubcardButton.SetAccessibilityId("clubcard_link");
            removeClubcardButton.SetAccessibilityId("remove_card_btn");
            saveButton.SetAccessibilityId("save_card_btn");
		}

        [Outlet]
        UIImageView bgImageView { get; set; }

        [Outlet]
        UIButton cameraButton { get; set; }

        [Outlet]
        UIView clubcardLinkView { get; set; }

        [Outlet]
        ClubcardValidatedTextField clubcardTextField { get; set; }

        [Outlet]
        UILabel dontHaveClubcardLabel { get; set; }

        [Outlet]
        UIImageView externalAppLinkImageView { get; set; }

        [Outlet]
        UIButton joinClubcardButton { get; set; }

        [Outlet]
        PostcodeValidatedTextField postcodeTextField { get; set; }

        [Outlet]
        UIView scanDivider { get; set; }

        [Outlet]
        UIScrollView scrollPanel { get; set; }

        /// <summary>
        /// Disposes each nib outlet and nulls it, checking for null first so that repeated calls
        /// are harmless.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (cameraButton != null)
            {
                cameraButton.Dispose();
                cameraButton = null;
            }

            if (clubcardLinkView != null)
            {
                clubcardLinkView.Dispose();
                clubcardLinkView = null;
            }

            if (clubcardTextField != null)
            {
                clubcardTextField.Dispose();
                clubcardTextField = null;
            }

            if (dontHaveClubcardLabel != null)
            {
                dontHaveClubcardLabel.Dispose();
                dontHaveClubcardLabel = null;
            }

            if (externalAppLinkImageView != null)
            {
                externalAppLinkImageView.Dispose();
                externalAppLinkImageView = null;
            }

            if (joinClubcardButton != null)
            {
                joinClubcardButton.Dispose();
                joinClubcardButton = null;
            }

            if (postcodeTextField != null)
            {
                postcodeTextField.Dispose();
                postcodeTextField = null;
            }

            if (scanDivider != null)
            {
                scanDivider.Dispose();
                scanDivider = null;
            }

            if (scrollPanel != null)
            {
                scrollPanel.Dispose();
                scrollPanel = null;
            }

            if (bgImageView != null)
            {
                bgImageView.Dispose();
                bgImageView = null;
            }
        }
    }
}
