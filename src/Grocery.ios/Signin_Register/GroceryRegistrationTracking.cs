/*
 * Reports each stage of registration to analytics, the log and the status bar. Opening records a
 * "Register" page view. An attempt turns the status-bar activity indicator on, and success and
 * failure both turn it off, so each attempt must end in one of them or the indicator stays on.
 * Every method writes a verbose debug log line. Cancelling also tells the app delegate that
 * sign-in or registration was cancelled.
 */
using CCube.Core.Common.CoreContext;
using CCube.Core.Logger;
using Grocery.Common;
using Galtatia.Common.Managers;

namespace Grocery.iOS
{
    public class GroceryRegistrationTracking : IRegistrationTracking
    {
        public GroceryRegistrationTracking()
        {
        }

        public void RegistrationOpened(int step)
        {
            GroceryIOC.Resolve<IAnalyticsController>().TrackPageName("Register", false);

            // The step number is appended to the message text; for step 2 the line ends in
            // "RegistrationOpened 2".
            CoreContextManager.Logger.LogMessage(LogTypes.Debug, LogLevels.Verbose, "DefaultRegistrationTracking.RegistrationOpened " + step);
        }
        public void RegistrationAttempt(int step)
        {
            AppDelegate.Instance().ShowActivityIndicatorInStatusBar(true);
            CoreContextManager.Logger.LogMessage(LogTypes.Debug, LogLevels.Verbose, "DefaultRegistrationTracking.RegistrationAttempt " + step);
        }
        public void RegistrationSuccess(int step)
        {
            AppDelegate.Instance().ShowActivityIndicatorInStatusBar(false);
            CoreContextManager.Logger.LogMessage(LogTypes.Debug, LogLevels.Verbose, "DefaultRegistrationTracking.RegistrationSuccess " + step);
        }
        public void RegistrationFailed(int step, int error, string errorInfo)
        {
            AppDelegate.Instance().ShowActivityIndicatorInStatusBar(false);
            // Only the step and errorInfo reach the log; the numeric error code is not used here.
            CoreContextManager.Logger.LogMessage(LogTypes.Debug, LogLevels.Verbose, "DefaultRegistrationTracking.RegistrationFailed " + step + " " + errorInfo);
        }

        public void AlreadyRegistered()
        {
            CoreContextManager.Logger.LogMessage(LogTypes.Debug, LogLevels.Verbose, "DefaultRegistrationTracking.AlreadyRegistered");
        }

        public void ClubcardScanned(string clubcard)
        {
            // The scanned card value is written into the log text exactly as given.
            CoreContextManager.Logger.LogMessage(LogTypes.Debug, LogLevels.Verbose, "DefaultRegistrationTracking.ClubcardScanned " + clubcard);
        }

        public void RegistrationCancelled()
        {
            CoreContextManager.Logger.LogMessage(LogTypes.Debug, LogLevels.Verbose, "DefaultRegistrationTracking.RegistrationCancelled");
            // The cancellation is logged before the app delegate is told about it.
            AppDelegate.Instance().SignInRegisterCancelled();
        }

        public void InvalidField(string fieldName)
        {
            CoreContextManager.Logger.LogMessage(LogTypes.Debug, LogLevels.Verbose, "DefaultRegistrationTracking.InvalidField " + fieldName);
        }
    }
}
