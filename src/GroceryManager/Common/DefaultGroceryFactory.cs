/*
 * Default setup for the grocery container. RegisterClasses binds each controller interface to a
 * concrete instance in the current TinyIoC container, mostly the managers' shared Instance
 * singletons. InitialiseClasses then resolves five of those services and initialises them.
 * GroceryIOC calls both through the IGroceryFactory interface, and RegisterClasses must come first
 * because InitialiseClasses resolves what it registered.
 */
using TinyIoC;
namespace Grocery.Common
{
	public class DefaultGroceryFactory: IGroceryFactory
	{
		public DefaultGroceryFactory ()
		{
		}

		#region IGroceryFactory implementation

		public void RegisterClasses ()
		{
            var tinyIOC = TinyIoCContainer.Current;

            tinyIOC.Register<IFilterOption, FilterOption>(new FilterOption()).AsMultiInstance();
            tinyIOC.Register<IFilterSelectedState, FilterSelectedState>(new FilterSelectedState()).AsMultiInstance();
            tinyIOC.Register<ILanguageController, LanguageController>(new LanguageController());
            // The managers are registered as their existing Instance objects, so resolving the
            // interface and reading Instance give one shared object.
            tinyIOC.Register<IGroceryController, GroceryManager>(GroceryManager.Instance);
            tinyIOC.Register<IBasketController, BasketManager>(BasketManager.Instance);
            tinyIOC.Register<ISlotController, SlotManager>(SlotManager.Instance);
            tinyIOC.Register<IDashboardController, DashboardManager>(DashboardManager.Instance);
            tinyIOC.Register<ICheckoutController, CheckoutManager>(CheckoutManager.Instance);
            tinyIOC.Register<ISearchController, SearchManager>(SearchManager.Instance);
            tinyIOC.Register<IAddressController, AddressManager>(AddressManager.Instance);
            tinyIOC.Register<ISurchargeController, SurchargeManager>(SurchargeManager.Instance);
            tinyIOC.Register<IPredictiveSearchController, PredictiveSearchController>(new PredictiveSearchController());
            tinyIOC.Register<ISearchHistoryController, SearchHistoryController>(new SearchHistoryController(5, 1000));
            tinyIOC.Register<IListPendingOrdersProvider, ListPendingOrders>(new ListPendingOrders()).AsMultiInstance();
            tinyIOC.Register<IOffersMenuProvider, OffersMenuProvider>(new OffersMenuProvider()).AsMultiInstance();
			tinyIOC.Register<IProductsForSpecialOfferProvider, ProductsForSpecialOfferProvider>(new ProductsForSpecialOfferProvider()).AsMultiInstance ();
		}

		public void InitialiseClasses (IGroceryControlDelegate controlDelegate)
		{
            var tinyIOC = TinyIoCContainer.Current;

			// Language is initialised first, and only the grocery controller receives the control
			// delegate. The other registered controllers are not initialised here.
			tinyIOC.Resolve<ILanguageController>().Initialise ();
			tinyIOC.Resolve<IGroceryController>().Initialise (controlDelegate);
            tinyIOC.Resolve<IDashboardController>().Initialise();
            tinyIOC.Resolve<IPredictiveSearchController>().Initialise(false);
            tinyIOC.Resolve<ISearchHistoryController>().Initialise();
		}

		#endregion
	}
}
