/*
 * Drives the sign in web page and the identity check that follows it. ViewDidLoad builds the web
 * view, hooks up its load events and loads loginURL. After each finished load the page's session
 * cookie is read, and the first cookie that appears while no check is under way starts an
 * InternationalIdentityController with it. The controller's events either end the flow (success
 * tracking, cookies cleared, optional auto close) or raise an OK/RETRY alert: RETRY repeats the
 * check, and OK reloads the sign in page from the start. Two flags let each set of handlers be
 * added or removed any number of times without doubling up.
 */
using System;
using System.Drawing;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using CCube.Core.ActionVOs;
using Galtatia.Common.Managers;
using Galtatia.Common.Resources;
using Galtatia.iOS.UI;
using Grocery.CALNOTOR.Shared;
using Grocery.Common;
using Grocery.Resources;

namespace Grocery.iOS
{
	/// <summary>
	/// The CALNOTOR sign in screen: the store's sign in page in a web view. Once the page has signed the customer in
	/// (it has set the session cookie), the session is checked and the customer's profile read through
	/// InternationalIdentityController, and the screen closes.
	/// </summary>
	public class CALNOTORSignInViewController : GroceryViewController
	{
		#region Private Member Variables
		private readonly string loginURL;
		private UIWebView webView;
		/// <summary>
		/// True while the three web view handlers are attached, so AddWebEventHandlers never adds
		/// or removes them twice.
		/// </summary>
		private bool webEventHandlersAdded = false;

		/// <summary>
		/// Set from the start of an identity check until it succeeds or the customer goes back to
		/// the sign in page; while it is set, later page loads neither start another check nor hide
		/// the progress.
		/// </summary>
		private InternationalIdentityController identityController = null;
		private bool identityHandlersAdded = false;
		/// <summary>
		/// Kept after a failed check, so RETRY can start the check again with the same cookie.
		/// </summary>
		private string sessionCookie = string.Empty;
		#endregion

		public CALNOTORSignInViewController (string loginURL) : base (null, null)
		{
			this.loginURL = loginURL;
		}

		#region UIViewController Lifecycle
		public override void ViewDidLoad ()
		{
			// A screen with no controller below it in a navigation stack is treated as modal; this
			// is set before the base setup runs.
			if (NavigationController == null || NavigationController.ViewControllers.Length <= 1)
			{
				SetModalBehaviour ();
			}
			base.ViewDidLoad ();

			Title = CommonResources.Signin_Title;
			View.BackgroundColor = UIColor.White;
			webView = new UIWebView (View.Bounds);
			webView.AutoresizingMask = UIViewAutoresizing.FlexibleWidth | UIViewAutoresizing.FlexibleHeight;
			webView.SetAccessibilityId ("signin_web_view");
			View.AddSubview (webView);

			// The handlers are attached before the request, so the first load's start and finish
			// events are seen.
			AddWebEventHandlers (true);
			webView.LoadRequest (new NSUrlRequest (new NSUrl (loginURL)));
		}

		public override bool ShouldAllowLHNDrag ()
		{
			return false;
		}

		public override bool ShouldShowAmendBar ()
		{
			return false;
		}

		public override void ModalClosed ()
		{
			// Closing the modal always counts as a cancelled sign in, whatever stage the flow had
			// reached.
			UserIdentityManager.Instance ().SigninTracking.SignInCancelled ();
		}
		#endregion

		#region Web view events
		private void AddWebEventHandlers (bool addHandlers)
		{
			// Acts only when the requested state differs from the current one, so a repeated call,
			// such as the one from Dispose, does nothing.
			if (webView != null && webEventHandlersAdded != addHandlers)
			{
				if (addHandlers)
				{
					webView.LoadStarted += WebViewDidStartLoad;
					webView.LoadFinished += WebViewDidFinishLoading;
					webView.LoadError += WebViewDidFailLoadWithError;
				}
				else
				{
					webView.LoadStarted -= WebViewDidStartLoad;
					webView.LoadFinished -= WebViewDidFinishLoading;
					webView.LoadError -= WebViewDidFailLoadWithError;
				}
				webEventHandlersAdded = addHandlers;
			}
		}

		private void WebViewDidStartLoad (object sender, EventArgs e)
		{
			ShowProgress (true);
		}

		private void WebViewDidFinishLoading (object sender, EventArgs e)
		{
			// The sign in page sets the session cookie once the customer has signed in.
			string cookie = CALNOTORWebHelper.GetSessionCookieValue ();
			// A cookie starts the check only once, because page loads are ignored while
			// identityController exists. When there is no cookie and no check, the page is simply
			// idle, so the progress indicator is hidden.
			if (!string.IsNullOrEmpty (cookie) && identityController == null)
			{
				sessionCookie = cookie;
				UserIdentityManager.Instance ().SigninTracking.SigninAttempt ();
				StartIdentityCheck ();
			}
			else if (identityController == null)
			{
				ShowProgress (false);
			}
		}

