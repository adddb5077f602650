/*
 * Drives the second registration screen: a table of validated fields fed by
 * RegistrationTableSource, a submit flow, an inline error panel and a pop-over title list.
 * StartRegistration hands the registerUser held on the app delegate to the register provider. On
 * success the same email and password go to the sign-in provider, so the user is signed in
 * straight after registering. On failure the register action handler decides whether to resubmit.
 * Selecting a field scrolls the table and, on phones, shrinks it above the keyboard;
 * GracefullResign later restores the frame saved on first layout.
 */
using System;
using System.Drawing;
using System.Linq;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using Galtatia.Common.Resources;
using Galtatia.Common.General;
using Grocery.Common;
using CCube.Core.ActionVOs;
using Galtatia.Common.Managers;
using Galtatia.Common.Providers;
using Galtatia.iOS.Utils;

namespace Galtatia.iOS.UI
{
    public partial class RegistrationStep2ViewController : GaltatiaModalViewController, IRegisterDelegate
    {
        /// <summary>
        /// Opened by ShowClubCardTermsAndConditions; the two constants below serve
        /// ShowTermsAndConditions and ShowGaltatiaPrivacyPolicy in the same way.
        /// </summary>
        const String KClubcardTCLink = "http://shop.example/loyalty/help/terms-and-conditions";

        const String KGaltatiaTCLink = "http://shop.example/termsandconditions/termsconditionsGeneral.htm?un_jtt_application_platform=iphone";

        const String KGaltatiaPrivacyPolicyLink = "http://shop.example/termsandconditions/privacy.htm?un_jtt_application_platform=iphone";

        #region Private Member Variables
        /// <summary>
        /// Built in ViewDidLayoutSubviews, so it is null until the first layout pass;
        /// ViewWillAppear checks for that before validating.
        /// </summary>
        private RegistrationTableSource tableSource;
        
        /// <summary>
        /// Stays empty until the first layout; its emptiness is the flag for the one-time setup in
        /// ViewDidLayoutSubviews, and GracefullResign restores the table to this frame.
        /// </summary>
        private RectangleF originalTableFrame;
        private ErrorPanelView errorPanel;
        /// <summary>
        /// Shared timer whose event calls HideErrorPanel; ShowErrorPanel stops it and may restart
        /// it, so only the newest panel's countdown runs.
        /// </summary>
        private TaskTimer hideErrorTimer = null;
        private RegisterUserProvider registerUserProvider;
        private SigninProvider signinProvider;
        /// <summary>
        /// Set by ShowTitleList when the title list must be shown after a delay; each layout pass
        /// while it is true schedules DisplayTitle, which clears it.
        /// </summary>
        private bool showTitle = false;
        /// <summary>
        /// True while the phone table is shrunk for the keyboard; it stops ItemSelected scheduling
        /// the resize again until GracefullResign resets it.
        /// </summary>
        private bool resizeFrame = false;

        #endregion

        public RegistrationStep2ViewController() : base("RegistrationStep2ViewController", null)
        {
            Title = CommonResources.Registration_Title;
            hideErrorTimer = new TaskTimer(3000);
            hideErrorTimer.TimerEvent += new EventHandler(HideErrorPanel);
            SetPreferedPopoverSize(new SizeF(442.0f,650.0f));

            // Providers are created once per controller and their events hooked here, so every
            // registration and sign-in result for this screen arrives through the four handlers
            // below.
            registerUserProvider = UserIdentityManager.Instance().RegisterActions.CreateProvider() as RegisterUserProvider;
            registerUserProvider.ProviderUpdateError += RegisterError;
            registerUserProvider.ProviderUpdated += RegisterSuccess;

            signinProvider = UserIdentityManager.Instance().SigninActions.CreateProvider() as SigninProvider;

            signinProvider.ProviderUpdated += SignedIn;
            signinProvider.ProviderUpdateError += SignedError;

        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            UserIdentityManager.Instance().RegistrationTracking.RegistrationOpened(2);
            View.BackgroundColor = UIColor.White;
        }

        

        public override void ViewDidLayoutSubviews()
        {
            base.ViewDidLayoutSubviews();
            // One-time setup; the source is given the view width less 30, so a 320-wide view gives
            // 290.
            if(originalTableFrame.IsEmpty)
            {
                originalTableFrame = registerTable.Frame;
                tableSource = new RegistrationTableSource(this, View.Frame.Width-30.0f);
                registerTable.Source = tableSource;
            }
            
            // Each layout pass while showTitle is set starts another 250 timer; DisplayTitle
            // resets the flag.
            if(showTitle)
            {
                /* For some reason without a bit of a pause the position might not be correct - so create a timer that fires shortly after */
                TaskTimer showTimer = new TaskTimer(250);
                showTimer.TimerEvent += (object sender, EventArgs e) =>   {DisplayTitle();};
                showTimer.Start();
            }
        }


