/*
 * Shows a three-level browser of ranges in a table: super departments, then departments, then
 * aisles. SetupRanges supplies the top level. Each row selection, arriving through
 * IShopViewDelegate.RangeSelected, moves one level deeper using the chosen range's child Ranges.
 * At aisle level the choice goes to the navigation delegate, or a shelf controller is pushed. A
 * header stacks one 44-point bar per level, with buttons to jump back up. Every list change goes
 * through UpdateTableViewWithAnimation, which sets the level and displayed list, redraws the
 * header, reloads section 0 and clears the updating flag when the animation completes.
 */
using System;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using System.Collections.Generic;
using Galtatia.iOS.Utils;
using CCube.Grocery.RestResults.Tactical;
using System.Linq;
using Galtatia.iOS.UI;
using CCube.Core.ActionVOs;
using Galtatia.Common.Providers;
using CCube.Core;
using System.Drawing;
using Grocery.Common;

namespace Grocery.iOS
{
	[Register ("ShopViewConroller")]
	public class ShopViewConroller : UIViewController, IShopViewDelegate
	{

		[Outlet]
		UITableView ShopTableView {get;set;}

		/// <summary>
		/// The list currently shown in the table; it refers to one of the three level lists rather
		/// than a copy.
		/// </summary>
		private List<RangeBase> displayList = null;
		private List<RangeBase> superDepartmentList= null;
		/// <summary>
		/// Department and aisle lists are rebuilt from the selected parent's children on each
		/// selection.
		/// </summary>
		private List<RangeBase> departmentList= null;
		private List<RangeBase> aisleList= null;

		/// <summary>
		/// Its values 0, 1 and 2 are what GetShopHierarchy returns.
		/// </summary>
		enum ShopHierarchy
		{
			superDepartment=0,
			department,
			aisle
		};

		/// <summary>
		/// True from the start of a reload transaction until its completion block runs.
		/// </summary>
		private bool updating = false;
		private string shopAllCategories = null;

		//header
		private UIView headerView = new UIView(new RectangleF(0,0,0,0));
		private UIButton showAllCategories = new UIButton(UIButtonType.Custom);
		private UIButton subNav = new UIButton(UIButtonType.Custom);
		private UILabel presentSelection = new UILabel();
		private UIImageView labelBackgroundImage = new UIImageView(UIImage.FromFile("Images/ShopNavigation/shop_nav_panel_onstate.png"));

		/// <summary>
		/// When set, aisle selections go to it instead of pushing a shelf from here.
		/// </summary>
		private IShopNavigation shopNavigationDelegate = null;

		private ShopHierarchy shopHirerachy = ShopHierarchy.superDepartment;
		/// <summary>
		/// Names of the chosen super department and department, shown in the header bars and sent
		/// to analytics.
		/// </summary>
		private string currentSuperDepartment = string.Empty;
		private string currentDepartment = string.Empty;

		/// <summary>
		/// Initializes a new instance of the <see cref="Grocery.iOS.ShopViewConroller"/> class.
		/// </summary>
		public ShopViewConroller () : base ("ShopViewConroller", null)
		{
		}

		public void SetNavigationDelegate(IShopNavigation theShopNavigationDelegate)
		{
			shopNavigationDelegate = theShopNavigationDelegate;
		}

		/// <summary>
		/// Views the did load.
		/// </summary>
		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();
			this.View.SetAccessibilityId("browseallgrocery_home_accessibility_id");

			//style background
			View.BackgroundColor = UIColorExtensions.GaltatiaGreyBackground();
			ShopTableView.BackgroundColor = UIColorExtensions.GaltatiaGreyBackground();
			// Must be set before CreateHeaderView, which uses it for the button title and the
			// label; iPad takes a different resource.
			shopAllCategories = Grocery.Resources.GroceryResources.Avocado_Shop_all_categories_Header;

			if (iOSUtils.IsiPad) {
				View.BackgroundColor = UIColor.White;
				ShopTableView.BackgroundColor = UIColor.White;
				shopAllCategories = Grocery.Resources.GroceryResources.Avocado_Shop_all_categories;
			}

