/*
 * Plain cell with a clear background and no selection highlight. Init adds a ValidatedTextField
 * directly onto the cell, not into its ContentView.
 */
using MonoTouch.UIKit;
using MonoTouch.Foundation;

namespace Galtatia.iOS.UI
{
	public class ValidatedRegistrationCell : UITableViewCell
	{
		public const int CellHeight = 53;
		public ValidatedTextField TextField;
		
		public ValidatedRegistrationCell ()
		{
            SelectionStyle = UITableViewCellSelectionStyle.None ;
		}
		
		public void Init(ValidatedTextField textField)
		{
			TextField = textField;
			AddSubview(textField);
            BackgroundColor = UIColor.Clear;
		}
	}
}
