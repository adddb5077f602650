/*
 * Subclasses the UIKit segmented control so it styles itself in blue or red from bundled images
 * and sizes its width from a fixed per-segment width. The constructor applies divider images,
 * background images and title text attributes for the chosen colour, then subscribes to its own
 * ValueChanged event. Dispose removes that subscription. ResizeWidthToFitSegments reads the
 * current segment count, so it only gives a useful width once segments have been inserted. Each
 * value change removes layer animations from the direct subviews.
 */
using System;
using System.Drawing;

using MonoTouch.Foundation;
using MonoTouch.UIKit;

using Galtatia.iOS.UI;

namespace Grocery.iOS
{
    /// <summary>
    /// The two width fields are read only by ResizeWidthToFitSegments. All styling is pushed into
    /// the base control through its per-state setters during construction, and no styling state is
    /// kept here.
    /// </summary>
    public class GrocerySegmentedControl : UISegmentedControl 
    {
        /// <summary>
        /// This is the width given to each segment when resizing. It is set once in the constructor
        /// and defaults to 157.
        /// </summary>
        private readonly float filterSegementWidth = 0;       
        /// <summary>
        /// This field is never assigned after its initialiser, so it stays 0 and the divider term
        /// drops out of the resize sum.
        /// </summary>
        private readonly float filterDividerWidth = 0;       

        #region INIT 

        /// <summary>
        /// Both parameters are optional, so a bare new GrocerySegmentedControl() is blue with
        /// 157-point segments. The base constructor creates a control with no segments.
        /// </summary>
        public GrocerySegmentedControl (SegmentControlColor segmentControlColorValue = SegmentControlColor.Blue, float filterSegementWidth = 157)
            :base()
        {

            // Styling reads only the colour argument, so it can run before the width field is
            // stored below.
            StyleSegmentControl(segmentControlColorValue);
            
            // This subscription is undone in Dispose when disposing is true.
            ValueChanged += HandleValueChanged;

            // A readonly field can only be assigned here or in its initialiser, so the segment
            // width is fixed for the life of the control; a different width needs a new instance.
            this.filterSegementWidth = filterSegementWidth;     

        }

        /// <summary>
        /// Only an explicit dispose (disposing true) detaches the value-changed handler. The base
        /// disposal runs in both cases, and runs last.
        /// </summary>
        protected override void Dispose (bool disposing)
        {
            if (disposing)
            {                
                ValueChanged -= HandleValueChanged;
            }
            
            base.Dispose(disposing);
        }

        #endregion

        #region PUBLIC

        /// <summary>
        /// The width is segment width times segment count plus one divider between each
        /// neighbouring pair. With the default 157 and 3 segments, that is 157 * 3 + 2 * 0 = 471;
        /// four 100-point segments give 400. With no segments the result is 0. The origin and
        /// height are kept, and only the width changes.
        /// </summary>
        public void ResizeWidthToFitSegments ()
        {
            // Get the final width for the control
            float controlWidth = filterSegementWidth * NumberOfSegments + ((NumberOfSegments - 1) * filterDividerWidth);

            //Update the frame to be the new width for the control
            Frame = new RectangleF(Frame.X, Frame.Y, controlWidth, Frame.Height);
        }

        #endregion

        #region SEGMENT CONTROL STYLING

