/*
 * Lists the buy-list category names in a table and passes the chosen name on to an
 * IBuyListMenuDelegate. The table source reads the row count and titles back through the
 * IBuyListiPadTableView methods and reports selections by index. On iPad the first row is
 * highlighted on load, and on first appearance only it is sent to the delegate, so the delegate
 * starts with the first category.
 */
using System;
using System.Collections.Generic;

using MonoTouch.Foundation;
using MonoTouch.UIKit;
using Galtatia.iOS.Utils;

namespace Grocery.iOS
{
	[Register("BuyListMasteriPadViewController")]
	public class BuyListMasteriPadViewController : UIViewController, IBuyListiPadTableView 
	{
		private IBuyListMenuDelegate buyListMenuDelegate;

		private List<string> menuList = null;

		/// <summary>
		/// Keeps the automatic first-row selection in ViewDidAppear to a single call, not one on
		/// every reappearance.
		/// </summary>
		private bool initialised = false;

		[Outlet]
		UITableView menuTableView { get; set; }

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="BuyListMasteriPadViewController"/> class.
		/// </summary>
		/// <param name='theCategoryList'>
		/// The category names which drive the content of the view.
		/// </param>
		/// <param name='theBuyListMenuDelegate'>
		/// The Delegate that is in charge if actions to be taken upon the selection of a particular menu item
		/// </param>
		public BuyListMasteriPadViewController (List<string> theCategoryList, IBuyListMenuDelegate theBuyListMenuDelegate) : base ("BuyListMasteriPadViewController", null)
		{
			menuList = theCategoryList;
			buyListMenuDelegate = theBuyListMenuDelegate;
		}

		#endregion

		#region Overrides

		public override void DidReceiveMemoryWarning ()
		{
			base.DidReceiveMemoryWarning ();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing == true)
			{
				// Release any references to other objects.

				buyListMenuDelegate = null;
				menuList = null;

				// The source is disposed and detached before the outlets are released, so the
				// table no longer points at a disposed source.
				if (menuTableView != null && menuTableView.Source != null)
				{
					menuTableView.Source.Dispose ();
					menuTableView.Source = null;
				}

				ReleaseDesignerOutlets();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region View lifecycle

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();

			// The source holds this controller as its data provider. ReloadData must run before
			// SelectRow so that row 0 exists to be selected.
			menuTableView.Source = new BuyListMenuiPadTableViewSource (this);

			menuTableView.ReloadData ();
			if (iOSUtils.IsiPad)
			{
				menuTableView.SelectRow (NSIndexPath.FromRowSection(0, 0), false, UITableViewScrollPosition.None);
			}

		}

		public override void ViewDidAppear(bool animated)
		{
			base.ViewDidAppear (animated);

			if (!initialised)
			{
				initialised = true;
				if (iOSUtils.IsiPad)
				{
					// This assumes the list is not empty. BuyListContainerViewController inserts
					// "All" at index 0, so when it creates this controller this reports the "All"
					// entry.
					buyListMenuDelegate.BuyListMenuSelected(menuList[0]);
				}
			}
		}

		#endregion


		#region IBuyListiPadTableView

		public void BuyListMenuSelectedWithIndex(int index)
		{
			// With a null list or an index at or past Count, selection does nothing and the title
			// below is empty instead of throwing.
			if (menuList != null && index < menuList.Count)
			{
				buyListMenuDelegate.BuyListMenuSelected(menuList[index]);
			}
		}

		public int BuyListMenuCount()
		{
			if (menuList != null)
			{
				return menuList.Count;
			}
			else
			{
				return 0;
			}
		}

		public string BuyListMenuWithIndex(int index)
		{
			if (menuList != null && index < menuList.Count)
			{
				return menuList[index];
			}
			else
			{
				return string.Empty;
			}
		}

		#endregion

		void ReleaseDesignerOutlets ()
		{
			if (menuTableView != null)
			{
				menuTableView.Dispose ();
				menuTableView = null;
			}
		}
	}
}
