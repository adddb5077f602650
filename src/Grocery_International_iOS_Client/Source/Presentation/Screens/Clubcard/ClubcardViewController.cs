/*
 * Shows the signed-in customer's loyalty card, with a barcode or a privilege-card image, the
 * points and value labels, and links to change the card or open the card website. The constructor
 * caches the card data. ViewDidLoad styles the labels and wires the buttons. Each ViewWillAppear
 * re-renders through UpdateData, and on the first appearance of a non-temporary card it subscribes
 * to the points provider and asks it to refresh. Provider events drive the progress indicator and
 * re-render or show an error. Screen brightness is raised while the screen is visible and restored
 * when it leaves, and Dispose removes the provider subscriptions.
 */
using System;
using System.Drawing;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using Galtatia.iOS;
using Galtatia.iOS.UI;
using Galtatia.iOS.Utils;
using Galtatia.Common;
using Galtatia.Common.Barcode;
using Galtatia.Common.Providers;
using Galtatia.Common.Resources;
using Grocery.Resources;
using Grocery.Common;
using CCube.Core.ActionVOs;
using MonoTouch.CoreAnimation;
using MonoTouch.CoreGraphics;
using MonoTouch.CoreText;

namespace Grocery.iOS
{
	[Register("ClubcardViewController")]
	public class ClubcardViewController : GroceryViewController, IClubcardRegistrationDelegate
	{
		private const float ClubcardViewOffset = 38;
		/// <summary>
		/// When true, the next ViewWillAppear fetches fresh points from the provider; it is cleared
		/// after the first fetch so later appearances only re-render cached data.
		/// </summary>
		private bool updateOnAppear;
		
		/// <summary>
		/// Tracks whether the three provider handlers are currently attached, so
		/// AddClubcardEventHandlers never subscribes twice or unsubscribes handlers that were never
		/// added.
		/// </summary>
		bool clubcardHandlersAdded = false;
		
		BarcodeView barcodeView;
		ClubcardPointProvider clubcardProvider;
		ClubcardData clubcardData;
		/// <summary>
		/// The card website opened in the system browser by GoToClubcardMobileSite.
		/// </summary>
		const string KGaltatiaClubcardLink ="http://m.retailer.example/clubcard" ;
			
		/// <summary>
		/// Styled text drawn inside changeLabel for privileged cards; kept so UpdateData can remove
		/// it before drawing a new one.
		/// </summary>
		CATextLayer textLayer;
		/// <summary>
		/// Brightness saved in ViewDidAppear and written back in ViewWillDisappear.
		/// </summary>
		float deviceBrightness = 0;
			
		
		/// <summary>
		/// Passing false skips the provider refresh on first appearance. The card data is read once
		/// here and is not re-read by this class afterwards.
		/// </summary>
		public ClubcardViewController (bool update = true) : 
			base ("ClubcardViewController", null)
		{
			updateOnAppear = update;
			textLayer = null;
			
			if(iOSUtils.IsiPad)
				{
				  SetPreferedPopoverSize(new SizeF(420,340));
				}
			// Get the clubcard data using groceryController instance                                                                                                                                                                                                                   
			clubcardData = groceryController.Clubcard();
        }

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();
			this.View.SetAccessibilityId("clubcard_home_accessibility_id");
			

			Title = GroceryResources.LHN_CLUBCARD_POINTS;
			titleLabel.Text = GroceryResources.AVOCADO_CLUBCARD_WELCOME_MESSAGE;
			titleLabel.Font = UIFont.GaltatiaBoldFont(24);
			titleLabel.TextColor = UIColor.GaltatiaRed();
			valueTextLabel.Text = GroceryResources.AVOCADO_CLUBCARD_VALUE_MESSAGE;
			valueTextLabel.Font = UIFont.HelveticaNeueRegularFont(16);
			valueTextLabel.TextColor = UIColor.White;
			pointsTextLabel.Text = GroceryResources.AVOCADO_CLUBCARD_POINTS_MESSAGE;
			pointsTextLabel.Font = UIFont.HelveticaNeueRegularFont(16);
			pointsTextLabel.TextColor = UIColor.White;
			