        #region Action Handling
        public override void ViewWillAppear(bool animated)
        {
            base.ViewWillAppear(animated);
            // Runs every time the screen reappears, including after returning from screens this
            // controller pushes, so the table and its validation are refreshed.
            registerTable.ReloadData();
            if(tableSource != null)
                tableSource.ValidateFields();
        }

        
        /// <summary>
        /// Re-enables submit, records the success, then signs in with the email and password just
        /// registered; SignedIn finishes the flow.
        /// </summary>
        private void RegisterSuccess(ActionResponse response)
        {
            submitButton.Enabled = true;
            UserIdentityManager.Instance().RegistrationTracking.RegistrationSuccess(2);
            UserIdentityManager.Instance().RegisterActions.ActionSuccess(response, null);
            signinProvider.SetParams(GaltatiaAppDelegate.Instance().registerUser.Email, GaltatiaAppDelegate.Instance().registerUser.Password);
            signinProvider.Update(true);
        }

        private void RegisterError(ActionResponse response)
        {
            submitButton.Enabled = true;
            tableSource.RegistrationComplete();
            UserIdentityManager.Instance().RegistrationTracking.RegistrationFailed(2, response.ResponseVO.StatusCode, response.ResponseVO.StatusInfo);

            // When ActionError returns true, the same registerUser is submitted again through
            // StartRegistration, which disables submit once more.
            if(UserIdentityManager.Instance().RegisterActions.ActionError(response))
            {
                StartRegistration();
            }
        }

        /// <summary>
        /// Ends the flow after the automatic sign-in; the modal closes only when AutoCloseOnLogin
        /// is set, otherwise the screen stays open.
        /// </summary>
        public void SignedIn(ActionResponse response)
        {
            tableSource.RegistrationComplete();
            UserIdentityManager.Instance().SigninTracking.SigninSuccess();
            UserIdentityManager.Instance().SigninActions.ActionSuccess(response, new SigninResponseData(){EmailAddress = GaltatiaAppDelegate.Instance().registerUser.Email});
            if(UserIdentityManager.Instance().UserIdentityOptions.AutoCloseOnLogin)
            {
                GaltatiaAppDelegate.Instance().CloseModalViewController(false);
            }
        }

        /// <summary>
        /// Unlike the other handlers, this one neither calls RegistrationComplete nor touches the
        /// submit button.
        /// </summary>
        public void SignedError(ActionResponse response)
        {
            UserIdentityManager.Instance().SigninActions.ActionError(response);
        }
       #endregion

        #region IRegisterDelegate implementation
        /// <summary>
        /// Submit stays disabled until a provider result arrives; RegisterSuccess and RegisterError
        /// both re-enable it.
        /// </summary>
        public void StartRegistration()
        {
            submitButton.Enabled = false;
            UserIdentityManager.Instance().RegistrationTracking.RegistrationAttempt(2);
            registerUserProvider.SetParams(GaltatiaAppDelegate.Instance().registerUser);
            registerUserProvider.Update(true);
        }

        public void ItemSelected(ValidatedRegistrationCell cell, bool showKeyboard = true)
        {
            HideTitleList();
            
            // Scrolls so the cell sits 60 points below the top, e.g. a cell at Y 400 gives an
            // offset of 340.
            PointF contentOffset = new PointF(0.0f, cell.Frame.Y-60.0f);
            registerTable.SetContentOffset(contentOffset, true);
            // Only the first qualifying selection shrinks the table; later selections just scroll
            // until GracefullResign clears resizeFrame.
            if(resizeFrame==false)
            {                
                if(showKeyboard && titleView.Hidden)
                {
                    /* iPad keyboard isnt a 'keyboard' its part of the screen so it doesnt need resizing, and the timing is very important here */
                    if(!iOSUtils.IsiPad)
                    {
                        resizeFrame = true;
                        // After 200 ms the table moves to y 0 with height equal to the view height
                        // less 250, e.g. a 568-high view gives 318.
                        NSTimer.CreateScheduledTimer(new TimeSpan(0, 0, 0, 0, 200),()=>registerTable.Frame = new RectangleF(registerTable.Frame.X, 0.0f, registerTable.Frame.Width, View.Frame.Height  - 250.0f));
                    }
                }
            }
        }
        #endregion

        #region Outlet Callbacks
        public void ShowCustomerServices()
        {
            CustomerServicesViewController customerServicesController = new CustomerServicesViewController();
            NavigationController.PushViewController(customerServicesController, true);
        }
        #endregion


        private void HideErrorPanel(object sender, EventArgs e)
        {
            HideErrorPanel();
        }

        /// <summary>
        /// Safe to call when no panel is shown; it is also called by the timer and at the start of
        /// ShowErrorPanel.
        /// </summary>
        public void HideErrorPanel()
        {
            if(errorPanel != null)
            {
                errorPanel.RemoveFromSuperview();
                errorPanel = null;
            }
        }


