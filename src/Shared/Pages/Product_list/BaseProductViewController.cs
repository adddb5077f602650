/*
 * Base screen for a list of products, fed by an IProductProvider whose six events drive progress
 * display and table reloads. ViewDidLoad subscribes to those events and builds the tables; Dispose
 * unsubscribes, calls CleanUp on the provider and drops it. Adding to or removing from the basket
 * goes to the basket controller resolved from GroceryIOC. For catch-weight products, a weight
 * picked in a small popup table is kept per product in catchWeightDictionary and used ahead of the
 * provider's value. Subclasses shape the screen through virtual hooks: edit-button geometry,
 * banner, section header height and a view that slides away while the list scrolls.
 */
using System;
using Galtatia.iOS.UI;
using Grocery.Common;
using System.Linq;
using System.Collections.Generic;
using CCube.Core;
using CCube.Core.ActionVOs;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using System.Drawing;
using CCube.Grocery.Entity.Tactical;
using Grocery.iOS;
using Grocery.Resources;
using Galtatia.iOS.Utils;
using CCube.IOS.Core.Extensions;

namespace Grocery.iOS
{
	public class BaseProductViewController : GroceryViewController, ProductTableViewSource.IProductTableView, ICatchWeightTableViewDelegate, ProductDetailView.IDelegate
	{
		/// <summary>
		/// Set to null by Dispose, so members that read it are not usable after disposal.
		/// </summary>
		public IProductProvider productProvider;
		protected UITableView productTableView;
		protected UITableView catchWeightTableView;
		/// <summary>
		/// Weight options of the product whose popup was last opened; GetCatchWeightList hands them
		/// to the popup's source.
		/// </summary>
		protected List<CatchWeight> catchWeightList;
		/// <summary>
		/// Id of the product the popup was last opened for. It stays set after the popup hides,
		/// which lets a second tap on the same product toggle the popup, and DidSelectCatchWeight
		/// stores the chosen weight under this id.
		/// </summary>
		protected string productIdForVisibleCatchWeight;
		/// <summary>
		/// Index into ProductList taken when a product was opened; CurrentSelectedProduct reads it
		/// back.
		/// </summary>
		protected int selectedProductIndex;
		/// <summary>
		/// When true, ProductSelected and ShowOfferForProductWithId do nothing.
		/// </summary>
		protected bool blockMovingToPDPAndOffer = false;

		private EmptyStateView emptyStateView;
		private UIButton editButton;
		/// <summary>
		/// Set when Scrolled changes ContentOffset itself, so the scroll callback that change
		/// produces is skipped instead of moving the view twice.
		/// </summary>
		private bool ignoreNext = false;

		/// <summary>
		/// Tracks whether the six handlers are attached, so they are never attached twice or
		/// detached when absent.
		/// </summary>
		private bool providerHandlersAdded = false;
		/// <summary>
		/// Created on first use; a weight stored here overrides the provider's weight for that
		/// product.
		/// </summary>
		protected Dictionary<string, float> catchWeightDictionary = null;

		public BaseProductViewController (IProductProvider productProvider, string nibName, NSBundle bundle, bool showSearch, bool showBasket) : base (nibName, bundle, showSearch, showBasket)
		{	
			this.productProvider = productProvider;
		}

		public BaseProductViewController (IProductProvider productProvider, string nibName, NSBundle bundle, IGroceryNavBarView groceryNavBarView, bool showSearch, bool showBasket) : base (nibName, bundle, groceryNavBarView, showSearch, showBasket)
		{
			this.productProvider = productProvider;
		}