        /// <summary>
        /// Each colour sets fifteen divider images, three background images and the title text
        /// attributes. Each SetDividerImage call names the state of the segment left of the
        /// divider, then the state of the one on its right. A value matching neither case leaves
        /// the control with its default UIKit look and no custom text attributes.
        /// </summary>
        private void StyleSegmentControl (SegmentControlColor segmentControlColorValue)
        {
            switch (segmentControlColorValue)
            {
                // Only the Disabled-to-Disabled divider uses the none-selected-disabled image. The
                // other fourteen state pairs all share the left-selected divider image.
                case SegmentControlColor.Blue:

                    // Normal -> Normal
                    SetDividerImage (UIImage.FromBundle("Images/SegmentedControl/mySegCtrl-divider-left-selected.png"), 
                                     UIControlState.Normal, 
                                     UIControlState.Normal,
                                     UIBarMetrics.Default);
                    
                    // Disabled -> Disabled
                    SetDividerImage (UIImage.FromBundle("Images/SegmentedControl/mySegCtrl-divider-none-selected-disabled.png"), 
                                     UIControlState.Disabled, 
                                     UIControlState.Disabled,
                                     UIBarMetrics.Default);                                         

                    // Highlighted -> Highlighted
                    SetDividerImage (UIImage.FromBundle("Images/SegmentedControl/mySegCtrl-divider-left-selected.png"), 
                                     UIControlState.Highlighted, 
                                     UIControlState.Highlighted,
                                     UIBarMetrics.Default);
                    
                    // Selected -> Normal             
                    SetDividerImage (UIImage.FromBundle("Images/SegmentedControl/mySegCtrl-divider-left-selected.png"), 
                                     UIControlState.Selected, 
                                     UIControlState.Normal,
                                     UIBarMetrics.Default);

                    // Highlighted -> Normal
                    SetDividerImage (UIImage.FromBundle("Images/SegmentedControl/mySegCtrl-divider-left-selected.png"), 
                                     UIControlState.Highlighted, 
                                     UIControlState.Normal,
                                     UIBarMetrics.Default);
                    
                    // Normal -> Selected
                    SetDividerImage (UIImage.FromBundle("Images/SegmentedControl/mySegCtrl-divider-left-selected.png"), 
                                     UIControlState.Normal, 
                                     UIControlState.Selected,
                                     UIBarMetrics.Default);
                    
                    // Normal -> Highlighted
                    SetDividerImage (UIImage.FromBundle("Images/SegmentedControl/mySegCtrl-divider-left-selected.png"), 
                                     UIControlState.Normal, 
                                     UIControlState.Highlighted,
                                     UIBarMetrics.Default);
                    
                    // Selected -> Disabled
                    SetDividerImage (UIImage.FromBundle("Images/SegmentedControl/mySegCtrl-divider-left-selected.png"), 
                                     UIControlState.Selected, 
                                     UIControlState.Disabled,
                                     UIBarMetrics.Default);
                    
                    // Highlighted -> Disabled
                    SetDividerImage (UIImage.FromBundle("Images/SegmentedControl/mySegCtrl-divider-left-selected.png"), 
                                     UIControlState.Highlighted, 
                                     UIControlState.Disabled,
                                     UIBarMetrics.Default);
                    
                    // Selected -> Highlighted
                    SetDividerImage (UIImage.FromBundle("Images/SegmentedControl/mySegCtrl-divider-left-selected.png"), 
                                     UIControlState.Selected, 
                                     UIControlState.Highlighted,
                                     UIBarMetrics.Default);
                    
                    // Highlighted -> Selected
                    SetDividerImage (UIImage.FromBundle("Images/SegmentedControl/mySegCtrl-divider-left-selected.png"), 
                                     UIControlState.Highlighted, 
                                     UIControlState.Selected,
                                     UIBarMetrics.Default);
                    
                    // Disabled -> Selected
                    SetDividerImage (UIImage.FromBundle("Images/SegmentedControl/mySegCtrl-divider-left-selected.png"), 
                                     UIControlState.Disabled, 
                                     UIControlState.Selected,
                                     UIBarMetrics.Default);

                    // Disabled -> Highlighted
                    SetDividerImage (UIImage.FromBundle("Images/SegmentedControl/mySegCtrl-divider-left-selected.png"), 
                                     UIControlState.Disabled, 
                                     UIControlState.Highlighted,
                                     UIBarMetrics.Default);

                    // Normal -> Disabled
                    SetDividerImage (UIImage.FromBundle("Images/SegmentedControl/mySegCtrl-divider-left-selected.png"), 
                                     UIControlState.Normal, 
                                     UIControlState.Disabled,
                                     UIBarMetrics.Default);

                    // Disabled -> Normal
                    SetDividerImage (UIImage.FromBundle("Images/SegmentedControl/mySegCtrl-divider-left-selected.png"), 
                                     UIControlState.Disabled, 
                                     UIControlState.Normal,
                                     UIBarMetrics.Default);

                    // Set the images
                    ApplyBackgroundImagesWithFileNames ("Images/SegmentedControl/mySegCtrl-normal-bkgd.png", 
                                                        "Images/SegmentedControl/mySegCtrl-selected-bkgd.png", 
                                                        "Images/SegmentedControl/mySegCtrl-disabled-bkgd.png");
                
                    // The passed colour becomes the title colour for unselected segments. Selected
                    // and highlighted titles are white, and disabled titles are grey.
                    ApplyTextAttributesWithColour (UIColorExtensions.GaltatiaSegmentedBlue());

                    break;

                // This case mirrors the blue case using the red-prefixed image names. Again, a
                // separate image is used only for the Disabled-to-Disabled divider.
                case SegmentControlColor.Red:
                    // Normal -> Normal
                    SetDividerImage (UIImage.FromBundle("Images/SegmentedControl/mySegCtrl-red-divider-left-selected.png"), 
                                     UIControlState.Normal, 
                                     UIControlState.Normal,
                                     UIBarMetrics.Default);
                    
                    // Disabled -> Disabled
                    SetDividerImage (UIImage.FromBundle("Images/SegmentedControl/mySegCtrl-red-divider-none-selected-disabled.png"), 
                                     UIControlState.Disabled, 
                                     UIControlState.Disabled,
                                     UIBarMetrics.Default);                                         

                    // Highlighted -> Highlighted
                    SetDividerImage (UIImage.FromBundle("Images/SegmentedControl/mySegCtrl-red-divider-left-selected.png"), 
                                     UIControlState.Highlighted, 
                                     UIControlState.Highlighted,
                                     UIBarMetrics.Default);
                    
                    // Selected -> Normal             
                    SetDividerImage (UIImage.FromBundle("Images/SegmentedControl/mySegCtrl-red-divider-left-selected.png"), 
                                     UIControlState.Selected, 
                                     UIControlState.Normal,
                                     UIBarMetrics.Default);

                    // Highlighted -> Normal
                    SetDividerImage (UIImage.FromBundle("Images/SegmentedControl/mySegCtrl-red-divider-left-selected.png"), 
                                     UIControlState.Highlighted, 
                                     UIControlState.Normal,
                                     UIBarMetrics.Default);
                    
                    // Normal -> Selected
                    SetDividerImage (UIImage.FromBundle("Images/SegmentedControl/mySegCtrl-red-divider-left-selected.png"), 
                                     UIControlState.Normal, 
                                     UIControlState.Selected,
                                     UIBarMetrics.Default);
                    
                    // Normal -> Highlighted
                    SetDividerImage (UIImage.FromBundle("Images/SegmentedControl/mySegCtrl-red-divider-left-selected.png"), 
                                     UIControlState.Normal, 
                                     UIControlState.Highlighted,
                                     UIBarMetrics.Default);
                    
                    // Selected -> Disabled
                    SetDividerImage (UIImage.FromBundle("Images/SegmentedControl/mySegCtrl-red-divider-left-selected.png"), 
                                     UIControlState.Selected, 
                                     UIControlState.Disabled,
                                     UIBarMetrics.Default);
                    
                    // Highlighted -> Disabled
                    SetDividerImage (UIImage.FromBundle("Images/SegmentedControl/mySegCtrl-red-divider-left-selected.png"), 
                                     UIControlState.Highlighted, 
                                     UIControlState.Disabled,
                                     UIBarMetrics.Default);
                    
                    // Selected -> Highlighted
                    SetDividerImage (UIImage.FromBundle("Images/SegmentedControl/mySegCtrl-red-divider-left-selected.png"), 
                                     UIControlState.Selected, 
                                     UIControlState.Highlighted,
                                     UIBarMetrics.Default);
                    
                    // Highlighted -> Selected
                    SetDividerImage (UIImage.FromBundle("Images/SegmentedControl/mySegCtrl-red-divider-left-selected.png"), 
                                     UIControlState.Highlighted, 
                                     UIControlState.Selected,
                                     UIBarMetrics.Default);
                    
                    // Disabled -> Selected
                    SetDividerImage (UIImage.FromBundle("Images/SegmentedControl/mySegCtrl-red-divider-left-selected.png"), 
                                     UIControlState.Disabled, 
                                     UIControlState.Selected,
                                     UIBarMetrics.Default);

                    // Disabled -> Highlighted
                    SetDividerImage (UIImage.FromBundle("Images/SegmentedControl/mySegCtrl-red-divider-left-selected.png"), 
                                     UIControlState.Disabled, 
                                     UIControlState.Highlighted,
                                     UIBarMetrics.Default);

                    // Normal -> Disabled
                    SetDividerImage (UIImage.FromBundle("Images/SegmentedControl/mySegCtrl-red-divider-left-selected.png"), 
                                     UIControlState.Normal, 
                                     UIControlState.Disabled,
                                     UIBarMetrics.Default);

                    // Disabled -> Normal
                    SetDividerImage (UIImage.FromBundle("Images/SegmentedControl/mySegCtrl-red-divider-left-selected.png"), 
                                     UIControlState.Disabled, 
                                     UIControlState.Normal,
                                     UIBarMetrics.Default);

                    // Set the images
                    ApplyBackgroundImagesWithFileNames ("Images/SegmentedControl/mySegCtrl-red-normal-bkgd.png", 
                                                        "Images/SegmentedControl/mySegCtrl-red-selected-bkgd.png", 
                                                        "Images/SegmentedControl/mySegCtrl-red-disabled-bkgd.png");
                    
                    // Unselected segments get red titles, and the white and grey title colours for
                    // the other states are shared with the blue case.
                    ApplyTextAttributesWithColour (UIColorExtensions.GaltatiaRed());
                break;
                
            }
        }
        