			CreateHeaderView ();
			ShopTableView.Source = new ShopTableViewSource (this);
			ShopTableView.TableFooterView = new UIView(new RectangleF(0,0,0,0));

			// Stretches the nib's table to this view's width, keeping its position and height.
			ShopTableView.Frame = new RectangleF (ShopTableView.Frame.X, ShopTableView.Frame.Y, View.Frame.Width, ShopTableView.Frame.Height);
		}

		public override void ViewDidAppear (bool animated)
		{
			base.ViewDidAppear (animated);

			// Department and category are reported to analytics only once both levels have been
			// chosen.
			if ((!String.IsNullOrEmpty (currentSuperDepartment)) && (!String.IsNullOrEmpty (currentDepartment))) {
				Grocery.Common.GroceryIOC.Resolve<IAnalyticsController>().SetDepartmentAndCategory (currentSuperDepartment, currentDepartment);
			}

			if (iOSUtils.IsiPad) {
				Grocery.Common.GroceryIOC.Resolve<IAnalyticsController>().TrackPageName ("Shop Menu", false);
			} else {
				Grocery.Common.GroceryIOC.Resolve<IAnalyticsController>().TrackPageName ("Shop", false);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				// Releases the header subviews created in code; the table outlet is left to
				// ReleaseDesignerOutlets.
				if (ShopTableView != null) {
					ShopTableView.Layer.RemoveAllAnimations ();
				}
				if (headerView != null) {
					headerView.Layer.RemoveAllAnimations ();
					headerView.RemoveFromSuperview ();
					headerView.Dispose ();
					headerView = null;
				}
				if (showAllCategories != null) {
					showAllCategories.Layer.RemoveAllAnimations ();
					showAllCategories.RemoveFromSuperview ();
					showAllCategories.Dispose ();
					showAllCategories = null;
				}
				if (subNav != null) {
					subNav.Layer.RemoveAllAnimations ();
					subNav.RemoveFromSuperview ();
					subNav.Dispose ();
					subNav = null;
				}
				if (presentSelection != null) {
					presentSelection.Layer.RemoveAllAnimations ();
					presentSelection.RemoveFromSuperview ();
					presentSelection.Dispose ();
					presentSelection = null;
				}
				if (labelBackgroundImage != null) {
					labelBackgroundImage.Layer.RemoveAllAnimations ();
					labelBackgroundImage.RemoveFromSuperview ();
					labelBackgroundImage.Dispose ();
					labelBackgroundImage = null;
				}
				if (View != null) {
					View.Layer.RemoveAllAnimations ();
				}
			}
			base.Dispose (disposing);
		}

		public void SetupRanges(List<RangeBase> superDptList)
		{
			// Keeps the caller's list by reference and always resets the browser to the top level.
			superDepartmentList = superDptList;
			UpdateTableViewWithAnimation (superDepartmentList,ShopHierarchy.superDepartment);
		}

