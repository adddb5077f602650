/*
 * Lets the user write or change a short note, capped at 50 characters, on one basket line item,
 * and sends it to the basket controller when the right-hand button is tapped. ViewDidLoad lays out
 * the nib views and pre-fills the text view with the item's existing note. It also adds a
 * placeholder label and a character counter as subviews of the text view. Each text change
 * recomputes whether the button is enabled, its title and the ButtonState that the analytics call
 * reads later. Tapping the button shows a progress overlay and calls PickerNote. The overlay is
 * removed and the modal closed when the basket controller raises BasketItemsUpdated, which is
 * subscribed only between ViewWillAppear and ViewWillDisappear.
 */
using System;
using System.Linq;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using CCube.Grocery.Entity.Tactical;
using System.Drawing;
using Grocery.Common;
using Grocery.Resources;
using CCube.Core.ActionVOs;
using Galtatia.iOS.UI;
using CCube.IOS.Core.Extensions;

namespace Grocery.iOS
{
    public partial class PickernoteViewController : GaltatiaModalViewController
	{
        /// <summary>
        /// Single limit shared by the typing filter, the truncation of an existing note and the
        /// counter text, so changing it here changes all three.
        /// </summary>
        static int characterLength = 50;
		/// <summary>
		/// Only stores the item, because the nib outlets are not loaded yet; all view setup waits
		/// for ViewDidLoad.
		/// </summary>
		public PickernoteViewController (BasketLineItemEntity Product) : base ("PickernoteViewController", null)
		{
			this.product = Product;
		}
        private UIButton applyButton;
        private UILabel totalCharacterLabel;
        private UILabel placeHolderLabel;
        private BasketLineItemEntity product;
        private enum PickerNoteButtonState
        {
            AddNote = 0,
            SaveNote = 1,
            DeleteNote = 2
        };
        /// <summary>
        /// Changed only by HandleEditingChanged and read by HandleApplyPressed to choose the
        /// analytics flag.
        /// </summary>
        private PickerNoteButtonState ButtonState = PickerNoteButtonState.AddNote;
        /// <summary>
        /// Guards ShowProgress so that repeated show calls add only one overlay and repeated hide
        /// calls don't dispose it twice.
        /// </summary>
        private bool showingProgress = false;
        private GroceryProgressView progressView;

