/*
 * Declares a factory that builds an error panel view for a given parent view.
 */
using MonoTouch.UIKit;

namespace Galtatia.iOS.UI
{
	public interface IErrorPanelFactory
	{
		BaseErrorPanelView CreateErrorPanel(UIView parent);
	}
}
