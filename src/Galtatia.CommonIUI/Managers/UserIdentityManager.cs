/*
 * Holds the shared identity configuration in a lazily created single UserIdentityManager. That
 * instance carries action hooks for sign-in, the registration check and registration, plus
 * tracking hooks and a set of UI option flags. The tracking hooks start as the Default
 * implementations defined here. Each of those only writes an Information message to the core
 * logger under the Registration or Identity log type. Assigning other implementations to the
 * public fields replaces them.
 */
using System;

using Galtatia.Common.Managers;

namespace Galtatia.Common.Managers
{
    /// <summary>
    /// Has no members of its own; SigninResponseData derives from it to add fields.
    /// </summary>
    public class UserIdentityResponseData
    {
        public UserIdentityResponseData()
        {
        }
    }
	
    public class UserIdentityManager
    {
		/// <summary>
		/// Created on the first call to Instance and reused on every later call.
		/// </summary>
		private static UserIdentityManager instance;
		
		/// <summary>
		/// These three action hooks start null, as nothing in this class assigns them.
		/// </summary>
		public IUserIdentityAction SigninActions;
        public IUserIdentityAction RegistrationCheckActions;
        public IUserIdentityAction RegisterActions;

        public ISigninTracking SigninTracking;
        public IRegistrationTracking RegistrationTracking;

		
		/// <summary>
		/// Created in the constructor with the field defaults declared in UserIdentityOptions.
		/// </summary>
		public UserIdentityOptions UserIdentityOptions;

		/// <summary>
		/// Private, so Instance is the only way to obtain one.
		/// </summary>
		private UserIdentityManager()
		{
			this.UserIdentityOptions = new UserIdentityOptions();

			// Create some default trackers - can be over-ridden by assignment
			SigninTracking = new DefaultSigninTracking();
            RegistrationTracking = new DefaultRegistrationTracking();
		}

		public static UserIdentityManager Instance()
		{
			if (instance == null)
			{
				instance = new UserIdentityManager();
			}
			return instance;
		}
    }

    /// <summary>
    /// Defaults are HideCustomerServicesButton true, HideRegister false, AutoCloseOnLogin true,
    /// AutoSignIn false and ShowErrorPanel true; ClubcardProvided is false because it has no
    /// initializer.
    /// </summary>
    public class UserIdentityOptions
    {
       public bool ClubcardProvided;
       public bool HideCustomerServicesButton = true; 
       public bool HideRegister = false;
	   public bool AutoCloseOnLogin = true;
	   public bool AutoSignIn= false;
	   public bool ShowErrorPanel = true;
    }

    /// <summary>
    /// Each method logs a message naming itself at Information level under the Registration log
    /// type. The message also carries any step number or text passed in.
    /// </summary>
    public class DefaultRegistrationTracking : IRegistrationTracking
    {
        public DefaultRegistrationTracking()
        {
        }

        public void RegistrationOpened(int step)
        {
            CCube.Core.Common.CoreContext.CoreContextManager.Logger.LogMessage(
                CCube.Core.Logger.LogTypes.Registration, CCube.Core.Logger.LogLevels.Information,
                "DefaultRegistrationTracking.RegistrationOpened " + step);
        }

        public void RegistrationAttempt(int step)
        {
            CCube.Core.Common.CoreContext.CoreContextManager.Logger.LogMessage(
                CCube.Core.Logger.LogTypes.Registration, CCube.Core.Logger.LogLevels.Information,
                "DefaultRegistrationTracking.RegistrationAttempt " + step);
        }

        public void RegistrationSuccess(int step)
        {
            CCube.Core.Common.CoreContext.CoreContextManager.Logger.LogMessage(
                CCube.Core.Logger.LogTypes.Registration, CCube.Core.Logger.LogLevels.Information,
                "DefaultRegistrationTracking.RegistrationSuccess " + step);
        }

        /// <summary>
        /// Only step and errorInfo go into the message; the numeric error code is not included.
        /// </summary>
        public void RegistrationFailed(int step, int error, string errorInfo)
        {
            CCube.Core.Common.CoreContext.CoreContextManager.Logger.LogMessage(
                CCube.Core.Logger.LogTypes.Registration, CCube.Core.Logger.LogLevels.Information,
                "DefaultRegistrationTracking.RegistrationFailed " + step + " " + errorInfo);
        }

