/*
 * Forms the app-wide delegate base. Initialise first runs the inherited CCube setup and creates
 * the RegisterUser, then builds a screen-sized window whose root is a container view controller
 * made by overridable factory methods. After that, navigation calls for selecting, showing and
 * closing modals and getting navigation controllers are forwarded to that container, so they need
 * Initialise to have run first. Instance() reaches the delegate from anywhere by casting the
 * shared application's delegate.
 */
using System;
using System.Drawing;
using Galtatia.Common.Entities;
using CCube.Core.ActionVOs;
using CCube.Core.SystemProfile;
using CCube.Core.Common;
using CCube.Core.Logger;
using CCube.Core.Database;
using CCube.IOS.Core;

namespace Galtatia.iOS.UI
{
	using MonoTouch.UIKit;


    /// <summary>
    /// Subclasses must supply MainViewController; every other hook in this class has a default that
    /// can be overridden.
    /// </summary>
    public abstract class GaltatiaAppDelegate : IOSDelegate
	{
        public RegisterUser registerUser;
        protected UIWindow window;
        protected GaltatiaContainerViewController containerViewController;
        
        #region Abstract Methods
        public abstract UIViewController MainViewController();
        #endregion
  
        #region Constructor and Accessors
        public GaltatiaAppDelegate()
        {
		
		}
		
		public GaltatiaContainerViewController ContainerViewController
		{
			get
			{
				return containerViewController;
			}
		}
        
        public GaltatiaSideMenuContainerViewController SideMenuContainerViewController
        {
            get
            {
                // Null when the container built by CreateContainerViewController is not the
                // side-menu subtype.
                return containerViewController as GaltatiaSideMenuContainerViewController;
            }
        }
        
        public RegisterUser RegisterUser
        {
            get { return registerUser; }
        }
		#endregion

		#region Initialisation
		protected void Initialise (LogTypes logTypes, LogLevels logLevels, SystemProfileInfo profileInfo)
		{
            // The CCube base setup runs before any UI is built, and the trace call after it logs
            // through CoreContext.
            InitialiseCCube(logTypes, logLevels, profileInfo);

            InitialiseUI();
            CoreContext.CoreContextManager.Logger.LogTrace("GaltatiaAppDelegate::Initialise", "Initialise", "/Volumes/Data/CALNOTOR_New_Jan/AppLibraries/iOS/Components/UI/Framework/GaltatiaAppDelegate.cs", 65);

		}

        protected void InitialiseCCube(LogTypes logTypes, LogLevels logLevels, SystemProfileInfo profileInfo)
        {
            // The RegisterUser exists only after this runs, so RegisterUser reads null before
            // Initialise.
            base.Initialise(logTypes, logLevels, profileInfo);
            
            registerUser = new RegisterUser(); 
        }
        
        protected void InitialiseUI()
        {
            // The window covers the main screen's bounds; the container is created and made root
            // through virtual methods, so a subclass can replace either step.
            window = new UIWindow(UIScreen.MainScreen.Bounds);
            containerViewController = CreateContainerViewController();
            SetRootViewController();
        }

        protected virtual void SetRootViewController()
        {
			window.RootViewController = containerViewController;
		}
        
        /// <summary>
        /// Default factory; a subclass that returns a GaltatiaSideMenuContainerViewController here
        /// is what makes SideMenuContainerViewController non-null.
        /// </summary>
        protected virtual GaltatiaContainerViewController CreateContainerViewController()
        {
            return new GaltatiaContainerViewController();
        }
        #endregion

        #region Tasks and IOS Actions
        protected override void ShowViewController(CCube.IOS.Core.IOSViewController viewController)
        {
        }
        #endregion

        #region User Management Results
        
        /// <summary>
        /// Returns null unless a subclass overrides it, so callers must handle null.
        /// </summary>
        public virtual IUserManager UserManager()
        {
            return null;
        }
        
        public virtual UITableViewSource SideMenuSource()
        {
            return null;
        }
        #endregion
        
        #region Error Handling
        public void ShowError(string title, string message)
        {
            // Shows a UIKit alert with no delegate and a single OK button taken from the shared
            // resources, so nothing is notified when it is dismissed.
            new UIAlertView(title, message, null, Galtatia.Common.Resources.CommonResources.OK).Show();
		}
        #endregion

        #region Navigation
        public static GaltatiaAppDelegate Instance()
		{
		    // Returns null if the application delegate is not a GaltatiaAppDelegate;
		    // GaltatiaBaseViewController reads IOSVersion through this.
		    return UIApplication.SharedApplication.Delegate as GaltatiaAppDelegate;
		}
        
        public virtual void SelectViewController(UIViewController vc)
        {
            // This and the navigation members below forward to the container, which is null until
            // InitialiseUI has run.
            containerViewController.SelectViewController(vc);
        }
        
        public virtual void ShowModalViewController(UIViewController vc, bool animated = true, bool iPhoneAppiniPad = false)
        {
            // Passes SizeF.Empty as the popover size; how an empty size is treated is decided by
            // the container.
            ShowModalViewController(vc, animated, SizeF.Empty, iPhoneAppiniPad);
        }

        public virtual void ShowModalViewController(UIViewController vc, bool animated, SizeF popoverSize, bool iPhoneAppiniPad = false)
        {
            containerViewController.ShowModalViewController(vc, animated, popoverSize, iPhoneAppiniPad);
        }
        
        public virtual void CloseModalViewController(bool iPhoneAppiniPad = false)
        {
            containerViewController.CloseModalViewController(iPhoneAppiniPad);
        }
        
        public UINavigationController NavController
        {
            get
            {
                return containerViewController.NavController;
            }
        }
        
        public UINavigationController ModalNavController
        {
            get
            {
                return containerViewController.ModalNavController;
            }
        }
		#endregion
   
		public override UIWindow Window
		{
			get
			{
				// Null until InitialiseUI creates the window.
				return window;
			}
		}
}
}
