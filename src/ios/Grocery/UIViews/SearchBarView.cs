/*
 * A nib-loaded search field container that switches between two fixed widths. Initialise must run
 * after the outlets are connected, because it sets the starting state and the placeholder text.
 * UpdateState then resizes both the container and its text field and chooses the clear-button
 * mode. The two outlets are exposed read-only so that callers can reach them.
 */
using System;
using System.Drawing;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using Galtatia.iOS;
using Galtatia.iOS.UI;
using Grocery.Resources;

namespace Grocery.iOS
{
    [Register("SearchBarView")]
    public class SearchBarView : UIView
    {
        public enum SearchBarViewState
        {
            NotSearching,
            Searching,
        };

        /// <summary>
        /// Recorded here but read only inside UpdateState.
        /// </summary>
        SearchBarViewState state;

        public SearchBarView (IntPtr handle) : base (handle)
        {
        }

        public void Initialise()
        {
            // Only the state is recorded here. The frames keep their nib sizes until UpdateState
            // is called.
            state = SearchBarViewState.NotSearching;
            searchTextField.Placeholder = GroceryResources.SEARCH;
        }

        public void UpdateState(SearchBarViewState updateState)
        {
            state = updateState;
            // Autocorrection is switched off in both states.
            searchTextField.AutocorrectionType = UITextAutocorrectionType.No;
            if(state == SearchBarViewState.NotSearching)
            {
                // Not searching: the container is 235 points wide and the field 202, keeping the
                // field's left, top and height. The clear button shows while the user is editing.
                Frame = new RectangleF(0, 0, 235, 44);
                searchFieldImageView.Image = UIImage.FromBundle("Images/Search/inapp_search_field.png");
                searchTextField.ClearButtonMode = UITextFieldViewMode.WhileEditing;

                var originalFrame = searchTextField.Frame;
                searchTextField.Frame = new RectangleF(
                    originalFrame.Left,
                    originalFrame.Top,
                    202,
                    originalFrame.Height);
            }
            else
            {
                // Searching: the container shrinks by 35 points to 200 and the field shrinks by 36
                // to 166. The clear button is hidden and the field clips its content.
                Frame = new RectangleF(0, 0, 200, 44);
                searchFieldImageView.Image = UIImage.FromBundle("Images/Search/inapp_search_field.png");
                searchTextField.ClearButtonMode = UITextFieldViewMode.Never;

                var originalFrame = searchTextField.Frame;
                searchTextField.Frame = new RectangleF(
                    originalFrame.Left,
                    originalFrame.Top,
                    166,
                    originalFrame.Height);
                searchTextField.ClipsToBounds = true;
            }
        }

        public UIImageView SearchFieldImageView
        {
            get
            {
                return searchFieldImageView; 
            }
        }

        public UITextField SearchTextField
        {
            get
            {
                return searchTextField;
            }
        }

        #region Designers

        [Outlet]
        private UIImageView searchFieldImageView { get; set; }

        [Outlet]
        private UITextField searchTextField { get; set; }

        /// <summary>
        /// Disposes and clears each outlet only if it is still set.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (searchFieldImageView != null)
            {
                searchFieldImageView.Dispose ();
                searchFieldImageView = null;
            }

            if (searchTextField != null)
            {
                searchTextField.Dispose ();
                searchTextField = null;
            }
        }

        #endregion
    }
}
