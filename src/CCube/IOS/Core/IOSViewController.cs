using System;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using CCube.Core.ActionVOs;

namespace CCube.IOS.Core
{
	/// <summary>
	/// The framework's view controller: a screen loaded from its nib, optionally made for the response of an action.
	/// </summary>
	public class IOSViewController : UIViewController
	{
		protected ActionResponse response;

		public IOSViewController (string nibName, NSBundle bundle) : base (nibName, bundle)
		{
		}

		public IOSViewController (ActionResponse response, string nibName, NSBundle bundle) : base (nibName, bundle)
		{
			this.response = response;
		}
	}
}