		private void CreateHeaderView()
		{
			View.AddSubview(headerView);
			headerView.BackgroundColor = UIColor.White;
			headerView.ClipsToBounds = true;
			View.ClipsToBounds = true;
			// Built at the iPhone width of 320; UpdateHeaderView widens it on iPad.
			showAllCategories.Frame = new RectangleF (0, 0, 320,44);
			showAllCategories.SetTitle(shopAllCategories, UIControlState.Normal);
			showAllCategories.Font = UIFontExtensions.HelveticaNeueBoldFont (16);
			showAllCategories.SetTitleColor(UIColorExtensions.GaltatiaSubMenuTextColour(), UIControlState.Normal);
			showAllCategories.SetTitleColor(UIColorExtensions.GaltatiaMenuSelectedColour(), UIControlState.Highlighted);
			showAllCategories.TitleEdgeInsets = new UIEdgeInsets(0,14,0,0);
			showAllCategories.HorizontalAlignment = UIControlContentHorizontalAlignment.Left;
			showAllCategories.SetBackgroundImage(UIImage.FromFile("Images/ShopNavigation/shop_nav_panel_onstate.png"), UIControlState.Normal);
			showAllCategories.SetBackgroundImage(UIImage.FromFile("Images/ShopNavigation/shop_nav_panel_onstate.png"), UIControlState.Highlighted);
			showAllCategories.TouchUpInside += HandleShowAllCategoriesButtonPressed;

			subNav.Font = UIFontExtensions.HelveticaNeueBoldFont (16);;
			subNav.TitleEdgeInsets = new UIEdgeInsets(0,14,0,0);
			subNav.HorizontalAlignment = UIControlContentHorizontalAlignment.Left;
			subNav.SetTitleColor(UIColorExtensions.GaltatiaSubMenuTextColour(), UIControlState.Normal);
			subNav.SetTitleColor(UIColorExtensions.GaltatiaMenuSelectedColour(), UIControlState.Highlighted);
			subNav.SetBackgroundImage(UIImage.FromFile("Images/ShopNavigation/shop_nav_panel_onstate.png"), UIControlState.Normal);
			subNav.SetBackgroundImage(UIImage.FromFile("Images/ShopNavigation/shop_nav_panel_onstate.png"), UIControlState.Highlighted);
			subNav.TouchUpInside += HandleDepartmentPressed;

			presentSelection.Font = UIFontExtensions.HelveticaNeueBoldFont (16);
			presentSelection.TextColor = UIColorExtensions.GaltatiaMenuSelectedColour();
			presentSelection.BackgroundColor = UIColor.Clear;

			//frame the header and selection view
			headerView.Frame = new RectangleF (0, 0, 320, 44);

			labelBackgroundImage.Frame = new RectangleF (0, 0, View.Frame.Width, 44);
			headerView.AddSubview (labelBackgroundImage);


			presentSelection.Text = shopAllCategories;
			presentSelection.Frame = new RectangleF (14, 0, View.Frame.Width-20, 44);
			headerView.AddSubview (presentSelection);

			headerView.AddSubview(showAllCategories);
		}

		private void UpdateHeaderView()
		{
			// Bars stack at 44-point steps: the top level shows one bar (44), department level
			// adds the all-categories button above the super department name (88), and aisle level
			// adds subNav in between (132). Re-adding a subview brings it to the front, keeping
			// the label above its background image.
			UIView.Animate(0.3, () => {
				switch (shopHirerachy)
				{
				case ShopHierarchy.superDepartment:
				{
					headerView.Frame = new RectangleF (0, 0, View.Frame.Width, 44);

					labelBackgroundImage.Frame = new RectangleF (0, 0, View.Frame.Width, 44);
					headerView.AddSubview (labelBackgroundImage);

					presentSelection.Text = shopAllCategories;
					presentSelection.Frame = new RectangleF (14, 0, View.Frame.Width-20, 44);
					headerView.AddSubview (presentSelection);
					// Clipping hides the lower bars, which stay attached, when the header shrinks
					// back to one bar.
					headerView.ClipsToBounds = true;
					break;
				}
				case ShopHierarchy.department:
				{
					headerView.Frame = new RectangleF (0, 0, View.Frame.Width, 88);
					headerView.AddSubview(showAllCategories);

					labelBackgroundImage.Frame = new RectangleF (0, 44, View.Frame.Width, 44); 
					headerView.AddSubview (labelBackgroundImage);

					presentSelection.Text = currentSuperDepartment;
					presentSelection.Frame = new RectangleF (14, 44, View.Frame.Width-20, 44);
					headerView.AddSubview (presentSelection);
					break;
				}
				case ShopHierarchy.aisle:
				{
					headerView.Frame = new RectangleF (0, 0, View.Frame.Width, 132);
					headerView.AddSubview(showAllCategories);

					subNav.Frame = new RectangleF (0, 44, View.Frame.Width, 44);
					subNav.SetTitle(currentSuperDepartment, UIControlState.Normal);
					headerView.AddSubview (subNav);

					labelBackgroundImage.Frame = new RectangleF (0, 88, View.Frame.Width, 44); 
					headerView.AddSubview (labelBackgroundImage);

					presentSelection.Text = currentDepartment;
					presentSelection.Frame = new RectangleF (14, 88, View.Frame.Width-20, 44);
					headerView.AddSubview (presentSelection);
					break;
				}
				}
			});

			// Widths are set outside the animation: full view width on iPad, 320 points otherwise.
			if(iOSUtils.IsiPad)
			{
				headerView.Frame = new RectangleF(0,0,View.Frame.Width,headerView.Frame.Height);
				showAllCategories.Frame = new RectangleF (0, 0, View.Frame.Width,44);
			}
			else
			{
				headerView.Frame = new RectangleF(0,0,320,headerView.Frame.Height);
				showAllCategories.Frame = new RectangleF (0, 0, 320,44);
			}

			ShopTableView.Frame = new RectangleF (ShopTableView.Frame.X, ShopTableView.Frame.Y, View.Frame.Width, ShopTableView.Frame.Height);
		}

