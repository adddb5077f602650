/*
 * Collects page, shop-journey, basket, search, slot, amend-order and filter context and sends it
 * as analytics hits through one shared ADMS_Measurement object, leaving BugSense breadcrumbs along
 * the way. Most Track methods follow the same order: ClearADMSProperties wipes the measurement's
 * variables and, unless SetDepartmentAndCategory has just kept them, the department, category and
 * subcategory; then the method sets its own events, props and eVars; then AddStandardProperties
 * adds the shared context and calls Track. State carried between calls includes the current and
 * previous page names, the shop journey and page type, a pending amend operation with its order
 * number, a basket product string, the active filter options and the MVT string. Instance() hands
 * out one lazily created object, and ConfigureAppMeasurement has to run before hits are sent so
 * the report suite, server and visitor ID are in place.
 */
using System;
using System.Collections.Generic;

using MonoTouch.CoreTelephony;
using MonoTouch.Foundation;
using MonoTouch.UIKit;

using BugSense;
using CCube.IOS.Core.Utility;
using TinyIoC;
using ADMS;
using CCube.Grocery;
using CCube.Grocery.Entity.Tactical;
using Grocery.Common;
using Grocery.Resources;
using Galtatia.iOS.Utils;

namespace Grocery.iOS
{
	/// <summary>
	/// The constructor is protected, so objects come only from Instance() or a subclass; the
	/// virtual members let a subclass change configuration, basket, search and standard-property
	/// behaviour.
	/// </summary>
	public class AnalyticsManager : IAnalyticsController
	{
		protected IGroceryController groceryController;
		/// <summary>
		/// Tracking server host name, passed together with the report suite ID in
		/// ConfigureAppMeasurement.
		/// </summary>
		protected const string KTRACKING_SERVER = "metrics.retailer.example";
		/// <summary>
		/// Currency code that is set on the measurement and returned by CurrencyCode.
		/// </summary>
		private const string KCURRENCY_CODE ="GBP";
		/// <summary>
		/// Attribute label that is repeated once for each filter option in filter events.
		/// </summary>
		private const string kShowProducts = "Show products";

		protected static AnalyticsManager _instance;
		/// <summary>
		/// Products string built by CreateBasketProductList; TrackEmptyBasket and
		/// TrackAmendOrderBeingSavedWithOrderNumber send it, and it is reset to empty after use.
		/// </summary>
		private string                    basketItemsListString;
		/// <summary>
		/// Order number set by SetAmendOpertionTypeAndOrderNumber; TrackAmendRelatedOpertions sends
		/// nothing while it is null or empty.
		/// </summary>
		private string                    orderNumber;

		protected ADMS_Measurement ADMSMeasurer;

		protected string appName = string.Empty;
		/// <summary>
		/// Sent as both eVar9 and prop10 on every hit.
		/// </summary>
		protected string prop10AppName = string.Empty;
		/// <summary>
		/// Holds the name with its device suffix added, e.g. "Search" on an iPhone becomes "Search
		/// - Groceries App".
		/// </summary>
		protected string pageName = string.Empty;
		/// <summary>
		/// Sent as eVar15 only when it differs from pageName.
		/// </summary>
		protected string previousPageName = string.Empty;
		/// <summary>
		/// Page name with the suffix stripped, kept so that TrackBasketPreviousPageName can replay
		/// it.
		/// </summary>
		private string basketPreviousPageName = string.Empty;
		/// <summary>
		/// One-shot override for the reported page name; AddStandardProperties empties it after
		/// use, and ClearADMSProperties empties it too.
		/// </summary>
		protected string specialPageNameInCaseOfSwipeOrTap = string.Empty;

		/// <summary>
		/// Shop-journey fields sent as props 1 to 3 and joined into eVar4; ClearADMSProperties
		/// empties them unless clearShopJourneyData is false.
		/// </summary>
		protected string department = string.Empty;
		protected string category = string.Empty;
		protected string subCategory = string.Empty;
		/// <summary>
		/// Mapped to text for prop4; ClearADMSProperties does not reset it, so the last browse
		/// level carries over to later hits.
		/// </summary>
		protected PageType currentPageType = PageType.PageTypeNil;
		private AmendOpertionType amendOpType = AmendOpertionType.AmendOperationNone;

		/// <summary>
		/// The first TrackBasketAction call in the object's lifetime adds "scopen," to its events;
		/// no shown code sets this back to true.
		/// </summary>
		private bool isChanegBasketFirstTime = true;
		private Dictionary<string, int> changeBasketCache = null;
		/// <summary>
		/// When false, the next ClearADMSProperties keeps the journey fields; that call then sets
		/// it back to true, so the keep lasts for one clear only.
		/// </summary>
		private bool clearShopJourneyData = true;
		/// <summary>
		/// Active filter options in the order they were selected.
		/// </summary>
		private List<string>  filterOptionsList = new List<string>();

		protected string hardwareName = null;	


		/// <summary>
		/// The three MVT flags below are combined into mVTString, which is sent as eVar50.
		/// </summary>
		private string skipFavouritesHub = String.Empty;
		private string orderSwitcher = String.Empty;

		private string basketBuilder = String.Empty;
		protected string mVTString = String.Empty;

		protected string storeLocationId = String.Empty;

		/// <summary>
		/// The controller and the measurement must be in place before any Track call; the hardware
		/// string is built once here and reused on every hit.
		/// </summary>
		protected AnalyticsManager ()
		{
			groceryController = GroceryIOC.Resolve<IGroceryController> ();
			ADMSMeasurer = ADMS_Measurement.SharedInstance ();
			CreateHardwareNameAndVersion ();
		}

		public static AnalyticsManager Instance ()
		{
			// Created on first use; later calls return the same object.
			if (_instance == null) {
				_instance = new AnalyticsManager ();
			}
			return _instance;
		}

		private void CreateHardwareNameAndVersion ()
		{
			// Combines the device model with the OS version; a system version of "7.1", for
			// example, gives a string ending in " v7.1".
			var device = IOSDeviceHardware.Version;
			hardwareName = device.ToString () + " v" + UIDevice.CurrentDevice.SystemVersion;
		}

