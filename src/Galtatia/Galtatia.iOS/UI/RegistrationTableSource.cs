/*
 * Runs a six-section registration form in a table: a page-pips header, personal details, address,
 * contact details, password, and a footer with the terms checkbox, the register button and a
 * customer services link. The constructor builds the text-entry cells once and keeps them in
 * fields, so the table returns those same instances; other rows are dequeued or loaded from nibs.
 * Edits and the checkbox toggle call ValidateFields, which copies field values onto the shared
 * registerUser on GaltatiaAppDelegate and enables the register button only when every check
 * passes. Navigation, pickers and error panels go through IRegisterDelegate, and
 * termsHeaderView.UserInteractionEnabled doubles as the "controls enabled" flag.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using Galtatia.Common.Entities;
using Galtatia.Common.Managers;
using Galtatia.iOS.Utils;
using Galtatia.Common.Resources;
using CCube.IOS.Core;
using CCube.IOS.Core.Extensions;
using CCube.IOS.Core.External;
using CCube.Grocery.Entity;
using System.Linq;

namespace Galtatia.iOS.UI
{
	/// <summary>
	/// Acts as data source and delegate for the table, and as the delegate for the title and terms
	/// cells it creates.
	/// </summary>
	public class RegistrationTableSource:UITableViewSource, ITermsAndConditionsDelegate, ITitleDelegate
	{
		const string KChevronImagePath = "Galtatia.UI/General/blue_chevron.png";
		const string KUncheckedImagePath = "Galtatia.UI/Registration/registration_tick_box_empty.png";
		const string KCheckedImagePath = "Galtatia.UI/Registration/registration_tick_box.png";
		
		/// <summary>
		/// Shown as the footer section's header, and its UserInteractionEnabled flag is what row
		/// selection and the Show methods check before acting.
		/// </summary>
		UIView termsHeaderView = null;
		UIView pipsHeaderView = null;
		IRegisterDelegate interfaceRegisterDelegate;
		UIButton registerButton;
		UILabel addressLabel;
		UIButton customerServicesButton;
		
		/// <summary>
		/// Filled by SetupField in call order: first name, last name, nickname, mobile, daytime,
		/// evening, password, confirm password. The keyboard toolbar's previous and next steps
		/// follow this order.
		/// </summary>
		List<ValidatedRegistrationCell> validateFields;
		ValidatedRegistrationCell firstNameCell, lastNameCell, nickNameCell, mobileNumberCell, daytimeNumberCell, eveningNumberCell, passwordCell, confirmPasswordCell;
		/// <summary>
		/// The last field left invalid when editing ended; its error panel is closed at the start
		/// of the next EditingDidEnd.
		/// </summary>
		ValidatedTextField previousValidatedText;
		/// <summary>
		/// The field that most recently began editing, resigned by GracefullResign.
		/// </summary>
		ValidatedTextField selectedText;
		GaltatiaActivityView busy;
		UIButton acceptTCButton;
		
		/// <summary>
		/// Section indices; they must agree with NumberOfSections (6) and with the switches in
		/// GetCell, RowsInSection and the header methods.
		/// </summary>
		const int HeaderSection = 0;
		const int PersonalDetailsSection = 1;
		const int AddressSection = 2;
		const int ContactDetailsSection = 3;
		const int PasswordSection = 4;
		const int FooterSection = 5;

		private float fieldWidth;
		
		public RegistrationTableSource (IRegisterDelegate registerInterfaceDelegate, float fieldWidth) :base()
		{
			this.fieldWidth = fieldWidth;
			interfaceRegisterDelegate = registerInterfaceDelegate;
			
			// Starts with a zero frame; its subviews sit at fixed offsets inside the height
			// GetHeightForHeader reserves for the footer section.
			termsHeaderView = new UIView(new RectangleF(0,0,0,0));
			termsHeaderView.BackgroundColor = UIColor.Clear;

			pipsHeaderView = new UIView(
				new RectangleF(0,0,0,0));
			// Stops the pip holder from being resized when the table sizes this header.
			pipsHeaderView.AutosizesSubviews = false;
			// Must come after fieldWidth is assigned, because SetupPipsHeader centres the pips
			// using it.
			SetupPipsHeader ();
			
			acceptTCButton = new UIButton(UIButtonType.Custom);
			acceptTCButton.Frame = new RectangleF(17,0,240,30);
			acceptTCButton.Font = UIFontExtensions.HelveticaNeueRegularFont(13);
			acceptTCButton.SetTitleColor(UIColorExtensions.GaltatiaDarkGrey(),UIControlState.Normal);
			acceptTCButton.SetTitle(CommonResources.Registration_AcceptTC,UIControlState.Normal);
			// The Selected state is the acceptance flag: CheckOrUnCheck flips it and
			// ValidateFields requires it.
			acceptTCButton.SetImage(UIImage.FromBundle(KUncheckedImagePath),UIControlState.Normal);
			acceptTCButton.SetImage(UIImage.FromBundle(KCheckedImagePath),UIControlState.Selected);
			// The negative left inset shifts the box and title 18 points to the left within the
			// button.
			acceptTCButton.ContentEdgeInsets = new UIEdgeInsets(0,-18,0,0);
			acceptTCButton.Tag = 0;
			acceptTCButton.SetAccessibilityId("acceptcondition");
			acceptTCButton.TitleEdgeInsets = new UIEdgeInsets(0,2,0,0);
			acceptTCButton.TouchUpInside += CheckOrUnCheck;
			
		    termsHeaderView.AddSubview(acceptTCButton);
			
			registerButton = GaltatiaButtonExtensions.GaltatiaBlueButton(CommonResources.Registration_Title, new SizeF(fieldWidth, 46));
			registerButton.Font = UIFontExtensions.HelveticaNeueMediumFont(19);
			// Placed at y 47, below the 30-point-high checkbox row.
			registerButton.Frame = new RectangleF(15,47,fieldWidth,40);
			registerButton.SetAccessibilityId("reg_btn");
			
			termsHeaderView.AddSubview(registerButton);
			registerButton.TouchUpInside += RegisterProfile;
			// Starts disabled; ValidateFields is the only code here that enables it.
			registerButton.Enabled = false;

			busy = new GaltatiaActivityView (GaltatiaActivityView.GaltatiaActivitySize.small);
			// Centres the spinner 30 points in from the button's right edge, half-way down. With a
			// fieldWidth of 290 that is (260, 20).
			busy.Center = new PointF(registerButton.Frame.Width - 30, registerButton.Frame.Height / 2);
			busy.Hidden = true;
			registerButton.AddSubview (busy);
			
			customerServicesButton = new UIButton (UIButtonType.Custom);
			customerServicesButton.SetTitle(CommonResources.CustomerServicesButtonTitle, UIControlState.Normal);
			customerServicesButton.TitleLabel.TextAlignment = UITextAlignment.Left;
			customerServicesButton.HorizontalAlignment = UIControlContentHorizontalAlignment.Left;
			// Aligned with the register button's left edge and 5 points below it, at y 47 + 40 + 5
			// = 92.
			customerServicesButton.Frame = new RectangleF(registerButton.Frame.X, registerButton.Frame.Bottom + 5, fieldWidth, 30);
			customerServicesButton.Font = UIFontExtensions.HelveticaNeueRegularFont(14);
			customerServicesButton.SetTitleColor(UIColorExtensions.GaltatiaTextBlue(), UIControlState.Normal);
			customerServicesButton.SetAccessibilityId("customerServicesButton");
			customerServicesButton.TouchUpInside += CustomerServicesButtonPressed;
			termsHeaderView.AddSubview(customerServicesButton);
			// The same option also selects the footer height in GetHeightForHeader.
			customerServicesButton.Hidden = UserIdentityManager.Instance().UserIdentityOptions.HideCustomerServicesButton;
			
			// Main section
			validateFields = new List<ValidatedRegistrationCell>();

			// TextFields - Defined here as they need to be accessible to all methods in this class
			var text = new ValidatedTextField();
			// The local `text` is reused for every field; SetupField stores each instance in its
			// cell before the variable is reassigned.
			text.MaxLength = 20;
			text.AutocorrectionType = MonoTouch.UIKit.UITextAutocorrectionType.No;
			firstNameCell = SetupField(text);
			firstNameCell.SetAccessibilityId("first_name");
			text.Placeholder = CommonResources.Registration_Firstname_Placeholder;
			// Prefilled from a custom configuration setting, which the validation on editing then
			// checks like typed input.
			firstNameCell.TextField.Text = ConfigManager.Instance().GetCustomSettingString("TestFirstName");

			// Address
			addressLabel =
				new UILabel(new RectangleF(27, 0, 240, 37));
			addressLabel.TextColor = UIColorExtensions.GaltatiaTextBlue();
			addressLabel.Font = UIFontExtensions.HelveticaNeueFont(16);
			addressLabel.BackgroundColor = UIColor.Clear;
			addressLabel.UserInteractionEnabled = false;

			// Personal Details Section
			text = new ValidatedTextField();
			text.MaxLength = 20;
			lastNameCell = SetupField(text);
			lastNameCell.SetAccessibilityId("last_name");
			text.AutocorrectionType = MonoTouch.UIKit.UITextAutocorrectionType.No;
			text.Placeholder = CommonResources.Registration_Lastname_Placeholder;
			lastNameCell.TextField.Text = ConfigManager.Instance().GetCustomSettingString("TestLastName");

			
			
			// Address Section

			text = new ValidatedTextField();
			text.MaxLength = 20;
			text.AutocorrectionType = MonoTouch.UIKit.UITextAutocorrectionType.No;
			nickNameCell = SetupField(text);
			nickNameCell.SetAccessibilityId("nick_name");
			text.Placeholder = CommonResources.Registration_Nickname_Placeholder;
			nickNameCell.TextField.Text = ConfigManager.Instance().GetCustomSettingString("TestAddressNickName");

			
			// Contact Details Sction
			text = new MobilePhoneNumberValidatedTextField();
			// Lets the mobile number stay blank and still pass validation.
			text.CanBeEmpty =  true;
			mobileNumberCell = SetupField(text);
			mobileNumberCell.SetAccessibilityId("mobile_number");
			text.AutocorrectionType = MonoTouch.UIKit.UITextAutocorrectionType.No;
			text.Placeholder = CommonResources.Registration_Mobilenumber_Placeholder;
			text.DefaultErrorMessage = CommonResources.Registration_ErrorMobileNumber_Message;
			mobileNumberCell.TextField.Text = ConfigManager.Instance().GetCustomSettingString("TestMobileNumber");

			text = new PhoneNumberValidatedTextField();
			daytimeNumberCell = SetupField(text);
			daytimeNumberCell.SetAccessibilityId("daytime_number");
			text.AutocorrectionType = MonoTouch.UIKit.UITextAutocorrectionType.No;
			text.Placeholder = CommonResources.Registration_Daynumber_Placeholder;
			text.DefaultErrorMessage = CommonResources.Registration_ErrorDayTime_Message;
			daytimeNumberCell.TextField.Text = ConfigManager.Instance().GetCustomSettingString("TestDaytimeNumber");

			
			text = new PhoneNumberValidatedTextField();
			eveningNumberCell = SetupField(text);
			eveningNumberCell.SetAccessibilityId("evening_number");
			text.AutocorrectionType = MonoTouch.UIKit.UITextAutocorrectionType.No;
			text.Placeholder = CommonResources.Registration_Eveningnumber_Placeholder;
			text.DefaultErrorMessage = CommonResources.Registration_ErrorEvening_Message;
			eveningNumberCell.TextField.Text = ConfigManager.Instance().GetCustomSettingString("TestEveningNumber");

			
			// Password Sctions
			text = new PasswordValidatedTextField();
			passwordCell = SetupField(text);
			passwordCell.SetAccessibilityId("password");
			text.AutocorrectionType = MonoTouch.UIKit.UITextAutocorrectionType.No;
			text.Placeholder = CommonResources.Password_Placeholder;
			text.DefaultErrorMessage = CommonResources.Registration_ErrorPasswordLength_Message;
			passwordCell.TextField.Text = ConfigManager.Instance().GetCustomSettingString("TestPassword");
			
			text = new PasswordValidatedTextField();
			confirmPasswordCell = SetupField(text);
			confirmPasswordCell.SetAccessibilityId("confirmpassword");
			text.AutocorrectionType = MonoTouch.UIKit.UITextAutocorrectionType.No;
			text.Placeholder = CommonResources.Registration_ConfirmPassword_Placeholder;
			text.DefaultErrorMessage = CommonResources.Registration_ErrorPasswordLength_Message;
			confirmPasswordCell.TextField.Text = ConfigManager.Instance().GetCustomSettingString("TestPassword");
			
			// `text` still refers to the confirm password field here, so this adds a second
			// ShouldReturn handler to that field only. It repeats the resign behaviour SetupField
			// already attached.
			text.ShouldReturn += (tf) => {
				text.ResignFirstResponder();
				interfaceRegisterDelegate.GracefullResign();
				return true;
            };
		}

		/// <summary>
		/// Forwards the footer link tap to the delegate.
		/// </summary>
		public void CustomerServicesButtonPressed(object sender, EventArgs e)
		{
			interfaceRegisterDelegate.ShowCustomerServices();
		}
		
		/// <summary>
		/// Builds two 10-point pips in a 30x10 holder, inactive at x 0 and active at x 20. The
		/// holder is centred at fieldWidth / 2 + 15 and y 21, so fieldWidth 290 gives x 160.
		/// </summary>
		public void SetupPipsHeader()
		{
			UIImageView inactivePip = new UIImageView(UIImage.FromBundle("Galtatia.UI/Registration/registration_pagination_off.png"));
			UIImageView activePip = new UIImageView(UIImage.FromBundle("Galtatia.UI/Registration/registration_pagination_on.png"));
			UIView imageHolder = new UIView(new RectangleF(0, 0, 30, 10));
			activePip.Frame = new RectangleF(20, 0, 10, 10);
			imageHolder.Center = new PointF(fieldWidth / 2 + 15, 21);
			imageHolder.AddSubview(inactivePip);
			imageHolder.AddSubview(activePip);
			
			
			pipsHeaderView.AddSubview (imageHolder);
		}

		/// <summary>
		/// Wraps a field in a ValidatedRegistrationCell, sizes it to fieldWidth, hooks the editing
		/// events, and appends it to validateFields. The calling order in the constructor fixes the
		/// keyboard navigation order.
		/// </summary>
		ValidatedRegistrationCell SetupField (ValidatedTextField textField)
		{
			var textFieldProperties = new ValidatedRegistrationCell ();
			textField.Frame = new RectangleF(15, 0, fieldWidth, 38);
			textFieldProperties.Init (textField);

			textField.setup ();
			
			textField.ShowPanel = false;
			textField.EditingDidEnd += HandleEditingDidEnd;
			textField.EditingDidBegin += HandleEditingDidBegin;
			textField.EditingChanged += HandleEditingChanged;

			// The previous/next toolbar is added only on non-iPad devices.
			if(!iOSUtils.IsiPad) AttachKeyboardToolbar(textFieldProperties);
			
			textField.ReturnKeyType = UIReturnKeyType.Done;
			// Return resigns the field and tells the delegate, so Done closes the keyboard on
			// every field.
			textField.ShouldReturn += (tf) => {
				textField.ResignFirstResponder();
				interfaceRegisterDelegate.GracefullResign();
				return true;
			};
			validateFields.Add (textFieldProperties);
			return textFieldProperties;
		}

		/// <summary>
		/// Records the field as selected. If it already has an error, the delegate reopens its
		/// panel with false, then the delegate is told which cell is active.
		/// </summary>
		void HandleEditingDidBegin (object sender, EventArgs e)
		{
			var textField = sender as ValidatedTextField;
			selectedText = textField;
			var cell = FindCellForText (textField);
			if(textField.HasError) interfaceRegisterDelegate.ShowErrorPanel (cell, false);
			if(cell != null)
				interfaceRegisterDelegate.ItemSelected(cell, true);
		}
	
		/// <summary>
		/// While typing, a field that becomes valid drops its error at once; new errors are only
		/// raised when editing ends.
		/// </summary>
		void HandleEditingChanged (object sender, EventArgs e)
		{
			var textField = sender as ValidatedTextField;
			// ValidateField runs first, so an error is hidden only once the current text passes.
			if(textField.ValidateField() && textField.HasError )
			{
				textField.hideError();
				interfaceRegisterDelegate.HideErrorPanel();
			}
			// The whole form is rechecked on each change, so the register button follows the
			// typing.
			ValidateFields();
		}

		/// <summary>
		/// Linear search comparing each cell's TextField to the given field; returns null when the
		/// field belongs to no registered cell.
		/// </summary>
		ValidatedRegistrationCell FindCellForText (ValidatedTextField selectedText)
		{
			foreach (var cell in validateFields) {
				if (cell.TextField.Equals (selectedText)) {
					return cell;
				}
			}

			return null;
		}

		/// <summary>
		/// Closes any panel left by the previous invalid field, then validates this one. A valid
		/// field has its error hidden, and the form is rechecked.
		/// </summary>
		void HandleEditingDidEnd (object sender, EventArgs e)
		{
			if(previousValidatedText != null) {
				previousValidatedText.hideErrorPanel ();
				previousValidatedText = null;
				interfaceRegisterDelegate.HideErrorPanel ();
			}
			var textField = sender as ValidatedTextField;
			if(!textField.ValidateField()) {
				// Remembered even when empty, so the next EditingDidEnd still clears the panel
				// state.
				previousValidatedText = textField;
				// An empty invalid field shows no error, so an untouched required field is not
				// flagged. The HasError check keeps an existing error from being shown twice.
				if(!string.IsNullOrEmpty(textField.Text))
				{
				if(!textField.HasError) {
					textField.ShowError ();
					interfaceRegisterDelegate.ShowErrorPanel(FindCellForText(textField), true);
				}
				}
			} else textField.hideError ();
			ValidateFields ();

		}

		/// <summary>
		/// Resigns the keyboard first so the last edit ends and is validated. registerUser.Password
		/// was last set by ValidateFields from the password cell, so this compares it with the
		/// confirm field's current text before any network work.
		/// </summary>
		public void RegisterProfile (object sender, EventArgs e)
		{
			GracefullResign ();
			if (GaltatiaAppDelegate.Instance ().registerUser.Password == confirmPasswordCell.TextField.Text) {
				if (Reachability.ReachabilityForInternet (true).IsReachable) {
					// Blocks dismissal of the modal while the request runs; RegistrationComplete
					// sets it back to true.
					GaltatiaAppDelegate.Instance ().ContainerViewController.canDismissModal = false;
					busy.StartAnimating ();
					registerButton.SetTitle (CommonResources.Registration_LoadingMessage, UIControlState.Normal);
					// Disables the text fields and the footer while the delegate performs
					// registration.
					EnableControlls (false);
					interfaceRegisterDelegate.StartRegistration ();
				} else {
					//no network connectivity
					UIAlertView alert = new UIAlertView (CommonResources.Registration_Title, "No Network", null, "OK", null);
					alert.SetAccessibilityId("alertdialog");
					alert.Show ();
				}
			} else {
				var mes = CommonResources.Registration_ConfirmPassword_Error_Message;
				var error = new UIAlertView(CommonResources.Registration_ConfirmPassword_Error_Title, mes, null, CommonResources.OK);
				error.Show();
			}

		}

		/// <summary>
		/// Toggles every registered text field and the footer's interaction; the register button
		/// lives inside the footer, so it stops receiving touches too. The button's own
		/// UserInteractionEnabled is set true and its title reset whatever `enable` is.
		/// </summary>
		public void EnableControlls (bool enable)
		{
			registerButton.UserInteractionEnabled = true;
			foreach (var textField in validateFields) {
				textField.TextField.Enabled = enable;
			}
			termsHeaderView.UserInteractionEnabled = enable;
			registerButton.SetTitle (CommonResources.Registration_Title, UIControlState.Normal);
		}

		/// <summary>
		/// Ends the busy state: dismissal is allowed again, the spinner stops and the controls are
		/// re-enabled.
		/// </summary>
		public void RegistrationComplete ()
		{
			GaltatiaAppDelegate.Instance().ContainerViewController.canDismissModal = true;
			busy.StopAnimating ();
			registerButton.SetTitle (CommonResources.Registration_LoadingMessage, UIControlState.Normal);
			EnableControlls (true);
		}
		
		/// <summary>
		/// Row 0 is the nib-loaded title cell, rows 1 and 2 are the stored name cells, and any
		/// other row gives null.
		/// </summary>
		UITableViewCell CreatePersonalDetailsSection (int row, UITableView tableView)
		{
			switch (row) {
			case 0:
				{
					var cell = tableView.DequeueReusableCell ("TitleShowCell") as TitleShowCell;
					if (cell == null) {
						cell = (TitleShowCell)ViewExtensions.LoadViewFromNib("TitleShowCell", tableView);
						cell.SelectionStyle = UITableViewCellSelectionStyle.None;
						// The delegate is set only when the cell is first loaded; a dequeued cell
						// keeps it.
						cell.InitialiseCellWithDelegate (this);
					}
					// The title text is refreshed on every call, falling back to a fixed prompt
					// until a title is chosen.
					var title = GaltatiaAppDelegate.Instance().registerUser.TitleInfo;
					
					if(title == null) cell.UpdateCell("Select title");
					else cell.UpdateCell(title.Text);
					return cell;
				}
			case 1:
				return firstNameCell;
			case 2:
				return lastNameCell;
			}
			return null;
			
		}

		/// <summary>
		/// Row 0 is the stored nickname cell, row 1 the address chooser, and row 2 a read-only
		/// postcode and town line.
		/// </summary>
		UITableViewCell CreateAddressSection (int row, UITableView tableView)
		{
			switch (row) {
			case 0:
				return nickNameCell;
			case 1:
				{
					UITableViewCell cell = tableView.DequeueReusableCell ("chooseAddressCell");
					if (cell == null) {
						cell = new UITableViewCell (UITableViewCellStyle.Default, "chooseAddressCell");
						cell.BackgroundColor = UIColor.Clear;
						var textFieldBackground = new UIImageView (new RectangleF (15, 0, fieldWidth, 38));
						
						var background = UIImage.FromBundle("Galtatia.UI/General/general_selectpanel.png");
						// Caps the image with half its width on the left and right and its full
						// height at the bottom, so it stretches to fieldWidth.
						textFieldBackground.Image = background.CreateResizableImage(new UIEdgeInsets(0, background.Size.Width/2, background.Size.Height, background.Size.Width/2));
						cell.AddSubview (textFieldBackground);
						cell.SelectionStyle = UITableViewCellSelectionStyle.None;
						
						// addressLabel is a single shared label; its text is updated below on
						// every call, not only when the cell is created.
						cell.AddSubview (addressLabel);
						
						var chevron = new UIImageView (UIImage.FromBundle (KChevronImagePath));
						// Places the chevron near the field's right edge: with fieldWidth 290 and
						// a 10-point image, x is 285.
						chevron.Frame = new RectangleF (fieldWidth - chevron.Image.Size.Width + 5, 10, chevron.Image.Size.Width, chevron.Image.Size.Height);
						
						cell.SetAccessibilityId("useraddresssuggestion");
						cell.AddSubview (chevron);
					}

					var street = GaltatiaAppDelegate.Instance ().registerUser.StreetInfo;
					if(street == null)
						addressLabel.Text = CommonResources.Registration_ChooseAddress;
					else 
						addressLabel.Text = street.Text;
					return cell;
				}
			case 2:
				{
					UITableViewCell cell = tableView.DequeueReusableCell ("cityCell");
					if (cell == null) {
						cell = new UITableViewCell (UITableViewCellStyle.Subtitle, "cityCell");
						cell.BackgroundColor = UIColor.Clear;
						
						var textFieldBackground = new UIImageView (new RectangleF (15, 0, fieldWidth, 38));
						textFieldBackground.AddFormBackground();
						cell.InsertSubview(textFieldBackground, 0);
						cell.SelectionStyle = UITableViewCellSelectionStyle.None;

						
						var cityLabel = new UILabel(new RectangleF(27, 9, 240, 20));
						cityLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
						cityLabel.Font = UIFontExtensions.HelveticaNeueFont (16);
						cityLabel.BackgroundColor = UIColor.Clear;
						// The postcode and town are read only when the cell is created, joined as
						// "postcode, town".
						cityLabel.Text =  GaltatiaAppDelegate.Instance ().registerUser.Postcode + ", " + GaltatiaAppDelegate.Instance ().registerUser.Town;
		
						cell.AddSubview (cityLabel);
					}
					
					return cell;
				}
			}
			return null;
		}
		
		/// <summary>
		/// Rows 0 to 2 are the stored phone cells; row 3 is a read-only email line built when the
		/// cell is first created.
		/// </summary>
		UITableViewCell CreateContactDetailsSection (int row, UITableView tableView)
		{
			switch (row) {
			case 0:
				return mobileNumberCell;
			case 1:
				return daytimeNumberCell;
			case 2:
				return eveningNumberCell;
			case 3:
				{
					UITableViewCell cell = tableView.DequeueReusableCell ("emailCell");
					
					if (cell == null) {
						cell = new UITableViewCell (UITableViewCellStyle.Value1, "emailCell");
						cell.BackgroundColor = UIColor.Clear;
						var textFieldBackground = new UIImageView (new RectangleF (15, 0, fieldWidth, 38));
						textFieldBackground.AddFormBackground();

						cell.InsertSubview(textFieldBackground, 0);
						cell.SelectionStyle = UITableViewCellSelectionStyle.None;

						var keyLabel = new UILabel (new RectangleF (27, 3, 100, 30));
						keyLabel.Font = UIFontExtensions.HelveticaNeueMediumFont (16);
						keyLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
						keyLabel.BackgroundColor = UIColor.Clear;
						keyLabel.Text = CommonResources.Registration_Email;
						cell.AddSubview (keyLabel);
						
						var textLabel = new UILabel (new RectangleF (77, 3, 220, 30));
						textLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
						textLabel.Font = UIFontExtensions.HelveticaNeueRegularFont (16);
						textLabel.BackgroundColor = UIColor.Clear;
						textLabel.TextAlignment = UITextAlignment.Left;
						
						cell.AddSubview (textLabel);
						// The email comes from registerUser and is not editable here.
						textLabel.Text =  GaltatiaAppDelegate.Instance ().registerUser.Email;
					}

					return cell;
				}
			}
			return null;
		}
		
		/// <summary>
		/// Rows 0 and 1 are the password cells; row 2 is the nib-loaded terms cell with this source
		/// as its delegate.
		/// </summary>
		UITableViewCell CreatePasswordSection (int row, UITableView tableView)
		{
			switch (row) {
			case 0:
				return passwordCell;
			case 1:
				return confirmPasswordCell;
			case 2:
				{
					var cell = tableView.DequeueReusableCell ("TermsAndConditionCell") as TermsAndConditionCell;
					if (cell == null) {
				
						cell = (TermsAndConditionCell)ViewExtensions.LoadViewFromNib("TermsAndConditionCell", tableView);
						
						cell.InitialiseCellWithDelegate (this);
					}
					return cell;
				}
			}
			return null;
		}

		/// <summary>
		/// The header and footer sections report zero rows, so the table does not ask for their
		/// cells; unknown sections give null.
		/// </summary>
		public override UITableViewCell GetCell (UITableView tableView, NSIndexPath indexPath)
		{
			var section = indexPath.Section;
			var row = indexPath.Row;
			switch (section) {
			case PersonalDetailsSection:
				{
					return CreatePersonalDetailsSection (indexPath.Row, tableView);
				}
			case AddressSection:
				{
					return CreateAddressSection (indexPath.Row, tableView);
				}
			case ContactDetailsSection:
				{
					return CreateContactDetailsSection (indexPath.Row, tableView);
				}
			case PasswordSection:
				{
					return CreatePasswordSection (indexPath.Row, tableView);
				}
			}
			return null;
		}
		
		/// <summary>
		/// These counts must match the rows each Create method handles: 3, 3, 4 and 3.
		/// </summary>
		public override int RowsInSection (UITableView tableview, int section)
		{
			if (section == PersonalDetailsSection) {
				return 3;
			} else if (section == AddressSection) {
				return 3;
			} else if (section == ContactDetailsSection) {
				return 4;
			} else if (section == PasswordSection) {
				return 3;
			}
			return 0;
			
		}

		public override int NumberOfSections (UITableView tableView)
		{
			return 6;
		}

		/// <summary>
		/// The terms cell uses its own height. The last row of each form section gets 57 and the
		/// others 53; for example contact row 3 gets 57 and row 1 gets 53.
		/// </summary>
		public override float GetHeightForRow (UITableView tableView, NSIndexPath indexPath)
		{
			if(indexPath.Section == PasswordSection && indexPath.Row == 2)
				return TermsAndConditionCell.CellHeight;
			
			if (indexPath.Section >= PersonalDetailsSection && indexPath.Section <= PasswordSection &&
			    RowsInSection (tableView, indexPath.Section) -1 == indexPath.Row)	return 57;
			return 53;
		}

		/// <summary>
		/// The footer is taller when the customer services button is shown, leaving room for it
		/// below the register button.
		/// </summary>
		public override float GetHeightForHeader (UITableView tableView, int section)
		{
			
			switch (section) {
			case FooterSection:
				if (UserIdentityManager.Instance().UserIdentityOptions.HideCustomerServicesButton)
				{
					return 81;						
				}
				else
				{
					return 120;	
				}
			case HeaderSection:
				return 18;
			default:
				return 33;
				
			}
		}

		/// <summary>
		/// The header and footer sections reuse the views built in the constructor; each form
		/// section gets a new titled view on every call.
		/// </summary>
		public override UIView GetViewForHeader (UITableView tableView, int section)
		{
			
			if (section == FooterSection)
				return termsHeaderView;
			else if (section == HeaderSection)
				return pipsHeaderView;
			
			UIView welcomeView =
				new UIView(new RectangleF(0, 0, 320, 33));
			
			var welcomeLabel = new UILabel(new RectangleF(15,9,280,16));
			welcomeLabel.Font = UIFontExtensions.HelveticaNeueBoldFont(16);
			welcomeLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
			welcomeLabel.BackgroundColor = UIColor.Clear;
			if(section == PersonalDetailsSection) {
				welcomeLabel.Text = CommonResources.Registration_PersonalDetailsHeader;
			} else if(section == AddressSection) {
				welcomeLabel.Text = CommonResources.Registration_AddressDetailsHeader;
			} else if(section == ContactDetailsSection) {
				welcomeLabel.Text = CommonResources.Registration_ContactDetailsHeader;
			} else if(section == PasswordSection) {
				welcomeLabel.Text = CommonResources.Registration_PasswordDetailsHeader;
			}
			
			welcomeView.AddSubview (welcomeLabel);
			return welcomeView;
		}

		/// <summary>
		/// Scrolling the form dismisses any open title list.
		/// </summary>
		public override void DraggingStarted (UIScrollView scrollView)
		{
			HidesTitleList ();
		}

		/// <summary>
		/// Adds a toolbar with two handlers that move through validateFields. The first goes to the
		/// previous field and the second to the next; past either end the field resigns, e.g.
		/// previous from first name (index 0) or next from confirm password (index 7).
		/// </summary>
		public void AttachKeyboardToolbar(ValidatedRegistrationCell textField)
		{
			KeyboardToolbarView.AttachToolbar(textField.TextField, (sender, e) =>
			                                  {
				var i = this.validateFields.IndexOf(textField);
				if(i > 0)
				{
					var nextTextField = this.validateFields[i - 1];
					nextTextField.TextField.BecomeFirstResponder();
					interfaceRegisterDelegate.ItemSelected(nextTextField, true);
				} else {
					interfaceRegisterDelegate.GracefullResign();
					textField.TextField.ResignFirstResponder();
				}
			},
			                                  (sender, e) =>
			                                  {
				var i = this.validateFields.IndexOf(textField);
				if(i + 1 < this.validateFields.Count)
				{
					var nextTextField = this.validateFields[i + 1];
					nextTextField.TextField.BecomeFirstResponder();
					interfaceRegisterDelegate.ItemSelected(nextTextField, true);
				} else {
					textField.TextField.ResignFirstResponder ();
					this.GracefullResign ();
				}
			});
		}

		/// <summary>
		/// Resigns the last field that began editing and then lets the delegate dismiss its own UI.
		/// </summary>
		public void GracefullResign ()
		{
			if(selectedText != null) selectedText.ResignFirstResponder ();
			interfaceRegisterDelegate.GracefullResign ();
		}

		/// <summary>
		/// Resigns the keyboard, flips the checkbox and rechecks the form, which can enable or
		/// disable the register button.
		/// </summary>
		public void CheckOrUnCheck(object sender, EventArgs e)
		{
			GracefullResign();
			acceptTCButton.Selected = !acceptTCButton.Selected;
			ValidateFields ();
		}

		/// <summary>
		/// Only the address chooser row responds, and only while controls are enabled.
		/// </summary>
		public override void RowSelected (UITableView tableView, NSIndexPath indexPath)
		{
			if (indexPath.Section == AddressSection && indexPath.Row == 1 && termsHeaderView.UserInteractionEnabled) 
			{
				GracefullResign ();
				interfaceRegisterDelegate.ShowChooseAddressScreen ();
			}
		}

		/// <summary>
		/// These Show methods do nothing while registration is in progress (footer interaction
		/// off), and otherwise resign before handing off to the delegate.
		/// </summary>
		public void ShowTermsAndConditions ()
		{
			if (termsHeaderView.UserInteractionEnabled == false) return;
				
			GracefullResign ();
			interfaceRegisterDelegate.ShowTermsAndConditions ();
		}

		public void ShowGaltatiaPrivacyPolicy ()
		{
			if (termsHeaderView.UserInteractionEnabled == false) return;
				
			GracefullResign ();
			interfaceRegisterDelegate.ShowGaltatiaPrivacyPolicy ();
		}

		public void ShowClubCardTermsAndConditions ()
		{
			if (termsHeaderView.UserInteractionEnabled == false) return;
				
			GracefullResign ();
			interfaceRegisterDelegate.ShowClubCardTermsAndConditions ();
		}

		public void ShowTitleList ()
		{
			if (termsHeaderView.UserInteractionEnabled == false) return;
				
			GracefullResign ();
			// Passes the first name cell's vertical position, truncated to int, to the delegate.
			interfaceRegisterDelegate.ShowTitleList ((int)firstNameCell.Frame.Y);
		}

		

		public void HidesTitleList ()
		{
			interfaceRegisterDelegate.HideTitleList ();
		}

		/// <summary>
		/// Disables the button first so any failed check leaves it off. It requires a chosen title
		/// and street, each field except confirm password passing ValidateField, and the checkbox
		/// ticked. Confirm password is compared only in RegisterProfile.
		/// </summary>
		public void ValidateFields ()
		{
			var registerUser = GaltatiaAppDelegate.Instance ().registerUser;
			
			registerButton.Enabled = false;

			if (registerUser.TitleInfo != null &&
			    registerUser.StreetInfo != null &&
			    firstNameCell.TextField.ValidateField () &&
			    lastNameCell.TextField.ValidateField () &&
			    nickNameCell.TextField.ValidateField () && 

			     mobileNumberCell.TextField.ValidateField () &&  daytimeNumberCell.TextField.ValidateField () &&
			    eveningNumberCell.TextField.ValidateField () &&
			    passwordCell.TextField.ValidateField () && acceptTCButton.Selected) 
			{

				// Values are copied onto registerUser only when every check passes, so it keeps
				// the last fully valid set.
				registerUser.FirstName = firstNameCell.TextField.Text;
				registerUser.LastName = lastNameCell.TextField.Text;
				registerUser.Nickname = nickNameCell.TextField.Text;
				// The mobile field may be left empty, so its text is null-checked; spaces are
				// stripped from phone numbers, e.g. "01 23 45" becomes "012345".
				if(mobileNumberCell.TextField.Text != null)
				registerUser.MobileNumber = mobileNumberCell.TextField.Text.Replace (" ", "");
				registerUser.DayTimeNumber = daytimeNumberCell.TextField.Text.Replace (" ", "");
				registerUser.EveningNumber = eveningNumberCell.TextField.Text.Replace (" ", "");
				registerUser.Password = passwordCell.TextField.Text;
				
				registerButton.Enabled = true;
			}
		}
	}
}
