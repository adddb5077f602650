/*
 * Keeps one shared manager that starts a cache refresh request per product, tracks each request
 * until it reports back, and then writes the refreshed product flags into the local SQLite store.
 * CheckProductItem creates a ProductCacheRequest, adds it to the pending list and subscribes to
 * its events before starting it. The updated and error handlers look the request up by id,
 * unsubscribe from it and drop it from the list. On success, the returned product's AddEnabled,
 * DeleteEnabled and Message values are copied onto every stored row with the same ProductId across
 * five tables on a background task, and ProductCacheItemUpdated subscribers are notified.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using CCube.Core.Common.CoreContext;
using CCube.Core.Database;
using CCube.Grocery.Common.InAppPurchase;
using CCube.Grocery.Entity.Tactical;
namespace Grocery.Common
{
    public class ProductCacheManager
    {
        /// <summary>
        /// Lock object used only while the single instance is first created.
        /// </summary>
        private static object syncRoot = new object();
        /// <summary>
        /// Marked volatile so the unlocked first check in Instance reads the most recently written
        /// reference.
        /// </summary>
        private static volatile ProductCacheManager instance;
        /// <summary>
        /// Pending requests, matched by RequestId. An entry is added in CheckProductItem and
        /// removed only when its request reports success or error, so a request that reports
        /// neither stays here.
        /// </summary>
        private List<ProductCacheRequest> cacheRequests = new List<ProductCacheRequest>();
        /// <summary>
        /// Invoked with the refreshed product after a successful request. As a plain delegate field
        /// rather than an event, outside code can also assign it directly, which replaces every
        /// existing subscriber.
        /// </summary>
        public ProductItemCacheHandler ProductCacheItemUpdated;
        /// <summary>
        /// Private so the only instance comes from Instance.
        /// </summary>
        private ProductCacheManager()
        {

        }

        /// <summary>
        /// Double-checked creation: the outer null check skips the lock once the instance exists,
        /// and the inner check stops two threads that both saw null from each creating an instance.
        /// </summary>
        public static ProductCacheManager Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new ProductCacheManager();
                    }
                }
                return instance;

            }
        }
        /// <summary>
        /// Subscribes or unsubscribes all three handlers together and does nothing for a null
        /// request. Unsubscribing on completion releases the request's delegates, which reference
        /// this manager.
        /// </summary>
        private void AddEventHandlersForCacheRequest(ProductCacheRequest request, bool addHandlers)
        {
            if (request != null)
            {
                if (addHandlers)
                {
                    request.ProductCacheUpdated += HandleProductCacheUpdated;
                    request.ProductCacheUpdateError += HandleProductCacheUpdateError;
                    request.ProductCacheUpdating += HandleProductCacheUpdating;
                }
                else
                {
                    request.ProductCacheUpdated -= HandleProductCacheUpdated;
                    request.ProductCacheUpdateError -= HandleProductCacheUpdateError;
                    request.ProductCacheUpdating -= HandleProductCacheUpdating;
                }
            }
        }
        /// <summary>
        /// Progress notifications are accepted but ignored, and the request stays pending.
        /// </summary>
        void HandleProductCacheUpdating (int requestId)
        {
                
        }
        /// <summary>
        /// On failure the request is detached and dropped, with no database write and no subscriber
        /// notification.
        /// </summary>
        void HandleProductCacheUpdateError (int requestId)
        {
                ProductCacheRequest request = ProductCacheRequestForId (requestId);
                if (request != null) {
                        AddEventHandlersForCacheRequest (request, false);
                        cacheRequests.Remove (request);
                }
        }
      
        /// <summary>
        /// Success path: find the request, detach it, remove it, then persist and announce its
        /// product.
        /// </summary>
        void HandleProductCacheUpdated (int requestId)
        {
            // An id not in the list, for example one already handled, yields null, so a repeated
            // callback for the same id does nothing.
            ProductCacheRequest request = ProductCacheRequestForId(requestId);
            if(request!=null)
            {
                AddEventHandlersForCacheRequest(request,false);
                cacheRequests.Remove(request);
                // A null product still leaves the request removed, but nothing is written and no
                // one is notified.
                ProductEntity productItem = request.Product();
                if (productItem != null)
                {
                    UpdateProductDatabaseWithProduct(productItem);
                    // The database write runs on a background task, so subscribers can be notified
                    // before the stored rows have changed.
                    OnProductCacheItemUpdated(productItem);
                }
            }
        }
        private ProductCacheRequest  ProductCacheRequestForId (int requestId)
        {
            // Find returns the first request with a matching id, or null if none matches.
            return cacheRequests.Find ((ProductCacheRequest i) => i.RequestId==requestId);
        }
        /// <summary>
        /// Skips when nothing is subscribed. An exception from one handler stops any later handlers
        /// in the delegate chain from running; it is logged with its message and not rethrown.
        /// </summary>
        private void OnProductCacheItemUpdated (ProductEntity product)
        {
            if (ProductCacheItemUpdated != null)
            {
                try
                {
                    ProductCacheItemUpdated(product);
                }
                catch (Exception ex)
                {
                    CoreContextManager.Logger.LogMessage(CCube.Core.Logger.LogTypes.Business, CCube.Core.Logger.LogLevels.Error, String.Format("*** Exception in ProductCacheManager OnProductCacheItemUpdated : {0}", ex.Message));
                }
                         
            }
        }
        /// <summary>
        /// Fire-and-forget: the caller does not wait for the task. The task takes the shared SQLite
        /// lock so it does not interleave with other code that holds the same lock object, and it
        /// skips every write when IsLicenseBuild is true.
        /// </summary>
        private static void UpdateProductDatabaseWithProduct(ProductEntity product)
        {
            Task.Factory.StartNew(() =>
                {
                    lock (DBManager.DBLocker[DatabaseMode.SQLite])
                    {
                        if (LicenseManager.IsLicenseBuild == false)
                        {
                            // One transaction spans all five table updates and is committed once
                            // they are done.
                            DBManager.DBConnection(DatabaseMode.SQLite).BeginTransaction();

                            // The rows are read into memory before the delete so they can be
                            // inserted again with the new flag values.
                            List<ProductEntity> allProductsWithSameProductId = DBManager.DBConnection(DatabaseMode.SQLite).Table<ProductEntity>().Where(i => i.ProductId == product.ProductId).ToList();
                            try
                            {
                                // One statement deletes every ProductEntity row with this id. Each
                                // saved copy is then inserted again with three fields replaced.
                                // For example, 3 matching rows give 1 delete and 3 inserts. If an
                                // insert throws, the rows after it are not inserted again and the
                                // exception is logged.
                                DBManager.DBConnection(DatabaseMode.SQLite).Execute("DELETE FROM ProductEntity where ProductId = ?", product.ProductId);
                                for (int j = 0; j < allProductsWithSameProductId.Count; j++)
                                {
                                    ProductEntity currentProduct  = allProductsWithSameProductId[j];
                                    currentProduct.AddEnabled = product.AddEnabled;
                                    currentProduct.DeleteEnabled = product.DeleteEnabled;
                                    currentProduct.Message = product.Message;
                                    DBManager.DBConnection(DatabaseMode.SQLite).Insert(currentProduct);
                                }
                            }
                            catch (Exception ex)
                            {
                                CoreContextManager.Logger.LogMessage(CCube.Core.Logger.LogTypes.Business, CCube.Core.Logger.LogLevels.Error, "Exception in UpdateProductDatabaseWithProduct ProductList");
                            }

                            // Favourites are matched by ProductId alone but deleted row by row,
                            // using ProductId together with IsWhyNotTry and IsAvailable. The two
                            // booleans are passed to SQL as 1 or 0.
                            List<FavouriteProductEntity> Favourites = DBManager.DBConnection(DatabaseMode.SQLite).Table<FavouriteProductEntity>().Where(i => i.ProductId == product.ProductId).ToList();
                            // Each table has its own try block, so a failure in one table is
                            // logged and the following tables are still updated.
                            try{
                            for (int j = 0; j < Favourites.Count; j++)
                            {
                                FavouriteProductEntity currentProduct = Favourites[j];
                                currentProduct.AddEnabled = product.AddEnabled;
                                currentProduct.DeleteEnabled = product.DeleteEnabled;
                                currentProduct.Message = product.Message;
                                DBManager.DBConnection(DatabaseMode.SQLite).Execute("DELETE FROM FavouriteProductEntity where ProductId = ? AND IsWhyNotTry = ? AND IsAvailable = ?",
                                currentProduct.ProductId, currentProduct.IsWhyNotTry == true ? 1 : 0, currentProduct.IsAvailable == true ? 1 : 0);

                                DBManager.DBConnection(DatabaseMode.SQLite).Insert(currentProduct);
                            }
                            }catch(Exception ex)
                                {
                                CoreContextManager.Logger.LogMessage(CCube.Core.Logger.LogTypes.Business, CCube.Core.Logger.LogLevels.Error, "Exception in UpdateProductDatabaseWithProduct Favourites");
                            }

                            // Usual products go through the same read, delete by ProductId,
                            // IsWhyNotTry and IsAvailable, and insert cycle.
                            List<UsualProductEntity> Usuals=DBManager.DBConnection(DatabaseMode.SQLite).Table<UsualProductEntity>().Where(i => i.ProductId == product.ProductId).ToList();
                            try{
                            for (int j = 0; j < Usuals.Count; j++)
                            {
                                UsualProductEntity currentProduct = Usuals[j];
                                currentProduct.AddEnabled = product.AddEnabled;
                                currentProduct.DeleteEnabled = product.DeleteEnabled;
                                currentProduct.Message = product.Message;
                                DBManager.DBConnection(DatabaseMode.SQLite).Execute("DELETE FROM UsualProductEntity where ProductId = ? AND IsWhyNotTry = ? AND IsAvailable = ?",
                               currentProduct.ProductId, currentProduct.IsWhyNotTry == true ? 1 : 0, currentProduct.IsAvailable == true ? 1 : 0);

                                DBManager.DBConnection(DatabaseMode.SQLite).Insert(currentProduct);
                            }
                            }catch (Exception ex)
                            {
                                CoreContextManager.Logger.LogMessage(CCube.Core.Logger.LogTypes.Business, CCube.Core.Logger.LogLevels.Error, "Exception in UpdateProductDatabaseWithProduct Usuals");
                            }
                            // Offer listing rows are updated in the same way.
                            List<ListProductsByOfferEntity> Offers=DBManager.DBConnection(DatabaseMode.SQLite).Table<ListProductsByOfferEntity>().Where(i => i.ProductId == product.ProductId).ToList();
                            try{
                            for (int j = 0; j < Offers.Count; j++)
                            {
                                ListProductsByOfferEntity currentProduct = Offers[j];
                                currentProduct.AddEnabled = product.AddEnabled;
                                currentProduct.DeleteEnabled = product.DeleteEnabled;
                                currentProduct.Message = product.Message;
                                DBManager.DBConnection(DatabaseMode.SQLite).Execute("DELETE FROM ListProductsByOfferEntity where ProductId = ? AND IsWhyNotTry = ? AND IsAvailable = ?",
                                currentProduct.ProductId, currentProduct.IsWhyNotTry == true ? 1 : 0, currentProduct.IsAvailable == true ? 1 : 0);

                                DBManager.DBConnection(DatabaseMode.SQLite).Insert(currentProduct);
                            }
                            }catch(Exception ex){
                                CoreContextManager.Logger.LogMessage(CCube.Core.Logger.LogTypes.Business, CCube.Core.Logger.LogLevels.Error, "Exception in UpdateProductDatabaseWithProduct OffersById");
                            }
                            // Special-offer rows are the last table handled in the transaction.
                            List<ProductBySpecialOffersEntity> SpecialOffers=DBManager.DBConnection(DatabaseMode.SQLite).Table<ProductBySpecialOffersEntity>().Where(i => i.ProductId == product.ProductId).ToList();
                            try{
                            for (int j = 0; j < SpecialOffers.Count; j++)
                            {
                                ProductBySpecialOffersEntity currentProduct = SpecialOffers[j];
                                currentProduct.AddEnabled = product.AddEnabled;
                                currentProduct.DeleteEnabled = product.DeleteEnabled;
                                currentProduct.Message = product.Message;
                                DBManager.DBConnection(DatabaseMode.SQLite).Execute("DELETE FROM ProductBySpecialOffersEntity where ProductId = ? AND IsWhyNotTry = ? AND IsAvailable = ?",
                                currentProduct.ProductId, currentProduct.IsWhyNotTry == true ? 1 : 0, currentProduct.IsAvailable == true ? 1 : 0);

                                DBManager.DBConnection(DatabaseMode.SQLite).Insert(currentProduct);
                            }
                            }catch(Exception ex){
                                 CoreContextManager.Logger.LogMessage(CCube.Core.Logger.LogTypes.Business, CCube.Core.Logger.LogLevels.Error, "Exception in UpdateProductDatabaseWithProduct SpecialOffers");
                            }

                            // Commit is reached after all five sections, whether or not any of
                            // them logged an exception.
                            DBManager.DBConnection(DatabaseMode.SQLite).Commit();
                        }
                    }
                });
        }
        /// <summary>
        /// Starts a refresh for one product id. The request is added to the list and subscribed to
        /// before UpdateCacheRequest is called, so a completion raised during that call can still
        /// be found by its id and handled.
        /// </summary>
        public void CheckProductItem(string productId)
        {
            ProductCacheRequest request = new ProductCacheRequest(productId);
            cacheRequests.Add(request);
            AddEventHandlersForCacheRequest(request,true);
            request.UpdateCacheRequest();
        }
    }
}
