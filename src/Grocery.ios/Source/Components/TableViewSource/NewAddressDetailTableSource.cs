/*
 * Drives a form for adding a delivery address. Its read-only address rows come from the delegate's
 * NewAddress object, and it keeps four editable text-field cells: nickname, mobile, daytime and
 * evening numbers. Every edit and end of editing re-runs ValidateFields. That method enables the
 * Done button in the footer header only when an address and property type are chosen and all four
 * fields validate. It then copies the field values back into that NewAddress. Selection, keyboard
 * dismissal, error panels and the final submit are all passed to the delegate. On phones, the
 * keyboard toolbar moves between the fields in the order they were created.
 */
using System;
using MonoTouch.UIKit;
using Galtatia.iOS.UI;
using System.Collections.Generic;
using MonoTouch.Foundation;
using System.Drawing;
using Grocery.Resources;
using CCube.Grocery.Entity;
using Galtatia.Common.Resources;
using Galtatia.iOS.Utils;

namespace Grocery.iOS
{
    public class NewAddressDetailTableSource : UITableViewSource
    {
        /// <summary>
        /// Section 0 is a 10-point gap and section 3 holds only the Done button in its header.
        /// Neither has rows.
        /// </summary>
        const int SpaceSection = 0;
        const int AddressSection = 1;
        const int ContactDetailsSection = 2;
		const int FooterSection = 3;

        /// <summary>
        /// The editable cells in creation order: nickname, mobile, daytime, evening. The toolbar's
        /// previous and next buttons walk this order.
        /// </summary>
        List<ValidatedRegistrationCell> validateFields;
        ValidatedRegistrationCell nickNameCell;
        ValidatedRegistrationCell mobileNumberCell;
        ValidatedRegistrationCell daytimeNumberCell;
        ValidatedRegistrationCell eveningNumberCell;

		UIView entryDoneHeaderView = null;

		UIButton doneButton;

		IAddNewAddressDelegate newAddressDelegate;

		/// <summary>
		/// The last field that failed validation when editing ended, kept so its error can be
		/// hidden when the next edit ends.
		/// </summary>
		ValidatedTextField previousValidatedText;
        /// <summary>
        /// The field that most recently began editing. Submit and row taps use it to dismiss the
        /// keyboard.
        /// </summary>
        ValidatedTextField selectedText;

        float fieldWidth;
        
        public NewAddressDetailTableSource(IAddNewAddressDelegate newAddressDelegate, float fieldWidth)
        {
            // fieldWidth must be set before SetUpEntryDoneHeader and SetupField, because both use
            // it for frame widths.
            this.fieldWidth = fieldWidth;
            this.newAddressDelegate = newAddressDelegate;

			SetUpEntryDoneHeader();

            // The list must exist before the SetupField calls, since each call adds its cell to
            // it.
            validateFields = new List<ValidatedRegistrationCell>();
            
			var nicknameField = new ValidatedTextField { MaxLength = 20 };
            nickNameCell = SetupField(nicknameField);
			nicknameField.Placeholder = GroceryResources.Add_New_Address_Nickname;

			// The mobile field may be left empty. Its text is null-checked in ValidateFields
			// before spaces are stripped.
			var mobileNumberField = new MobilePhoneNumberValidatedTextField { CanBeEmpty = true, AutocorrectionType = UITextAutocorrectionType.No };
			mobileNumberCell = SetupField (mobileNumberField);
			mobileNumberField.Placeholder = CommonResources.Registration_Mobilenumber_Placeholder;
			mobileNumberField.DefaultErrorMessage = CommonResources.Registration_ErrorMobileNumber_Message;

			var daytimeNumberField = new PhoneNumberValidatedTextField ();
			daytimeNumberCell = SetupField (daytimeNumberField);
			daytimeNumberField.AutocorrectionType = UITextAutocorrectionType.No;
			daytimeNumberField.Placeholder = CommonResources.Registration_Daynumber_Placeholder;
			daytimeNumberField.DefaultErrorMessage = CommonResources.Registration_ErrorDayTime_Message;

			var eveningNumberField = new PhoneNumberValidatedTextField ();
			eveningNumberCell = SetupField (eveningNumberField);
			eveningNumberField.AutocorrectionType = UITextAutocorrectionType.No;
			eveningNumberField.Placeholder = CommonResources.Registration_Eveningnumber_Placeholder;
			eveningNumberField.DefaultErrorMessage = CommonResources.Registration_ErrorEvening_Message;

			eveningNumberField.ShouldReturn += (tf) => {
				eveningNumberField.ResignFirstResponder();
				newAddressDelegate.ResignGracefully();
				return true;
			};
        }

