/*
 * Wires the app's controllers, providers and view-controller factories into the current TinyIoC
 * container, then initialises the controllers that need start-up work. RegisterClasses must run
 * before InitialiseClasses, because InitialiseClasses resolves its controllers from the same
 * container. Shared singletons are registered through their Instance members, and other types are
 * registered as new objects. Some registrations are chained with AsMultiInstance.
 */
using CCube.IOS.Core;
using Grocery.Common;
using Grocery.iOS;
using Galtatia.Common.Managers;
using Galtatia.iOS.UI;
using TinyIoC;

namespace Grocery.CALNOTOR.Shared
{
	public class CALNOTORGroceryFactory : IGroceryFactory
	{
        /// <summary>
        /// Custom-setting key whose boolean value is read in InitialiseClasses and passed to the
        /// predictive search controller.
        /// </summary>
        const string DisablePredictiveSearchKey = "DisablePredictiveSearch";

		/// <summary>
		/// Each call maps one interface to one implementation in TinyIoCContainer.Current. Other
		/// code, for example the side menu and login controller, resolves these interfaces through
		/// GroceryIOC, so an interface missing here cannot be resolved there.
		/// </summary>
		public void RegisterClasses()
		{

			TinyIoCContainer container = TinyIoCContainer.Current;

            container.Register<IFilterOption, CALNOTORFilterOption>(new CALNOTORFilterOption()).AsMultiInstance();
	        container.Register<ILanguageController, LanguageController>(new LanguageController());
			container.Register<IGroceryController, InternationalGroceryManager>(InternationalGroceryManager.Instance);
            container.Register<IAnalyticsController, AnalyticsManager>(AnalyticsManager.Instance());
		    container.Register<IBasketController, InternationalBasketController>(InternationalBasketController.Instance);
			container.Register<ISlotController, InternationalSlotController>(InternationalSlotController.Instance);
			container.Register<IDashboardController, DashboardManager>(DashboardManager.Instance);
			container.Register<ICheckoutController, InternationalCheckoutController>(InternationalCheckoutController.Instance);
			container.Register<ISearchController, InternationalSearchController>(InternationalSearchController.Instance);
			container.Register<IAddressController, AddressManager>(AddressManager.Instance);

			container.Register<ISurchargeController, SurchargeManager>(SurchargeManager.Instance);
            container.Register<IPredictiveSearchController, PredictiveSearchController>(new PredictiveSearchController());
            container.Register<ISearchHistoryController, SearchHistoryController>(new SearchHistoryController(5, 1000));

            // The login controller registered here is the one the side menu calls ShowLogin on
            // when a signed-out user picks a protected item.
            container.Register<IUserManager, CALNOTORLoginController>(new CALNOTORLoginController());
			
		    container.Register<ICheckoutViewController, CALNOTORCheckoutViewController>(new CALNOTORCheckoutViewController()).AsMultiInstance();
            container.Register<IProductTransformer, CALNOTORProductTransformer>(new CALNOTORProductTransformer());
            container.Register<IBookSlotProvider, InternationalBookSlotProvider>(new InternationalBookSlotProvider()).AsMultiInstance();
            container.Register<IListPendingOrdersProvider, InternationalListPendingOrdersProvider>(new InternationalListPendingOrdersProvider()).AsMultiInstance();
            container.Register<IGroceryViewControllerFactory, CALNOTORViewControllerFactory>(new CALNOTORViewControllerFactory()).AsMultiInstance();
			container.Register<IOffersMenuProvider, InternationalOffersMenuProvider>(new InternationalOffersMenuProvider()).AsMultiInstance();
			container.Register<IProductsForSpecialOfferProvider, InternationalProductsForSpecialOfferProvider>(new InternationalProductsForSpecialOfferProvider()).AsMultiInstance();
			
			container.Register<IAppStatusController, CALNOTORAppStatusController>(new CALNOTORAppStatusController());
        }

		/// <summary>
		/// Resolves and initialises five controllers in a fixed order: language first, then the
		/// grocery controller with the caller's delegate, then dashboard, predictive search and
		/// search history. Each must have been registered by RegisterClasses, or TinyIoC cannot
		/// resolve it.
		/// </summary>
		public void InitialiseClasses(IGroceryControlDelegate controlDelegate)
		{
            // The setting is read before any controller is initialised, and the result only
            // decides how predictive search starts.
            bool disablePredictiveSearch = ConfigManager.Instance().GetCustomSettingBool(DisablePredictiveSearchKey);

			TinyIoCContainer container = TinyIoCContainer.Current;
			container.Resolve<ILanguageController>().Initialise();
			container.Resolve<IGroceryController>().Initialise(controlDelegate);
			container.Resolve<IDashboardController>().Initialise();
            container.Resolve<IPredictiveSearchController>().Initialise(disablePredictiveSearch);
            container.Resolve<ISearchHistoryController>().Initialise();
		}
	}
}
