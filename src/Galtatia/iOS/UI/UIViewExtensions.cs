/*
 * Adds UIView helpers for loading a view from a nib, removing subviews, capturing a view as an
 * image and setting accessibility strings by sending Objective-C messages directly.
 */
using System;
using System.Collections.Generic;
using MonoTouch.UIKit;
using MonoTouch.Foundation;
using MonoTouch.ObjCRuntime;

namespace Galtatia.iOS.UI
{
    public static class UIViewExtensions
    {
        public static UIView LoadViewFromNib(string nibName, UIView parent)
        {
            // The parent is passed as the nib's owner; the first top-level object is returned, or
            // null if it is not a UIView.
            NSArray views = NSBundle.MainBundle.LoadNib(nibName, parent, null);
            return Runtime.GetNSObject(views.ValueAt(0)) as UIView;
        }

        public static void RemoveAllSubViews(this UIView view)
        {
            // Subviews is read again on each pass because each removal shrinks it; an empty view
            // exits at once.
            while (view.Subviews.Length > 0)
            {
                view.Subviews[0].RemoveFromSuperview();
            }
        }

        public static void RemoveAllSubViews(this UIView view, Type className)
        {
            List<UIView> viewsToRemove = new List<UIView>();
            for (int i = 0; i < view.Subviews.Length; i++)
            {
                // Exact type match, so subclasses of className are kept. Matches are collected
                // first so that removing them cannot disturb the index-based scan.
                if (view.Subviews[i].GetType() == className)
                {
                    viewsToRemove.Add(view.Subviews[i]);
                }
            }

            while (viewsToRemove.Count > 0)
            {
                viewsToRemove[0].RemoveFromSuperview();
                viewsToRemove.RemoveAt(0);
            }
        }

        public static UIImage CreateImageFromView(this UIView viewToCapture)
        {
            // BeginImageContext renders at scale 1, so the image has the view's bounds size in
            // pixels; the context is ended before returning.
            UIGraphics.BeginImageContext(viewToCapture.Bounds.Size);
            viewToCapture.Layer.RenderInContext(UIGraphics.GetCurrentContext());
            UIImage lImage = UIGraphics.GetImageFromCurrentImageContext();
            UIGraphics.EndImageContext();
            return lImage;
        }

        public static void SetAccessibilityId(this UIView view, string accessibilityId)
        {
            NSObject target = view;
            NSString idString = new NSString(accessibilityId);
            // Calls the selector directly on the native handle, then disposes the temporary
            // NSString once the message has been sent.
            Messaging.void_objc_msgSend_IntPtr(target.Handle, Selector.GetHandle("setAccessibilityIdentifier:"), idString.Handle);
            idString.Dispose();
        }

        public static void SetAccessibilityId(this UITabBarItem view, string accessibilityId)
        {
            NSObject target = view;
            NSString idString = new NSString(accessibilityId);
            // Same mechanism, but this overload sends setAccessibilityLabel: to the tab bar item.
            Messaging.void_objc_msgSend_IntPtr(target.Handle, Selector.GetHandle("setAccessibilityLabel:"), idString.Handle);
            idString.Dispose();
        }
    }
}