        private void SetUpEntryDoneHeader()
        {

			// A zero-size container; the 50-point footer header height is what gives the button
			// room.
			entryDoneHeaderView = new UIView (new RectangleF (0, 0, 0, 0));
			entryDoneHeaderView.BackgroundColor = UIColor.Clear;

			var doneBtn = GaltatiaButtonExtensions.GaltatiaBlueButton (GroceryResources.Add_New_Address_Done, new SizeF (290, 40));
			doneBtn.Frame = new RectangleF (15f, 0, fieldWidth, 33);
			doneBtn.Font = UIFontExtensions.HelveticaNeueMediumFont (16);
			doneBtn.SetTitleColor (UIColorExtensions.TextWhiteColor (), UIControlState.Normal);
			doneBtn.TouchUpInside += AddNewAddress;
			entryDoneHeaderView.AddSubview (doneBtn);
			doneButton = doneBtn;
			doneButton.SetAccessibilityId ("done_btn");
			// Starts disabled; only ValidateFields turns it on.
			doneButton.Enabled = false;

        }

        /// <summary>
        /// Dismisses the keyboard if a field has been focused, then asks the delegate to submit the
        /// address.
        /// </summary>
        private void AddNewAddress(object sender, EventArgs e)
        {
            if (selectedText != null)
            {
                selectedText.ResignFirstResponder();
                newAddressDelegate.ResignGracefully();
            }

            newAddressDelegate.SendAddNewAddress();
        }

        private ValidatedRegistrationCell SetupField(ValidatedTextField textField)
        {
            var result = new ValidatedRegistrationCell();
			result.Init (textField);

			// Every field is placed 15 points in from the left, fieldWidth wide and 38 tall.
			textField.Frame = new RectangleF (15f, 0f, fieldWidth, 38);
			textField.setup ();
			textField.ShowPanel = false;
			textField.EditingDidEnd += HandleEditingDidEnd;
			textField.EditingDidBegin += HandleEditingDidBegin;
			textField.EditingChanged += TextFieldDidChangeEditing;
            
            // The previous/next keyboard toolbar is attached on phones only.
            if (!iOSUtils.IsiPad)
				AttachKeyboardToolbar (result);

			textField.ReturnKeyType = UIReturnKeyType.Done;
			textField.AutocorrectionType = UITextAutocorrectionType.No;
			textField.ShouldReturn += (tf) => {
				textField.ResignFirstResponder();
				newAddressDelegate.ResignGracefully();
				return true;
			};


            // Adding here sets the field's position in validateFields, so the order of SetupField
            // calls decides toolbar navigation.
            validateFields.Add(result);

            return result;
        }

        private void HandleEditingDidBegin(object sender, EventArgs e)
        {
            // Only fields that belong to this form become selectedText and are reported to the
            // delegate.
            var cell = FindCellForText(sender as ValidatedTextField);
            if (cell != null)
            {
                selectedText = sender as ValidatedTextField;
                newAddressDelegate.ItemSelected(cell);
            }
        }

        private ValidatedRegistrationCell FindCellForText(ValidatedTextField selectedText)
        {
            foreach (ValidatedRegistrationCell item in validateFields)
            {
                // Linear search. It returns null for a field that is not one of the four.
                if (item.TextField.Equals(selectedText))
                    return item;
            }
            return null;
        }

        private void HandleEditingDidEnd(object sender, EventArgs e)
        {
            // Clears the error left by the previously invalid field before checking the field that
            // just ended editing.
            if (previousValidatedText != null)
            {
                previousValidatedText.hideErrorPanel();
                previousValidatedText = null;
                newAddressDelegate.HideErrorPanel();
            }

            ValidatedTextField valuesChanged = sender as ValidatedTextField;
            if (!valuesChanged.ValidateField())
            {
                // An invalid field is always remembered, but its error is shown only when it has
                // text. An empty invalid field stays quiet until the user types into it.
                previousValidatedText = valuesChanged;
                if (!string.IsNullOrEmpty(valuesChanged.Text))
                {
                    valuesChanged.ShowError();
                    newAddressDelegate.ShowErrorPanel(FindCellForText(valuesChanged));
                }
            }
            else
            {
                valuesChanged.hideError();
            }
            // Re-checks the whole form, so the Done button follows the latest field states.
            ValidateFields();
        }

