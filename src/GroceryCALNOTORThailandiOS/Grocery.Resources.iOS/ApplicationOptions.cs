/*
 * Keys for app configuration: boolean options, string values and one numeric value, plus a
 * callback type that carries an ApplicationOption. IAppOptions reads these keys through
 * GetApplicationOption, GetApplicationString and GetApplicationNumber, and raises
 * ApplicationOptionUpdated with this callback type.
 */
namespace Grocery.iOS
{
	public enum ApplicationOption
	{
		EnableSeasonalBuyList,
		SkipFavouritesHub,
		SupportMultipleLanguages,
		HideFavouritesFiltersAndHub,
		HideStoreLocator,
		HideSubstituteAndPickerNote,
		HideChangeAddress,
		HideBookASlotInAmendMode,
		ShowSplashScreenAnimation,
		OrderSwitcherActive,
		FirstUpdateEventOccurred,
		SnowfallActive,
		AmendCouponsActive,
		AllowAppRating,
		BasketBuilderActive,
		ShowDashboardShoppingList,
		ShowXmasOrder,
		UseProductDetailAPI,
		DisableDeleteFavourites,
		DisabledOrderPLPSortFilter
	}

	public enum ApplicationString
	{
		SurchargeDetailMessage,
		RealFoodURL,
		BugsenseKey,
		AnalysticsKey,
		CountdownTitle,
		CountdownDate
	}

	public enum ApplicationNumber
	{
		CheckoutsForAppRating
	}

	public delegate void ApplicationOptionUpdatedEvent(ApplicationOption applicationOption);
}
