/*
 * Hosts the registration web flow in a UIWebView and steers every navigation the page attempts. A
 * page telling the user the email is already registered is blocked and replaced by a pushed
 * sign-in screen. External addresses and tel: links are blocked until the user confirms in an
 * alert. Requesting the confirmation page marks registration complete. When a load finishes after
 * that, the session cookie is read and passed to an identity authentication, whose events show
 * progress, offer a retry on error, or mark the check done. After completion every navigation is
 * refused; once the identity check is done, the next attempt dismisses the controller. Flags keep
 * event subscriptions balanced, and Dispose tears down the web view and identity controller and
 * clears cookies.
 */
using CCube.Core.ActionVOs;
using MonoTouch.Foundation;
using Grocery.Common;
using Grocery.Resources;
using System;
using System.Drawing;
using Galtatia.Common.Managers;
using Galtatia.Common.Providers;
using Galtatia.iOS.UI;
using MonoTouch.UIKit;

namespace Grocery.iOS
{
	[Register ("RegistrationWebViewController")]
	public class RegistrationWebViewController : GroceryViewController
	{
		/// <summary>
		/// Name of the configuration setting holding the sign-in address, which is localised and
		/// has app keys appended before use.
		/// </summary>
		private const string LoginSettingName = "LoginURL";
		/// <summary>
		/// Path fragments like this one are matched with Contains anywhere in the absolute URL.
		/// </summary>
		private const string EmailAlreadyRegistered = "/register/email-already-registered";

		/// <summary>
		/// Name of the configuration setting whose value marks a URL as external when the URL
		/// contains it.
		/// </summary>
		private const string ExternalWebAddress = "ExternalWebAddress";

		private const string ConfirmationURL = "/register/confirmation";
		private const string RegistrationStep2URL = "/register/setup";

		private string registrationURL = string.Empty;
		private string externalURL = string.Empty;

		/// <summary>
		/// Set when the confirmation page is requested; from then on WebViewShouldLoad refuses
		/// every load.
		/// </summary>
		private bool registrationComplete = false;
		/// <summary>
		/// Captured after completion, handed to the identity check, and emptied on success or
		/// cancel.
		/// </summary>
		private string sessionCookie = string.Empty;

		private InternationalIdentityController identityController = null;
		/// <summary>
		/// Guards the add and remove calls so each handler is subscribed at most once.
		/// </summary>
		private bool identityHandlersAdded = false;
		/// <summary>
		/// Set only by a successful identity check; it lets the next navigation attempt dismiss the
		/// controller.
		/// </summary>
		private bool identityCheckComplete = false;

		/// <summary>
		/// True while the setup page is showing; it keeps the back arrow hidden there.
		/// </summary>
		private bool userAtStartOfStep2Registration = false;

		private bool webEventHandlersAdded = false;

		public RegistrationWebViewController (string registrationURL) : base ("RegistrationWebViewController", null)
		{
			this.SetModalBehaviour ();
			this.registrationURL = registrationURL;
		}

		public override void DidReceiveMemoryWarning ()
		{
			base.DidReceiveMemoryWarning ();
		}

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();
			CheckLeftBarButton ();
			this.Title = GroceryResources.Registration_Title;
			// Handlers are attached before the first request so its start and finish events are
			// seen.
			this.AddWebEventHandlers (true);
			this.webView.LoadRequest (new NSUrlRequest (new NSUrl (this.registrationURL)));
		}

		protected override void Dispose (bool disposing)
		{
			base.Dispose (disposing);

			if (disposing)
			{
				// Detaching uses the flag, so it does nothing when the handlers were never
				// attached.
				this.AddWebEventHandlers (false);

				if (this.webView != null)
				{
					this.webView.StopLoading ();
					this.webView.RemoveFromSuperview ();
					this.webView.Dispose ();
					this.webView = null;
				}

				if (this.identityController != null)
				{
					this.AddIdentityEventHandlers (false);
					this.identityController.CancelIdentityAuthentication ();
					this.identityController.Dispose ();
					this.identityController = null;
				}

				// Cookies are cleared so a session from this flow does not outlive the controller.
				Grocery.CALNOTOR.Shared.CALNOTORWebHelper.ClearCookies ();
			}
		}

		private void AddWebEventHandlers (bool addHandlers)
		{
			// Does nothing if the web view is gone or the handlers are already in the requested
			// state.
			if (this.webView != null && addHandlers != this.webEventHandlersAdded)
			{
				if (addHandlers)
				{
					this.webView.LoadStarted += this.WebViewDidStartLoad;
					this.webView.ShouldStartLoad += this.WebViewShouldLoad;
					this.webView.LoadFinished += this.WebViewDidFinishLoading;
					this.webView.LoadError += this.WebViewDidFailLoadWithError;
				}
				else
				{
					this.webView.LoadStarted -= this.WebViewDidStartLoad;
					this.webView.ShouldStartLoad -= this.WebViewShouldLoad;
					this.webView.LoadFinished -= this.WebViewDidFinishLoading;
					this.webView.LoadError -= this.WebViewDidFailLoadWithError;
				}

				this.webEventHandlersAdded = addHandlers;
			}
		}