		public string VisitorId ()
		{
			// AddStandardProperties reassigns the visitor ID on every hit, so this returns the
			// value from the latest hit or from configuration.
			return ADMSMeasurer.VisitorID;
		}

		public void SetStoreLocationId (string storeLocationId)
		{
			// Null and empty are both stored as an empty string.
			if (String.IsNullOrEmpty (storeLocationId)) {
				this.storeLocationId = String.Empty;
			} else {
				this.storeLocationId = storeLocationId;
			}
		}

		public string HardwareNameAndVersion ()
		{
			return hardwareName;
		}
		
		public virtual void ConfigureAppMeasurement (string OmnitureApplicationName, string OmnitureProp10Name)
		{
			this.appName = OmnitureApplicationName;
			this.prop10AppName = OmnitureProp10Name;
			
			// The report suite ID comes from the application options under the analytics key.
			ADMSMeasurer.ConfigureMeasurementWithReportSuiteIDs (
				GroceryIOC.Resolve<IAppOptions>().GetApplicationString(ApplicationString.AnalysticsKey),
				KTRACKING_SERVER);
			ADMSMeasurer.CurrencyCode = KCURRENCY_CODE;
			ADMSMeasurer.ssl = true;
			// Makes sure no logs are written
			ADMSMeasurer.DebugLogging = false;
			// The visitor ID is taken from the app delegate here and again on every hit in
			// AddStandardProperties.
			ADMSMeasurer.VisitorID = AppDelegate.Instance ().VerifyExpiryAndSendUVI ();
			// Only lifecycle events are tracked automatically; every other hit comes from the
			// Track methods here.
			ADMSMeasurer.SetAutoTrackingOptions (ADMS_AutoTrackOptions.Lifecycle);

		}

		protected virtual string CurrencyCode ()
		{
			return KCURRENCY_CODE;
		}

		public void KeepPreviousPageName ()
		{
			// An empty pageName leaves the earlier saved value unchanged.
			if (!string.IsNullOrEmpty (this.pageName)) {
				if (iOSUtils.IsiPad) {
					// Strips the device suffix so that TrackPageName can add it back without
					// doubling it, e.g. "Search - Groceries iPad" becomes "Search".
					this.basketPreviousPageName = pageName.Replace (" - Groceries iPad", string.Empty);
				} else {
					this.basketPreviousPageName = pageName.Replace (" - Groceries App", string.Empty);
				}
			}
		}

		//Send ADMS Page view when the Basket Overlay is available with page name as shown before Basket Overlay
		public void SetPageName (string name)
		{
			// Null is ignored, while an empty string is stored; nothing is sent to analytics here.
			if (name != null) {
				this.pageName = name;
			}
		}
		public void TrackBasketPreviousPageName ()
		{
			// TrackPageName adds the device suffix back, so the replayed hit shows the same name
			// as before.
			if (!string.IsNullOrEmpty (this.basketPreviousPageName)) {
				TrackPageName (this.basketPreviousPageName, false);
			}
		}

		public void SetDepartmentAndCategory (string department, string category)
		{
			this.department = department;
			this.category = category;
			// Lets the next ClearADMSProperties keep these values, so the following hit, for
			// example a TrackPageName call, still reports this department and category.
			clearShopJourneyData = false;
		}

		
		public void TrackPageName (string pageName, bool justchecking = false)
		{
			// A null or empty name sends nothing and leaves all state as it was.
			if (!string.IsNullOrEmpty (pageName)) {
				BugSenseHandler.Instance.LeaveBreadCrumb ("Show screen: " + pageName);
				ClearADMSProperties ();
				clearShopJourneyData = true;

				// The old name moves to previousPageName before the new one is stored, so
				// AddStandardProperties can send it as eVar15.
				previousPageName = this.pageName;
				string strEvents = string.Empty;
				if (iOSUtils.IsiPad) {
					this.pageName = pageName + " - Groceries iPad";
					if (justchecking) {
						strEvents = "scView,";
						ADMSMeasurer.Products = GetJustCheckingProducts ();
					}
				} else {
					this.pageName = pageName + " - Groceries App";
				}
				// On an iPad with justchecking this gives "scView,event10"; in every other case it
				// gives "event10".
				ADMSMeasurer.Events = strEvents + "event10";
				AddStandardProperties (false);
					
			}
			
		}
		
		public void TrackProductDetails (string productId, bool shownFromBasket = false)
		{
			ClearADMSProperties ();
			// previousPageName is updated only when a page name is already set.
			if (!string.IsNullOrEmpty (pageName)) {
				if (!string.IsNullOrEmpty (productId)) {
					BugSenseHandler.Instance.LeaveBreadCrumb (string.Format ("Show product details for product: {0}", productId));	
				}
				previousPageName = pageName;
			}

			if (iOSUtils.IsiPad) {
				// The fixed name "Product details" is what TrackBasketAction looks for when it
				// reports "PDP" as the add position.
				pageName = "Product details" + " - Groceries iPad";
				if (shownFromBasket) {
					ADMSMeasurer.Events = "event45";
					ADMSMeasurer.SetEventVar (45, "Basket PDP Click");
				} else {
					ADMSMeasurer.Events = "prodView, event10";	
				}
			} else {
				pageName = "Product details" + " - Groceries App";
				ADMSMeasurer.Events = "prodView, event3, event10";
			}

			// eVar48 and eVar1 are explicitly blanked on this hit.
			ADMSMeasurer.SetEventVar (48, "");
			ADMSMeasurer.SetEventVar (1, "");
			// A single-product string, ";id;;;" in form; an empty productId gives ";;;;".
			ADMSMeasurer.Products = ";" + productId + ";;;";
			currentPageType = PageType.PageTypeProduct;
			AddStandardProperties (false);
		}

