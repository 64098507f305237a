/*
 * Reads and changes an agency's products, product categories and favorites on the product REST
 * service, through one lazily created shared instance. Each method builds its request with
 * RESTProductAPI and runs it on the client for RESTProductAPI.BASE. It stores the transport error
 * in the static LastError and turns an unreadable reply into null, false or -1. The read methods
 * log the raw body at debug level in that case; the add, update, remove and count methods return
 * without logging.
 */
using System.Collections.Generic;
using PelnoZa.VO;
using PelnoZa.RESTful;
using RestSharp;
using PelnoZa.Log;

namespace PelnoZa.Management
{
    public class ProductManager : RESTManager
    {

        private static ILogger logger = new Logger(typeof(ProductManager));
        public enum ProductUpdateType { NAME, PRICE };
        public static List<AgencyProductVO> Favorites;
        public static List<ProductCategoryAgencyProductsVO> Products;

        public static List<ProductCategoryVO> Categories;
        /// <summary>
        /// Overwritten by each request made through this class, and kept apart from
        /// PaymentManager.LastError.
        /// </summary>
        public static string LastError;

        private static ProductManager productManager;
        public static ProductManager Instance
        {
            get
            {
                if (productManager == null)
                {
                    productManager = new ProductManager();
                }
                return productManager;
            }
        }
        

        /// <summary>
        /// Returns the categories, each with the agency's products, or null when the reply could
        /// not be read.
        /// </summary>
        public List<ProductCategoryAgencyProductsVO> GetAll(int agencyId)
        {
            RestRequest req = RESTProductAPI.GetAll(agencyId);
            IRestResponse<ProductCategoryAgencyProductsListJson> resp = GetClient(RESTProductAPI.BASE).Execute<ProductCategoryAgencyProductsListJson>(req);
            
            LastError = resp.ErrorMessage;
            if (resp.Data == null)
            {
                logger.Debug(resp.Content);
                return null;
            }

            return resp.Data.result;
        }

        public List<ProductCategoryVO> GetAllCategories()
        {
            RestRequest req = RESTProductAPI.GetAllCategories();
            IRestResponse<ProductCategoryListJson> resp = GetClient(RESTProductAPI.BASE).Execute<ProductCategoryListJson>(req);
            
            LastError = resp.ErrorMessage;
            if (resp.Data == null)
            {
                logger.Debug(resp.Content);
                return null;
            }

            return resp.Data.result;
        }

        /// <summary>
        /// Favorites for the whole agency; GetMemFavorite below narrows them to one user.
        /// </summary>
        public List<AgencyProductVO> GetFavorite(int agencyId)
        {
            RestRequest req = RESTProductAPI.GetFavorites(agencyId);
            IRestResponse<AgencyProductListJson> resp = GetClient(RESTProductAPI.BASE).Execute<AgencyProductListJson>(req);
            
            LastError = resp.ErrorMessage;
            if (resp.Data == null)
            {
                logger.Debug(resp.Content);
                return null;
            }

            return resp.Data.result;
        }

        public List<AgencyProductVO> GetMemFavorite(int agencyId, string userId)
        {
            RestRequest req = RESTProductAPI.GetMemFavorites(agencyId, userId);
            IRestResponse<AgencyProductListJson> resp = GetClient(RESTProductAPI.BASE).Execute<AgencyProductListJson>(req);

            LastError = resp.ErrorMessage;
            if (resp.Data == null)
            {
                logger.Debug(resp.Content);
                return null;
            }

            return resp.Data.result;
        }

        /// <summary>
        /// Returns the product object from the server's reply, not the one passed in. It gives null
        /// both for an unreadable reply and when success is false.
        /// </summary>
        public AgencyProductVO AddProduct(AgencyProductVO vo)
        {
            RestRequest req = RESTProductAPI.AddProduct(vo);
            IRestResponse<AgencyProductJson> resp = GetClient(RESTProductAPI.BASE).Execute<AgencyProductJson>(req);

            LastError = resp.ErrorMessage;
            if(resp.Data == null)
            {
                return null;
            }

            if (resp.Data.success == true)
            {
                return resp.Data.result;
            }

            return null;
        }

        /// <summary>
        /// True only when the reply parses and reports success.
        /// </summary>
        public bool UpdateProduct(AgencyProductVO vo)
        {
            RestRequest req = RESTProductAPI.UpdateProduct(vo);
            IRestResponse<JsonData> resp = GetClient(RESTProductAPI.BASE).Execute<JsonData>(req);

            LastError = resp.ErrorMessage;
            if (resp.Data == null)
            {
                return false;
            }

            if (resp.Data.success == true)
            {
                return true;
            }

            return false;
        }

        public bool RemoveProduct(AgencyProductVO vo)
        {
            RestRequest req = RESTProductAPI.RemoveProduct(vo);
            IRestResponse<JsonData> resp = GetClient(RESTProductAPI.BASE).Execute<JsonData>(req);

            LastError = resp.ErrorMessage;
            if (resp.Data == null)
            {
                return false;
            }

            return resp.Data.success;
        }

        /// <summary>
        /// Returns the count from the server, or -1 when the reply cannot be read or reports
        /// failure. A real count of 0 therefore stays distinct from an error.
        /// </summary>
        public int GetOrderProductCount(AgencyProductVO vo)
        {
            RestRequest req = RESTProductAPI.GetOrderProductCount(vo);
            IRestResponse<IntResultJsonData> resp = GetClient(RESTProductAPI.BASE).Execute<IntResultJsonData>(req);

            LastError = resp.ErrorMessage;
            if (resp.Data == null)
            {
                return -1;
            }

            if (resp.Data.success == true)
            {
                return resp.Data.result;
            }

            return -1;

        }
    }
}