		private void WebViewDidStartLoad (object sender, EventArgs e)
		{
			this.ShowProgress (true);
		}

		private bool WebViewShouldLoad (UIWebView webView, NSUrlRequest request, UIWebViewNavigationType navigationType)
		{
            Console.WriteLine("****** {0}", request.Url.AbsoluteString);

            var url = request.Url.AbsoluteString;
			var allowLoad = true;

			var externalURLPath = ConfigManager.Instance ().GetCustomSettingString (ExternalWebAddress);

			// After completion a navigation is refused; before the identity check finishes it is
			// simply dropped rather than dismissing.
			if (this.registrationComplete)
			{
				allowLoad = false;

				if (this.identityCheckComplete)
					this.DismissViewController(true, null);
			}
			else
			{
				// Checked before the external and confirmation tests, so this page always wins.
				if (url.Contains (EmailAlreadyRegistered))
				{
					allowLoad = false;

					var alert = new UIAlertView (GroceryResources.EmailAlreadyRegisteredTitle, GroceryResources.EmailAlreadyRegisteredMessage, null, GroceryResources.OK);
					alert.Show ();

					var urlString = CALNOTORCommonWebHelper.UrlForCurrentCulture (ConfigManager.Instance ().GetCustomSettingString (LoginSettingName));
					urlString = CALNOTOR.Shared.CALNOTORWebHelper.AppendAppKeyDVIAppVI (urlString);

					// The sign-in screen is pushed on top, and this controller stays beneath it in
					// the navigation stack.
					var signInViewController = new CALNOTORSignInViewController (urlString);
					this.NavigationController.PushViewController (signInViewController, true);
				}
				else if (url.Contains (externalURLPath) || url.StartsWith ("tel:"))
				{
					allowLoad = false;
					// Kept in a field because the alert callback needs the URL later.
					this.externalURL = url;

					UIAlertView alert = new UIAlertView ("", GroceryResources.LHN_Alert_Message_leaving_the_App,
						null, GroceryResources.Cancel, new string[] { GroceryResources.OK });
					alert.Show ();
					alert.Clicked += this.ExternalLinkAlertHandler;
				}
				else
				{
					// The confirmation load itself is allowed; the flag makes its finish handler
					// start the identity check.
					if (url.Contains (ConfirmationURL))
					{
						this.registrationComplete = true;
					}
					else
					{
						if (url.Contains (RegistrationStep2URL))
						{
							// Set when the setup page is requested; the finish handler clears it
							// once a different page has loaded.
							this.userAtStartOfStep2Registration = true;
						}
					}
				}
			}

			return allowLoad;
		}

		private void ExternalLinkAlertHandler (object alertView, UIButtonEventArgs b)
		{
			// Button 1 is OK, because Cancel takes index 0.
			if (b.ButtonIndex == 1)
			{
				UIApplication.SharedApplication.OpenUrl (new NSUrl (this.externalURL));
			}

			// Cleared whichever button was pressed.
			this.externalURL = string.Empty;
		}

		private void WebViewDidFinishLoading (object sender, EventArgs e)
		{
			var url = this.webView.Request.Url.AbsoluteString;

			if (this.registrationComplete)
			{
				// Progress is left showing here, because the identity events turn it off.
				this.sessionCookie = CALNOTOR.Shared.CALNOTORWebHelper.GetSessionCookieValue ();
				this.StartIdentityCheck ();
			}
			else
			{
				this.ShowProgress (false);

				if (!url.Contains (RegistrationStep2URL))
				{
					this.userAtStartOfStep2Registration = false;
				}
			}

			// Rebuilt after every load, since back history and the flags may have changed.
			this.CheckLeftBarButton ();
		}

		private void WebViewDidFailLoadWithError (object sender, UIWebErrorArgs e)
		{
			this.ShowProgress (false);

			// Errors with code 102 or NSUrlError.Cancelled are silent; any other error is shown
			// with its text.
			if (e.Error.Code != 102 && e.Error.Code != (int)NSUrlError.Cancelled)
				GaltatiaAppDelegate.Instance().ShowError (string.Empty, e.Error.ToString ());
		}

		public override bool ShouldAllowLHNDrag ()
		{
			return false;
		}

