/*
 * Drives a five-section registration table: a required-field marker header, a personal details
 * section with title, first name and last name rows, one postcode row, one card-number row, and a
 * footer header holding a done button. The constructor builds the four text-entry cells once
 * through SetupField, which also appends them to validateFields. That creation order becomes the
 * keyboard toolbar's back and forward order. GetCell hands out those same cell instances, except
 * the title row, which is dequeued or loaded from a nib and refreshed from the app delegate's
 * registered user. Editing events track the focused field in selectedText and validate each field
 * when its editing ends.
 */
using System;
using System.Drawing;
using System.Collections.Generic;

using MonoTouch.Dialog;
using MonoTouch.Foundation;
using MonoTouch.UIKit;

using Galtatia.iOS.UI;
using CCube.Grocery.Entity;
using Galtatia.Common.Resources;
using CCube.IOS.Core.Extensions;

using RectangleF = System.Drawing.RectangleF;

namespace Grocery.iOS
{
	/// <summary>
	/// Passes itself to TitleShowCell.InitialiseCellWithDelegate, so that cell can call
	/// ShowTitleList.
	/// </summary>
	public class ClubcardRegistrationTableSource : UITableViewSource, ITitleDelegate
	{
		#region Static Fields

		private const string KSectionHeaderImagePath          = "Galtatia.UI/Registration/registration_header_panel.png";
		private const string KCellBGErrorImagePath            = "Galtatia.UI/Registration/registration_panel_error.png";
		private const string KCellBGBottomErrorImagePath      = "Galtatia.UI/Registration/registration_bottom_panel_error.png";
		private const string KCellBackgroundImagePath         = "Galtatia.UI/Registration/registration_panel.png";
		private const string KLastCellBackgroundImagePath     = "Galtatia.UI/Registration/registration_bottom_panel.png";
		private const string KChevronImagePath                = "Galtatia.UI/General/blue_chevron.png";
		private const string KAsteriskImagePath               = "Galtatia.UI/Registration/asterisk.png";
		private const string KDoneButtonImagePath             = "Images/BookASlot/continue_button.png";

		/// <summary>
		/// These indices must agree with NumberOfSections (5) and with the branches in GetCell,
		/// RowsInSection and the header methods. Sections 0 and 4 have no rows and show only a
		/// header.
		/// </summary>
		private const int RequiredFieldSection   = 0;
		private const int PersonalDetailsSection = 1;
		private const int PostcodeDetailSection  = 2;
		private const int ClubcardNumberSection  = 3;
		private const int FooterSection          = 4;

		/// <summary>
		/// Rows within PersonalDetailsSection; RowsInSection returns 3 to cover them.
		/// </summary>
		private const int TitleFieldRow     = 0;
		private const int FirstNameFieldRow = 1;
		private const int LastNameFieldRow  = 2;
		#endregion

		#region Private Fields

		/// <summary>
		/// Holds first name, last name, postcode and card cells in creation order; the toolbar
		/// callbacks move focus by index in this list.
		/// </summary>
		List<ValidatedRegistrationCell> validateFields;
		ValidatedRegistrationCell       firstNameCell;
		ValidatedRegistrationCell       lastNameCell;
		ValidatedRegistrationCell       postcodeCell;
		ValidatedRegistrationCell       clubcardCell;
		/// <summary>
		/// Last field that failed validation at edit end; its error panel is hidden at the start of
		/// the next HandleEditingDidEnd.
		/// </summary>
		ValidatedTextField              previousValidatedText;
		/// <summary>
		/// Set in HandleEditingDidBegin and not reset when editing ends.
		/// </summary>
		ValidatedTextField              selectedText;
		UIView                          entryDoneHeaderView;
		UIView                          requiredFieldIndicatorHeaderView;
		UIButton                        addClubcardButton;
		IClubcardRegistrationDelegate   registrationDelegate;

		#endregion

		#region Constructors