		private void WebViewDidFailLoadWithError (object sender, UIWebErrorArgs e)
		{
			ShowProgress (false);

			// 102: the frame load was interrupted; Cancelled: the load was cancelled.
			if (e.Error.Code != 102 && e.Error.Code != (int)NSUrlError.Cancelled)
			{
				// Other errors are shown with an empty title; an interrupted frame load or a
				// cancelled load is not shown.
				GaltatiaAppDelegate.Instance ().ShowError (string.Empty, e.Error.LocalizedDescription);
			}
		}
		#endregion

		#region Identity check
		private void StartIdentityCheck ()
		{
			// After a failed check the controller is kept, so RETRY reuses it; a new one is
			// created only when there is none.
			if (identityController == null)
			{
				identityController = new InternationalIdentityController ();
			}
			AddIdentityEventHandlers (true);
			ShowProgress (true);
			// A false return means the check could not start, and it is handled as a failure with
			// status 0 and an empty message.
			if (!identityController.StartIdentityAuthentication (sessionCookie))
			{
				IdentityCheckFailed (0, string.Empty);
			}
		}

		private void AddIdentityEventHandlers (bool addHandlers)
		{
			if (identityController != null && identityHandlersAdded != addHandlers)
			{
				if (addHandlers)
				{
					identityController.ControllerUpdating += HandleControllerUpdating;
					identityController.ControllerUpdated += HandleControllerUpdated;
					identityController.ControllerUpdateError += HandleControllerUpdateError;
				}
				else
				{
					identityController.ControllerUpdating -= HandleControllerUpdating;
					identityController.ControllerUpdated -= HandleControllerUpdated;
					identityController.ControllerUpdateError -= HandleControllerUpdateError;
				}
				identityHandlersAdded = addHandlers;
			}
		}

		private void HandleControllerUpdating ()
		{
			ShowProgress (true);
		}

		private void HandleControllerUpdated (ActionResponse response)
		{
			// The controller, the kept cookie and the web cookies are all cleared before success
			// is tracked.
			ReleaseIdentityController ();
			sessionCookie = string.Empty;
			CALNOTORWebHelper.ClearCookies ();
			ShowProgress (false);

			UserIdentityManager.Instance ().SigninTracking.SigninSuccess ();
			// Without AutoCloseOnLogin, the screen stays open after a successful sign in.
			if (UserIdentityManager.Instance ().UserIdentityOptions.AutoCloseOnLogin)
			{
				GaltatiaAppDelegate.Instance ().CloseModalViewController (false);
			}
		}

		private void HandleControllerUpdateError (ActionResponse response)
		{
			IdentityCheckFailed (response.ResponseVO.StatusCode, response.ResponseVO.StatusInfo);
		}

		private void IdentityCheckFailed (int statusCode, string statusInfo)
		{
			// The handlers come off, but the controller is kept so RETRY can reuse it. The alert's
			// buttons are OK at index 0 and RETRY at index 1.
			AddIdentityEventHandlers (false);
			ShowProgress (false);
			UserIdentityManager.Instance ().SigninTracking.SigninFailed (statusCode, statusInfo);

			var alert = new UIAlertView (GroceryResources.Error, GroceryResources.IdentityCheckFailedMessage, null, GroceryResources.OK, GroceryResources.RETRY);
			alert.SetAccessibilityId ("alertdialog");
			alert.Clicked += HandleAlertClicked;
			alert.Show ();
		}

		private void HandleAlertClicked (object sender, UIButtonEventArgs e)
		{
			// Index 1 is RETRY; any other index (OK) abandons the check.
			if (e.ButtonIndex == 1)
			{
				StartIdentityCheck ();
			}
			else
			{
				// Start again from the sign in page.
				sessionCookie = string.Empty;
				if (identityController != null)
				{
					// A check that is still running is cancelled before the controller is
					// released.
					identityController.CancelIdentityAuthentication ();
				}
				ReleaseIdentityController ();
				CALNOTORWebHelper.ClearCookies ();
				// With the cookies cleared, the flow restarts from the sign in page, and the next
				// cookie the page sets starts a new check.
				webView.LoadRequest (new NSUrlRequest (new NSUrl (loginURL)));
			}
		}

		private void ReleaseIdentityController ()
		{
			if (identityController != null)
			{
				AddIdentityEventHandlers (false);
				identityController.Dispose ();
				identityController = null;
			}
		}
		#endregion

		protected override void Dispose (bool disposing)
		{
			if (disposing)
			{
				// The web handlers come off before the web view is stopped and disposed, so no
				// load event reaches this controller during teardown. After that, any check still
				// running is cancelled and then released.
				AddWebEventHandlers (false);
				if (webView != null)
				{
					webView.StopLoading ();
					webView.RemoveFromSuperview ();
					webView.Dispose ();
					webView = null;
				}
				if (identityController != null)
				{
					identityController.CancelIdentityAuthentication ();
					ReleaseIdentityController ();
				}
			}
			base.Dispose (disposing);
		}
	}
}