		private void HandleSignInAlert(object sender, UIButtonEventArgs e)
		{
			if(e.ButtonIndex==1)
			{
				GroceryIOC.Resolve<IUserManager>().ShowLogin();
			}
		}
			
		
		/// <summary>
		/// Handles the show all categories button pressed.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">E.</param>
		public void HandleShowAllCategoriesButtonPressed(Object sender, EventArgs e)
		{
			shopHirerachy = ShopHierarchy.superDepartment;

			// Returns to the stored top-level list without rebuilding it and scrolls the table
			// back to the top.
			UpdateTableViewWithAnimation (superDepartmentList, ShopHierarchy.superDepartment);
			ShopTableView.SetContentOffset (PointF.Empty, true);
		}


		/// <summary>
		/// Handles the department pressed.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">E.</param>
		public void HandleDepartmentPressed(Object sender, EventArgs e)
		{
			// Shows the existing department list of the current super department, not a rebuilt
			// one.
			shopHirerachy = ShopHierarchy.department;
			UpdateTableViewWithAnimation (departmentList,ShopHierarchy.department);
			ShopTableView.SetContentOffset (PointF.Empty, true);
		}

		#region IShopViewDelegate

		public int GetShopHierarchy()
		{
			return (int)shopHirerachy;
		}

		public void RangeSelected(int index)
		{
			// An index past either the displayed list or the level's list sends the app to the
			// home screen, e.g. index 5 with five super departments.
			bool showHomeScreen = false;
			switch (shopHirerachy)
			{
			case ShopHierarchy.superDepartment:
			{
				if((index>=displayList.Count)||(index>=superDepartmentList.Count))
				{
					showHomeScreen=true;
				}
				else
				{
					// The name comes from displayList and the range from superDepartmentList; at
					// this level both refer to the same list, so the index matches.
					currentSuperDepartment = displayList [index].Name;
					Grocery.Common.GroceryIOC.Resolve<IAnalyticsController>().TrackDepartment(currentSuperDepartment);
					RangeBase rangeBase = superDepartmentList[index];
                    // A range without children shows an error and leaves the level unchanged.
                    if (rangeBase.Ranges != null)
					{
						shopHirerachy = ShopHierarchy.department;
						departmentList = new List<RangeBase>(rangeBase.Ranges);
						UpdateTableViewWithAnimation (departmentList,ShopHierarchy.department);
                        ShopTableView.SetContentOffset(System.Drawing.PointF.Empty, true);
					}
					else
					{
						//error
						GaltatiaAppDelegate.Instance().ShowError(Grocery.Resources.GroceryResources.Error, Grocery.Resources.GroceryResources.Avocado_Shop_Error_Message);
					}
				}
                
                break;
			}
			case ShopHierarchy.department:
			{
				if((index>=displayList.Count)||(index>=departmentList.Count))
				{
					showHomeScreen=true;
				}
				else
				{
					currentDepartment = displayList [index].Name;
					Grocery.Common.GroceryIOC.Resolve<IAnalyticsController>().TrackCategory(currentDepartment);
					RangeBase rangeBase = departmentList[index];
					if (rangeBase.Ranges != null)
					{
						shopHirerachy = ShopHierarchy.aisle;
						aisleList = new List<RangeBase>(rangeBase.Ranges);
						UpdateTableViewWithAnimation (aisleList,ShopHierarchy.aisle);
                        ShopTableView.SetContentOffset(System.Drawing.PointF.Empty, true);
					}
					else
					{
						//error
						GaltatiaAppDelegate.Instance().ShowError(Grocery.Resources.GroceryResources.Error, Grocery.Resources.GroceryResources.Avocado_Shop_Error_Message);
					}
				}
				
				break;
			}
			case ShopHierarchy.aisle:
			{
				if(index>=displayList.Count)
				{
					showHomeScreen=true;
				}
				else
				{
					// At aisle level, the aisle's id and name identify the shelf to open.
					string rangeId = displayList [index].Id;
					string name = displayList [index].Name;

					Grocery.Common.GroceryIOC.Resolve<IAnalyticsController>().TrackSubcategory(name);

					// Without a delegate this controller pushes the shelf itself; the container
					// sets itself as delegate and pushes from its own navigation controller.
					if (shopNavigationDelegate == null)
					{
						UIViewController viewController = GroceryIOC.Resolve<IGroceryViewControllerFactory>().ShelfViewController (rangeId, name);

						this.NavigationController.PushViewController (viewController,true);
					}
					else
					{
						shopNavigationDelegate.RangeSelected(rangeId, name); 
					}
				}
				break;
			}
			}
			
			//return back to home screen
			if(showHomeScreen)
			{
				AppDelegate.Instance().ResetToHomeScreen();
			}

		}

