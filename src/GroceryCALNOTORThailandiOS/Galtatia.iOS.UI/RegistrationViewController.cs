/*
 * Runs the first registration screen, where the user enters an email address twice, a postcode,
 * and either a clubcard number (typed or scanned) or ticks a box to say they have none. Each edit
 * re-runs ValidateFields, so the Next button is enabled only when every required field passes and
 * both emails match. Next starts an asynchronous check through the registration provider made in
 * the constructor. Its success and error events both call CheckComplete to undo the busy state. On
 * success, the form and the server reply are copied into the app's shared RegisterUser and the
 * second step is pushed. Form setup waits for the first layout pass, so nextButton is null until
 * then.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using MonoTouch.Foundation;
using MonoTouch.Dialog;
using MonoTouch.UIKit;
using Newtonsoft.Json;

using Galtatia.Common.Entities;

using CCube.Core.ActionVOs;

using CCube.Grocery.DataCmdResponseVOs;
using CCube.Grocery.Entity;
using CCube.IOS.Core;
using CCube.IOS.Core.External;

using Galtatia.Common.Managers;
using Galtatia.Common.Providers;
using Galtatia.Common.Entities;
using Galtatia.Common.Managers;

using Galtatia.iOS.Utils;
using Grocery.Resources;
using Galtatia.Common.Resources;
using CCube.Core.Common.CoreContext;
using CCube.Core.Logger;
using CCube.Identity.Entity;

namespace Galtatia.iOS.UI
{
	public partial class RegistrationViewController : GaltatiaModalViewController, ScanBarcodeViewController.IDelegate
	{

        UIButton nextButton;

        /// <summary>
        /// The form fields in the order setupFormField registered them (email, confirm, postcode,
        /// clubcard); the keyboard toolbar's previous/next navigation depends on this order.
        /// </summary>
        List<ValidatedTextField> validateFields;
        /// <summary>
        /// The field being edited, set when editing begins; HideKeyboard clears it.
        /// </summary>
        ValidatedTextField currentField;
        /// <summary>
        /// Spinner placed inside nextButton and shown while the registration check is pending.
        /// </summary>
        GaltatiaActivityView busy;

        /// <summary>
        /// Tokens returned by the keyboard notification observers, kept so ViewDidDisappear can
        /// remove them.
        /// </summary>
        NSObject keyboardClose;
        NSObject keyboardOpen;

        /// <summary>
        /// The provider is created and its events are hooked once per controller, so every check's
        /// result arrives through RegistrationCheckUpdated or RegistrationCheckError.
        /// </summary>
        Galtatia.Common.Providers.RegistrationCheckProvider registrationCheckProvider;

        public RegistrationViewController () : base ("RegistrationViewController", null)
		{
            this.SetPreferedPopoverSize(new SizeF(442, 447));
            registrationCheckProvider = UserIdentityManager.Instance().RegistrationCheckActions.CreateProvider() as RegistrationCheckProvider;
            registrationCheckProvider.ProviderUpdateError += RegistrationCheckError;
            registrationCheckProvider.ProviderUpdated += RegistrationCheckUpdated;
        }

        #region UIViewController Lifecycle

        public override void ViewDidLoad()
		{
			base.ViewDidLoad ();
            // Records that the screen opened before any setup runs, so the later attempt, success,
            // failure and cancel events follow this one.
            UserIdentityManager.Instance().RegistrationTracking.RegistrationOpened(Galtatia.Common.Enums.SourceType.Ios);

            Title = CommonResources.Registration_Title;

            View.BackgroundColor = UIColor.White;
            validateFields = new List<ValidatedTextField>();

            noClubcardButton.SetImage(UIImage.FromBundle("Galtatia.UI/Registration/registration_tick_box_empty.png"), UIControlState.Normal);
            noClubcardButton.SetImage(UIImage.FromBundle("Galtatia.UI/Registration/registration_tick_box.png"), UIControlState.Selected);
            noClubcardButton.SetTitle(CommonResources.Registration_NoCCButton_Title, UIControlState.Normal);
            noClubcardButton.Font = UIFontExtensions.HelveticaNeueFont(14);
            clubcard.CanBeEmpty = true;
            clubcard.KeyboardType = UIKeyboardType.NumberPad;

            detailsHeader.Font = UIFontExtensions.HelveticaBoldFont(16);
            detailsHeader.TextColor = UIColorExtensions.GaltatiaDarkGrey();
            detailsHeader.Text = CommonResources.Registration_Your_Details_Section;

            clubcardHeader.Font = UIFontExtensions.HelveticaBoldFont(16);
            clubcardHeader.TextColor = UIColorExtensions.GaltatiaDarkGrey();
            clubcardHeader.Text = CommonResources.Registration_Your_Clubcard_Section;

            // The scan button works only on devices with a camera; ClubcardCheckAction re-applies
            // this rule when the no-clubcard box is toggled.
            cameraButton.Enabled = DeviceUtility.IsCameraAvailable();

            cameraButton.TouchUpInside += ScanClubcard;
            cameraButton.Font = UIFontExtensions.HelveticaNeueFont(16);
            cameraButton.SetTitleColor(UIColor.Gray, UIControlState.Normal);

            //if Clubcard is provided , hide no clubcard button
            if (UserIdentityManager.Instance().UserIdentityOptions.ClubcardProvided)
            {
                noClubcardButton.Hidden = true;
            }

            AddAccessibilityIDs();

            // Pre-fills the email and postcode fields from the custom settings "TestEmail" and
            // "TestPostcode"; both email fields get the same value, so the mismatch check passes.
            emailAddress.Text = ConfigManager.Instance().GetCustomSettingString("TestEmail");
            confirmEmail.Text = ConfigManager.Instance().GetCustomSettingString("TestEmail");
            postcode.Text = ConfigManager.Instance().GetCustomSettingString("TestPostcode");

            customerServicesButton.TouchUpInside += CustomerServicesButtonPressed;
            customerServicesButton.SetTitleColor(UIColorExtensions.GaltatiaTextBlue(), UIControlState.Normal);
            customerServicesButton.Hidden = UserIdentityManager.Instance().UserIdentityOptions.HideCustomerServicesButton;
            customerServicesButton.SetTitle(CommonResources.CustomerServicesButtonTitle , UIControlState.Normal);
        }

        public void CustomerServicesButtonPressed(object sender, EventArgs e)
        {
            CustomerServicesViewController customerServicesView = new CustomerServicesViewController();
            // Relies on this controller sitting inside a navigation controller; the scan and
            // step-two screens are pushed the same way.
            NavigationController.PushViewController(customerServicesView, true);
        }

        private void AddAccessibilityIDs()
        {
            emailAddress.SetAccessibilityId("email_address");
            confirmEmail.SetAccessibilityId("confirm_email");
            postcode.SetAccessibilityId("postcode");
            cameraButton.SetAccessibilityId("scan_clubcard_button");
            clubcard.SetAccessibilityId("clubcard_number");
            noClubcardButton.SetAccessibilityId("clubcard_tick_icon");
        }

        public override void ViewDidLayoutSubviews()
        {
            base.ViewDidLayoutSubviews();

            // ViewDidLayout is called more than once, so guard against that
            // by checking we've not set up the next button first
            if (this.nextButton == null)
            {
                setupFormField(emailAddress, CommonResources.Email_Placeholder);
                setupFormField(confirmEmail, CommonResources.Registration_ConfirmEmail_Placeholder);
                setupFormField(postcode, CommonResources.Registration_Postcode_Placeholder);
                setupFormField(clubcard, CommonResources.Registration_CCNumber_Placeholder);

                // The button takes the email field's size, is placed 15 points from the left and
                // 43 points below the no-clubcard box, and the scroll content is made to end 30
                // points below it.
                nextButton = GaltatiaButtonExtensions.GaltatiaBlueButton(CommonResources.Next, emailAddress.Frame.Size);
                nextButton.Font = UIFontExtensions.HelveticaNeueMediumFont(19);
                nextButton.Frame = new RectangleF(15, noClubcardButton.Frame.Y + 43, nextButton.Frame.Width, nextButton.Frame.Height);

                scrollPanel.AddSubview(nextButton);
                nextButton.TouchUpInside += RegisterUser;
                nextButton.SetAccessibilityId("next_button");
                nextButton.Enabled = false;

                scrollPanel.ContentSize = new SizeF(scrollPanel.ContentSize.Width, nextButton.Frame.Y + nextButton.Frame.Height + 30);

                busy = new GaltatiaActivityView(GaltatiaActivityView.GaltatiaActivitySize.small);
                // Centres the spinner 30 points in from the button's right edge and halfway down
                // its height.
                busy.Center = new PointF(nextButton.Frame.Width - 30, nextButton.Frame.Height / 2);

                busy.Hidden = true;
                nextButton.AddSubview(busy);

                //Initial state of continue button.
                CanContinue();

                // hack since the setContentSize is broken in iOS6 and we might have increased the nextbutton frame size
                var frame = customerServicesButton.Frame;
                frame.Y = nextButton.Frame.Bottom + 5;
                customerServicesButton.Frame = frame;
            }
        }

        public override void ViewDidAppear(bool animated)
        {

            base.ViewDidAppear(animated);
            if (!iOSUtils.IsiPad)
            {
                // The observers are added on iPhone only, where the 240-point bottom inset keeps
                // fields above the keyboard; on hide, the inset and scroll position go back to
                // zero.
                keyboardClose = NSNotificationCenter.DefaultCenter.AddObserver(UIKeyboard.WillHideNotification, b =>
                {
                    scrollPanel.ContentInset = new UIEdgeInsets(0, 0, 0, 0);
                    scrollPanel.SetContentOffset(new PointF(0, 0), true);
                });

                keyboardOpen = NSNotificationCenter.DefaultCenter.AddObserver(UIKeyboard.DidShowNotification, b =>
                {
                    scrollPanel.ContentInset = new UIEdgeInsets(0, 0, 240, 0);
                });
            }
        }

        public override void ViewDidDisappear(bool animated)
        {
            base.ViewDidDisappear(animated);
            if (!iOSUtils.IsiPad)
            {
                // The observers are removed on every disappearance so that each appearance adds a
                // fresh pair and they don't pile up.
                NSNotificationCenter.DefaultCenter.RemoveObserver(keyboardClose);
                NSNotificationCenter.DefaultCenter.RemoveObserver(keyboardOpen);
            }
        }

        #endregion

        #region Registration process

        void RegisterUser(object sender, EventArgs e)
        {
            // With no connection, only an alert is shown, and nothing is sent or disabled.
            if (Reachability.ReachabilityForInternet(true).IsReachable)
            {
                var enteredClubcard = string.Empty;
                if (noClubcardButton.Selected == false)
                {
                    enteredClubcard = clubcard.Text;
                }

                // The check sends the email, postcode and clubcard text; the spinner, blocked
                // modal dismissal, loading title and disabled controls stay in place until
                // CheckComplete runs from either provider event.
                HideKeyboard();
                UserIdentityManager.Instance().RegistrationTracking.RegistrationAttempt(Galtatia.Common.Enums.SourceType.Ios);
                registrationCheckProvider.SetParams(emailAddress.Text, postcode.Text, clubcard.Text );
                registrationCheckProvider.Update(true);

                busy.StartAnimating();
                GaltatiaAppDelegate.Instance().ContainerViewController.canDismissModal = false;

                nextButton.SetTitle(CommonResources.Registration_LoadingMessage, UIControlState.Normal);

                EnableControlls(false);
                // EnableControlls leaves the clubcard field alone, so it is disabled here only
                // when the options say no clubcard was provided.
                if (!UserIdentityManager.Instance().UserIdentityOptions.ClubcardProvided) clubcard.Enabled = false;
            }
            else
            {
                var noNetworkAlert = new UIAlertView(CommonResources.Registration_Title, "No Network", null, "OK", null);
                noNetworkAlert.SetAccessibilityId("alertdialog");
                noNetworkAlert.Show();
            }
        }

        /// <summary>
        /// Toggles the Next button's touch handling rather than its Enabled state, so the
        /// validation result set by CanContinue is kept while the controls are locked.
        /// </summary>
        public void EnableControlls(bool enable)
        {
            nextButton.UserInteractionEnabled = enable;
            emailAddress.Enabled = enable;
            confirmEmail.Enabled = enable;
            postcode.Enabled = enable;
            leftNavigationButton.Enabled = enable;
        }

        /// <summary>
        /// Undoes every busy-state change made by RegisterUser. The clubcard field is re-enabled
        /// only if a clubcard isn't provided by the options and the no-clubcard box is unticked.
        /// </summary>
        void CheckComplete()
        {
            GaltatiaAppDelegate.Instance().ContainerViewController.canDismissModal = true;
            nextButton.SetTitle(CommonResources.Next, UIControlState.Normal);
            busy.StopAnimating();

            if (UserIdentityManager.Instance().UserIdentityOptions.ClubcardProvided == false)
            { 
                if (noClubcardButton.Selected == false) clubcard.Enabled = true;
            }
            EnableControlls(true);
        }

        /// <summary>
        /// Success handler: it assumes the response value is a RegisterCmdResponse with a
        /// Registration, and uses its town, title list and house name list.
        /// </summary>
        void RegistrationCheckUpdated(ActionResponse response)
        {
            CheckComplete();

            UserIdentityManager.Instance().RegistrationTracking.RegistrationSuccess(Galtatia.Common.Enums.SourceType.Ios);

            RegisterCmdResponse registerResponse = response.ResponseVO as RegisterCmdResponse;

            CoreContextManager.Logger.LogMessage(LogTypes.All, LogLevels.Debug, String.Format("registerResponse + {0} ", registerResponse));

            RegisterUser registerUser = GaltatiaAppDelegate.Instance().RegisterUser;
            registerUser.Email      = emailAddress.Text;
            registerUser.Clubcard   = clubcard.Text;
            registerUser.Postcode   = postcode.Text;
            registerUser.Town       = registerResponse.Registration.TownCity;
            // Street and title choices are cleared so that step two starts fresh, even if the
            // shared RegisterUser held values from an earlier attempt.
            registerUser.StreetInfo = null;
            registerUser.TitleInfo  = null;

            // New lists are built from the response lists, so later changes to the response
            // collections don't reach RegisterUser.
            registerUser.TitleList = new List<TextValueEntity>(registerResponse.Registration.TitleList);
            registerUser.HouseList = new List<TextValueEntity>(registerResponse.Registration.HouseNameList);

            RegistrationStep2ViewController step2Screen = new RegistrationStep2ViewController();
            NavigationController.PushViewController(step2Screen, true);
        }

        void RegistrationCheckError(ActionResponse response)
        {
            CheckComplete();
            UserIdentityManager.Instance().RegistrationTracking.RegistrationFailed(Galtatia.Common.Enums.SourceType.Ios, response.ResponseVO.StatusCode, response.ResponseVO.StatusInfo);
            // When ActionError returns true, the whole submission is run again with the current
            // form values, including the reachability test and busy state.
            if (UserIdentityManager.Instance().RegistrationCheckActions.ActionError(response))
            {
                RegisterUser(null, null);
            }
        }
        #endregion

        #region Form fields

        /// <summary>
        /// Done resigns the field and scrolls back to the top. The field is then registered in
        /// validateFields, so call order sets navigation order. On non-iPad devices it also gets
        /// the previous/next toolbar.
        /// </summary>
        protected void setupFormField(ValidatedTextField textField, string hint)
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
            textField.EditingDidBegin += HandleEditingDidBegin;
            textField.EditingChanged += HandleEditingChanged;
            if (!iOSUtils.IsiPad) AttachKeyboardToolbar(textField);
        }

        /// <summary>
        /// While typing, a field that becomes valid loses its error, but a field that is invalid
        /// gets no new error until editing ends.
        /// </summary>
        void HandleEditingChanged(object sender, EventArgs e)
        {
            var textfield = sender as ValidatedTextField;
            if (textfield.ValidateField())
            {
                if (textfield.HasError)
                {
                    textfield.hideError();
                }
            }
            CanContinue();
        }

        void HandleEditingDidBegin(object sender, EventArgs e)
        {
            currentField = sender as ValidatedTextField;
            var textfield = sender as UITextField;

            // Scrolls the field to 50 points below the top. The offset is capped so the content's
            // end isn't pulled above the visible area: 240 points are kept for the keyboard on
            // iPhone, but not on iPad. For example, with a content height of 600, a view height of
            // 480 (visible 240) and a field at Y 500, the offset 450 becomes 600 - 240 = 360.
            float visibleArea = View.Frame.Height - 240;
            if (iOSUtils.IsiPad) visibleArea = View.Frame.Height;
            PointF offset = new PointF(0, textfield.Frame.Y - 50);

            if (scrollPanel.ContentSize.Height - offset.Y < visibleArea)
                offset.Y = scrollPanel.ContentSize.Height - visibleArea;

            scrollPanel.SetContentOffset(offset, true);

            if (currentField.HasError)
            {
                currentField.ShowError();
            }
        }

        /// <summary>
        /// Does nothing if no field is being edited; otherwise it ends editing, forgets the field
        /// and scrolls back to the top.
        /// </summary>
        public void HideKeyboard()
        {
            if (currentField != null)
            {
                currentField.ResignFirstResponder();
                currentField = null;
                GracefullResign();
            }
        }

        public void GracefullResign()
        {
            // Animates the scroll back to the top only when it isn't already there.
            var pt = scrollPanel.ContentOffset;
            if (scrollPanel.ContentOffset.Y != 0)
            {
                pt.Y = 0;
                scrollPanel.SetContentOffset(pt, true);
            }
        }

        public void AttachKeyboardToolbar(ValidatedTextField textField)
        {
            KeyboardToolbarView.AttachToolbar(textField, (sender, e) =>
            {
                // Previous moves to the field before this one. From the first field (index 0), it
                // ends editing instead.
                int currentIndex = validateFields.IndexOf(textField);
                if (currentIndex > 0)
                {
                    ValidatedTextField textfield = validateFields[currentIndex - 1];
                    textfield.BecomeFirstResponder();
                }
                else
                {
                    GracefullResign();
                    textField.ResignFirstResponder();
                }
            },
            // next
            (sender, e) =>
            {
                int currentIndex = validateFields.IndexOf(textField);
                if (currentIndex + 1 < validateFields.Count)
                {
                    // Index 2 is postcode. From there, Next moves on to the clubcard field only if
                    // the no-clubcard box is neither ticked nor hidden; otherwise editing ends, as
                    // it does from the last field.
                    if (currentIndex != 2 || !(noClubcardButton.Selected | noClubcardButton.Hidden))
                    {
                        ValidatedTextField textfield = validateFields[currentIndex + 1];
                        textfield.BecomeFirstResponder();
                        return;
                    }
                }
                GracefullResign();
                textField.ResignFirstResponder();
            });

        }

        
        void HandleEditingDidEnd(object sender, EventArgs e)
        {
            GracefullResign();

            var textfield = sender as ValidatedTextField;

            // An invalid, non-empty field that had no error gets a temporary error and is tracked
            // by its type name. It then returns early, skipping the email-mismatch check and
            // CanContinue. A field that already had an error only loses its error panel. An empty
            // or valid field has its error cleared.
            if (!textfield.ValidateField() && textfield.Text.Length > 0)
            {
                if (!textfield.HasError)
                {
                    textfield.ShowTemporaryError("");
                    UserIdentityManager.Instance().RegistrationTracking.InvalidField((sender as ValidatedTextField).GetType().Name);
                    return;
                }
                textfield.hideErrorPanel();
            }
            else
            {
                textfield.hideError();
            }

            // After either email field is edited, the confirm field's error is reset, and a
            // mismatch message is shown only when the confirm field has text that differs from the
            // email.
            if (sender.Equals(confirmEmail) || sender.Equals(emailAddress))
            {
                confirmEmail.hideError();
                if (!String.Equals(emailAddress.Text, confirmEmail.Text) && !String.IsNullOrEmpty(confirmEmail.Text))
                {
                    confirmEmail.ShowTemporaryError(CommonResources.Registration_MismatchEmail_Error);
                }
            }

            CanContinue();
        }

        #endregion

        #region Flow Logic

        protected void CanContinue()
        {
            nextButton.Enabled = ValidateFields();
            
        }

        /// <summary>
        /// Checks run in order and stop at the first failure. The clubcard is skipped only when the
        /// no-clubcard box is ticked, so a hidden box still requires a valid clubcard. The two
        /// email texts must be exactly equal, so letter case counts.
        /// </summary>
        protected bool ValidateFields()
        {

            if (!emailAddress.ValidateField())
            {
                return false;
            }

            if (!confirmEmail.ValidateField())
            {
                return false;
            }

            if (!postcode.ValidateField())
            {
                return false;
            }

            if (!noClubcardButton.Selected)
            {
                if (!clubcard.ValidateField())
                {
                    return false;
                }
            }

            if (!String.Equals(emailAddress.Text, confirmEmail.Text))
            {
                return false;
            }

            return true;
        }

        partial void ClubcardCheckAction(NSObject sender)
        {
            HideKeyboard();
            // Ticking the box clears and disables the clubcard field and scan button; unticking
            // re-enables the field, and the scan button only if a camera exists.
            noClubcardButton.Selected = !noClubcardButton.Selected;
            clubcard.Text = string.Empty;
            clubcard.Enabled = !noClubcardButton.Selected;
            cameraButton.Enabled = !noClubcardButton.Selected && DeviceUtility.IsCameraAvailable();
            clubcard.hideError();
            CanContinue();
        }

        public void ScanClubcard(object obj, EventArgs args)
        {
            var scanScreen = new ScanClubcardViewController(this);

            NavigationController.PushViewController(scanScreen, true);
        }

        /// <summary>
        /// Records the scan, puts the number in the clubcard field and pops the scanner screen.
        /// CanContinue re-evaluates the form, because setting Text from code doesn't run the
        /// editing handlers.
        /// </summary>
        public void BarcodeScanned(string clubcard)
        {
            UserIdentityManager.Instance().RegistrationTracking.ClubcardScanned(clubcard);
            this.clubcard.Text = clubcard;
            NavigationController.PopViewControllerAnimated(true);

            CanContinue();
        }

        public override void ModalClosed()
        {
            // Closing the modal counts as a cancelled registration for tracking.
            UserIdentityManager.Instance().RegistrationTracking.RegistrationCancelled();
        }

        protected override bool ShouldShowNetworkErrorPanel()
        {
            return UserIdentityManager.Instance().UserIdentityOptions.ShowErrorPanel;
        }
        #endregion
    }
}
