/*
 * Reports each stage of sign-in to analytics, the log and the status bar. Opening records a "Sign
 * in" page view. An attempt switches the status-bar activity indicator on, and success or failure
 * switches it off; a failure also sends its error description to analytics. Every method writes a
 * verbose debug line. Cancelling also notifies the app delegate.
 */
using CCube.Core.Common.CoreContext;
using CCube.Core.Logger;
using Grocery.Common;
using Galtatia.Common.Managers;

namespace Grocery.iOS
{
    public class GrocerySigninTracking : ISigninTracking
    {
        public GrocerySigninTracking()
        {
        }

        public void SigninOpened()
        {
            GroceryIOC.Resolve<IAnalyticsController>().TrackPageName("Sign in", false);
            CoreContextManager.Logger.LogMessage(LogTypes.Debug, LogLevels.Verbose, "DefaultSigninTracking.SigninOpened");
        }
        public void SigninAttempt()
        {
            AppDelegate.Instance().ShowActivityIndicatorInStatusBar(true);
            CoreContextManager.Logger.LogMessage(LogTypes.Debug, LogLevels.Verbose, "DefaultSigninTracking.SigninAttempt");
        }
        /// <summary>
        /// Register and ForgottenPassword only log; neither changes the screen.
        /// </summary>
        public void Register()
        {
            CoreContextManager.Logger.LogMessage(LogTypes.Debug, LogLevels.Verbose, "DefaultSigninTracking.Register");
        }
        public void ForgottenPassword()
        {
            CoreContextManager.Logger.LogMessage(LogTypes.Debug, LogLevels.Verbose, "DefaultSigninTracking.ForgottenPassword");
        }
        public void SignInCancelled()
        {
            CoreContextManager.Logger.LogMessage(LogTypes.Debug, LogLevels.Verbose, "DefaultSigninTracking.SignInCancelled");
            // Logged first, then the app delegate is told that sign-in or registration was
            // cancelled.
            AppDelegate.Instance().SignInRegisterCancelled();
        }
        public void SigninSuccess()
        {
            AppDelegate.Instance().ShowActivityIndicatorInStatusBar(false);
            CoreContextManager.Logger.LogMessage(LogTypes.Debug, LogLevels.Verbose, "DefaultSigninTracking.SigninSuccess");
        }
        public void SigninFailed(int error, string errorDescription)
        {
            AppDelegate.Instance().ShowActivityIndicatorInStatusBar(false);
            GroceryIOC.Resolve<IAnalyticsController>().TrackError(errorDescription);
            // The log line carries neither the error code nor the description; only analytics
            // receives the description.
            CoreContextManager.Logger.LogMessage(LogTypes.Debug, LogLevels.Verbose, "DefaultSigninTracking.SigninFailed");
        }
    }
}