			//Defect fix: Defect_ID:-2184 - Loyalty - List of valid points markers issue
			//We need to make sure that ! symbol is always bold.
			pointsLabel.Font = UIFont.HelveticaNeueBoldFont(16);
			pointsLabel.TextColor = UIColor.White;
			
			//Defect fix: Defect_ID:-2184 - Loyalty - List of valid points markers issue
			//We need to make sure that ! symbol is always bold.
			valueLabel.Font = UIFont.HelveticaNeueBoldFont(16);
			valueLabel.TextColor = UIColor.White;
			
			changeLabel.Text = GroceryResources.AVOCADO_CLUBCARD_CHANGE_MESSAGE;
			changeLabel.Font = UIFont.HelveticaNeueRegularFont(14);
			changeLabel.TextColor = UIColor.GaltatiaDarkGrey();
			changeButton.SetTitle(GroceryResources.AVOCADO_CLUBCARD_CHANGE_BUTTON_TITLE,UIControlState.Normal);
			changeButton.Font = UIFont.HelveticaNeueRegularFont(14);
			changeButton.SetTitleColor(UIColor.GaltatiaBlue(), UIControlState.Normal);
			changeButton.SetTitleColor(UIColor.GaltatiaDarkGrey(), UIControlState.Highlighted);
			changeButton.TouchUpInside += HandleChangePressed;
			
			goToClubCardSiteButton.SetTitle(GroceryResources.AVOCADO_CLUBCARD_MOBILE_SITE_LAUNCH_TITLE,UIControlState.Normal);
			goToClubCardSiteButton.Font = UIFont.HelveticaNeueRegularFont(14);
			goToClubCardSiteButton.SetTitleColor(UIColor.GaltatiaBlue(), UIControlState.Normal);
			goToClubCardSiteButton.SetTitleColor(UIColor.GaltatiaDarkGrey(), UIControlState.Highlighted);
			goToClubCardSiteButton.TouchUpInside += GoToClubcardMobileSite;
			
			
			if (iOSUtils.IsiPad) 
			{	
				SetupModalNavButton();
				SetupiPadLayout();
				// An empty customer name keeps the points title set above instead of a salutation
				// with no name.
				if(groceryController.CustomerName() != "")
				{
				  Title = string.Format("{0} {1}",GroceryResources.CLUBCARD_SALUTATION,groceryController.CustomerName());
				}
			}
			
			AddAccessibilityIDs();
        }
		
		/// <summary>
		/// Shifts the main card elements 50 points right and 10 down to centre them in the wider
		/// iPad popover. The barcode number label moves down only 9. changeLabel moves 60 right and
		/// grows 80 wider, although UpdateData later replaces its frame.
		/// </summary>
		void SetupiPadLayout()
		{
			clubcardImageView.Frame = new RectangleF (clubcardImageView.Frame.X + 50, clubcardImageView.Frame.Y + 10, clubcardImageView.Frame.Width, clubcardImageView.Frame.Height);
			barcodeImageView.Frame = new RectangleF (barcodeImageView.Frame.X + 50, barcodeImageView.Frame.Y + 10, barcodeImageView.Frame.Width, barcodeImageView.Frame.Height);
			barcodeNumberLabel.Frame = new RectangleF (barcodeNumberLabel.Frame.X + 50, barcodeNumberLabel.Frame.Y + 10 - 1, barcodeNumberLabel.Frame.Width, barcodeNumberLabel.Frame.Height);
			//Defect fix: Defect_ID:-2184 - Loyalty - List of valid points markers issue
			barcodeNumberLabel.Font = UIFont.GaltatiaBoldFont(16); 
			pointsTextLabel.Frame = new RectangleF (pointsTextLabel.Frame.X + 50, pointsTextLabel.Frame.Y + 10, pointsTextLabel.Frame.Width, pointsTextLabel.Frame.Height);
			pointsLabel.Frame = new RectangleF (pointsLabel.Frame.X + 50, pointsLabel.Frame.Y + 10, pointsLabel.Frame.Width, pointsLabel.Frame.Height);
			valueTextLabel.Frame = new RectangleF (valueTextLabel.Frame.X + 50, valueTextLabel.Frame.Y + 10, valueTextLabel.Frame.Width, valueTextLabel.Frame.Height);
			valueLabel.Frame = new RectangleF (valueLabel.Frame.X + 50, valueLabel.Frame.Y + 10, valueLabel.Frame.Width, valueLabel.Frame.Height);
			changeLabel.Frame = new RectangleF (changeLabel.Frame.X + 60, changeLabel.Frame.Y + 10, changeLabel.Frame.Width + 80, changeLabel.Frame.Height);
		}
		