        /// <summary>
        /// Registers three attribute sets, one per look, all in 14-point medium weight with the
        /// shadow cleared. The Normal state takes the caller's colour, Selected and Highlighted
        /// share white, and Disabled is always the unavailable grey.
        /// </summary>
        private void ApplyTextAttributesWithColour (UIColor textColour)
        {
			// A separate attributes object is built for each look, so changing one state's colour
			// or font here does not touch the others.
			var normalTextAttributes = new UITextAttributes();

            normalTextAttributes.Font = UIFontExtensions.HelveticaNeueMediumFont(14);
            normalTextAttributes.TextColor = textColour;		
            // A clear shadow colour with a zero offset means no shadow is drawn behind the title
            // text.
            normalTextAttributes.TextShadowColor = UIColor.Clear;
            normalTextAttributes.TextShadowOffset = new UIOffset(0,0);
            
            SetTitleTextAttributes(normalTextAttributes, UIControlState.Normal);

			var selectedTextAttributes = new UITextAttributes();
            
            selectedTextAttributes.Font = UIFontExtensions.HelveticaNeueMediumFont(14);
            selectedTextAttributes.TextColor = UIColor.White;		
            selectedTextAttributes.TextShadowColor = UIColor.Clear;
            selectedTextAttributes.TextShadowOffset = new UIOffset(0,0);
            
            // Selected and Highlighted share the same white attributes, so a segment being pressed
            // already shows the title it will have once selected.
            SetTitleTextAttributes(selectedTextAttributes, UIControlState.Selected);
            SetTitleTextAttributes(selectedTextAttributes, UIControlState.Highlighted);
            
			var disabledTextAttributes = new UITextAttributes();
            
            disabledTextAttributes.Font = UIFontExtensions.HelveticaNeueMediumFont(14);
            // The disabled colour does not depend on the chosen colour, so blue and red controls
            // look the same when disabled.
            disabledTextAttributes.TextColor = UIColorExtensions.GaltatiaUnavailableGrey();
            disabledTextAttributes.TextShadowColor = UIColor.Clear;
            disabledTextAttributes.TextShadowOffset = new UIOffset(0,0);
            
            SetTitleTextAttributes(disabledTextAttributes, UIControlState.Disabled);

        }

