/*
 * Hosts the list of special offer menus and opens the products for an offer when one is chosen.
 * The first ViewWillAppear resolves an IOffersMenuProvider, subscribes to its events and asks it
 * to update while progress is shown. When ProviderUpdated fires, the handler drops the departments
 * entry, finds the row for the requested initial menu id and embeds a
 * SpecialOffersListViewController inside masterView as a child controller. That child reports taps
 * back through OfferMenuSelected, which pushes a ProductsForOfferViewController. Dispose
 * unsubscribes and tears down the child and masterView.
 */
using System;
using System.Collections.Generic;

using MonoTouch.Dialog;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using Grocery.Common;
using CCube.Core.ActionVOs;
using CCube.Grocery.Entity.Tactical;
using Galtatia.Common;
using Grocery.Resources;

using GroceryEntity = CCube.Grocery.Entity;
using Galtatia.iOS.Utils;
using CCube.IOS.Core.Extensions;

namespace Grocery.iOS
{
    public class SpecialOffersContainerViewController : GroceryViewController, ISpecialOffersMenuDelegate
    {
        /// <summary>
        /// Menu entries with this id are left out of the list shown.
        /// </summary>
        private const string DepartmentsId = "1";

        private SpecialOffersListViewController listViewController;
        protected IOffersMenuProvider OffersMenuProvider;
        protected UIView masterView;
        /// <summary>
        /// Records whether the three provider handlers are attached, so AddOffersMenuHandlers never
        /// subscribes or unsubscribes twice.
        /// </summary>
        private bool offersMenuEventsAdded = false;

        /// <summary>
        /// Stays empty when no id is given; an empty or unmatched id makes the list start at row 0.
        /// </summary>
        protected String initialMenuId = string.Empty;

        public SpecialOffersContainerViewController(string initialSpecialOfferMenuId = null)
            : base(null, null, new GroceryNavBar(), true, true)
        {
            if (!string.IsNullOrEmpty(initialSpecialOfferMenuId))
            {
                initialMenuId = initialSpecialOfferMenuId;
            }
        }

        public SpecialOffersContainerViewController(String nibName, NSBundle bundle, IGroceryNavBarView groceryNavBarView, bool showSearch, bool showBasket, string initialSpecialOfferMenuId = null, bool showTitleLogo = false, bool showTitle = false, bool showShopButton = false)
            : base(nibName, bundle, groceryNavBarView, true, true, showTitleLogo, showTitle, showShopButton)
        {
            if (!string.IsNullOrEmpty(initialSpecialOfferMenuId))
            {
                initialMenuId = initialSpecialOfferMenuId;
            }

        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            InitialiseUI();

            this.View.BackgroundColor = UIColor.White;
        }

        private void InitialiseUI()
        {
            masterView = new UIView(this.View.Bounds);
            this.View.AddSubview(masterView);
        }

        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);