		/// <summary>
		/// Applies iPad offsets relative to the frames UpdateData has just set. Because those
		/// frames are reset to fixed values on every call, the shifts do not pile up across
		/// repeated updates. The website button is hidden on iPad.
		/// </summary>
		void SetupiPadPrivilegeCardLayout()
		{
			if(iOSUtils.IsiPad)
			{
				changeLabel.Frame = new RectangleF (changeLabel.Frame.X + 15, changeLabel.Frame.Y + 5, changeLabel.Frame.Width + 110, changeLabel.Frame.Height);
                changeButton.Frame = new RectangleF (changeButton.Frame.X + 15, changeButton.Frame.Y - 15, changeButton.Frame.Width, changeButton.Frame.Height);
				goToClubCardSiteButton.Hidden = true;
			}
		}
		
		void GoToClubcardMobileSite(object sender, EventArgs e)
		{
			UIApplication.SharedApplication.OpenUrl(new NSUrl(KGaltatiaClubcardLink));
		}
		
		public override void ViewWillAppear (bool animated)
		{
			base.ViewWillAppear (animated);
			// UpdateData runs on every appearance so the screen reflects clubcardData even when no
			// provider refresh is started.
			GroceryIOC.Resolve<IAnalyticsController>().TrackPageName("Clubcard Home", false);
			UpdateData();

			// Temporary cards are never sent to the points provider; their points and value show
			// as N/A in UpdateData.
			if (updateOnAppear && clubcardData.TypeOfClubCard != ClubcardData.ClubCardType.Temporary)
			{
				updateOnAppear = false;
				
				// Get the clubcard providor using groceryController instance                                                                                                                                                                                                                              
				clubcardProvider = groceryController.ClubcardPointsProvider();
				// Handlers are attached before Update is called so the updating, updated and error
				// events raised by this refresh are received.
				AddClubcardEventHandlers (true);
				clubcardProvider.Update (true);
			}
		}

		public override bool ShouldShowAmendBar()
		{
			return false;
		}
		
		public override void ViewDidAppear (bool animated)
		{
			base.ViewDidAppear (animated);
			
			// Raises the screen to at least 75% brightness while the card is shown. A brighter
			// setting is left as it is, and the value saved here is restored when the view
			// disappears.
			deviceBrightness = UIScreen.MainScreen.Brightness;
			if(UIScreen.MainScreen.Brightness < 0.75f)
				UIScreen.MainScreen.Brightness = 0.75f;
		}
		
		public override void ViewWillDisappear (bool animated)
		{
			base.ViewWillDisappear (animated);
			UIScreen.MainScreen.Brightness = deviceBrightness;
		}