        /// <summary>
        /// Loads three bundled images by path and assigns them per state with default bar metrics.
        /// Callers pass paths relative to the app bundle, as the two colour cases do.
        /// </summary>
        private void ApplyBackgroundImagesWithFileNames (string normalBackgroundImageName, string selectedBackgroundImageName, string disabledBackgroundImageName)
        {
            var backgroudImageNormal = UIImage.FromBundle(normalBackgroundImageName);
            
            SetBackgroundImage (backgroudImageNormal, UIControlState.Normal, UIBarMetrics.Default);
            
            var backgroundImageSelected = UIImage.FromBundle(selectedBackgroundImageName);
            
            SetBackgroundImage (backgroundImageSelected, UIControlState.Selected, UIBarMetrics.Default);
            // Highlighted reuses the selected background, which matches the white highlighted
            // title set in ApplyTextAttributesWithColour.
            SetBackgroundImage (backgroundImageSelected, UIControlState.Highlighted, UIBarMetrics.Default);
            
            var backgroundImageDisabled = UIImage.FromBundle(disabledBackgroundImageName);
            
            // The disabled background is the only image here that is tied to a single state.
            SetBackgroundImage (backgroundImageDisabled, UIControlState.Disabled, UIBarMetrics.Default);
        }

        #endregion

        #region EVENTS

        /// <summary>
        /// Runs on every ValueChanged. Removing all layer animations from each subview makes the
        /// new selection appear at once instead of animating.
        /// </summary>
        void HandleValueChanged (object sender, EventArgs e)
        {
            if (Subviews != null)
            {
                // The Subviews array is read on each event, so segments added after construction
                // are also covered.
                for (int index = 0; index < Subviews.Length; index++)
                {
                    var subView = Subviews[index];
                    
                    // Only each direct subview's own layer is cleared. Animations on nested views
                    // or their sublayers are not touched.
                    subView.Layer.RemoveAllAnimations();
                }
            }
        }

        #endregion

    }
}
