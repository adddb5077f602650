namespace Galtatia.iOS.UI
{
    /// <summary>
    /// Holds the factory that makes the error panels the screens show (set by the application as it starts).
    /// </summary>
    public class ErrorPanelManager
    {
        private static readonly ErrorPanelManager instance = new ErrorPanelManager();

        private ErrorPanelManager()
        {
        }

        public static ErrorPanelManager Instance()
        {
            return instance;
        }

        /// <summary>
        /// Makes the error panel of a screen.
        /// </summary>
        public IErrorPanelFactory ErrorPanelFactory { get; set; }
    }
}