		/// <summary>
		/// Attaches or detaches all six provider handlers together. It does nothing when the
		/// provider is null or already in the requested state, so calling it with true twice
		/// attaches only once.
		/// </summary>
		void UpdateProviderHandlers(bool add)
		{
			if (productProvider != null && providerHandlersAdded != add)
			{
				if (add)
				{
					productProvider.ProviderUpdated += HandleProviderUpdated;
					productProvider.ProviderUpdating += HandleProviderUpdating;
					productProvider.ProviderBasketRefresh += HandleProviderBasketRefresh;
					productProvider.ProviderItemUpdated += HandleProviderItemUpdated;
					productProvider.ProviderItemUpdating += HandleProviderItemUpdating;
					productProvider.ProviderUpdateError += HandleProviderUpdateError;
				}
				else
				{
					productProvider.ProviderUpdated -= HandleProviderUpdated;
					productProvider.ProviderUpdating -= HandleProviderUpdating;
					productProvider.ProviderBasketRefresh -= HandleProviderBasketRefresh;
					productProvider.ProviderItemUpdated -= HandleProviderItemUpdated;
					productProvider.ProviderItemUpdating -= HandleProviderItemUpdating;
					productProvider.ProviderUpdateError -= HandleProviderUpdateError;
				}
				providerHandlersAdded = add;
			}
		}