		/// <summary>
		/// Does not call ClearADMSProperties, so the department set here is not wiped before it is
		/// sent; category and subcategory are reset because a new department starts a new path.
		/// </summary>
		public void TrackDepartment (string department)
		{
			if (!string.IsNullOrEmpty (department)) {
				BugSenseHandler.Instance.LeaveBreadCrumb (string.Format ("Chose department : {0}", department));	
			}
			this.department = department;
			category = string.Empty;
			subCategory = string.Empty;
			currentPageType = PageType.PageTypeDepartment;
			AddStandardProperties (false);
		}
		
		/// <summary>
		/// Keeps the department, sets the category and clears the subcategory; prop4 is sent as
		/// "aisle".
		/// </summary>
		public void TrackCategory (string category)
		{
			if (!string.IsNullOrEmpty (category)) {
				BugSenseHandler.Instance.LeaveBreadCrumb (string.Format ("Chose category : {0}", category));	
			}
			
			this.category = category;
			subCategory = string.Empty;
			currentPageType = PageType.PageTypeAisle;
			AddStandardProperties (false);
		}
		
		/// <summary>
		/// Completes the journey, so eVar4 becomes "department &gt; category &gt; subcategory";
		/// prop4 is sent as "shelf".
		/// </summary>
		public void TrackSubcategory (string subcategory)
		{
			if (!string.IsNullOrEmpty (subcategory)) {
				BugSenseHandler.Instance.LeaveBreadCrumb (string.Format ("Chose subcategory : {0}", subcategory));	
			}
			subCategory = subcategory;
			currentPageType = PageType.PageTypeShelf;
			AddStandardProperties (false);
		}
	
		public void TrackSwipeOrTapOfScreenName (string screenName, string actionType, bool basketView = false)
		{
			if (!string.IsNullOrEmpty (screenName)) {
				BugSenseHandler.Instance.LeaveBreadCrumb (string.Format ("Screen swiped : {0}", screenName));
			}
			// Must run before the override is set below, because ClearADMSProperties empties
			// specialPageNameInCaseOfSwipeOrTap.
			ClearADMSProperties ();
			string strEvents = string.Empty;
			if (iOSUtils.IsiPad) {
				// The suffixed screen name replaces pageName for this hit only, and pageName
				// itself is not changed.
				specialPageNameInCaseOfSwipeOrTap = screenName + " - Groceries iPad";
				if (basketView) {
					strEvents = "scView,";
				} else {
					strEvents += "event45,";
					ADMSMeasurer.SetEventVar (45, "LHN - Drawer");
				}
			} else {
				specialPageNameInCaseOfSwipeOrTap = screenName + " - Groceries App";
			}
			// The events end up as "scView,event10" for the iPad basket, "event45,event10" for
			// other iPad screens and "event10" on an iPhone.
			strEvents += "event10";
			ADMSMeasurer.Events = strEvents;
			
			ADMSMeasurer.SetProp (19, actionType);
			
			AddStandardProperties (false);
		}
	
		/// <summary>
		/// Both this method and TrackSuccessfulSignIn send only their fixed events and the standard
		/// properties.
		/// </summary>
		public void TrackSucsessfulRegistration ()
		{
			BugSenseHandler.Instance.LeaveBreadCrumb ("Registration successful");	
			ClearADMSProperties ();
			ADMSMeasurer.Events = "event6";
			
			AddStandardProperties (false);
		}

		public void TrackSuccessfulSignIn ()
		{
			BugSenseHandler.Instance.LeaveBreadCrumb ("Sign in successful");	
			ClearADMSProperties ();
			ADMSMeasurer.Events = "event4, event10";
			
			AddStandardProperties (false);
		}

		public void TrackBasketView (BasketViewType basketViewType)
		{

			ClearADMSProperties ();

			// The view type is sent in prop19, and a label for it in prop42.
			if (basketViewType == BasketViewType.GridView) {
				BugSenseHandler.Instance.LeaveBreadCrumb ("View basket grid view");	
				ADMSMeasurer.SetProp (19, "Grid View");
				ADMSMeasurer.SetProp (42, "Basket Grid View");
			} else {
				BugSenseHandler.Instance.LeaveBreadCrumb ("View basket list view");	
				ADMSMeasurer.SetProp (19, "List View");
				ADMSMeasurer.SetProp (42, "List Grid View");
			}
			ADMSMeasurer.Events = "event10, scView";
			AddStandardProperties (false);
		}

		/// <summary>
		/// Does not clear the measurement's variables first; the add position is worked out from
		/// the current pageName unless the caller passes one in.
		/// </summary>
		public virtual void TrackBasketAction (string productId, string actionType, string byType,
		                                       string inBasketUpdatePosition = "")
		{
			BugSenseHandler.Instance.LeaveBreadCrumb (string.Format ("Basket Action : {0}, {1}, {2}, {3}", actionType,
			                                                         productId, byType, inBasketUpdatePosition));	
			ADMSMeasurer.Products = ";" + productId + ";;;";
			string strEvents = string.Empty;
			// Applies only to the first call in the object's lifetime.
			if (isChanegBasketFirstTime) {
				strEvents = "scopen,";
				isChanegBasketFirstTime = false;
			}
			strEvents += actionType;
			string strInBasketUpdatePosition = string.Empty;
			if (iOSUtils.IsiPad) {
				strInBasketUpdatePosition = pageName.Replace (" - Groceries iPad", string.Empty);
				if (actionType == "scAdd") {
					strEvents += ",event66";
				}
			} else {
				strInBasketUpdatePosition = pageName.Replace (" - Groceries App", string.Empty);
			}

			string basketUpdatePosition = "PLP - ";

			// Example: an iPhone on "Search - Groceries App" calling with "scAdd" for the first
			// time gives events "scopen,scAdd,event55" and eVar61 "PLP - Search"; an iPad on
			// "Product details - Groceries iPad" gives "scAdd,event66" and "PDP".
			if (strInBasketUpdatePosition != "Product details") {

				if (!iOSUtils.IsiPad) {
					string strPLPProdAction = ",event66";
					if (strInBasketUpdatePosition == "Search") {
						strPLPProdAction = ",event55";
					}
					strEvents += strPLPProdAction;
				}
				basketUpdatePosition += strInBasketUpdatePosition;

			} else {
				basketUpdatePosition = "PDP";
			}

			// A non-empty position from the caller replaces the derived one completely.
			if (!string.IsNullOrEmpty (inBasketUpdatePosition)) {
				basketUpdatePosition = inBasketUpdatePosition;
			}
			
			ADMSMeasurer.SetProp (29, byType);
			ADMSMeasurer.Events = strEvents;
			ADMSMeasurer.SetEventVar (61, basketUpdatePosition);
			
			AddStandardProperties (false);
		}

