/*
 * Slides a header view up out of sight as a scroll view scrolls down, and back as it scrolls up.
 * The scroll view's frame grows or shrinks so its top stays against the header's bottom. The owner
 * must call ViewScrolled with the new content offset on each scroll. The helper compares that
 * offset with the one it stored on the previous call. After Dispose both view references are null,
 * and ViewScrolled does nothing.
 */
using System;
using System.Drawing;
using MonoTouch.UIKit;
using Galtatia.iOS.UI;

namespace Grocery.iOS
{
    public class AutoHideScrollHelper : IDisposable
    {
        private UIScrollView scrollView;
        private UIView viewToHide;
        /// <summary>
        /// The content offset seen at the end of the previous ViewScrolled call. It is used to work
        /// out the scroll delta.
        /// </summary>
        private float lastOffset = 0;
        private float scrollSpace = 0;
        /// <summary>
        /// Set once the header has been moved. It makes the no-room branch restore the layout just
        /// once.
        /// </summary>
        private bool needsReset = false;

        public AutoHideScrollHelper(UIScrollView containingScrollView, UIView childViewToHide)
        {
            scrollView = containingScrollView;
            viewToHide = childViewToHide;

            scrollSpace = scrollView.ContentSize.Height - scrollView.Frame.Height - 2 * viewToHide.Frame.Height;
        }

        public void Dispose()
        {
            viewToHide = null;
            scrollView = null;
        }

        public void ViewScrolled(float newOffset)
        {
            if(scrollView != null && viewToHide != null)
            {
                // Remaining scrollable room once the header's height is taken off twice and its
                // current top is subtracted. Because the top is zero or negative, the room grows
                // as the header slides up. When there is no room, the header is reset instead of
                // moved.
                float space = scrollView.ContentSize.Height - scrollView.Frame.Height - 2 * viewToHide.Frame.Height - viewToHide.Frame.Top;

                if(space > 0)
                {
                    needsReset = true;

                    // Positive when scrolling down. For example, going from offset 20 to 30 gives
                    // a diff of 10.
                    float diff = -(lastOffset - newOffset);

                    if(diff != 0)
                    {
                        bool shouldShrink = false;

                        // Moves the header up by diff, then clamps its Y between minus its height
                        // (fully hidden) and 0 (fully shown). For a 44-point header at Y 0, a diff
                        // of 10 gives -10, and a later diff of 50 clamps to -44.
                        RectangleF tempFrame = new RectangleF(viewToHide.Frame.X, viewToHide.Frame.Y - diff, viewToHide.Frame.Width, viewToHide.Frame.Height);

                        if(tempFrame.Y < -viewToHide.Frame.Height)
                            tempFrame.Y = -viewToHide.Frame.Height;

                        if(tempFrame.Y > 0)
                            tempFrame.Y = 0;

                        if(viewToHide.Frame.Y != tempFrame.Y)
                        {
                            // Downward moves happen only while the header is not fully hidden and
                            // the content is past the top. Upward moves happen only while the
                            // header is partly hidden and the content has not reached the bottom.
                            if(diff > 0 && viewToHide.Frame.Top > -viewToHide.Frame.Height && scrollView.ContentOffset.Y > 0)
                            {
                                shouldShrink = true;
                            }
                            else if (diff < 0 && viewToHide.Frame.Top < 0 && scrollView.ContentOffset.Y < scrollView.ContentSize.Height - scrollView.Frame.Height)
                            {
                                shouldShrink = true;
                            }

                            if(shouldShrink)
                            {
                                viewToHide.Frame = tempFrame;
                                
                                // Keeps the scroll view's bottom edge fixed and moves its top to
                                // the header's new bottom.
                                scrollView.Frame = new RectangleF(scrollView.Frame.X, tempFrame.Bottom, scrollView.Frame.Width, scrollView.Frame.Bottom-tempFrame.Bottom);

                                // Takes the header's movement off the content offset so the
                                // content does not appear to jump by diff.
                                if (scrollView.ContentOffset.Y != 0)
                                    scrollView.ContentOffset = new PointF(scrollView.ContentOffset.X, scrollView.ContentOffset.Y - diff);

                            }
                        }
                    }
                }
                else
                {
                    if(needsReset)
                    {
                        needsReset = false;

                        float originalHeight = viewToHide.Frame.Height;
                        // Puts the header back at the origin and the scroll view directly below
                        // it, keeping the scroll view's bottom edge where it was.
                        float scrollVHeight = scrollView.Frame.Bottom - originalHeight;

                        viewToHide.Frame = new RectangleF(0, 0, viewToHide.Frame.Width, viewToHide.Frame.Height);
                        scrollView.Frame = new RectangleF(0, originalHeight, scrollView.Frame.Width, scrollVHeight);
                    }
                }

                lastOffset = scrollView.ContentOffset.Y;
            }
        }
    }
}