        public void AttachKeyboardToolbar(ValidatedRegistrationCell textField)
       {
           KeyboardToolbarView.AttachToolbar (textField.TextField, (sender, e) => {
               // Previous moves focus back one field, and on the first field it dismisses the
               // keyboard. Next moves forward one field, and on the last field it dismisses. For
               // example, from daytime (index 2), previous goes to mobile and next goes to
               // evening; next from evening dismisses.
               var i = validateFields.IndexOf(textField);
               if (i > 0)
               {
                   var previousItem = validateFields[i-1];
                   previousItem.TextField.BecomeFirstResponder();
                   newAddressDelegate.ItemSelected(previousItem);
               }
               else
               {
                    newAddressDelegate.ResignGracefully();
                    textField.TextField.ResignFirstResponder();
               }
           }, (sender, e) => {
               var i = validateFields.IndexOf(textField);
               if (i + 1 < validateFields.Count)
               {
                   var nextItem = validateFields[i+1];
                   nextItem.TextField.BecomeFirstResponder();
                   newAddressDelegate.ItemSelected(nextItem);
               }
               else
               {
                   newAddressDelegate.ResignGracefully();
                   textField.TextField.ResignFirstResponder();
               }
           });
       }

		private UITableViewCell CreateAddressSection (int row, UITableView tableView)
        {
            switch (row)
            {
                case 0:
                {
                    // A new cell is built on every call, so the labels always show the delegate's
                    // current NewAddress values.
                    var cell = new ReadOnlyField ("chooseAddressCell",tableView.Frame.Width);
                    cell.Selectable = true;
                    TextValueEntity selectedHouseName = newAddressDelegate.GetNewAddressDetail().SelectedHouseName;
                    // Shows a prompt until a house has been chosen.
                    if (selectedHouseName == null)
                    {
                        cell.titleLabel.Text = GroceryResources.Add_New_Address_Please_select_address;
                    }
                    else
                    {
                        cell.titleLabel.Text = selectedHouseName.Text;
                    }
                    cell.SetAccessibilityId("select_address");
					return cell;
				}
                // Town and postcode (rows 1 and 3) are display-only and not Selectable, so they
                // get no chevron.
                case 1:
                    {
                        var cell = new ReadOnlyField("cityTypeCell", tableView.Frame.Width);
                        cell.titleLabel.Text = newAddressDelegate.GetNewAddressDetail().TownCity;
                        cell.SetAccessibilityId("cityCell");
						return cell;
					} 
                case 2:
                    {
                        var cell = new ReadOnlyField("propertyTypeCell", tableView.Frame.Width);
                        cell.Selectable = true;
                        TextValueEntity selectedPropertyType = newAddressDelegate.GetNewAddressDetail().SelectedPropertyType;
                        if (selectedPropertyType == null)
                        {
                            cell.titleLabel.Text = GroceryResources.Add_New_Address_Please_select_property_type;
                        }
                        else
                        {
                            cell.titleLabel.Text = selectedPropertyType.Text;
                        }
                        cell.SetAccessibilityId("select_property_type");
						return cell;
					}
                case 3:
                    {
                        var cell = new ReadOnlyField("postCodeCell", tableView.Frame.Width);
                        cell.titleLabel.Text = newAddressDelegate.GetNewAddressDetail().Postcode;
                        cell.SetAccessibilityId("postCodeCell");
						return cell;
					}
                case 4:
                    // The nickname row returns the one cell this source holds, so the typed text
                    // is kept across reloads.
                    nickNameCell.SetAccessibilityId("address_nick_name");
                    return nickNameCell;
                
                default:
                    return null;
            }
        }

        private UITableViewCell CreateContactDetailsSection(int row, UITableView tableView)
        {
            switch (row)
            {
                // The contact rows also return held cells, in the same order as validateFields.
                case 0:
                    mobileNumberCell.SetAccessibilityId("mobile_text");
                    return mobileNumberCell;
                case 1:
                    daytimeNumberCell.SetAccessibilityId("day_time_number_text");
                    return daytimeNumberCell;
                case 2:
                    eveningNumberCell.SetAccessibilityId("evening_number_text");
                    return eveningNumberCell;
            }
            return null;
        }