		public void TrackEmptyBasket ()
		{
			BugSenseHandler.Instance.LeaveBreadCrumb ("Empty Basket");	
			// The basket list is built before it is sent, so the products describe the items being
			// removed.
			CreateBasketProductList ();
			ClearADMSProperties ();
			ADMSMeasurer.Events = "scRemove, event9";
			ADMSMeasurer.Products = basketItemsListString;
			AddStandardProperties (false);
			// Emptied after the hit so that a later amend save builds a fresh list.
			basketItemsListString = string.Empty;
		}

		public void TrackBasketAdd (string basketAddPosition)
		{
			ClearADMSProperties ();
			ADMSMeasurer.Events = "scAdd, event66";
			// The position is prefixed with "Home - ", e.g. "Banner" becomes "Home - Banner".
			ADMSMeasurer.SetEventVar (61, "Home - " + basketAddPosition);
			AddStandardProperties (false);
		}

		public void TrackBasketAddFromPLP (string basketAddPosition, string searchTerm = null)
		{
			ClearADMSProperties ();
			ADMSMeasurer.Events = "scAdd, event10, event66";
			// A null searchTerm leaves eVar1 unset, while an empty string is still sent.
			if (searchTerm != null) {
				ADMSMeasurer.SetEventVar (1, searchTerm);
			}
			ADMSMeasurer.SetEventVar (61, "PLP - " + basketAddPosition);
			AddStandardProperties (false);
		}

		public void TrackSurchargeMessage ()
		{
			ClearADMSProperties ();
			// No events are set, so this hit carries only eVar33 and the standard properties.
			ADMSMeasurer.SetEventVar (33, "Surcharged");
			AddStandardProperties (false);
		}
		
		public void CheckoutWithTotalBasketValueLessThanTwentyFive ()
		{
			ClearADMSProperties ();
			ADMSMeasurer.Events = "event59";
			AddStandardProperties(false);
		}

		public virtual void TrackSearchResult (string searchTerm, bool bScan)
		{
			
			ClearADMSProperties ();
			
			// For a scan the events become "event1,event10, event20" and eVar40 becomes "Scan";
			// typed searches send "Text".
			string strEvents = "event1,event10";
			
			string strEvar40 = "Text";
			if (bScan) {
				strEvents += ", event20";
				strEvar40 = "Scan";
			}
			
			ADMSMeasurer.Events = strEvents;
			ADMSMeasurer.SetProp (4, "searchResult");
			ADMSMeasurer.SetEventVar (40, strEvar40);
			ADMSMeasurer.SetEventVar (1, searchTerm);
			ADMSMeasurer.SetEventVar (3, "search");
			AddStandardProperties (false);
		}

		public virtual void TrackSearchTerm (string searchTerm)
		{
			ClearADMSProperties ();
			
			// Sends the term with event45, the same event that the navigation clicks use.
			ADMSMeasurer.SetEventVar (1, searchTerm);
			ADMSMeasurer.SetEventVar (45, "Search");
			ADMSMeasurer.Events = "event45";
			AddStandardProperties (false);
		}

		public virtual void TrackNoSearchResult (string searchTerm, bool bScan)
		{
			
			ClearADMSProperties ();
			
			// Same shape as TrackSearchResult, but with event2 in place of event1.
			string strEvents = "event2,event10";
			string strEvar40 = "Text";
			if (bScan) {
				strEvents += ", event20";
				strEvar40 = "Scan";
			}
			
			ADMSMeasurer.Events = strEvents;
			ADMSMeasurer.SetProp (4, "searchResult");
			
			ADMSMeasurer.SetEventVar (40, strEvar40);
			ADMSMeasurer.SetEventVar (1, searchTerm);
			ADMSMeasurer.SetEventVar (3, "search");
			AddStandardProperties (false);
		}