        public override void DidReceiveMemoryWarning()
        {
            // Releases the view if it doesn't have a superview.
            base.DidReceiveMemoryWarning();

            // Release any cached data, images, etc that aren't in use.
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            this.Title = GroceryResources.Avocado_AddPickerNote_Text;
            // Perform any additional setup after loading the view, typically from a nib.

            RectangleF frame_productName = this.productName.Frame;
            RectangleF frame_pickerNoteTitle = this.pickerNoteTitle.Frame;
            RectangleF frame_dividerView = this.dividerView.Frame;
            RectangleF frame_pickerNoteTextView = this.pickerNoteTextView.Frame;

            //to check the productName frame
            var maxSize = this.View.StringSize(this.product.Name, UIFontExtensions.HelveticaNeueMediumFont(16f));
            // A name wider than 256 points in 16pt medium font gets 20 more points of label
            // height, and the three views below move down by 20. For example, a 300-point-wide
            // name leaves the title, divider and text view each 20 points lower.
            if (maxSize.Width > 256f)
            {
                frame_productName.Height = this.productName.Frame.Height + 20f;
                frame_pickerNoteTitle.Y = this.pickerNoteTitle.Frame.Y + 20f;
                frame_dividerView.Y = this.dividerView.Frame.Y + 20f;
                frame_pickerNoteTextView.Y = this.pickerNoteTextView.Frame.Y + 20f;

                // RectangleF is a value type, so the edited copies take effect only once they are
                // assigned back to each view's Frame.
                this.productName.Frame = frame_productName;
                this.pickerNoteTitle.Frame = frame_pickerNoteTitle;
                this.dividerView.Frame = frame_dividerView;
                this.pickerNoteTextView.Frame = frame_pickerNoteTextView;
            }

            this.productName.Text = this.product.Name;
            this.pickerNoteTitle.Text = GroceryResources.Avocado_PickerNoteInstruction_Text;

            // add save button
            this.applyButton = GaltatiaButtonExtensions.GaltatiaBlueButton (GroceryResources.Save_Buttontitle, new SizeF (55, 30f));
            this.applyButton.TitleLabel.Font = UIFontExtensions.HelveticaNeueMediumFont (14f);
            this.applyButton.TouchUpInside += HandleApplyPressed;
            SetRightButton (this.applyButton);
            // The button starts disabled and is enabled by HandleEditingChanged only once the text
            // differs from the stored note.
            this.applyButton.Enabled = false;

            this.pickerNoteTextView.BecomeFirstResponder ();
            // Computes the length the text would have after the edit: the current length, plus the
            // inserted text, minus the replaced range. With 48 characters, pasting 5 over a
            // 2-character selection gives 51, so the whole paste is refused rather than trimmed.
            this.pickerNoteTextView.ShouldChangeText = delegate (UITextView textField, NSRange range, string replacementString) {
                int newLength = textField.Text.Length + replacementString.Length - range.Length;
                return newLength <= PickernoteViewController.characterLength;
            };
            var frame = this.pickerNoteTextView.Frame;
            // Leaves 284 points between the bottom of the text view and the bottom of the window.
            // For example, a 568-point window and Y of 100 give a height of 568 - 100 - 216 - 68 =
            // 184.
            frame.Height = AppDelegate.Instance().Window.Bounds.Height - frame.Y - 216f - 68f;
            this.pickerNoteTextView.Frame = frame;

            String noteString = product.NoteForPersonalShopper;
            // A stored note longer than the limit is cut to its first 50 characters so the text
            // view starts within the limit that typing enforces.
            if (!String.IsNullOrEmpty(noteString) && noteString.Length > PickernoteViewController.characterLength)
            {
                noteString = noteString.Substring(0,PickernoteViewController.characterLength);
            }
            this.pickerNoteTextView.Text = noteString;
            this.pickerNoteTextView.AutocapitalizationType = UITextAutocapitalizationType.Sentences;
            this.pickerNoteTextView.AutocorrectionType = UITextAutocorrectionType.No;

            // Subscribed only after the initial Text is set, so the placeholder and counter for
            // the starting text are set up explicitly below.
            this.pickerNoteTextView.Changed += HandleEditingChanged;
            this.pickerNoteTextView.BackgroundColor = UIColor.Clear;
            // Add hint label

            placeHolderLabel = new UILabel();
            // The placeholder's left inset is 10 points below iOS 7 and 5 points from iOS 7 on.
            if (AppDelegate.Instance().IOSVersion < 7)
            {
                placeHolderLabel.Frame = new RectangleF(10f, 1f, 243f, 30f);
            }
            else
            {
                placeHolderLabel.Frame = new RectangleF(5f, 1f, 243f, 30f);
            }

            placeHolderLabel.Text = GroceryResources.Avocado_PickerNoteHintText;
            placeHolderLabel.BackgroundColor = UIColor.Clear;
            placeHolderLabel.TextColor = UIColorExtensions.GaltatiaTimeGrey();
            placeHolderLabel.Font = UIFontExtensions.HelveticaNeueRegularFont(15f);
            this.pickerNoteTextView.AddSubview(placeHolderLabel);

            // Character count
            totalCharacterLabel = new UILabel();
            
            // Uses the height set from the window a few lines up, so the counter sits 23 points
            // above the text view's bottom edge and its right-aligned text ends at x 304.
            totalCharacterLabel.Frame = new RectangleF(204f, frame.Height - 23f, 100f, 15f);
            totalCharacterLabel.Font = UIFontExtensions.HelveticaNeueRegularFont(13f);
            totalCharacterLabel.TextColor = UIColorExtensions.GaltatiaTimeGrey();
            totalCharacterLabel.TextAlignment = UITextAlignment.Right;
            totalCharacterLabel.BackgroundColor = UIColor.Clear;
            this.pickerNoteTextView.AddSubview(totalCharacterLabel);
            if (product.NoteForPersonalShopper.Equals(string.Empty))
            {
                placeHolderLabel.Hidden = false;
            }
            else
            {
                placeHolderLabel.Hidden = true;
            }

            // Counts the possibly truncated note, so a 12-character note shows "12/50 characters".
            TotalCharacterLabelText(noteString);
        }

        public override void ViewWillDisappear(bool animated)
        {
            base.ViewWillDisappear(animated);
            // Pairs with the subscription in ViewWillAppear, so the controller stops reacting to
            // basket updates once it is leaving the screen.
            GroceryIOC.Resolve<IBasketController>().BasketItemsUpdated -= HandleBasketItemsUpdated;
        }

        public override void ViewWillAppear(bool animated)
        {
            base.ViewWillAppear(animated);
            GroceryIOC.Resolve<IBasketController>().BasketItemsUpdated += HandleBasketItemsUpdated;
        }

