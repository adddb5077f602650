/*
 * Handles user management through web pages and alerts. Login and registration open modal web
 * views whose URL comes from a setting, is adjusted for the current culture and gets app key,
 * device and visitor parameters appended. Logout asks for confirmation first. Sign-in state and
 * customer name come from the grocery controller.
 */
using System.Drawing;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using Galtatia.iOS.UI;
using Galtatia.Common.Managers;
using CCube.IOS.Core;
using Grocery.Common;
using Grocery.Resources;
using Galtatia.iOS.Utils;
using Grocery.CALNOTOR.Shared;

namespace Grocery.iOS
{
	public class CALNOTORLoginController : IUserManager
	{
		private const string RegistrationSettingName = "RegistrationURL";
		private const string LoginSettingName = "LoginURL";
		#region IUserManager implementation
		
		/// <summary>
		/// On iPad the sign-in page is shown as a 442 by 288 modal, and elsewhere as a default
		/// modal.
		/// </summary>
		public void ShowLogin ()
		{	
			string url = CALNOTORCommonWebHelper.UrlForCurrentCulture(ConfigManager.Instance().GetCustomSettingString(LoginSettingName));
			url = CALNOTORWebHelper.AppendAppKeyDVIAppVI(url);
			CALNOTORSignInViewController viewController = new CALNOTORSignInViewController(url);

			if(iOSUtils.IsiPad)AppDelegate.Instance().ShowModalViewController(viewController, true,new SizeF(442,288), false);
			else AppDelegate.Instance().ShowModalViewController(viewController, true, false);
		}
		
		/// <summary>
		/// Builds the URL the same way as ShowLogin, but clears every cookie in shared storage
		/// before showing a taller 442 by 447 modal on iPad.
		/// </summary>
		public void ShowRegistration()
		{
			string url = CALNOTORCommonWebHelper.UrlForCurrentCulture(ConfigManager.Instance().GetCustomSettingString(RegistrationSettingName));
			url = CALNOTORWebHelper.AppendAppKeyDVIAppVI(url);
			RegistrationWebViewController viewController = new RegistrationWebViewController(url);

			CALNOTORWebHelper.ClearCookies();
			if(iOSUtils.IsiPad)AppDelegate.Instance().ShowModalViewController(viewController, true,new SizeF(442,447), false);
			else AppDelegate.Instance().ShowModalViewController(viewController, true, false);
		}
		
		public void Logout()
		{
			// Cancel is button 0 and sign out is button 1, so only the second button logs out.
			UIAlertView alert = new UIAlertView() { Title = string.Empty, Message = GroceryResources.LHN_Confirm_sign_out_Message };

			alert.AddButton(GroceryResources.Cancel);
			alert.AddButton(GroceryResources.LHN_Sign_out_Button);
			alert.Clicked += (object alertView, UIButtonEventArgs b) =>
			{
				if (b.ButtonIndex == 1)
				{
					AppDelegate.Instance().LogOut(true);
				}

			};

			alert.Show();
		}
		
		/// <summary>
		/// Sign-in state comes from the grocery controller resolved at call time.
		/// </summary>
		public bool LoggedIn ()
		{
			return GroceryIOC.Resolve<IGroceryController>().SignedIn();
		}
		
		public string CustomerName()
		{
			return GroceryIOC.Resolve<IGroceryController> ().CustomerName ();
		}
		
		#endregion
	}
}