        public override UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath)
        {
            var section = indexPath.Section;

            switch (section)
            {
                case AddressSection:
                    return CreateAddressSection(indexPath.Row, tableView);
                case ContactDetailsSection:
                    return CreateContactDetailsSection(indexPath.Row, tableView);
            }

            // Sections 0 and 3 have no rows, so they never reach this point.
            return null;
        }

        public override int RowsInSection(UITableView tableview, int section)
        {
            // Row counts match the case labels in CreateAddressSection (0–4) and
            // CreateContactDetailsSection (0–2).
            if (section == AddressSection)
                return 5;
            else if (section == ContactDetailsSection)
                return 3;
            else
                return 0;
        }


        public override int NumberOfSections(UITableView tableView)
        {
			return 4;
        }

		public override float GetHeightForRow (UITableView tableView, NSIndexPath indexPath)
		{
			if (indexPath.Section == AddressSection || indexPath.Section == ContactDetailsSection)
					return 57;
			else
					return 0;
		}

        public override float GetHeightForHeader(UITableView tableView, int section)
        {
            // 10-point gap, 33-point titled headers, and 50 points for the footer that holds the
            // 33-point Done button.
            if (section == SpaceSection)
                return 10;
            else if (section == AddressSection || section == ContactDetailsSection)
                return 33;
            else
                return 50;
        }

        public override UIView GetViewForHeader(UITableView tableView, int section)
        {

            // Every request for the footer returns the same Done view, so its enabled state is
            // kept.
            if (section == FooterSection)
            {
				return entryDoneHeaderView;
            }
            else if (section == SpaceSection)
			{
				return null;
			}
            else
			{
                // The titled headers are rebuilt on each call, with a bold dark grey label 15
                // points in from the left.
                var view = new UIView(new RectangleF(0,0,320,33));
                var label = new UILabel(new RectangleF(15, 9, 280, 16));
                label.Font = UIFontExtensions.HelveticaNeueBoldFont(16);
                if (section == AddressSection)
                {
                    label.Text = GroceryResources.Add_New_Address_AddressDetailsHeader;
                }
                else if (section == ContactDetailsSection)
                {
                    label.Text = GroceryResources.Add_New_Address_ContactDetailsHeader;
                }
                label.TextColor = UIColorExtensions.GaltatiaDarkGrey();
                label.BackgroundColor = UIColor.Clear;
                view.AddSubview(label);
                return view;
            }
        }
        
        public override void RowSelected(UITableView tableView, NSIndexPath indexPath)
        {
            if (indexPath.Section == AddressSection)
            {
                // Dismisses any active keyboard before a chooser list opens.
                if (selectedText != null)
                {
                    selectedText.ResignFirstResponder();
                    newAddressDelegate.ResignGracefully();
                }

                // Only rows 0 (address) and 2 (property type) open choosers. The other address
                // rows and the contact rows do nothing when tapped.
                if (indexPath.Row == 0)
                {
                    newAddressDelegate.ShowChooseAddressList();
                }
                else if (indexPath.Row == 2)
                {
                    newAddressDelegate.ShowChoosePropertyTypeList();
                }
            }
        }

        public void ValidateFields()
        {
            Grocery.Common.NewAddress newAddressDetail = newAddressDelegate.GetNewAddressDetail();

            // Done is enabled only when house name and property type are both chosen and all four
            // fields pass ValidateField.
            if (newAddressDetail.SelectedHouseName != null  && newAddressDetail.SelectedPropertyType != null && nickNameCell.TextField.ValidateField() 
                && mobileNumberCell.TextField.ValidateField() && daytimeNumberCell.TextField.ValidateField() && eveningNumberCell.TextField.ValidateField())
            {
                newAddressDetail.Nickname = nickNameCell.TextField.Text;
				if (mobileNumberCell.TextField.Text != null) {
					// Spaces are stripped before storing, for example "0123 456" becomes
					// "0123456".
					newAddressDetail.MobileNumber = mobileNumberCell.TextField.Text.Replace (" ", string.Empty);
				}
                newAddressDetail.DayTimeNumber = daytimeNumberCell.TextField.Text.Replace(" ",string.Empty);
                newAddressDetail.EveningNumber =eveningNumberCell.TextField.Text.Replace(" ",string.Empty); 
                doneButton.Enabled = true;
            }
            else
            {
                doneButton.Enabled = false;
            }
        }

        public void TextFieldDidChangeEditing (object sender, EventArgs e)
        {
            ValidateFields();
        }
    }
}