		/// <summary>
		/// Any earlier barcode view is removed and disposed first, so repeated UpdateData calls
		/// leave only one barcode in clubcardView. The new view encodes the machine-readable card
		/// number as Code 128. It sits over barcodeImageView, 5 points lower and 20 points shorter.
		/// </summary>
		void CreateBarcodeView ()
		{
			if (barcodeView != null)
			{
				barcodeView.RemoveFromSuperview ();
				barcodeView.Dispose ();
				barcodeView = null;
			}

			barcodeView = new BarcodeView (Galtatia.Common.Barcode.BaseBarcode.GetMachineReadableClubCardNumber(clubcardData.ClubcardNumber), BarcodeType.CODE128);
			barcodeView.Frame = new RectangleF (barcodeImageView.Frame.X, barcodeImageView.Frame.Y+5, barcodeImageView.Frame.Width, barcodeImageView.Frame.Height-20);
			clubcardView.AddSubview (barcodeView);
		}
		
		/// <summary>
		/// Pass true to subscribe and false to unsubscribe. Nothing happens when no provider has
		/// been fetched yet or when the requested state already holds, so Dispose can call it
		/// safely even if ViewWillAppear never subscribed.
		/// </summary>
		void AddClubcardEventHandlers (bool addHandlers)
		{
			if (clubcardProvider != null && addHandlers != clubcardHandlersAdded)
			{
				if (addHandlers)
				{
					clubcardProvider.ProviderUpdated += HandleClubcardProviderUpdated;
					clubcardProvider.ProviderUpdateError += HandleClubcardProviderUpdateError;
					clubcardProvider.ProviderUpdating += HandleClubcardProviderUpdating;
				}
				else
				{
					clubcardProvider.ProviderUpdated -= HandleClubcardProviderUpdated;
					clubcardProvider.ProviderUpdateError -= HandleClubcardProviderUpdateError;
					clubcardProvider.ProviderUpdating -= HandleClubcardProviderUpdating;
				}

				clubcardHandlersAdded = addHandlers;
			}
		}

		/// <summary>
		/// Hides the progress indicator shown by HandleClubcardProviderUpdating and re-renders from
		/// the clubcardData field.
		/// </summary>
		private void HandleClubcardProviderUpdated (ActionResponse response)
		{
			AppDelegate.Instance().ShowProgress(false);
			UpdateData();
		}

		private void HandleClubcardProviderUpdateError (ActionResponse response)
		{
			AppDelegate.Instance().ShowProgress(false);
			// The message shown comes from the status info of the failed response.
			AppDelegate.Instance().ShowError(GroceryResources.Error, response.ResponseVO.StatusInfo);
		}

		private void HandleClubcardProviderUpdating ()
		{
			AppDelegate.Instance().ShowProgress(true, string.Empty, string.Empty);
		}
		