		public ClubcardRegistrationTableSource (IClubcardRegistrationDelegate sourceDelegate)
		{
			registrationDelegate = sourceDelegate;
			SetUpEntryDoneHeader();
			SetupRequiredFieldHeader();
			
			// Must exist before the first SetupField call below, which appends to it.
			validateFields = new List<ValidatedRegistrationCell>();
			
			ValidatedTextField firstName = new ValidatedTextField();
			firstName.MaxLength = 20;
			
			firstNameCell = SetupField(firstName, KCellBackgroundImagePath);
			firstName.Placeholder = "First name";
			
			ValidatedTextField lastname = new ValidatedTextField();
			lastname.MaxLength = 20;
			
			lastNameCell = SetupField(lastname, KCellBackgroundImagePath);
			lastname.Placeholder = CommonResources.Registration_Lastname_Placeholder;
			// Last name, postcode and card are each the last row of their section, so they swap
			// SetupField's default panel and error image for the bottom-panel variants.
			lastNameCell.BackgroundView = new UIImageView(UIImage.FromBundle(KLastCellBackgroundImagePath).CreateResizableImage (new UIEdgeInsets(20, 20, 20, 20)));
			lastname.InputFieldErrorImage = KCellBGBottomErrorImagePath;
			
			ValidatedTextField postcode = new ValidatedTextField();
			postcode.MaxLength = 20;
			
			postcodeCell     = SetupField(postcode, KCellBackgroundImagePath);
			postcode.Placeholder = "Postcode";
			postcodeCell.BackgroundView = new UIImageView(UIImage.FromBundle(KLastCellBackgroundImagePath).CreateResizableImage (new UIEdgeInsets(20, 20, 20, 20)));
			postcode.InputFieldErrorImage = KCellBGBottomErrorImagePath;
			
			ValidatedTextField clubcard = new ValidatedTextField();
			clubcard.MaxLength = 20;
			
			clubcardCell     = SetupField(clubcard, KCellBackgroundImagePath);
			clubcard.Placeholder = "Clubcard";
			clubcardCell.BackgroundView = new UIImageView(UIImage.FromBundle(KLastCellBackgroundImagePath).CreateResizableImage (new UIEdgeInsets(20, 20, 20, 20)));
			clubcard.InputFieldErrorImage = KCellBGBottomErrorImagePath;
			
			// Adds a second ShouldReturn handler beside the one SetupField attached; both resign
			// the field and return true.
			clubcard.ShouldReturn += delegate
			{
				clubcard.ResignFirstResponder();
				
				return true;
			};
		}

		#endregion
		
		#region Setup 

		void SetUpEntryDoneHeader ()
		{
			// Zero frame; the table sizes this header from GetHeightForHeader, which returns 60
			// for the footer section.
			entryDoneHeaderView = new UIView(new RectangleF(0, 0, 0, 0));
			entryDoneHeaderView.BackgroundColor = UIColor.Clear;
			
			UIButton finishAdding = new UIButton(UIButtonType.Custom);
			finishAdding.Frame = new RectangleF (9, 0, 290, 40);
			finishAdding.SetImage(UIImage.FromBundle(KDoneButtonImagePath), UIControlState.Normal);
			finishAdding.TouchUpInside += AddClubcard;

			entryDoneHeaderView.AddSubview(finishAdding);
			addClubcardButton = finishAdding;
			// Button starts disabled; when enabled, a tap runs AddClubcard, which ends editing of
			// the focused field.
			addClubcardButton.Enabled = false;
		}
		
		void AddClubcard (object sender, System.EventArgs e)
		{	
			if(selectedText != null)
			{
				selectedText.ResignFirstResponder();
			}
		}
		
		void SetupRequiredFieldHeader ()
		{
			requiredFieldIndicatorHeaderView = new UIView(new RectangleF(0, 0, 0, 0));
			requiredFieldIndicatorHeaderView.BackgroundColor = UIColor.Clear;
			
			UIImageView asterisk = new UIImageView(UIImage.FromBundle(KAsteriskImagePath));
			asterisk.Frame = new RectangleF (205, 10, 9, 8);
			requiredFieldIndicatorHeaderView.AddSubview(asterisk);
			
			UILabel requiredField = new UILabel(new RectangleF(225, 5, 100, 20));		
			requiredField.Text = CommonResources.Registration_Requiredfield_Label;
			requiredField.TextColor = UIColorExtensions.ErrorRed();
			requiredField.Font = UIFontExtensions.HelveticaNeueFont(11f);
			requiredField.BackgroundColor = UIColor.Clear;
			
			requiredFieldIndicatorHeaderView.AddSubview(requiredField);
		}
		#endregion
		
		#region Methods

