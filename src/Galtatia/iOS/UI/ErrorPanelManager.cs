namespace Galtatia.iOS.UI
{
	/// <summary>
	/// Holds the factory that makes the error panel a screen shows at its top (set by the application as it starts).
	/// </summary>
	public class ErrorPanelManager
	{
		private static readonly ErrorPanelManager instance = new ErrorPanelManager();

		public static ErrorPanelManager Instance()
		{
			return instance;
		}

		public IErrorPanelFactory ErrorPanelFactory { get; set; }
	}
}