		/// <summary>
		/// Rebuilds the card area from clubcardData. Privileged cards get a static image and a
		/// styled message with no barcode. Other cards get a generated barcode and a plain change
		/// message. Frames are set to absolute values each time, so the method can run repeatedly
		/// without drift.
		/// </summary>
		private void UpdateData()
		{
			// Data is received

			clubcardView.Frame = new RectangleF (new PointF (0, 2), clubcardView.Frame.Size);

			// Removes the styled layer left by an earlier call, so switching from a privileged
			// card to another card leaves no stale text over changeLabel.
			if(textLayer !=null)
			{
			 textLayer.RemoveFromSuperLayer();
			 textLayer = null;
			}
			
			if (clubcardData.TypeOfClubCard == ClubcardData.ClubCardType.Privileged)
			{
				barcodeImageView.Image = UIImage.FromBundle ("Images/Clubcard/privilege_card.png");
				barcodeNumberLabel.Hidden = true;

				if (barcodeView != null)
				{
					barcodeView.RemoveFromSuperview ();
					barcodeView.Dispose ();
					barcodeView = null;
				}

				// changeLabel is 80 points tall here, against 37 for other cards, to fit the
				// longer privilege message; the two buttons sit lower to match.
				changeLabel.Frame = new RectangleF(9f, 194, 302, 80);
				changeButton.Frame = new RectangleF(9f, 279, 302, 20);
				goToClubCardSiteButton.Frame = new RectangleF(9, 316, 302, 20);
				
				if(iOSUtils.IsiPad)
				{
				  SetupiPadPrivilegeCardLayout();
				}
				
				// The label's own text is cleared because the message is drawn by the CATextLayer
				// added below.
				changeLabel.Text = String.Empty;

				//original content from the resource file
				string textFromResource = GroceryResources.AVOCADO_CLUBCARD_CHANGE_PRIVILEGE_MESSAGE; 
				//bolded underlined string which can not be localised
				string boldNonLocalizedString = GroceryResources.AVOCADO_CLUBCARD_CHANGE_PRIVILEGE_MESSAGE_NO; 
				//let's find the subrange in the string
				int startIndexOfNoRange = textFromResource.IndexOf(boldNonLocalizedString, 0);
				// The marker string must occur in the message, or IndexOf returns -1 and Substring
				// throws. For example, with message "Text NO more" and marker "NO", the start is
				// 5, string1 is "Text ", string3 starts at 7 with size 12 - 7 = 5 and is " more".
				string string1 = textFromResource.Substring(0, (startIndexOfNoRange));
				int startIndexOfString3 = startIndexOfNoRange + boldNonLocalizedString.Length;
				int string3Size = textFromResource.Length - startIndexOfString3;
				string string3 = textFromResource.Substring(startIndexOfString3, string3Size);
				
				if(textLayer != null)
				{
				  textLayer.RemoveFromSuperLayer();
				  textLayer = null;
				}
				
				
				//implementing styled text label with CATextLayer as styling with NSAttributedString doesn't work with TTTAttributedHTMLLabel
				textLayer = new CATextLayer();
				// Sized to the 302-point changeLabel frame set above; iPad widens it to 380 to
				// match the extra 110 points from SetupiPadPrivilegeCardLayout.
				textLayer.Frame = new RectangleF(0, 0, 302, 80);
				
				if(iOSUtils.IsiPad)
				textLayer.Frame = new RectangleF(0, 0, 380, 80);
				
				UIFont font = UIFont.FromName("HelveticaNeue", 14);
				UIFont boldedFont = UIFont.FromName("HelveticaNeue-Bold",14);
				textLayer.ZPosition = 0;
				// Matching the screen scale makes the layer render its text at full Retina
				// resolution instead of looking blurry.
				textLayer.ContentsScale = UIScreen.MainScreen.Scale;
				
				// The text before and after the marker uses dark grey regular type, and the marker
				// uses bold blue, so the three runs are styled separately and then joined in
				// order.
				CTStringAttributes attributedString1 = new CTStringAttributes();
				attributedString1.Font = new CTFont(font.FamilyName,14);
				attributedString1.ForegroundColor = new CGColor(0.2f, 0.2f,0.2f,1.0f);
				
				
				CTStringAttributes attributedString2 = new CTStringAttributes();
				attributedString2.Font = new CTFont("HelveticaNeue-Bold",14);
				attributedString2.ForegroundColor = new CGColor(0.0f, 0.3255f,0.6235f,1.0f);
				
				
				CTStringAttributes attributedString3 = new CTStringAttributes();
				attributedString3.Font = new CTFont(font.FamilyName,14);
				attributedString3.ForegroundColor = new CGColor(0.2f, 0.2f,0.2f,1.0f);
				
				
				NSMutableAttributedString nsString1 = new NSMutableAttributedString(string1, attributedString1);
				NSMutableAttributedString nsString2 = new NSMutableAttributedString(boldNonLocalizedString, attributedString2);
				NSMutableAttributedString nsString3 = new NSMutableAttributedString(string3, attributedString3);
				
				nsString1.Append(nsString2);
				nsString1.Append(nsString3);
				
				textLayer.AttributedString = nsString1;
				// Wrapping lets the message flow over several lines within the layer width instead
				// of being cut off on one line.
				textLayer.Wrapped = true;
				
				changeLabel.Layer.AddSublayer(textLayer);
				
				//Defect fix: Defect_ID:-2184 - Loyalty - List of valid points markers issue
				//We need to make sure that ! symbol is always bold.
				pointsLabel.Text = clubcardData.ClubcardPoints + " " + GroceryResources.AVOCADO_CLUBCARD_POINTS_TEXT;
				valueLabel.Text = clubcardData.ClubcardValue;
			}
			else
			{
				// Non-privliged - present the barcode
				CreateBarcodeView ();
				barcodeNumberLabel.Hidden = false;
				
				if( iOSUtils.IsiPad )
				{
					//Defect fix: Defect_ID:-2131 - Loyalty - Pad - Clubcard info formatting issue
					//Formatting the card number in groups of 6, 4, 4 and the remaining digits
					int length = clubcardData.ClubcardNumber.Length - 14;
					barcodeNumberLabel.Text = string.Format("{0} {1} {2} {3}",clubcardData.ClubcardNumber.Substring(0,6),
					                                                          clubcardData.ClubcardNumber.Substring(6,4),
					                                                          clubcardData.ClubcardNumber.Substring(10,4),
					                                                          clubcardData.ClubcardNumber.Substring(14,length));
				}
				else
				{
					barcodeNumberLabel.Text = clubcardData.ClubcardNumber;
				}
				
				barcodeImageView.Image = UIImage.FromBundle ("Images/Clubcard/Barcode.png");
				changeLabel.Frame = new RectangleF(9f, 194, 302, 37);
				changeButton.Frame = new RectangleF(9f, 236, 302, 20);
				goToClubCardSiteButton.Frame = new RectangleF(9, 273, 302, 20);
				
				
				// iPad overrides the phone frames just set with absolute values and hides the
				// website button.
				if (iOSUtils.IsiPad) 
				{
                    changeLabel.Frame = new RectangleF (22, 206, 362, 37);
                    changeButton.Frame = new RectangleF (22, 242, 302, 20);
					goToClubCardSiteButton.Hidden = true;
				}
				
				if (clubcardData.TypeOfClubCard == ClubcardData.ClubCardType.Temporary)
				{
					pointsLabel.Text = "N/A";
					valueLabel.Text = "N/A";
					changeLabel.Text = GroceryResources.AVOCADO_CLUBCARD_CHANGE_TEMPORARY_MESSAGE;
				}
				else
				{
					string points = clubcardData.ClubcardPoints;
					// A "!" marker is shown on its own; any other value gets the points suffix
					// appended. The privileged branch above always appends the suffix.
					if (points != "!")
					{
						points = points + " " + GroceryResources.AVOCADO_CLUBCARD_POINTS_TEXT;
					}
					//Defect fix: Defect_ID:-2184 - Loyalty - List of valid points markers issue
					//We need to make sure that ! symbol is always bold.
					pointsLabel.Text = points;
					valueLabel.Text = clubcardData.ClubcardValue;
					changeLabel.Text = GroceryResources.AVOCADO_CLUBCARD_CHANGE_MESSAGE;
				}
			}
		}