            GroceryIOC.Resolve<IAnalyticsController>().TrackPageName("Special offers");
        }

        public override void ViewWillAppear(bool animated)
        {
            base.ViewWillAppear(animated);

            // A null provider marks the first appearance, so subscribing and requesting happen
            // once per controller rather than on every appearance.
            if (OffersMenuProvider == null)
            {
                OffersMenuProvider = GroceryIOC.Resolve<IOffersMenuProvider>();

                // Handlers are attached before Update, so a response raised during the call is
                // still received.
                AddOffersMenuHandlers(true);

                ShowProgress(true);

                OffersMenuProvider.Update(true);
            }
        }


        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                AddOffersMenuHandlers(false);
                OffersMenuProvider = null;

                if (listViewController != null)
                {
                    listViewController.WillMoveToParentViewController(null);
                    listViewController.View.RemoveFromSuperview();
                    listViewController.RemoveFromParentViewController();
                    listViewController.Dispose();
                    listViewController = null;
                }

                if (masterView != null)
                {
                    masterView.RemoveFromSuperview();
                    masterView.Dispose();
                    masterView = null;
                }
            }
        }

        /// <summary>
        /// Does nothing when the requested state already matches offersMenuEventsAdded or no
        /// provider is set; removing the handlers also clears OffersMenuProvider.
        /// </summary>
        private void AddOffersMenuHandlers(bool addHandlers)
        {
            if (addHandlers != offersMenuEventsAdded)
            {
                if (OffersMenuProvider != null)
                {
                    if (addHandlers == true)
                    {
                        OffersMenuProvider.ProviderUpdated += HandleProviderUpdated;
                        OffersMenuProvider.ProviderUpdateError += HandleProviderUpdateError;
                        OffersMenuProvider.ProviderUpdating += HandleProviderUpdating;
                    }
                    else
                    {
                        OffersMenuProvider.ProviderUpdated -= HandleProviderUpdated;
                        OffersMenuProvider.ProviderUpdateError -= HandleProviderUpdateError;
                        OffersMenuProvider.ProviderUpdating -= HandleProviderUpdating;
                        OffersMenuProvider = null;
                    }

                    offersMenuEventsAdded = addHandlers;
                }
            }
        }

        protected virtual void HandleProviderUpdating()
        {
            ShowProgress(true);
        }

        protected virtual void HandleProviderUpdateError(ActionResponse response)
        {
            // Only phones get an alert; on iPad the spinner simply stops.
            if (!iOSUtils.IsiPad)
                AppDelegate.Instance().ShowOkAlert(response, ApiErrorContext.ListProductsByspecialOffer, ApplicationContext.Offers);
            ShowProgress(false);
        }

        /// <summary>
        /// Retry reuses the existing provider; once Dispose has cleared it, nothing is requested.
        /// </summary>
        protected override void HandleErrorRetry(object sender, EventArgs e)
        {
            ShowErrorView(false);
            if (OffersMenuProvider != null)
            {
                OffersMenuProvider.Update(true);
            }
        }

        protected virtual void HandleProviderUpdated(ActionResponse response)
        {
            ShowProgress(false);

            List<ListSpecialOffersMenuEntity> offerMenuEntities = new List<ListSpecialOffersMenuEntity>();
            foreach (ListSpecialOffersMenuEntity entity in OffersMenuProvider.MenuItems())
            {
                if (!entity.Id.Equals(DepartmentsId))
                {
                    offerMenuEntities.Add(entity);
                }
            }

            // Example: if the filtered ids are A, B and C and initialMenuId is B, the list starts
            // at index 1; a missing or empty id gives -1, which becomes 0.
            int initialIndex = offerMenuEntities.FindIndex(i => i.Id.Equals(initialMenuId));

            if (initialIndex == -1)
            {
                initialIndex = 0;
            }

            listViewController = new SpecialOffersListViewController(offerMenuEntities, initialIndex, this);

            // Matched to masterView, which ViewWillLayoutSubviews keeps sized to the view bounds.
            listViewController.View.Frame = masterView.Frame;

            // AddChildViewController, then adding the view, then DidMoveToParentViewController is
            // the UIKit containment order; Dispose undoes these steps in reverse.
            AddChildViewController(listViewController);
            masterView.AddSubview(listViewController.View);
            listViewController.DidMoveToParentViewController(this);

            masterView.Hidden = false;

        }

        public override void ViewWillLayoutSubviews()
        {
            base.ViewWillLayoutSubviews();

            masterView.Frame = View.Bounds;
        }

        #region ISpecialOffersMenuDelegate implementation

        /// <summary>
        /// Resolves a fresh products provider for each choice and pushes it with the menu title;
        /// this controller must be inside a navigation controller.
        /// </summary>
        public virtual void OfferMenuSelected(String menuTitle, String menuId)
        {
            IProductsForSpecialOfferProvider provider = GroceryIOC.Resolve<IProductsForSpecialOfferProvider>();
            provider.InitialiseWithOfferId(menuId);
            ProductsForOfferViewController controller = new ProductsForOfferViewController(provider, menuTitle);
            this.NavigationController.PushViewController(controller, true);
        }
        #endregion
    }
}
