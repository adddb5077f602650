using System;
using System.Drawing;
using System.Collections.Generic;
using Newtonsoft.Json;
using MonoTouch.CoreAnimation;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using Grocery.Resources;
using Galtatia.iOS.UI;

using CCube.Grocery.Entity.Tactical;

namespace Grocery.iOS
{
	[Register("DashboardiPhoneSpecialOffersViewController")]
	public class DashboardiPhoneSpecialOffersViewController : UIViewController
	{
		const string SpecialOffer1Id = "4";
		const string SpecialOffer2Id = "5";
		const string SpecialOffer3Id = "3";
		const string SpecialOfferPingImage = "SpecialOfferPing.png";

		const string PanelWhitestretchableImage = "Images/Dashboard/panel_white_stretchable.png";
		const string accessoryImage = "Images/Dashboard/red_arrow.png";
		UIButton viewAll;

		IDashboardiPhoneDelegate dashBoardDelegate;

		List<ListSpecialOffersMenuEntity> specialOffersList;

		public DashboardiPhoneSpecialOffersViewController (IDashboardiPhoneDelegate dashBoardDelegate) : base ("DashboardiPhoneSpecialOffersViewController", null)
		{
			this.dashBoardDelegate = dashBoardDelegate;
			specialOffersList = new List<ListSpecialOffersMenuEntity>();
		}

		protected override void Dispose (bool disposing)
		{
			base.Dispose (disposing);

			if ( disposing == true)
			{
				ReleaseDesignerOutlets();
			}
		}

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();

			offerbackgroundImageView.Image = UIImage.FromBundle(PanelWhitestretchableImage ).CreateResizableImage(new UIEdgeInsets(3, 3, 4, 4));

			var titleLabel = new UILabel();
			titleLabel.Font = UIFontExtensions.GaltatiaBoldFont(18f);
			titleLabel.Text = GroceryResources.DASHBOARD_SHOP_SPECIAL_OFFERS;
			titleLabel.TextColor = UIColorExtensions.GaltatiaRed();
			titleLabel.BackgroundColor = UIColor.Clear;

			SizeF stringSize = new NSString (titleLabel.Text).StringSize(titleLabel.Font);
			titleLabel.Frame = new RectangleF (7f, 10f, stringSize.Width, stringSize.Height);
			backgroundView.AddSubview (titleLabel);

			viewAll = new UIButton (UIButtonType.Custom);

			viewAll.Frame = new RectangleF(224f, 14f, 80 , 16f);
			viewAll.SetTitle(GroceryResources.DASHBOARD_VIEW_ALL,UIControlState.Normal);
			viewAll.Font = UIFontExtensions.HelveticaNeueMediumFont(14f);
			viewAll.SetTitleColor(UIColorExtensions.GaltatiaRed(), UIControlState.Normal);
			viewAll.SetTitleColor(UIColorExtensions.GaltatiaRedTapped(), UIControlState.Highlighted);

			viewAll.SetImage(UIImage.FromBundle(accessoryImage), UIControlState.Normal);
			viewAll.SetImage(UIImage.FromBundle("Images/Dashboard/offer_arrow_icon_tap.png"), UIControlState.Highlighted);
			viewAll.ImageEdgeInsets = new UIEdgeInsets(-1f, 69, 0, 0);
			viewAll.TitleEdgeInsets = new UIEdgeInsets(0.0f, 0, 0, 9);
			viewAll.TouchUpInside +=ShowAllOffers;
			
			backgroundView.AddSubview(viewAll);

			InitialiseOfferPingButtons();

			panelView.Layer.CornerRadius = 4;

			AddAccessibilityIDs();

		}