		/// <summary>
		/// Wraps the text field in a new cell whose background stretches around 20-point caps, then
		/// wires edit events and the keyboard toolbar. Appends the cell to validateFields and
		/// returns it for the caller to keep.
		/// </summary>
		ValidatedRegistrationCell SetupField(ValidatedTextField textField, string backgroundImagePath)
		{
			ValidatedRegistrationCell cell = new ValidatedRegistrationCell();
			cell.BackgroundView = new UIImageView(UIImage.FromBundle(backgroundImagePath).CreateResizableImage (new UIEdgeInsets(20, 20, 20, 20)));
			textField.InputFieldImage = null;
			cell.Init(textField);
			cell.ClipsToBounds = false;
			textField.Frame = new RectangleF(9, 1, 290, 38);
			textField.setup();
			textField.ShowPanel = false;
			textField.InputFieldErrorImage = KCellBGErrorImagePath;
			textField.EditingDidEnd += HandleEditingDidEnd;
			textField.EditingDidBegin += HandleEditingDidBegin;
			
			AttachKeyboardToolbar(cell);
			// Inflating by a negative size shrinks every side: (9,1,290,38) becomes (16,7,276,26).
			RectangleF inset = textField.Frame;
			inset.Inflate(new SizeF(-7,-6));
			textField.Frame = inset;
			
			textField.ReturnKeyType = UIReturnKeyType.Done;
			textField.ShouldReturn+= delegate(UITextField tf)
			{
				textField.ResignFirstResponder();
				
				return true;
			};
			
			validateFields.Add(cell);
			return cell;
		}
		
		/// <summary>
		/// Hides the error panel of the field that last failed, then validates the sender. A
		/// failing field is remembered, but shows its error only when it has text, so an empty
		/// field is marked invalid without an error display. A passing field has its error hidden.
		/// </summary>
		public void HandleEditingDidEnd (object sender, EventArgs e)
		{
			if(previousValidatedText != null)
			{
				previousValidatedText.hideErrorPanel();
				previousValidatedText = null;
			}
			
			// Only ValidatedTextField instances are subscribed in SetupField, so the cast matches
			// them.
			ValidatedTextField text = sender as ValidatedTextField;
			bool fieldIsValid = text.ValidateField();
			if(!fieldIsValid)
			{
				previousValidatedText = text;
				if(!string.IsNullOrEmpty(text.Text))
				{
					text.ShowError();
				}
			}
			else
				text.hideError();
			
			ValidateFields ();
		}
		
		private void HandleEditingDidBegin (object sender, EventArgs e)
		{
			selectedText = sender as ValidatedTextField;
		}

		/// <summary>
		/// The first callback moves focus to the previous entry in validateFields and resigns at
		/// index 0. The second moves to the next entry, and after the last it resigns and calls
		/// GracefullResign. From postcode (index 2), the first goes to last name (1) and the second
		/// to card (3). The parameter is a cell despite its name.
		/// </summary>
		public void AttachKeyboardToolbar (ValidatedRegistrationCell textField)
		{
			KeyboardToolbarView.AttachToolbar (textField.TextField, (sender, e) => 
			                                   {
				int currentIndex = validateFields.IndexOf(textField);
				if (currentIndex > 0)
				{
					ValidatedRegistrationCell cell = validateFields[currentIndex - 1];
					cell.TextField.BecomeFirstResponder ();
				}
				else 
					textField.TextField.ResignFirstResponder();
			}, 

			(sender, e) => 
			{
				int currentIndex = validateFields.IndexOf(textField);
				if (currentIndex + 1 < validateFields.Count)
				{
					ValidatedRegistrationCell cell = validateFields[currentIndex + 1];
					if (cell.TextField != null)
					{
						cell.TextField.BecomeFirstResponder ();
					}
				}
				else 
				{
					textField.TextField.ResignFirstResponder();
					GracefullResign();
				}
			});
		}
		
		public void GracefullResign ()
		{
		}
		
		/// <summary>
		/// Linear search comparing each cell's TextField with Equals; returns null when none
		/// matches.
		/// </summary>
		ValidatedRegistrationCell FindCellForText(ValidatedTextField selectedText)
		{
			foreach (ValidatedRegistrationCell cell in validateFields) 
			{
				if(cell.TextField.Equals(selectedText))
					return cell;
			}
			
			return null;
		}
		
		public void ValidateFields ()
		{
		}
		
		#endregion
		
		/// <summary>
		/// Text-entry rows return the constructor's single cell instances instead of dequeued ones,
		/// so each cell appears at one index path only. Sections 0 and 4 fall through to null, but
		/// RowsInSection gives them 0 rows.
		/// </summary>
		public override UITableViewCell GetCell (UITableView tableView, NSIndexPath indexPath)
		{
			int section = indexPath.Section;
			
			switch (section) 
			{
				case PersonalDetailsSection:
					return CreatePersonalDetailsSection (indexPath.Row, tableView);
				case PostcodeDetailSection:
					return postcodeCell;
				case ClubcardNumberSection:
					return clubcardCell;
			}
			return null;
		}
		