		private void CheckLeftBarButton ()
		{
			// The back arrow shows only when there is web history, registration is not complete,
			// and the user is not on the setup page; otherwise a close button is shown.
			if (this.webView.CanGoBack && !this.registrationComplete && !this.userAtStartOfStep2Registration)
			{
				UIImage backImage = UIImage.FromBundle (DefaultNavigationBackButtonImage);
				leftButton = new UIButton (UIButtonType.Custom);		
				leftButton.Frame = new RectangleF (0, 0, backImage.Size.Width, backImage.Size.Height);
				leftButton.SetImage (backImage, UIControlState.Normal);
				leftButton.BackgroundColor = UIColor.Clear;
				leftButton.TouchUpInside += HandleLeftBarButtonPressed;
				Galtatia.iOS.UI.UIViewExtensions.SetAccessibilityId (leftButton, "action_bar_up_navigation");
			}
			else
			{
				UIImage closeImage = UIImage.FromBundle (DefaultNavigationCloseButtonImage);

				leftButton = new UIButton (UIButtonType.Custom);
				leftButton.Frame = new RectangleF (0, 0, closeImage.Size.Width, closeImage.Size.Height);
				leftButton.BackgroundColor = UIColor.Red;
				leftButton.SetImage (closeImage, UIControlState.Normal);
				leftButton.BackgroundColor = UIColor.Clear;
				leftButton.AccessibilityLabel = Galtatia.Common.Resources.CommonResources.TESCOUI_ACCESSIBILITY_CLOSE_VIEW;
                Galtatia.iOS.UI.UIViewExtensions.SetAccessibilityId (leftButton, "action_bar_up_navigation");
                // Closing runs ModalClosed before the app delegate removes the modal.
                leftButton.TouchUpInside += (sender, e) => 
				{
					ModalClosed ();
					GaltatiaAppDelegate.Instance ().CloseModalViewController (false);
				};
			}

			this.SetLeftButton (leftButton);
		}
		protected override void HandleLeftBarButtonPressed (object sender, EventArgs e)
		{
			// Back navigates within the web history first, and falls back to the base behaviour
			// when there is none.
			if (this.webView.CanGoBack)
			{
				this.webView.GoBack ();
			}
			else
			{
				base.HandleLeftBarButtonPressed (sender, e);
			}
		}

		private void StartIdentityCheck ()
		{
			// An existing controller is reused, for example when the user retries.
			if (this.identityController == null)
			{
				this.identityController = new InternationalIdentityController ();
			}

			// Handlers are attached before starting, so no event is missed; on a retry they are
			// re-added after an error detached them.
			this.AddIdentityEventHandlers (true);
			this.ShowProgress (true);
			this.identityController.StartIdentityAuthentication (this.sessionCookie);
		}

		private void AddIdentityEventHandlers (bool addHandlers)
		{
			if (this.identityHandlersAdded != addHandlers && this.identityController != null)
			{
				if (addHandlers)
				{
					this.identityController.ControllerUpdated += this.HandleControllerUpdated;
					this.identityController.ControllerUpdating += this.HandleControllerUpdating;
					this.identityController.ControllerUpdateError += this.HandleControllerUpdateError;
				}
				else
				{
					this.identityController.ControllerUpdated -= this.HandleControllerUpdated;
					this.identityController.ControllerUpdating -= this.HandleControllerUpdating;
					this.identityController.ControllerUpdateError -= this.HandleControllerUpdateError;
				}

				this.identityHandlersAdded = addHandlers;
			}
		}

		private void HandleControllerUpdating ()
		{
			this.ShowProgress (true);
		}

		private void HandleControllerUpdateError (ActionResponse response)
		{
			// Handlers are detached here; a retry reattaches them through StartIdentityCheck.
			this.AddIdentityEventHandlers (false);
            // With status 3010 the alert has only OK, so HandleAlertClicked always takes the
            // cancel path; other errors add Retry at index 1.
            if (response.ResponseVO.StatusCode == 3010)
            {
                var alert = new UIAlertView(GroceryResources.Error, GroceryResources.RegistrationErrorMessage, null, GroceryResources.OK);
                UIViewExtensions.SetAccessibilityId(alert, "alertdialog");
                alert.Clicked += this.HandleAlertClicked;
                alert.Show();
            }
            else
            {
                var alert = new UIAlertView(GroceryResources.Error, GroceryResources.IdentityCheckFailedMessage, null, GroceryResources.OK, GroceryResources.RETRY);
                UIViewExtensions.SetAccessibilityId(alert, "alertdialog");
                alert.Clicked += this.HandleAlertClicked;
                alert.Show();
            }
        }

		private void HandleAlertClicked (object sender, UIButtonEventArgs e)
		{
			if (e.ButtonIndex == 1)
			{
				this.StartIdentityCheck ();
			}
			else
			{
				// Cancel drops the cookie, stops and disposes the identity controller, then
				// dismisses.
				this.sessionCookie = string.Empty;

				if (this.identityController != null)
				{
					this.identityController.CancelIdentityAuthentication ();
					this.identityController.Dispose ();
					this.identityController = null;
				}

				this.DismissViewController (true, null);
			}
		}

		private void HandleControllerUpdated (ActionResponse response)
		{
			this.AddIdentityEventHandlers (false);

			if (this.identityController != null)
			{
				this.identityController.Dispose ();
				this.identityController = null;
			}

			this.sessionCookie = string.Empty;
			CALNOTOR.Shared.CALNOTORWebHelper.ClearCookies ();

			this.ShowProgress (false);
			// The screen stays visible; WebViewShouldLoad dismisses it on the next navigation
			// attempt.
			this.identityCheckComplete = true;
		}

		[Outlet]
		UIWebView webView { get; set; }

		private void ReleaseDesignerOutlets()
		{
			if (webView != null) 
			{
				webView.Dispose ();
				webView = null;
			}
		}
	}
}
