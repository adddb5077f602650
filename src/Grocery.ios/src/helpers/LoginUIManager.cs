/*
 * Implements IUserManager for iOS as a lazily created singleton. Sign-in and registration screens
 * are shown as modal controllers through the app delegate, at a fixed form size on iPad and with
 * the default presentation elsewhere. Sign-out goes through a confirmation alert. Sign-in state
 * and the customer name are read from the IGroceryController resolved from GroceryIOC on each
 * call.
 */
using System;
using System.Drawing;
using Grocery.Common;
using Grocery.Resources;
using Galtatia.iOS.UI;
using Galtatia.iOS.Utils;
using MonoTouch.UIKit;

namespace Grocery.iOS
{
    public class LoginUIManager : IUserManager
    {
        static LoginUIManager loginManager;

        LoginUIManager()
        {
        }

        static EventHandler<UIButtonEventArgs> OnBasketButtonClicked;

        /// <summary>
        /// Created on first read and reused afterward; the private constructor leaves this property
        /// as the only way to get an instance.
        /// </summary>
        public static LoginUIManager Instance
        {
            get
            {
                if (loginManager == null)
                    loginManager = new LoginUIManager();
                return loginManager;
            }
        }

        public void ShowLogin(bool animate=true)
        {
            var signin = new SignInViewController();

            // On iPad the sign-in form is presented at 442×288; the registration form below uses
            // 442×447.
            if (iOSUtils.IsiPad) AppDelegate.Instance().ShowModalViewController(signin,animate,new SizeF(442,288),false);
            else AppDelegate.Instance().ShowModalViewController(signin,true,false);
        }

        public void ShowRegistration(bool animate=true)
        {
            var register = new RegistrationViewController();

            if (iOSUtils.IsiPad) AppDelegate.Instance().ShowModalViewController(register,animate ,new SizeF(442,447),false);
            else AppDelegate.Instance().ShowModalViewController(register ,true,false);
        }

        public void Logout()
        {
            var alertView = new UIAlertView
            {
                Title = string.Empty,
                Message = GroceryResources.LHN_Confirm_sign_out_Message,
            };
            alertView.AddButton(GroceryResources.Cancel);
            alertView.AddButton(GroceryResources.LHN_Sign_out_Button);

            // Cancel was added first, so it has index 0 and the sign-out button has index 1; only
            // index 1 logs out.
            alertView.Clicked += (sender, b) =>
            {
                if (b.ButtonIndex == 1)
                {
                    AppDelegate.Instance().LogOut(true);
                }
            };

            alertView.Show();
        }

        public bool LoggedIn()
        {
            return GroceryIOC.Resolve<IGroceryController>().SignedIn();
        }

        public string CustomerName()
        {
            return GroceryIOC.Resolve<IGroceryController>().CustomerName();
        }

        /// <summary>
        /// Parameterless forms, as called through IUserManager elsewhere; they always animate.
        /// </summary>
        public void ShowLogin()
        {
            ShowLogin(true);
        }

        public void ShowRegistration()
        {
            ShowRegistration(true);
        }

    }
}