		private void HandleChangePressed (object sender, EventArgs e)
		{
			// This controller is passed as the registration delegate.
			ClubcardRegistrationViewController viewController = new ClubcardRegistrationViewController (this);
			NavigationController.PushViewController (viewController, true);
		}
		
		#region IClubcardRegistrationDelegate Implementation
		
		public void ClubCardUpdatedSucessfully ()
		{
		}
		
		#endregion
		
		#region iPad Modal View

		/// <summary>
		/// Replaces the inherited close button with a custom button sized to the close image.
		/// Tapping it closes the modal without animation. Called only on iPad, from ViewDidLoad.
		/// </summary>
		void SetupModalNavButton ()
		{
			modalCloseButton.RemoveFromSuperview ();
			modalCloseButton = null;

			modalCloseButton = new UIButton (UIButtonType.Custom);

			UIImage buttonImage = UIImage.FromBundle (DefaultNavigationCloseButtonImage);

			modalCloseButton.Frame = new RectangleF (0, 0, buttonImage.Size.Width, buttonImage.Size.Height);
			modalCloseButton.BackgroundColor = UIColor.Red;
			modalCloseButton.SetImage (buttonImage, UIControlState.Normal);
			modalCloseButton.BackgroundColor = UIColor.Clear;
			
			modalCloseButton.AccessibilityLabel = CommonResources.TESCOUI_ACCESSIBILITY_CLOSE_VIEW;
			
			modalCloseButton.TouchUpInside += delegate {
				GaltatiaAppDelegate.Instance().CloseModalViewController(false);
			};

			SetLeftButton (modalCloseButton);
		}
		#endregion

