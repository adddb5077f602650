/*
 * Child controller that shows the special offer menus in a table and passes choices on to an
 * ISpecialOffersMenuDelegate. It implements ISpecialOffersTableView for its table source, giving
 * the row count, the entity for a row and selection by row index; each of these handles a null
 * list. On iPad it preselects initialIndex when the view loads. On the first appearance only, it
 * reports that entry as chosen, so the detail opens without a tap.
 */
using System;

using MonoTouch.Foundation;
using MonoTouch.UIKit;
using System.Collections.Generic;
using CCube.Grocery.Entity.Tactical;
using Galtatia.iOS.UI;
using Galtatia.iOS.Utils;

namespace Grocery.iOS
{
    public partial class SpecialOffersListViewController : UIViewController, ISpecialOffersTableView
    {
        List<ListSpecialOffersMenuEntity> menuEntityList = null;

        /// <summary>
        /// Set on the first ViewDidAppear, so the iPad automatic choice is reported only once.
        /// </summary>
        private bool initialised = false;

        private ISpecialOffersMenuDelegate specialOffersMenuDelegate;
        private int initialIndex;

        public SpecialOffersListViewController(List<ListSpecialOffersMenuEntity> theMenuEntityList, int initialIndex, ISpecialOffersMenuDelegate theDelegate)
            : base("SpecialOffersListViewController", null)
        {
            this.initialIndex = initialIndex;

            menuEntityList = theMenuEntityList;
            specialOffersMenuDelegate = theDelegate;
        }

        #region DidReceiveMemoryWarning
        public override void DidReceiveMemoryWarning ()
        {
            base.DidReceiveMemoryWarning ();
        }
        #endregion

        #region View lifecycle
       
        public override void ViewDidLoad ()
        {
            base.ViewDidLoad ();

			View.SetAccessibilityId("promotion_home_accessibility_id");

            menuTableView.Source = new SpecialOffersMenuTableViewSource(this);
            menuTableView.ReloadData();

            if (iOSUtils.IsiPad)
            {
                this.menuTableView.SelectRow(NSIndexPath.FromRowSection(initialIndex, 0), false, UITableViewScrollPosition.None);
            }

        }

        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);

            if (!initialised)
            {
                initialised = true;

                if (iOSUtils.IsiPad)
                {
                    specialOffersMenuDelegate.OfferMenuSelected(menuEntityList[initialIndex].Name,menuEntityList[initialIndex].Id);
                }
            }
        }

        #endregion

        public void SpecialOfferMenuSelectedWithIndex(int index)
        {
            // Indexes at or past Count are ignored; for example, index 3 on a three-entry list
            // does nothing.
            if (menuEntityList != null && index < menuEntityList.Count)
            {
                ListSpecialOffersMenuEntity entity = menuEntityList[index];

                specialOffersMenuDelegate.OfferMenuSelected(entity.Name,entity.Id);
            }
        }

        public int SpecialOfferMenuCount()
        {
            if (menuEntityList != null)
            {
                return menuEntityList.Count;
            }
            return 0;
        }

        /// <summary>
        /// Returns null when there is no list or the index is at or past Count.
        /// </summary>
        public ListSpecialOffersMenuEntity SpecialOfferMenuWithIndex(int index)
        {
            if(menuEntityList != null && index < menuEntityList.Count)
            {
                return menuEntityList[index];
            }
            return null;
        }
    }
}