		private UITableViewCell CreatePersonalDetailsSection(int row, UITableView tableView)
		{
			switch (row) 
			{
				case TitleFieldRow:
					// A nib-loaded cell is configured once, on a dequeue miss. Its text is
					// refreshed on every call from the registered user's TitleInfo, showing
					// "Title" while that is null.
					TitleShowCell     cell        = (tableView.DequeueReusableCell("TitleShowCell")) as TitleShowCell;
					
					if (cell == null)
					{
						cell                            = (TitleShowCell)ViewExtensions.LoadViewFromNib("TitleShowCell", tableView);
						cell.BackgroundView             = new UIImageView(UIImage.FromBundle(KCellBackgroundImagePath).CreateResizableImage (new UIEdgeInsets(20, 20, 20, 20)));
						cell.SelectionStyle             = UITableViewCellSelectionStyle.None;
						cell.InitialiseCellWithDelegate (this);
					}
					
					TextValueEntity titleInfo    = GaltatiaAppDelegate.Instance().registerUser.TitleInfo;
					if(titleInfo == null )
					{
						cell.UpdateCell("Title");
					}
					else
					{
						cell.UpdateCell(titleInfo.Text);
					}
					return cell;
					
				case FirstNameFieldRow:
					return firstNameCell;
					
				case LastNameFieldRow:
					return lastNameCell;
			}
			return null;
		}
		
		#region Table View

		/// <summary>
		/// Must stay in step with the section constants 0 through 4.
		/// </summary>
		public override int NumberOfSections (UITableView tableView)
		{
			return 5;
		}
		
		public override int RowsInSection (UITableView tableview, int section)
		{
			if(section == PersonalDetailsSection)
			{
				return 3;
			}
			else if(section == PostcodeDetailSection)
			{
				return 1;
			}
			else if(section == ClubcardNumberSection)
			{
				return 1;
			}
			
			return 0;
		}

		/// <summary>
		/// 20 points for the required marker, 33 for the personal details banner, 60 for the done
		/// button; other sections get 0.
		/// </summary>
		public override float GetHeightForHeader (UITableView tableView, int section)
		{
			if(section == RequiredFieldSection)
			{
				return 20;
			}
			else if(section == PersonalDetailsSection)
			{
				return 33;
			}
			else if(section == FooterSection)
			{
				return 60;
			}
			
			return 0;
		}
		
		public override float GetHeightForRow (UITableView tableView, NSIndexPath indexPath)
		{
			// Personal details rows are 39 points high; postcode and card rows fall through to 44.
			if(indexPath.Section == PersonalDetailsSection)
			{
				return 39;
			}
			
			return 44;
		}
		
		public override UIView GetViewForHeader (UITableView tableView, int section)
		{
			if(section == RequiredFieldSection)
			{
				return requiredFieldIndicatorHeaderView;
			}
			else if(section == FooterSection)
			{
				return entryDoneHeaderView;
			}
			else if(section == PersonalDetailsSection)
			{
				// Built anew on every call, unlike the two header views cached by the constructor.
				UIView sectionHeaderView = new UIView(new RectangleF(0, 0, 320, 33));
				sectionHeaderView.BackgroundColor = UIColor.Clear;
				
				UIImageView sectionimageView = new UIImageView(UIImage.FromBundle(KSectionHeaderImagePath));
				sectionimageView.Frame = new RectangleF (9, 0, 290, 33);
				
				UILabel sectionHeaderLabel = new UILabel (new RectangleF(20, 8, 280, 16));
				sectionHeaderLabel.Font = UIFontExtensions.HelveticaNeueMediumFont(16f);
				
				// Always true inside this branch.
				if(section == PersonalDetailsSection)
				{
					sectionHeaderLabel.Text = "Personal Detail";
				}
				
				sectionHeaderLabel.TextColor = UIColor.White;
				sectionHeaderLabel.BackgroundColor = UIColor.Clear;
				
				sectionHeaderView.AddSubview (sectionimageView);
				
				sectionHeaderView.AddSubview (sectionHeaderLabel);
				
				return sectionHeaderView;
			}
			
			// Zero-size view for the postcode and card sections, whose header height is 0.
			return new UIView (new RectangleF (0, 0, 0, 0));
		}
		#endregion
		
		#region Implementation of ITitleDelegate

		/// <summary>
		/// Called through ITitleDelegate; dismisses the keyboard of the most recently focused
		/// field.
		/// </summary>
		public void ShowTitleList ()
		{
			if(selectedText != null)
			{
				selectedText.ResignFirstResponder();
			}
		}
		
		#endregion
	}
}