		/// <summary>
		/// Null until SetupRanges has run.
		/// </summary>
		public List<RangeBase> RangeList()
		{
			return displayList;
		}

		/// <summary>
		/// Same effect as the all-categories button, for callers using the delegate interface.
		/// </summary>
		public void ShopAllCategories()
		{
			shopHirerachy = ShopHierarchy.superDepartment;
			UpdateTableViewWithAnimation (superDepartmentList, ShopHierarchy.superDepartment);
			ShopTableView.SetContentOffset (PointF.Empty, true);
		}

		public void SuperDeparmtentPressed()
		{
			// Same effect as tapping subNav.
			shopHirerachy = ShopHierarchy.department;
			UpdateTableViewWithAnimation (departmentList,ShopHierarchy.department);
            ShopTableView.SetContentOffset(System.Drawing.PointF.Empty, true);
		}

		public bool IsUpdating()
		{
			return updating;
		}

		#endregion

		private void UpdateTableViewWithAnimation(List<RangeBase>updateList,ShopHierarchy hierarchy)
		{
			// A null list is ignored, leaving level, header and table as they were; e.g.
			// SuperDeparmtentPressed before any department list exists does nothing.
			if (updateList != null) {
				updating = true;
				// The transaction groups the header animation and the table fade; its completion
				// block clears updating and reloads section 0 once more.
				MonoTouch.CoreAnimation.CATransaction.Begin ();
				MonoTouch.CoreAnimation.CATransaction.CompletionBlock = delegate {
					updating = false;
					NSIndexSet indexSet = NSIndexSet.FromIndex( 0);
					ShopTableView.ReloadSections(indexSet, UITableViewRowAnimation.Fade);
                    indexSet.Dispose();
				};

				// Level and list are set before the header update and reload, since both read
				// them.
				shopHirerachy = hierarchy;
				displayList=updateList;


				UpdateHeaderView ();


				NSIndexSet indexSet1 = NSIndexSet.FromIndex( 0);
				ShopTableView.ReloadSections(indexSet1, UITableViewRowAnimation.Fade);
                indexSet1.Dispose();

				MonoTouch.CoreAnimation.CATransaction.Commit();

				if (iOSUtils.IsiPad) {
					// On iPad the preferred size is the header height plus 44 points per row, e.g.
					// aisle level with 6 rows: 132 + 6 × 44 = 396.
					float height = 44;
					if (shopHirerachy == ShopHierarchy.department) {
						height = 88;
					} else if (shopHirerachy == ShopHierarchy.aisle) {
						height = 132;
					}

                    height += (displayList.Count() * 44);

					SizeF size = new SizeF(this.ShopTableView.ContentSize.Width, height);
					// PreferredContentSize is assigned only on iOS 7 or later.
					if(AppDelegate.Instance().IOSVersion >= 7)
					{
						this.PreferredContentSize = size;
					}
				}
						
			}
		}

		void ReleaseDesignerOutlets ()
		{
			if (ShopTableView != null) {
				ShopTableView.Dispose ();
				ShopTableView = null;
			}
		}
	}
}
