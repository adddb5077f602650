/*
 * Analytics tracking contract for the iOS app. Configuration and identity calls are declared
 * first, followed by page, product and category tracking, then basket, search, amend, order,
 * filter and sort events. Amend state is set through its own setters, apart from the calls that
 * track amend operations.
 */
using MonoTouch.UIKit;

namespace Grocery.iOS
{
	public interface IAnalyticsController
	{
		/// <summary>
		/// Configuration and identity: measurement setup, visitor id, hardware string and store
		/// location.
		/// </summary>
		void ConfigureAppMeasurement(string OmnitureApplicationName, string OmnitureProp10Name);
		string VisitorId();
		string HardwareNameAndVersion();

		void SetStoreLocationId(string storeLocationId);

		/// <summary>
		/// Page-name and hierarchy calls; the optional justchecking and shownFromBasket flags
		/// default to false.
		/// </summary>
		void KeepPreviousPageName();
		void SetPageName(string name);
		void TrackBasketPreviousPageName();
		void SetDepartmentAndCategory(string department, string category);
		void TrackPageName(string pageName, bool justchecking = false);
		void TrackProductDetails(string productId, bool shownFromBasket = false);
		void TrackDepartment(string department);
		void TrackCategory(string category);
		void TrackSubcategory(string subcategory);

		/// <summary>
		/// Interaction, registration, sign-in and basket events; basketView defaults to false.
		/// </summary>
		void TrackSwipeOrTapOfScreenName (string screenName, string actionType, bool basketView = false);
		void TrackSucsessfulRegistration();
		void TrackSuccessfulSignIn();
		void TrackBasketView(BasketViewType basketViewType);
		/// <summary>
		/// inBasketUpdatePosition defaults to an empty string, while searchTerm in
		/// TrackBasketAddFromPLP defaults to null, so implementations should handle both.
		/// </summary>
		void TrackBasketAction(string productId, string actionType, string byType, string inBasketUpdatePosition = "");
		void TrackEmptyBasket();
		void TrackBasketAdd(string basketAddPosition);
		void TrackBasketAddFromPLP(string basketAddPosition, string searchTerm = null);
		void TrackSurchargeMessage();
		void CheckoutWithTotalBasketValueLessThanTwentyFive();

		/// <summary>
		/// Search, error, slot-booking and loyalty-card events.
		/// </summary>
		void TrackSearchResult(string searchTerm, bool bScan);
		void TrackSearchTerm(string searchTerm);
		void TrackNoSearchResult(string searchTerm, bool bScan);
		void TrackError(string error);
		void TrackSlotbooked();
		/// <summary>
		/// The amend operation type can be set with or without an order number; separate Track
		/// calls report the amend operations.
		/// </summary>
		void SetAmendOpertionTypeAndOrderNumber(AmendOpertionType amendOperationType, string orderNumber);
		void SetAmendOpertionType(AmendOpertionType amendOperationType);
		void TrackAmendRelatedOpertions();
		void TrackOrderBeingAmendedWithOrderNumber();
		void TrackCancelAmendOrder();
		void TrackAmendOrderBeingSavedWithOrderNumber();
		void TrackCancelOrder(string orderNumber);
		void TrackAddClubCard(bool scanned);
		void TrackRemoveClubCard();
		void TrackSignUpWithSignUpType(string signUpType);
		void TrackAnonymousAdd();
		void TrackHomePageClick(string homePageSubModule);
		void TrackShopAllClick();
		void TrackTapOnPageFromLHN(string aPageName);
		void TrackTapOnPageFromLHNWithExternalLink(string aPageName, string externalLink);
		void TrackTapOnSeasonalFromDashboard();
		void TrackTapOnRealFoodFromDashboard(string externalLink);
		void TrackTapLHNFromHomePage();
		/// <summary>
		/// Filter and sort events; the add and remove filter events both take the previous
		/// attribute and value followed by the new ones.
		/// </summary>
		void TrackFilterAttributeOptions(string filterOption);
		void TrackClearAllFilters();
		void ClearFilterOptions();
		void TrackFilterAddEvent(string lastFilterAttribute, string lastFilterValue, string filterAttribute, string filterValue);
		void TrackFilterRemoveEvent(string lastFilterAttribute, string lastFilterValue, string filterAttribute, string filterValue);
		void TrackSortOverlay();
		void TrackSortApplied(string sortOption);
		void AddStandardProperties (bool sendAmendModeForcefully = false);
		void CreateBasketProductList ();
		void TrackSubstituteAll (bool substituted);
		void TrackSubstituteOne (bool substituted);
		void TrackPickerNote(bool added);
		void SetMVTvalues(bool inSkipFavouritesHub, bool inOrderSwitcher, bool inBasketBuilder);
		void SetMVTString();
	}
}
