using System;
using System.Drawing;
using MonoTouch.UIKit;

namespace Galtatia.iOS.UI
{
    /// <summary>
    /// The bar above the keyboard of a form's text field: Previous and Next move between the form's fields, Done closes the keyboard.
    /// </summary>
    public class KeyboardToolbarView : UIToolbar
    {
        private const float ToolbarHeight = 44f;

        public KeyboardToolbarView(UITextField textField, EventHandler previousHandler, EventHandler nextHandler)
            : base(new RectangleF(0, 0, UIScreen.MainScreen.Bounds.Width, ToolbarHeight))
        {
            UIBarButtonItem previous = new UIBarButtonItem("Previous", UIBarButtonItemStyle.Bordered, previousHandler);
            UIBarButtonItem next = new UIBarButtonItem("Next", UIBarButtonItemStyle.Bordered, nextHandler);
            UIBarButtonItem done = new UIBarButtonItem("Done", UIBarButtonItemStyle.Done, (sender, e) => textField.ResignFirstResponder());
            SetItems(new UIBarButtonItem[] { previous, next, done }, false);
        }

        /// <summary>
        /// Shows a toolbar above the keyboard of <paramref name="textField"/>.
        /// </summary>
        /// <param name="textField">The form's text field.</param>
        /// <param name="previousHandler">Moves to the form's previous field.</param>
        /// <param name="nextHandler">Moves to the form's next field.</param>
        public static void AttachToolbar(UITextField textField, EventHandler previousHandler, EventHandler nextHandler)
        {
            textField.InputAccessoryView = new KeyboardToolbarView(textField, previousHandler, nextHandler);
        }
    }
}
