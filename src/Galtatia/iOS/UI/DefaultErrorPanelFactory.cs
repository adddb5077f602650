using System.Drawing;
using MonoTouch.UIKit;

namespace Galtatia.iOS.UI
{
	/// <summary>
	/// Makes the error panel a screen shows at its top (see GaltatiaBaseViewController.ShowErrorPanelWithMessage):
	/// an ErrorPanelView as wide as the screen. The application sets it on ErrorPanelManager as it starts.
	/// </summary>
	public class DefaultErrorPanelFactory : IErrorPanelFactory
	{
		private const float PanelHeight = 30f;

		public BaseErrorPanelView CreateErrorPanel (UIView parent)
		{
			float width = parent != null ? parent.Bounds.Width : UIScreen.MainScreen.Bounds.Width;
			return new ErrorPanelView (new RectangleF (0, 0, width, PanelHeight));
		}
	}
}