		public void TrackError (string error)
		{
			// A null or empty error is still tracked, and eVar48 receives the value exactly as
			// passed.
			if (!string.IsNullOrEmpty (error)) {
				BugSenseHandler.Instance.LeaveBreadCrumb (string.Format ("Error shown : {0}", error));
			} else {
				BugSenseHandler.Instance.LeaveBreadCrumb ("Error shown no error string");
			}
			
			
			ClearADMSProperties ();
			
			ADMSMeasurer.Events = "event41";
			ADMSMeasurer.SetEventVar (48, error);
			AddStandardProperties (false);
		}
		public void TrackSlotbooked ()
		{
			// Only an available slot is tracked; otherwise nothing is sent and nothing is cleared.
			ChosenSlotEntity chosenslotEntity = GroceryIOC.Resolve<ISlotController>().ChosenSlotDetails();
			if (chosenslotEntity.IsDeliverySlotAvailable) {
				if (chosenslotEntity.SlotType == SlotType.Delivery) {
					BugSenseHandler.Instance.LeaveBreadCrumb ("Delivery Slot Booked");			
				} else {
					BugSenseHandler.Instance.LeaveBreadCrumb ("Collection Slot Booked");			
				}
				
				
				ClearADMSProperties ();

				string strEvents = string.Empty;
				// The events are "event14" on an iPhone, with "event10," in front on an iPad and
				// ", event56" added in amend mode.
				if (iOSUtils.IsiPad)
					strEvents = "event10,";
				strEvents += "event14";
				if (groceryController.IsInAmendOrderMode ()) {
					strEvents += ", event56";
				}
				
				ADMSMeasurer.Events = strEvents;	
				ADMSMeasurer.SetProp (21, "Customer details");
				
				// Both slot times must have values, since .Value on an empty nullable throws; a
				// 09:00 to 10:00 slot gives "yyyyMMdd-09:00-10:00" with the date filled in,
				// formatted in en-US.
				string selectedTimeSlot = chosenslotEntity.SlotStartTime.Value.ToString("yyyyMMdd-HH:mm-", System.Globalization.CultureInfo.CreateSpecificCulture("en-US")) +
					chosenslotEntity.SlotEndTime.Value.ToString("HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
				ADMSMeasurer.SetEventVar (6, selectedTimeSlot);
				if (chosenslotEntity.SlotType == SlotType.Delivery) {
						ADMSMeasurer.SetEventVar(69, "HomeDelivery");
				} else {
						ADMSMeasurer.SetEventVar(69, "clickandcollect");
				}
				AddStandardProperties (false);
			}
		}

		public void SetAmendOpertionTypeAndOrderNumber (AmendOpertionType amendOperationType, string orderNumber)
		{
			amendOpType = amendOperationType;
			this.orderNumber = orderNumber;
			// For a save, the basket is captured when the operation is set, before
			// TrackAmendRelatedOpertions runs.
			if (amendOpType == AmendOpertionType.AmendSave) {
				CreateBasketProductList ();
			}
		}

		/// <summary>
		/// Keeps whatever order number was stored earlier.
		/// </summary>
		public void SetAmendOpertionType (AmendOpertionType amendOperationType)
		{
			amendOpType = amendOperationType;
			if (amendOpType == AmendOpertionType.AmendSave) {
				CreateBasketProductList ();
			}
		}

		public void TrackAmendRelatedOpertions ()
		{
			
			// Does nothing unless an operation is pending and an order number is stored.
			if (amendOpType != AmendOpertionType.AmendOperationNone && !string.IsNullOrEmpty (orderNumber)) {
				if (amendOpType == AmendOpertionType.AmendCancel) {
					TrackCancelAmendOrder ();
				} else if (amendOpType == AmendOpertionType.AmendMakeChange) {
					TrackOrderBeingAmendedWithOrderNumber ();
				} else if (amendOpType == AmendOpertionType.AmendSave) {
					TrackAmendOrderBeingSavedWithOrderNumber ();
				}
				
				// The order number is kept after "make change" so that a later cancel or save can
				// still report it; it is cleared after the other operations.
				if (amendOpType != AmendOpertionType.AmendMakeChange) {
					this.orderNumber = string.Empty;
				}
				// The pending operation and the basket list are reset after every dispatch.
				amendOpType = AmendOpertionType.AmendOperationNone;
				basketItemsListString = string.Empty;
			}
		}

		public void TrackOrderBeingAmendedWithOrderNumber ()
		{
			if (!string.IsNullOrEmpty (orderNumber)) {
				BugSenseHandler.Instance.LeaveBreadCrumb (string.Format ("Amend order detected: {0}", orderNumber));
			}
			ClearADMSProperties ();
		
			ADMSMeasurer.Events = "event10";
			ADMSMeasurer.SetEventVar (10, orderNumber);
			AddStandardProperties (false);
		}
		
		public void TrackCancelAmendOrder ()
		{
			if (!string.IsNullOrEmpty (orderNumber)) {
				BugSenseHandler.Instance.LeaveBreadCrumb (string.Format ("Cancel order detected: {0}", orderNumber));
			}
			ClearADMSProperties ();
			
			ADMSMeasurer.Events = "event44";
			ADMSMeasurer.SetEventVar (10, orderNumber);
			AddStandardProperties (false);
		}
		
		public void TrackAmendOrderBeingSavedWithOrderNumber ()
		{
			if (!string.IsNullOrEmpty (orderNumber)) {
				BugSenseHandler.Instance.LeaveBreadCrumb (string.Format ("Save amend order detected: {0}", orderNumber));
			}
			// Rebuilds the basket list, which replaces any snapshot taken by the amend setters.
			CreateBasketProductList ();
			ClearADMSProperties ();
			
			ADMSMeasurer.Events = "event58";
			ADMSMeasurer.SetEventVar (10, orderNumber);
			ADMSMeasurer.Products = basketItemsListString;
			// Passing true makes eVar41 "Amend" and prop34 "Amend" even when the controller no
			// longer reports amend mode.
			AddStandardProperties (true);
		}
		
		public void TrackCancelOrder (string orderNumber)
		{
			// Uses the parameter, which hides the orderNumber field, so the pending amend state is
			// left as it is.
			if (!string.IsNullOrEmpty (orderNumber)) {
				BugSenseHandler.Instance.LeaveBreadCrumb (string.Format ("Cancel Order: {0}", orderNumber));
			}
			ClearADMSProperties ();
			
			ADMSMeasurer.Events = "event44";
			ADMSMeasurer.SetEventVar (10, orderNumber);
			AddStandardProperties (false);
		}
		
		public void TrackAddClubCard (bool scanned)
		{
			ClearADMSProperties ();
			
			ADMSMeasurer.Events = "event42";
			ADMSMeasurer.SetProp (21, "Customer details");
			
			// Reports whether the card number was scanned or typed, in the same eVar40 that search
			// uses.
			ADMSMeasurer.SetEventVar (40, scanned ? "Scan" : "Text");
			AddStandardProperties (false);
		}
		
		public void TrackRemoveClubCard ()
		{
			ClearADMSProperties ();
			
			ADMSMeasurer.Events = "event43";
			ADMSMeasurer.SetProp (21, "Customer details");
			
			AddStandardProperties (false);

		}

		public void TrackSignUpWithSignUpType (string signUpType)
		{
			ClearADMSProperties ();
			ADMSMeasurer.Events = "event6";
			// The sign-up type goes in eVar12 alongside event6, the event that
			// TrackSucsessfulRegistration also sends.
			ADMSMeasurer.SetEventVar (12, signUpType);
			AddStandardProperties (false);
		}
		
		public void TrackAnonymousAdd ()
		{
			ClearADMSProperties ();
			ADMSMeasurer.Events = "event17";
			AddStandardProperties (false);
		}
	
		/// <summary>
		/// This and the following click methods send event45, with the clicked item in eVar45 and,
		/// where given, a link in eVar49.
		/// </summary>
		public void  TrackHomePageClick (string homePageSubModule)
		{
			ClearADMSProperties ();
			ADMSMeasurer.SetEventVar (45, homePageSubModule);
			ADMSMeasurer.Events = "event45";
			AddStandardProperties (false);
		}

		public void TrackShopAllClick ()
		{
			ClearADMSProperties ();
			ADMSMeasurer.SetEventVar (45, "Shop all groceries");
			ADMSMeasurer.Events = "event45";
			AddStandardProperties (false);
		}
		
		public void TrackTapOnPageFromLHN (string aPageName)
		{
			ClearADMSProperties ();
			ADMSMeasurer.SetEventVar (45, aPageName);
			ADMSMeasurer.Events = "event45";
			AddStandardProperties (false);
		}
		//Need to call this event as it valid only for iPhone. IPAD will call different event
		public void TrackTapOnPageFromLHNWithExternalLink (string aPageName, string externalLink)
		{
			ClearADMSProperties ();
			ADMSMeasurer.SetEventVar (45, aPageName);
			ADMSMeasurer.SetEventVar (49, externalLink);
			ADMSMeasurer.Events = "event45";
			AddStandardProperties (false);
		}

		public void TrackTapOnSeasonalFromDashboard ()
		{
			ClearADMSProperties ();
			ADMSMeasurer.SetEventVar (45, "Seasonal");
			ADMSMeasurer.Events = "event45";
			AddStandardProperties (false);
		}

		public void TrackTapOnRealFoodFromDashboard (string externalLink)
		{
			ClearADMSProperties ();
			ADMSMeasurer.SetEventVar (45, "Recipes");
			ADMSMeasurer.SetEventVar (49, externalLink);
			ADMSMeasurer.Events = "event45";
			AddStandardProperties (false);
		}

		public void TrackTapLHNFromHomePage ()
		{

		}

		private string GenerateFilterValueFromList ()
		{
			// Joins the options with ":", e.g. ["Organic", "Vegan"] gives "Organic:Vegan"; an
			// empty list gives an empty string.
			string filterValueList = string.Empty;
			
			for (int count = 0; count < filterOptionsList.Count; count++) {
				string filterOption = filterOptionsList [count];
				if (count == 0) {
					filterValueList = filterOption;
				} else {
					filterValueList = filterValueList + ":" + filterOption;
				}
			}
			
			return filterValueList;
		}
		
		private string GenerateFilterAttribute ()
		{
			string filterAttribute = string.Empty;
			// Gives one label for each active option, e.g. two options give "Show products:Show
			// products".
			for (int count = 0; count < filterOptionsList.Count; count++) {
				if (count == 0) {
					filterAttribute = kShowProducts;
				} else {
					filterAttribute = filterAttribute + ":" + kShowProducts;
				}
			}
			
			return filterAttribute;
		}
		
		public void TrackFilterAttributeOptions (string filterOption)
		{

			// Toggles the option: picking it a second time removes it. Both summaries are built
			// after the list changes, so they describe the filters now in force.
			if (filterOptionsList.Contains (filterOption)) {
				filterOptionsList.Remove (filterOption);
				TrackFilterRemoveEvent (kShowProducts, filterOption, GenerateFilterAttribute(), GenerateFilterValueFromList());
			} else {
				filterOptionsList.Add (filterOption);
				TrackFilterAddEvent (kShowProducts, filterOption, GenerateFilterAttribute(), GenerateFilterValueFromList());
			}
		}
		
		public void TrackClearAllFilters ()
		{
			// With the list cleared, both summaries are empty strings, and the last value is sent
			// empty as well.
			ClearFilterOptions ();
			TrackFilterRemoveEvent (kShowProducts, string.Empty, GenerateFilterAttribute (), GenerateFilterValueFromList ());
			
		}
		
		public void ClearFilterOptions ()
		{
			filterOptionsList.Clear ();
		}

		public void TrackFilterAddEvent (string lastFilterAttribute, string lastFilterValue, string filterAttribute, string filterValue)
		{

			ClearADMSProperties ();

			ADMSMeasurer.Events = "event72";
			// On an iPad only eVar70 is sent, and it holds the filter value rather than the
			// attribute; an iPhone sends all four eVars.
			if (Galtatia.iOS.Utils.iOSUtils.IsiPad) {
				ADMSMeasurer.SetEventVar (70, lastFilterValue);
			}
				
			if (!Galtatia.iOS.Utils.iOSUtils.IsiPad) {
				ADMSMeasurer.SetEventVar (70, lastFilterAttribute);
				ADMSMeasurer.SetEventVar (71, lastFilterValue);
				ADMSMeasurer.SetEventVar (72, filterAttribute);
				ADMSMeasurer.SetEventVar (73, filterValue);
			}
			AddStandardProperties (false);

		}
		
		/// <summary>
		/// Unlike TrackFilterAddEvent, this sends all four eVars on every device.
		/// </summary>
		public void TrackFilterRemoveEvent (string lastFilterAttribute, string lastFilterValue, string filterAttribute, string filterValue)
		{
			ClearADMSProperties ();
			ADMSMeasurer.Events = "event73";
			ADMSMeasurer.SetEventVar (70, lastFilterAttribute);
			ADMSMeasurer.SetEventVar (71, lastFilterValue);
			ADMSMeasurer.SetEventVar (72, filterAttribute);
			ADMSMeasurer.SetEventVar (73, filterValue);
			AddStandardProperties (false);
		}
		
		public void TrackSortOverlay ()
		{
			// Goes through TrackPageName, so pageName becomes "PLP Filters" with the device
			// suffix, and the previous page is recorded.
			TrackPageName ("PLP Filters", false);
		}

		public void TrackSortApplied (string sortOption)
		{
			// Does not clear the earlier variables; "Price", for example, gives "Sort By" in
			// quotes followed by <Price>.
			ADMSMeasurer.SetEventVar (70, "\"Sort By\"<" + sortOption + ">");
			ADMSMeasurer.Events = "event72";
			AddStandardProperties (false);
		}

		private string GetJustCheckingProducts ()
		{
			string prodString = string.Empty;
			ICheckoutController checkoutController = GroceryIOC.Resolve<ICheckoutController>();
			// Unavailable items are listed first and missed-promotion items after them, each as
			// ";id;quantity;price,".
			foreach (JustCheckingProductEntity item in checkoutController.UnavailableItems()) {
				prodString = prodString + string.Format (";{0};{1};{2},", item.ID, item.Quantity, GetPrice (item.Price));
			}
			foreach (JustCheckingProductEntity item in checkoutController.MissedPromotionItems()) {
				prodString = prodString + string.Format (";{0};{1};{2},", item.ID, item.Quantity, GetPrice (item.Price));
			}

			// Only the trailing comma is removed, e.g. two items give ";A;1;2.00,;B;2;0.50"; with
			// no items the string is empty.
			prodString = prodString.TrimEnd (',');

			return prodString;
		}

		private string GetPrice (string price)
		{
			// The price must not be null; the result is the text from the second character up to
			// the "(", so "£1.50(each)" gives "1.50", and a price with no "(" gives "0.00".
			if (price.Contains ("(")) {
				return price.Substring (1, price.IndexOf ("(") - 1);
			} else {
				return "0.00";
			}
		}

		protected void ClearADMSProperties ()
		{
			// The journey fields are kept once after SetDepartmentAndCategory, and every clear
			// sets the flag back to true.
			if (clearShopJourneyData) {
				department = string.Empty;
				category = string.Empty;
				subCategory = string.Empty;
			}
			
			specialPageNameInCaseOfSwipeOrTap = string.Empty;
			clearShopJourneyData = true;
			// Every measurement variable is cleared, so only what the caller sets afterwards, plus
			// the standard properties, goes out on the next hit.
			ADMSMeasurer.ClearVars ();
		}

		public virtual void AddStandardProperties (bool sendAmendModeForcefully = false)
		{
			
			ADMSMeasurer.SetEventVar (9, prop10AppName);
			ADMSMeasurer.VisitorID = AppDelegate.Instance ().VerifyExpiryAndSendUVI ();
			// A swipe or tap override takes priority and is used once; eVar15 is then sent empty
			// rather than as the previous page.
			if (!string.IsNullOrEmpty (specialPageNameInCaseOfSwipeOrTap)) {
				ADMSMeasurer.AppState = specialPageNameInCaseOfSwipeOrTap;
				ADMSMeasurer.SetEventVar (14, specialPageNameInCaseOfSwipeOrTap);
				ADMSMeasurer.SetEventVar (15, string.Empty);
				specialPageNameInCaseOfSwipeOrTap = string.Empty;
			} else {

				ADMSMeasurer.AppState = pageName;
				ADMSMeasurer.SetEventVar (14, pageName);
				// eVar15 is skipped when the page has not changed, e.g. when details are tracked
				// again on the same page.
				if (pageName != previousPageName) {
					ADMSMeasurer.SetEventVar (15, previousPageName);
				}
			}

			if (groceryController.SignedIn()) {
				ADMSMeasurer.SetEventVar (22, "logged in");
				// A null user ID is sent as an empty string.
				string username = (groceryController.UserId() == null) ? "" : groceryController.UserId();
				ADMSMeasurer.SetEventVar (24, username);
			} else {
				ADMSMeasurer.SetEventVar (22, "anonymous");
				ADMSMeasurer.SetEventVar (24, string.Empty);
			}

			ADMSMeasurer.SetEventVar (56, HardwareNameAndVersion());
			// Reads the bundle display name and version, e.g. "Groceries v2.3".
			string appNameAndVersion = NSBundle.MainBundle.ObjectForInfoDictionary ("CFBundleDisplayName").ToString () + " v" + NSBundle.MainBundle.ObjectForInfoDictionary ("CFBundleVersion").ToString ();
			ADMSMeasurer.SetEventVar (57, appNameAndVersion);
			ADMSMeasurer.SetProp (1, department);
			ADMSMeasurer.SetProp (2, category);
			ADMSMeasurer.SetProp (3, subCategory);
			string shopJourney = string.Empty;
			// The journey is built only when a department is set; "Bakery" and "Bread" with no
			// subcategory give "Bakery > Bread > ", and with no department it is empty.
			if (!string.IsNullOrEmpty (department)) {
				shopJourney = department + " > ";
				if (!string.IsNullOrEmpty (category)) {
					shopJourney += category + " > ";
				}
				if (!string.IsNullOrEmpty (subCategory)) {
					shopJourney += subCategory;
				}
			}

			ADMSMeasurer.SetEventVar (4, shopJourney);
			// Page types with no mapping, such as the initial Nil value, give an empty prop4.
			ADMSMeasurer.SetProp (4, getPageTypeNameBasedOnPageType (this.currentPageType));
			ADMSMeasurer.SetProp (10, this.prop10AppName);
			// prop18 is set only on an iPhone; an iPad leaves it unset.
			if (iOSUtils.IsiPad) {
			} else {
				ADMSMeasurer.SetProp (18, "iPhone");
			}
			// Copies the hardware and app-version eVars set above into props 23 and 24, so those
			// eVars must already be set by this point.
			ADMSMeasurer.SetProp (23, ADMSMeasurer.GetEventVar (56));
			ADMSMeasurer.SetProp (24, ADMSMeasurer.GetEventVar (57));
			ADMSMeasurer.SetProp (25, GetCarrierName ());
			// en-US formatting makes the hour and the English day name independent of the device
			// locale, and the weekend check below depends on those English names.
			string currentTimeOfDay = DateTime.Now.ToString ("HH", System.Globalization.CultureInfo.CreateSpecificCulture ("en-us"));
			ADMSMeasurer.SetProp (30, currentTimeOfDay);

			string currentdayOfWeek = DateTime.Now.ToString ("dddd", System.Globalization.CultureInfo.CreateSpecificCulture ("en-us"));
			ADMSMeasurer.SetProp (31, currentdayOfWeek);
			string Weekendeffect = null;
			if (currentdayOfWeek == "Saturday" || currentdayOfWeek == "Sunday") {
				Weekendeffect = "Weekend";
			} else {
				Weekendeffect = "Weekday";
			}

			ADMSMeasurer.SetProp (32, Weekendeffect);
			if (sendAmendModeForcefully || groceryController.IsInAmendOrderMode ()) {
				ADMSMeasurer.SetEventVar (41, "Amend");
				ADMSMeasurer.SetProp (34, "Amend");
			} else {
				ADMSMeasurer.SetEventVar (41, "Normal");
				ADMSMeasurer.SetProp (34, string.Empty);
			}
			string NowTime = DateTime.Now.ToString ("yyyyMMdd-HH:mm:ss", System.Globalization.CultureInfo.CreateSpecificCulture ("en-us"));
			ADMSMeasurer.SetProp (36, NowTime);
			ADMSMeasurer.SetEventVar(46, "eVar46");
			ADMSMeasurer.SetEventVar(50, mVTString);
			
			// Must come last: the hit carries only the variables set before this call.
			ADMSMeasurer.Track ();
		}
		
		protected string getPageTypeNameBasedOnPageType (PageType typeOfPage)
		{
			string strPageType = string.Empty;
			// Maps the page type to the text used for prop4; any other type maps to an empty
			// string.
			switch (typeOfPage) {
			case PageType.PageTypeDepartment:
				strPageType = "department";
				break;
			case PageType.PageTypeAisle:
				strPageType = "aisle";
				break;
			case PageType.PageTypeShelf:
				strPageType = "shelf";
				break;
			case PageType.PageTypeProduct:
				strPageType = "product";
				break;
			case PageType.PageTypeSearchResults:
				strPageType = "searchResult";
				break;
			case PageType.PageTypeCheckout:
				strPageType = "checkout";
				break;
				//Added for shopping list
			case PageType.PageTypeShoppingList:
				strPageType = "Shopping List";
				break;
			default:
				break;
			}
			return strPageType;
		}

		public void CreateBasketProductList ()
		{
			// Assumes BasketItems returns a List<BasketLineItemEntity>, since the "as" cast gives
			// null for any other type.
			List<BasketLineItemEntity> basketItems = GroceryIOC.Resolve<IBasketController>().BasketItems() as List<BasketLineItemEntity>;
			string strBasketItemList = string.Empty;
			for (int i = 0; i < basketItems.Count; i++) {
				BasketLineItemEntity item = basketItems [i];
				// Each line becomes ";id;quantity;guidePrice;" and the lines are joined with
				// commas, e.g. ";A;2;1.00;,;B;1;0.50;"; an empty basket gives an empty string.
				string str = string.Format (";{0};{1};{2};", item.ProductId, item.BasketLineQuantity, item.BasketLineGuidePrice);
				if (i != basketItems.Count - 1) {
					str = str + ",";
				}
				strBasketItemList += str;
			}
			this.basketItemsListString = strBasketItemList;
		}

		public void TrackSubstituteAll (bool substituted)
		{
			ClearADMSProperties ();
			// prop28 records the choice as "Substitute All" or "Substitute None".
			if (substituted) 
				ADMSMeasurer.SetProp (28, "Substitute All");
			else
				ADMSMeasurer.SetProp (28, "Substitute None");
			AddStandardProperties (false);
		}

		public void TrackSubstituteOne (bool substituted)
		{
			ClearADMSProperties ();
			// The single-item choice is sent in the same prop28 as the substitute-all choice.
			if (substituted)
				ADMSMeasurer.SetProp (28, "Substitute Item");
			else
				ADMSMeasurer.SetProp (28, "Don't Substitute Item");
			AddStandardProperties (false);
		}

		public void TrackPickerNote (bool added)
		{
			ClearADMSProperties ();
			// Adding or removing a picker note is also sent in prop28.
			if (added)
				ADMSMeasurer.SetProp (28, "Picker Note Added");
			else
				ADMSMeasurer.SetProp (28, "Picker Note Removed");
			AddStandardProperties (false);
		}

		protected string GetCarrierName ()
		{
			string providerName = string.Empty;
			using (CTTelephonyNetworkInfo network = new CTTelephonyNetworkInfo ()) {
				// Returns an empty string when there is no cellular provider or no carrier name;
				// the network info object is disposed after it is read.
				if (network != null && network.SubscriberCellularProvider != null && network.SubscriberCellularProvider.CarrierName!=null) {
					providerName = network.SubscriberCellularProvider.CarrierName;
				}
			}
			return providerName;
		}
			
		/// <summary>
		/// Example: true, false, true gives "SFTrue,OSFalse,BBTrue", which is sent as eVar50 on
		/// later hits.
		/// </summary>
		public void SetMVTvalues(bool inSkipFavouritesHub, bool inOrderSwitcher, bool inBasketBuilder) {
			if (inSkipFavouritesHub)
				skipFavouritesHub = "SFTrue";
			else
				skipFavouritesHub = "SFFalse";

			if (inOrderSwitcher)
				orderSwitcher = "OSTrue";
			else
				orderSwitcher = "OSFalse";

			if (inBasketBuilder)
				basketBuilder = "BBTrue";
			else
				basketBuilder = "BBFalse";

			SetMVTString();
		}

		public void SetMVTString() {
			// Rebuilds the string from the three stored flags; each flag is empty until
			// SetMVTvalues first runs.
			mVTString = skipFavouritesHub + "," + orderSwitcher + "," + basketBuilder;
		}
	}
}
