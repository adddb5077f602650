// WARNING
//
// This file has been generated automatically by Xamarin Studio from the outlets and
// actions declared in your storyboard file.
// Manual changes to this file will not be maintained.
//
using System;
using System.CodeDom.Compiler;
using MonoTouch.Foundation;
using MonoTouch.UIKit;

namespace Galtatia.iOS.UI
{
	[Register ("RegistrationViewController")]
	partial class RegistrationViewController
	{
		[Outlet]
		UIButton cameraButton { get; set; }


		[Outlet]
		UIView cameraLine { get; set; }


		[Outlet]
		ClubcardValidatedTextField clubcard { get; set; }


		[Outlet]
		UILabel clubcardHeader { get; set; }


		[Outlet]
		EmailValidatedTextField confirmEmail { get; set; }


		[Outlet]
		UIButton customerServicesButton { get; set; }


		[Outlet]
		UILabel detailsHeader { get; set; }


		[Outlet]
		EmailValidatedTextField emailAddress { get; set; }


		[Outlet]
		UIButton noClubcardButton { get; set; }


		[Outlet]
		PostcodeValidatedTextField postcode { get; set; }


		[Outlet]
		UIScrollView scrollPanel { get; set; }


		[Outlet]
		UILabel title { get; set; }

		[Action ("ClubcardCheckAction:")]
		partial void ClubcardCheckAction (MonoTouch.Foundation.NSObject sender);
		
		void ReleaseDesignerOutlets ()
		{
			if (cameraButton != null) {
				cameraButton.Dispose ();
				cameraButton = null;
			}

			if (cameraLine != null) {
				cameraLine.Dispose ();
				cameraLine = null;
			}

			if (clubcard != null) {
				clubcard.Dispose ();
				clubcard = null;
			}

			if (clubcardHeader != null) {
				clubcardHeader.Dispose ();
				clubcardHeader = null;
			}

			if (confirmEmail != null) {
				confirmEmail.Dispose ();
				confirmEmail = null;
			}

			if (detailsHeader != null) {
				detailsHeader.Dispose ();
				detailsHeader = null;
			}

			if (emailAddress != null) {
				emailAddress.Dispose ();
				emailAddress = null;
			}

			if (noClubcardButton != null) {
				noClubcardButton.Dispose ();
				noClubcardButton = null;
			}

			if (postcode != null) {
				postcode.Dispose ();
				postcode = null;
			}

			if (scrollPanel != null) {
				scrollPanel.Dispose ();
				scrollPanel = null;
			}

			if (title != null) {
				title.Dispose ();
				title = null;
			}

			if (customerServicesButton != null) {
				customerServicesButton.Dispose ();
				customerServicesButton = null;
			}
		}
	}
}
