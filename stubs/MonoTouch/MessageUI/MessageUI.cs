// Stand-in for Xamarin.iOS (MonoTouch.MessageUI): the mail composer. This machine has no mail account, so CanSendMail is false.
using System;
using MonoTouch.Foundation;
using MonoTouch.UIKit;

namespace MonoTouch.MessageUI
{
	public enum MFMailComposeResult
	{
		Cancelled,
		Saved,
		Sent,
		Failed,
	}

	public class MFComposeResultEventArgs : EventArgs
	{
		public MFComposeResultEventArgs (MFMailComposeViewController controller, MFMailComposeResult result, NSError error)
		{
			Controller = controller;
			Result = result;
			Error = error;
		}

		public MFMailComposeViewController Controller { get; private set; }
		public MFMailComposeResult Result { get; private set; }
		public NSError Error { get; private set; }
	}

	/// <summary>A mail being written: keeps its recipients, subject and body.</summary>
	public class MFMailComposeViewController : UIViewController
	{
		/// <summary>False: no mail account is set up on this machine.</summary>
		public static bool CanSendMail { get { return false; } }

		public string[] ToRecipients { get; private set; }
		public string Subject { get; private set; }
		public string MessageBody { get; private set; }
		public bool IsHtml { get; private set; }

		public void SetToRecipients (string[] recipients) { ToRecipients = recipients; }
		public void SetSubject (string subject) { Subject = subject; }

		public void SetMessageBody (string body, bool isHtml)
		{
			MessageBody = body;
			IsHtml = isHtml;
		}
	}
}
