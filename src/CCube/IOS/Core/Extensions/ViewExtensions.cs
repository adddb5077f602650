using MonoTouch.Foundation;
using MonoTouch.ObjCRuntime;
using MonoTouch.UIKit;

namespace CCube.IOS.Core.Extensions
{
    /// <summary>
    /// View helpers.
    /// </summary>
    public static class ViewExtensions
    {
        /// <summary>
        /// Loads the nib <paramref name="nibName"/> from the main bundle and returns its first view.
        /// </summary>
        /// <returns>The nib's first top-level view, or null when the nib holds none.</returns>
        /// <param name="nibName">The nib's name.</param>
        /// <param name="parentView">The view the loaded view is meant for; the caller adds it there.</param>
        public static UIView LoadViewFromNib(this string nibName, UIView parentView = null)
        {
            NSArray objects = NSBundle.MainBundle.LoadNib(nibName, null, null);
            if (objects == null || objects.Count == 0)
            {
                return null;
            }
            return Runtime.GetNSObject(objects.ValueAt(0)) as UIView;
        }

        /// <summary>
        /// Loads the nib <paramref name="nibName"/> from the main bundle, for <paramref name="view"/>, and returns its first view.
        /// </summary>
        /// <returns>The nib's first top-level view, or null when the nib holds none.</returns>
        /// <param name="view">The view (a table, a screen's view) the loaded view is for; the caller adds it there.</param>
        /// <param name="nibName">The nib's name.</param>
        /// <param name="parentView">The view the loaded view is meant for.</param>
        public static UIView LoadViewFromNib(this UIView view, string nibName, UIView parentView = null)
        {
            return LoadViewFromNib(nibName, parentView ?? view);
        }
    }
}
