/*
 * Base for modal screens: both constructors pass through to GaltatiaViewController and then call
 * SetModalBehaviour on the new instance.
 */
using System;
namespace Galtatia.iOS.UI
{
	public class GaltatiaModalViewController : GaltatiaViewController
	{
		public GaltatiaModalViewController (String nibName, MonoTouch.Foundation.NSBundle bundle) : base(nibName, bundle)
		{
			InitController();
		}
		
		public GaltatiaModalViewController (CCube.Core.ActionVOs.ActionResponse response, String nibName, MonoTouch.Foundation.NSBundle bundle) : base(response, nibName, bundle)
		{
			InitController();
		}
		
		protected void InitController()
		{
			this.SetModalBehaviour();
		}
	}
}