		/// <summary>
		/// Handlers are detached before CleanUp and before the field is cleared, so the provider's
		/// events no longer point back at this controller.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (productProvider != null)
				{
					UpdateProviderHandlers(false);
					productProvider.CleanUp();

					productProvider = null;
				}
			}
			base.Dispose(disposing);
		}

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();
			UpdateProviderHandlers(true);
			
			View.BackgroundColor = UIColorExtensions.GaltatiaGreyBackground();

			productTableView = new UITableView();
			productTableView.SeparatorStyle = UITableViewCellSeparatorStyle.None;
            productTableView.RegisterClassForCellReuse(typeof(Grocery_ProductListCell), new NSString("Grocery_ProductListCell"));
			productTableView.BackgroundColor = UIColorExtensions.GaltatiaGreyBackground();

			// Built here but not added to the view; the catch-weight methods add and remove it on
			// demand.
			catchWeightTableView = new UITableView();
			catchWeightTableView.SeparatorStyle = UITableViewCellSeparatorStyle.None;
			catchWeightTableView.BackgroundColor = UIColor.Clear;
			
			View.AddSubview(productTableView);

			// Title, size and origin come from subclass hooks, which default to an empty title and
			// a zero size. The button is not added as a subview here and stays hidden until
			// ShowEditButton.
			editButton = GaltatiaButtonExtensions.GaltatiaGreyButton(ButtonTitle(), EditButtonSize());
			editButton.Font = UIFontExtensions.HelveticaNeueMediumFont(14f);
			editButton.Frame = new RectangleF(EditButtonOrigin(), EditButtonSize());
			editButton.SetAccessibilityId("edit_btn");
			
			editButton.Hidden = true;

		}

		public virtual string ButtonTitle()
		{
			return string.Empty;
		}
		

		public virtual SizeF EditButtonSize ()
		{
			return new SizeF(0,0);
		}

		public virtual PointF EditButtonOrigin ()
		{
			return new PointF(0,0);
		}

		public UIButton GetEditButton()
		{
			return editButton;
		}

		/// <summary>
		/// Each call attaches the handler again, so passing the same handler twice makes it run
		/// twice per tap.
		/// </summary>
		public void ShowEditButton(EventHandler handler)
		{
			this.editButton.Hidden = false;
			this.editButton.TouchUpInside += handler;
		}

		/// <summary>
		/// Each call shortens the table by another 72 points.
		/// </summary>
		public override void ResetTableFrameOnMovingToAmend ()
		{
			var frame = this.productTableView.Frame;
			frame.Height -= 72f;
			productTableView.Frame = frame;
		}

        protected RectangleF TableViewFrame()
        {
            return productTableView.Frame;                                
        }

        protected void SetTableViewFrame(RectangleF rect)
        {
            productTableView.Frame = rect;
        }

        protected virtual void HandleProviderUpdateError (CCube.Core.ActionVOs.ActionResponse response)
		{
			this.ShowProgress(false, false);
		}

		/// <summary>
		/// Works only while the table is visible. A banner takes section 0, which pushes products
		/// into section 1. If the updated product is a why-not-try and is not first, the row above
		/// is reloaded too. Example: with a banner, index 3 reloads row 3 and then row 2 of section
		/// 1.
		/// </summary>
		protected virtual void HandleProviderItemUpdated (int index)
		{
			if (productTableView.Hidden == false)
			{
				int startSection = 0;
				if (ShouldShowBanner())
				{
					startSection += 1;
				}
				NSIndexPath indexPath = NSIndexPath.FromRowSection(index , startSection);
				productTableView.ReloadRows(new NSIndexPath[] { indexPath }, UITableViewRowAnimation.None);

				//also reload previous item if it is a why not try

				ProductEntity product = productProvider.ProductList().ElementAt(index);
				if (product.IsWhyNotTry)
				{
					if (index>0)
					{
						NSIndexPath indexPathPrev = NSIndexPath.FromRowSection(index - 1, startSection);
						productTableView.ReloadRows(new NSIndexPath[] { indexPathPrev }, UITableViewRowAnimation.None);
					}
				}
			}
		}

		protected virtual void HandleProviderUpdating ()
		{
			ShowProgress(true, false);
		}

		protected virtual void HandleProviderItemUpdating (int index)
		{
		}

		/// <summary>
		/// Installs a fresh source, reloads it and scrolls back to the top.
		/// </summary>
		protected virtual void HandleProviderUpdated (CCube.Core.ActionVOs.ActionResponse response)
		{
			ShowProgress(false, false);
			productTableView.Source = CreateTableViewSource();

            productTableView.ReloadData();
            productTableView.SetContentOffset(PointF.Empty, false);
        }
		
		/// <summary>
		/// Reloads while keeping the scroll position by saving ContentOffset and putting it back
		/// after ReloadData.
		/// </summary>
		protected virtual void HandleProviderBasketRefresh (CCube.Core.ActionVOs.ActionResponse response)
		{
			if (productProvider.ProductList() != null && productTableView != null)
			{
				var offset = productTableView.ContentOffset;
				productTableView.ReloadData();
				productTableView.ContentOffset = offset;
			}
		}

		protected virtual UITableViewSource CreateTableViewSource ()
		{
			return new ProductTableViewSource(this);
		}

		protected virtual float HeightOfScetionHeader()
		{
			return 0f;
		}

		public IProductProvider ProductProvider()
		{
			return productProvider;
		}

		public void DraggingStarted()
		{
			HideCatchWeight();
		}

		public int WhyNotTryCount()
		{
			return 0;
		}

		/// <summary>
		/// Slides ViewToAutoHide with the scroll, keeping the table's top edge on the view's bottom
		/// edge and the table's bottom edge where it is. It acts only when a view is given, the
		/// content is taller than the frame plus the view, and there are more than 3 entities.
		/// Example: a 44-point view at Y 0 and a 10-point scroll down move the view to Y -10 and
		/// the table top to 34. ContentOffset is then pulled back by 10, so the rows stay still
		/// while the view slides.
		/// </summary>
		public void Scrolled(float lastOffset, float newOffset)
		{
			UIView viewToAutoHide = ViewToAutoHide();
			if (ignoreNext)
			{
				ignoreNext = false;
				return;
			}

			if (viewToAutoHide != null)
			{
				if (productTableView.ContentSize.Height + HeightOfScetionHeader() >= productTableView.Frame.Height + viewToAutoHide.Frame.Height)
				{
					if (productProvider.EntityList() != null && productProvider.EntityList().Count() > 3)
					{
						float differenceBetweenOffsets = newOffset - lastOffset;
						if (lastOffset < newOffset) //scrolling down
						{	
							// Only while the view is not yet fully off screen.
							if (viewToAutoHide.Frame.Top > -viewToAutoHide.Frame.Height)
							{
								// Ignores the bounce at the top of the list.
								if (productTableView.ContentOffset.Y > 0)
								{
									RectangleF viewFrame = new RectangleF(viewToAutoHide.Frame.X, viewToAutoHide.Frame.Y - differenceBetweenOffsets, viewToAutoHide.Frame.Width, viewToAutoHide.Frame.Height);
									// Clamps at fully hidden. Example: a 44-point view at -10
									// after a further 40-point scroll would reach -50, but stops
									// at -44.
									if (viewFrame.Y < -viewToAutoHide.Frame.Height)
									{
										viewFrame.Y = -viewToAutoHide.Frame.Height;
									}
									if (viewToAutoHide.Frame.Y != viewFrame.Y)
									{
										viewToAutoHide.Frame = viewFrame;
										productTableView.Frame = new RectangleF(productTableView.Frame.X, viewFrame.Bottom, productTableView.Frame.Width, productTableView.Frame.Bottom - viewFrame.Bottom);
										ignoreNext = true;
										productTableView.ContentOffset = new PointF(productTableView.ContentOffset.X, productTableView.ContentOffset.Y - differenceBetweenOffsets);
									}
								}
							}
						}
						else if (lastOffset > newOffset) //scrolling up
						{
							if (viewToAutoHide.Frame.Top < 0) //show
							{
                                // Ignores scrolling at or beyond the end of the content, such as
                                // the bounce at the bottom.
                                if (productTableView.ContentOffset.Y < productTableView.ContentSize.Height - productTableView.Frame.Height)
								{
									RectangleF viewFrame = new RectangleF (viewToAutoHide.Frame.X, viewToAutoHide.Frame.Y - differenceBetweenOffsets, viewToAutoHide.Frame.Width, viewToAutoHide.Frame.Height);
									// Clamps at fully shown.
									if (viewFrame.Y > 0)
									{
										viewFrame.Y = 0;
									}

									if (viewToAutoHide.Frame.Y != viewFrame.Y)
									{
										viewToAutoHide.Frame = viewFrame;
										productTableView.Frame = new RectangleF (productTableView.Frame.X, viewFrame.Bottom, productTableView.Frame.Width, productTableView.Frame.Bottom - viewFrame.Bottom);
										ignoreNext = true;
										productTableView.ContentOffset = new PointF (productTableView.ContentOffset.X, productTableView.ContentOffset.Y - differenceBetweenOffsets);
									}

								}
							}
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Opens details only for available products, and remembers the index for
		/// CurrentSelectedProduct.
		/// </summary>
		public void ProductSelected(int index)
		{
            if (!blockMovingToPDPAndOffer)
			{
				if (productProvider.ProductList().ElementAt(index).IsAvailable)
				{
					HideCatchWeight();
					selectedProductIndex = index;

					var productViewController = new ProductDetailsViewController(new ProductDetailProvider(productProvider.ProductList().ElementAt(index)), true, SearchRequired(), InBasketFlow());
					NavigationController.PushViewController(productViewController, true);
				}
			}
		}

		public virtual bool InBasketFlow()
		{
			return false;
		}

		protected virtual string AnalyticPageName()
		{
			return string.Empty;
		}

		/// <summary>
		/// If the order switcher should be shown, the product and its current weight go to that
		/// modal instead of the basket. Otherwise a catch-weight product with a nonzero weight is
		/// added by weight, and any other case, including a weight of 0, is added by quantity. Each
		/// add is tracked for analytics first.
		/// </summary>
		public void AddProductWithId(string productId)
		{
			HideCatchWeight();
			ProductEntity productToAdd = productProvider.ProductWithId(productId);
			if (productToAdd != null)	
			{
				if (OrderSwitcherHelper.ShouldShowOrderSwitcher())
				{
					OrderSwitcherViewController switcher = new OrderSwitcherViewController(productToAdd, CatchWeightForProductWithId(productId));
					AppDelegate.Instance().ShowModalViewController(switcher, true, true);
					switcher.NavigationController.NavigationBarHidden = true;
				}
				else
				{
                    if (productToAdd.ProductType == "CatchWeightProduct")
					{
                        float catchWeight = CatchWeightForProductWithId(productId);
						if (catchWeight != 0)
						{
							GroceryIOC.Resolve<IAnalyticsController>().TrackBasketAction(productId, "scAdd", "Weight", string.Empty);
							GroceryIOC.Resolve<IBasketController>().AddToBasket(productToAdd, catchWeight);
							return;
						}
					}
					GroceryIOC.Resolve<IAnalyticsController>().TrackBasketAction(productId, "scAdd", "Quantity", string.Empty);
					GroceryIOC.Resolve<IBasketController>().AddToBasket(productToAdd);
				}
			}
		}

		/// <summary>
		/// Same weight-or-quantity choice as adding, without the order switcher.
		/// </summary>
		public void RemoveProductWithId(string productId)
		{
			HideCatchWeight();
			ProductEntity productToRemove = productProvider.ProductWithId(productId);

			if (productToRemove != null)	
			{
				if (productToRemove.ProductType == "CatchWeightProduct")
				{
                    float catchWeight = CatchWeightForProductWithId(productId);
					if (catchWeight != 0)
					{
						GroceryIOC.Resolve<IAnalyticsController>().TrackBasketAction(productId, "scRemove", "Weight", string.Empty);
						GroceryIOC.Resolve<IBasketController>().RemoveFromBasket(productToRemove, catchWeight);
						return;
					}
				}
				GroceryIOC.Resolve<IAnalyticsController>().TrackBasketAction(productId, "scRemove", "Quantity", string.Empty);
				GroceryIOC.Resolve<IBasketController>().RemoveFromBasket(productToRemove);
			}
		}

		/// <summary>
		/// Users who are not signed in get the login screen. Offers open only when not blocked, the
		/// provider includes offers, and the product is found with a non-empty OfferID.
		/// </summary>
		public void ShowOfferForProductWithId(string productId)
		{
			if (groceryController.SignedIn ())
			{
				if (!blockMovingToPDPAndOffer && productProvider.IncludeOffers())
				{
					HideCatchWeight();

					var product = productProvider.ProductList().Where(i => i.ProductId.Equals(productId)).FirstOrDefault();
					if (product != null && !string.IsNullOrEmpty(product.OfferID))
					{
						UIViewController offersViewController = GroceryIOC.Resolve<IGroceryViewControllerFactory>().OffersViewControllerFromProduct(product, SearchRequired(), !SearchRequired(), false);
						NavigationController.PushViewController(offersViewController, true);
					}
				}
			}
			else
			{
				GroceryIOC.Resolve<IUserManager>().ShowLogin();
			}
		}

		/// <summary>
		/// Shows or hides the weight popup near the tapped point. If a popup 120 points below the
		/// point would pass the screen bottom, it goes 153 points above the point; otherwise 35
		/// above. Example: on a 568-point screen, a tap at Y 500 gives 620 &gt; 568, so Y becomes
		/// 347. A different product moves the popup there, and the same product toggles it.
		/// </summary>
		public void ShowCatchWeightForProductWithId(string productId, PointF position)
		{
			var product = productProvider.ProductList().Where(i => i.ProductId.Equals(productId)).FirstOrDefault();
			catchWeightList = product.CatchWeightList;
			float yPos = position.Y;
			if (yPos + 120 > UIScreen.MainScreen.Bounds.Size.Height)
				yPos -= 35 + 25 + 78 + 15;
			else
				yPos -= 35;
			
			if (productIdForVisibleCatchWeight != productId)
			{
				productIdForVisibleCatchWeight = productId;
			
				if (catchWeightTableView.Superview != null)
				{
					catchWeightTableView.RemoveFromSuperview();
				}
			
				catchWeightTableView.Frame = new RectangleF (12, yPos, 137, 91);
				View.AddSubview(catchWeightTableView);
				
				catchWeightTableView.Source = new CatchWeightTableViewSource(this, product.UnitType, CatchWeightForProductWithId(product.ProductId));
				catchWeightTableView.ReloadData();
				catchWeightTableView.FlashScrollIndicators();
			}
			else
			{
				if (catchWeightTableView.Superview != null)
				{
					catchWeightTableView.RemoveFromSuperview();
				}
				else
				{
					catchWeightTableView.Frame = new RectangleF (12, yPos, 137, 91);
					View.AddSubview(catchWeightTableView);
					
					catchWeightTableView.Source = new CatchWeightTableViewSource(this, product.UnitType, CatchWeightForProductWithId(product.ProductId));
					catchWeightTableView.ReloadData();
					catchWeightTableView.FlashScrollIndicators();
				}
			}
		}
		
		public void ShowCatchWeightForiPadProductWithId (string productId, RectangleF position, int index)
		{
			
		}

		/// <summary>
		/// A locally chosen weight wins; otherwise the provider's value is used.
		/// </summary>
		public float CatchWeightForProductWithId (string productId) 
		{
			if (catchWeightDictionary != null && catchWeightDictionary.ContainsKey(productId))
			{
				return catchWeightDictionary[productId];
			}
			return productProvider.CatchWeightForProductWithId(productId);
		}

		/// <summary>
		/// Overwrites any earlier choice for the same product.
		/// </summary>
		public void UpdateCatchWeightForProductWithId(string productId, float catchWeight)
		{
			if (catchWeightDictionary == null)
			{
				catchWeightDictionary = new Dictionary<string, float>();
			}
			catchWeightDictionary[productId] = catchWeight;
		}

		public virtual bool IsPreviousOrder()
		{
			return false;
		}
		
		/// <summary>
		/// Reloads the product table so rows show the new weight, then closes the popup.
		/// </summary>
		public void DidSelectCatchWeight(double catchWeight)
		{
            UpdateCatchWeightForProductWithId(productIdForVisibleCatchWeight, (float)catchWeight);
			productTableView.ReloadData();
			HideCatchWeight();
		}
		
		public List<CatchWeight> GetCatchWeightList()
		{
			return catchWeightList;
		}
		
		protected void HideCatchWeight()
		{
			if (catchWeightTableView.Superview != null)
			{
				catchWeightTableView.RemoveFromSuperview();
			}
		}

		public ProductEntity CurrentSelectedProduct ()
		{
			return productProvider.ProductList().ElementAt(selectedProductIndex);
		}

		protected virtual UIView ViewToAutoHide()
		{
			return null;
		}

		public int NumberOfSection()
		{
			return 1;
		}

		public virtual bool ShouldShowBanner ()
		{
			return false;
		}

		public virtual string BannerTitle ()
		{
			return string.Empty;
		}

		public virtual string SettingHeaderText()
		{
			return string.Empty;
		}

		/// <summary>
		/// Builds the empty-state view once; later calls do nothing until RemoveErrorState. The 320
		/// by 170 rect starts 105 points above the vertical middle of the view.
		/// </summary>
		protected virtual void ShowErrorState()
		{
			if (emptyStateView == null)
			{
				RectangleF emptyStateRect = new RectangleF (0, View.Frame.Height / 2 - 105, 320f, 170);
				emptyStateView = View.LoadViewFromNib("EmptyStateView", View) as EmptyStateView;
				emptyStateView.Initialise(null, GroceryResources.No_Products_Found_Message, null, false, emptyStateRect);
				View.AddSubview(emptyStateView);
			}
		}
			
		/// <summary>
		/// Clearing the field lets the next ShowErrorState build a new view.
		/// </summary>
		protected virtual void RemoveErrorState()
		{
			if (emptyStateView != null)
			{
				emptyStateView.RemoveFromSuperview();
				emptyStateView = null;
			}
		}
	}
}