        public void AlreadyRegistered()
        {
            CCube.Core.Common.CoreContext.CoreContextManager.Logger.LogMessage(
                CCube.Core.Logger.LogTypes.Registration, CCube.Core.Logger.LogLevels.Information,
                "DefaultRegistrationTracking.AlreadyRegistered");
        }

        /// <summary>
        /// The scanned value is written into the log message text as given.
        /// </summary>
        public void ClubcardScanned(String clubcard)
        {
            CCube.Core.Common.CoreContext.CoreContextManager.Logger.LogMessage(
                CCube.Core.Logger.LogTypes.Registration, CCube.Core.Logger.LogLevels.Information,
                "DefaultRegistrationTracking.ClubcardScanned " + clubcard);
        }

        public void RegistrationCancelled()
        {
            CCube.Core.Common.CoreContext.CoreContextManager.Logger.LogMessage(
                CCube.Core.Logger.LogTypes.Registration, CCube.Core.Logger.LogLevels.Information,
                "DefaultRegistrationTracking.RegistrationCancelled");
        }

        /// <summary>
        /// Logs under the prefix "MyStoreRegistrationTracking.InvalidField", not the
        /// DefaultRegistrationTracking prefix used by the other methods.
        /// </summary>
        public void InvalidField(String fieldName)
        {
            CCube.Core.Common.CoreContext.CoreContextManager.Logger.LogMessage(
                CCube.Core.Logger.LogTypes.Registration, CCube.Core.Logger.LogLevels.Information,
                "MyStoreRegistrationTracking.InvalidField " + fieldName);
        }
    }

    /// <summary>
    /// Follows the same logging pattern for sign-in events, under the Identity log type at
    /// Information level.
    /// </summary>
    public class DefaultSigninTracking :  ISigninTracking
    {
        public DefaultSigninTracking()
        {
        }

        public void SigninOpened()
        {
            CCube.Core.Common.CoreContext.CoreContextManager.Logger.LogMessage(
                CCube.Core.Logger.LogTypes.Identity, CCube.Core.Logger.LogLevels.Information,
                "DefaultSigninTracking.SigninOpened");
        }

        public void SigninAttempt()
        {
            CCube.Core.Common.CoreContext.CoreContextManager.Logger.LogMessage(
                CCube.Core.Logger.LogTypes.Identity, CCube.Core.Logger.LogLevels.Information,
                "DefaultSigninTracking.SigninAttempt");
        }
    
		public void Register()
		{
			CCube.Core.Common.CoreContext.CoreContextManager.Logger.LogMessage(
				  CCube.Core.Logger.LogTypes.Identity, CCube.Core.Logger.LogLevels.Information,
				  "DefaultSigninTracking.Register");
		}

		public void ForgottenPassword()
		{
			CCube.Core.Common.CoreContext.CoreContextManager.Logger.LogMessage(
				CCube.Core.Logger.LogTypes.Identity, CCube.Core.Logger.LogLevels.Information,
				"DefaultSigninTracking.ForgottenPassword");
		}

		public void SignInCancelled()
		{
			CCube.Core.Common.CoreContext.CoreContextManager.Logger.LogMessage(
				CCube.Core.Logger.LogTypes.Identity, CCube.Core.Logger.LogLevels.Information,
				"DefaultSigninTracking.SignInCancelled");
		}

		public void SigninSuccess()
		{
			CCube.Core.Common.CoreContext.CoreContextManager.Logger.LogMessage(
				CCube.Core.Logger.LogTypes.Identity, CCube.Core.Logger.LogLevels.Information,
				"DefaultSigninTracking.SigninSuccess");
		}

		/// <summary>
		/// Logs only the event name; error and errorDescription are not written.
		/// </summary>
		public void SigninFailed(int error, string errorDescription)
		{
			CCube.Core.Common.CoreContext.CoreContextManager.Logger.LogMessage(
				CCube.Core.Logger.LogTypes.Identity, CCube.Core.Logger.LogLevels.Information,
				"DefaultSigninTracking.SigninFailed");
		}
    }
}