        /// <summary>
        /// Completion path for the PickerNote request. The response is not inspected: the overlay
        /// is hidden and the modal closed on any update.
        /// </summary>
        public void HandleBasketItemsUpdated(ActionResponse response)
        {
            this.ShowProgress(false);
            AppDelegate.Instance().CloseModalViewController(false);
        }


        /// <summary>
        /// Comparisons use the stored, untruncated note. For example, with "milk" stored, clearing
        /// the text enables the button, shows the placeholder, sets DeleteNote and retitles the
        /// button Delete. With nothing stored, typing "ripe" matches none of the three branches, so
        /// ButtonState and the title keep their previous values.
        /// </summary>
        private void HandleEditingChanged(object sender, EventArgs e)
        {
            UITextView noteTextView = sender as UITextView;
            String noteString = product.NoteForPersonalShopper;
            if (noteTextView.Text.Equals(noteString))
            {
                this.applyButton.Enabled = false;
            }
            else
            {
                this.applyButton.Enabled = true;
            }
            if (noteTextView.Text.Equals(string.Empty))
            {
                placeHolderLabel.Hidden = false;
            }
            else
            {
                placeHolderLabel.Hidden = true;
            }
            // Adjust Button State
            if (noteString.Equals(string.Empty) && noteTextView.Text.Equals(string.Empty))
            {
                ButtonState = PickerNoteButtonState.AddNote;
            }
            else if(!noteString.Equals(string.Empty) && !(noteTextView.Text.Equals(noteString)) && noteTextView.Text != "")
            {
                ButtonState = PickerNoteButtonState.SaveNote;
                applyButton.SetTitle(GroceryResources.Save_Buttontitle,UIControlState.Normal);
            }
            else if(!noteString.Equals(string.Empty) && noteTextView.Text.Equals(string.Empty))
            {
                ButtonState = PickerNoteButtonState.DeleteNote;
                applyButton.SetTitle(GroceryResources.Delete_Buttontitle, UIControlState.Normal);
            }
            UpdateButtonState(ButtonState);

            // Update Total Character Label Text
            TotalCharacterLabelText(noteTextView.Text);
        }

        private void TotalCharacterLabelText(String noteString)
        {
            var numberOfCharacters = (noteString.Length);
            // Produces text such as "7/50 characters", counting the string's Length.
            totalCharacterLabel.Text = numberOfCharacters.ToString() + "/" + PickernoteViewController.characterLength.ToString() + " characters";
        }

        private void HandleApplyPressed(object sender, EventArgs args)
        {
            // The overlay goes up first so the screen is covered while the request is pending. The
            // call does not wait for a result; completion arrives through
            // HandleBasketItemsUpdated.
            ShowProgress(true);
            pickerNoteTextView.ResignFirstResponder();
            // Sends the item's existing substitution value and note back unchanged alongside the
            // new note text.
            GroceryIOC.Resolve<IBasketController>().PickerNote(this.product.BaseProductId, this.product.ProductId, pickerNoteTextView.Text, this.product.SubstitutionValue, this.product.SubstitutionNote);
            // Analytics records true for AddNote or SaveNote and false for DeleteNote.
            if (this.ButtonState == PickerNoteButtonState.AddNote || ButtonState == PickerNoteButtonState.SaveNote)
            {
                GroceryIOC.Resolve<IAnalyticsController>().TrackPickerNote(true);
            }
            else
            {
                GroceryIOC.Resolve<IAnalyticsController>().TrackPickerNote(false);
            }
        }

        private void UpdateButtonState(PickerNoteButtonState buttonState)
        {
        }
        public void ShowProgress(bool show)
        {
            if (show)
            {
                if (!showingProgress)
                {
                    progressView = (GroceryProgressView)ViewExtensions.LoadViewFromNib("GroceryProgressView", null);
                    // The overlay starts at y 0 and is as tall as the view plus the navigation
                    // bar, which requires a NavigationController.
                    RectangleF progressFrame = new RectangleF(this.View.Frame.Left, 0, this.View.Frame.Width, this.View.Frame.Height + this.NavigationController.NavigationBar.Frame.Height);
                    progressView.Frame = progressFrame;
                    progressView.Initialise(string.Empty, string.Empty, false);
                    this.View.AddSubview(progressView);
                    progressView.ShowProgress(true);
                    showingProgress = true;
                }
            }
            else
            {
                if (showingProgress)
                {
                    progressView.ShowProgress(false);
                    progressView.RemoveFromSuperview();
                    // The overlay is disposed and nulled on hide, and a fresh one is loaded from
                    // the nib on the next show.
                    progressView.Dispose();
                    progressView = null;
                    showingProgress = false;
                }
            }
        }

	}
}