        public void ShowErrorPanel(ValidatedRegistrationCell cell, bool autoHide)
        {
            HideErrorPanel();
            // Panel width matches the cell's text field; it is centred across the cell and placed
            // 25 below the cell's top, e.g. cell width 320 and panel width 280 give x 20.
            errorPanel = new ErrorPanelView(cell.TextField.DefaultError, (int)cell.TextField.Frame.Width);
            PointF position = new PointF((cell.Frame.Width-errorPanel.Frame.Width)/2.0f, cell.Frame.Y + 25.0f);
            errorPanel.Frame = new RectangleF(position.X, position.Y, errorPanel.Frame.Width, errorPanel.Frame.Height);
            // Added to the table rather than the view, so the panel scrolls with the cells.
            registerTable.AddSubview(errorPanel);
            // Stopping first keeps an earlier countdown from hiding this new panel early.
            hideErrorTimer.Stop();
            if(autoHide) hideErrorTimer.Start();
        }

        public void GracefullResign()
        {
            // On iPad the table was never shrunk, so there is nothing to restore.
            if(iOSUtils.IsiPad)
                return;

            resizeFrame = false;

            PointF existsingOffset = registerTable.ContentOffset;
            registerTable.Frame = originalTableFrame;
            // If the saved offset lies past the restored height, it scrolls to the last full page,
            // e.g. content height 900 and frame height 500 give offset 400.
            if(registerTable.ContentOffset.Y > registerTable.Frame.Height)
            {
                existsingOffset.Y = registerTable.ContentSize.Height - originalTableFrame.Height;
                registerTable.SetContentOffset(existsingOffset, true);
            }
        }

        public void ShowTermsAndConditions()
        {
            // On iPad the page is shown modally; on phones it is pushed onto the navigation stack.
            // The two methods below follow the same rule.
            WebViewController wv = new WebViewController(KGaltatiaTCLink, CommonResources.registration_t_and_c_title);
            if(iOSUtils.IsiPad)
                GaltatiaAppDelegate.Instance().ShowModalViewController(wv, true, false);
            else
                NavigationController.PushViewController(wv, true);
        }

        public void ShowGaltatiaPrivacyPolicy()
        {
            WebViewController wv = new WebViewController(KGaltatiaPrivacyPolicyLink, CommonResources.Registration_Privacy_Link_Label);
            if (iOSUtils.IsiPad)
                GaltatiaAppDelegate.Instance().ShowModalViewController(wv, true, false);
            else
                NavigationController.PushViewController(wv, true);
        }


        public void ShowClubCardTermsAndConditions()
        {
            WebViewController wv = new WebViewController(KClubcardTCLink, CommonResources.registration_cct_and_c_link_label);
            if (iOSUtils.IsiPad)
                GaltatiaAppDelegate.Instance().ShowModalViewController(wv, true, false);
            else
                NavigationController.PushViewController(wv, true);
        }

        public void ShowChooseAddressScreen()
        {
            // Hides the title list first so it is not left over the form after returning from the
            // address screen.
            HideTitleList();
            AddressChooseController addressChooser = new AddressChooseController();
            NavigationController.PushViewController(addressChooser, true); 
        }

        /**
         * Title selection callback methods
         * */
        public void ShowTitleList(int y)
        {
            // Acts as a toggle: a visible list is hidden, a hidden one is shown now or, on a short
            // iPad view, after the delayed layout pass.
            if(titleView.Hidden)
            {
                /* Awful awful awful hack alert.  There is a bug in iOS5 where LayoutSubViews (which is when we calculate the position) whidt be called at the correct time.  This causes the 
                 * the title nib to appear in the wrong place.  There are 3 fixs for this.
                 * 1.  Move the ViewController to not use a modal form (great in theory, but fails for iPad) 
                 * 2.  Display the title list from where we are in the keyboard jump (only works for phones, iPads, YMMV)
                 * 3.  The one we are using, use a tiny time to delay *just* enough to allow it to be correct.
                 * */
                if(iOSUtils.IsiPad && View.Frame.Height < 300.0)
                    showTitle = true;
                else
                    DisplayTitle();
            }
            else
            {
                titleView.Hidden = true;
            }
        }

        private void DisplayTitle()
        {
            // Clearing showTitle here stops later layout passes from starting more delay timers.
            titleView.Hidden = false;
            showTitle = false;
            registerTable.BringSubviewToFront(titleView);
            titleView.Frame = new RectangleF(-3, 78, 148, 218);
            // A fresh TitleTableSource is built on every display and given the registration table
            // source.
            titleListView.Source = new TitleTableSource(tableSource);
            titleListView.ReloadData();
        }

        public void HideTitleList()
        {
            if(!titleView.Hidden)
            {
                titleView.Hidden = true;
                // The form is reloaded after the list closes so its cells are redrawn.
                registerTable.ReloadData();
            }
        }
    }
}