		void InitialiseOfferPingButtons ()
		{
			offer1Button.TouchUpInside += HandleOffer1Pressed;
			offer2Button.TouchUpInside += HandleOffer2Pressed;
			offer3Button.TouchUpInside += HandleOffer3Pressed;
			
			offer1Label.Font = UIFontExtensions.GaltatiaBoldFont(16f);
			offer2Label.Font = UIFontExtensions.GaltatiaBoldFont(16f);
			offer3Label.Font = UIFontExtensions.GaltatiaBoldFont(16f);
			
			NSMutableParagraphStyle paragraphStyle = new NSMutableParagraphStyle();
			paragraphStyle.Alignment = UITextAlignment.Center;
			paragraphStyle.LineBreakMode = UILineBreakMode.WordWrap;
			paragraphStyle.MaximumLineHeight = 15f;
			
			NSMutableAttributedString offer1AttribString = new NSMutableAttributedString(GroceryResources.SpecialOffer1Title, UIFontExtensions.GaltatiaBoldFont(16f), UIColor.White, null, null, paragraphStyle, NSLigatureType.Default, -0.1f, NSUnderlineStyle.None, null, 0f, NSUnderlineStyle.None);
			NSMutableAttributedString offer2AttribString = new NSMutableAttributedString(GroceryResources.SpecialOffer2Title, UIFontExtensions.GaltatiaBoldFont(16f), UIColor.White, null, null, paragraphStyle, NSLigatureType.Default, -0.1f, NSUnderlineStyle.None, null, 0f, NSUnderlineStyle.None);
			NSMutableAttributedString offer3AttribString = new NSMutableAttributedString(GroceryResources.SpecialOffer3Title, UIFontExtensions.GaltatiaBoldFont(16f), UIColor.White, null, null, paragraphStyle, NSLigatureType.Default, -0.1f, NSUnderlineStyle.None, null, 0f, NSUnderlineStyle.None);
			
			offer1Label.AttributedText = offer1AttribString;
			offer2Label.AttributedText = offer2AttribString;
			offer3Label.AttributedText = offer3AttribString;
			
		}
		
		void HandleOffer1Pressed (object sender, EventArgs e)
		{
			dashBoardDelegate.ShowSpecialOffersWithTitleAndId(GroceryResources.SpecialOffer1Title, SpecialOffer1Id);
		}
		
		void HandleOffer2Pressed (object sender, EventArgs e)
		{
			dashBoardDelegate.ShowSpecialOffersWithTitleAndId(GroceryResources.SpecialOffer2Title, SpecialOffer2Id);
		}

		void HandleOffer3Pressed (object sender, EventArgs e)
		{
			dashBoardDelegate.ShowSpecialOffersWithTitleAndId(GroceryResources.SpecialOffer3Title, SpecialOffer3Id);
		}
		void AddAccessibilityIDs ()
		{
			offer1Button.SetAccessibilityId("dashboard_offers_1_link");
			offer2Button.SetAccessibilityId("dashboard_offers_2_link");
			offer3Button.SetAccessibilityId("dashboard_offers_3_link");
			viewAll.SetAccessibilityId("basket_action_bar_up");
		}

		void ShowAllOffers (object sender, EventArgs e)
		{
			dashBoardDelegate.ShowAllSpecialOffers();
		}

		#region Designer Methods
		[Outlet]
		UIView backgroundView {get;set;}
		[Outlet]
		UIButton offer1Button {get;set;}
		[Outlet]
		UILabel offer1Label {get;set;}
		[Outlet]
		UIButton offer2Button {get;set;}
		[Outlet]
		UILabel offer2Label {get;set;}
		[Outlet]
		UIButton offer3Button {get;set;}
		[Outlet]
		UILabel offer3Label {get;set;}
		[Outlet]
		UIImageView offerbackgroundImageView {get;set;}
		[Outlet]
		UIView panelView {get;set;}
		[Outlet]
		UIView separator1 {get;set;}
		[Outlet]
		UIView separator2 {get;set;}
		private void ReleaseDesignerOutlets ()
		{
			if ( this.panelView != null )
			{
				panelView.Dispose();
				panelView = null;
			}
			if ( this.backgroundView != null )
			{
				backgroundView.Dispose();
				backgroundView = null;
			}
			if ( this.offer1Button != null )
			{
				offer1Button.Dispose();
				offer1Button = null;
			}
			if ( this.offer1Label != null )
			{
				offer1Label.Dispose();
				offer1Label = null;
			}
			if ( this.offer2Button != null )
			{
				offer2Button.Dispose();
				offer2Button = null;
			}
			if ( this.offer2Label != null )
			{
				offer2Label.Dispose();
				offer2Label = null;
			}
			if ( this.offer3Button != null )
			{
				offer3Button.Dispose();
				offer3Button = null;
			}
			if ( this.offer3Label != null )
			{
				offer3Label.Dispose();
				offer3Label = null;
			}
			if ( this.offerbackgroundImageView != null )
			{
				offerbackgroundImageView.Dispose();
				offerbackgroundImageView = null;
			}
			if ( this.separator1 != null )
			{
				separator1.Dispose();
				separator1 = null;
			}
			if ( this.separator2 != null )
			{
				separator2.Dispose();
				separator2 = null;
			}
		}
		#endregion
	}
}