		/// <summary>
		/// Provider handlers are removed only on an explicit dispose, so the provider no longer
		/// holds references to this controller's methods.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (disposing)
			{
				AddClubcardEventHandlers (false);
			}

			base.Dispose (disposing);
		}
		
		void AddAccessibilityIDs()
		{
			changeButton.SetAccessibilityId("change_card_btn");
			goToClubCardSiteButton.SetAccessibilityId("cc_mobile_site");
			valueLabel.SetAccessibilityId("cc_value_lb");
			pointsLabel.SetAccessibilityId("cc_points_lb");
		}
		
		#region Outlets
		
		[Outlet]
		UIImageView barcodeImageView { get; set; }
		
		[Outlet]
		UILabel barcodeNumberLabel { get; set; }
		
		[Outlet]
		UIButton changeButton { get; set; }
		
		[Outlet]
		UILabel changeLabel { get; set; }
		
		[Outlet]
		UIImageView clubcardImageView { get; set; }
		
		[Outlet]
		UIView clubcardView { get; set; }
		
		[Outlet]
		UIButton goToClubCardSiteButton { get; set; }
		
		[Outlet]
		UILabel pointsLabel { get; set; }
		
		[Outlet]
		UILabel pointsTextLabel { get; set; }
		
		[Outlet]
		UILabel titleLabel { get; set; }
		
		[Outlet]
		UILabel valueLabel { get; set; }
		
		[Outlet]
		UILabel valueTextLabel { get; set; }
		
		/// <summary>
		/// Disposes each outlet that is still set and nulls its reference, so a second call finds
		/// nothing to release.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (clubcardImageView != null)
			{
				clubcardImageView.Dispose ();
				clubcardImageView = null;
			}
			
			if (barcodeImageView != null)
			{
				barcodeImageView.Dispose ();
				barcodeImageView = null;
			}
			
			if (barcodeNumberLabel != null)
			{
				barcodeNumberLabel.Dispose ();
				barcodeNumberLabel = null;
			}
			
			if (changeButton != null)
			{
				changeButton.Dispose ();
				changeButton = null;
			}
			
			if (changeLabel != null)
			{
				changeLabel.Dispose ();
				changeLabel = null;
			}
			
			if (clubcardView != null)
			{
				clubcardView.Dispose ();
				clubcardView = null;
			}
			
			if (goToClubCardSiteButton != null)
			{
				goToClubCardSiteButton.Dispose ();
				goToClubCardSiteButton = null;
			}
			
			if (pointsLabel != null)
			{
				pointsLabel.Dispose ();
				pointsLabel = null;
			}
			
			if (pointsTextLabel != null)
			{
				pointsTextLabel.Dispose ();
				pointsTextLabel = null;
			}
			
			if (titleLabel != null)
			{
				titleLabel.Dispose ();
				titleLabel = null;
			}
			
			if (valueLabel != null)
			{
				valueLabel.Dispose ();
				valueLabel = null;
			}
			
			if (valueTextLabel != null)
			{
				valueTextLabel.Dispose ();
				valueTextLabel = null;
			}
		}
		
		#endregion
	}
}
