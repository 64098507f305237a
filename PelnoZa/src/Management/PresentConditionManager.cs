/*
 * Fetches product categories from the REST service through one lazily created shared instance.
 * GetCategory builds the request with RESTPresentConditionAPI and runs it on the client for that
 * API's BASE. It then stores the response error message in the public static LastError,
 * overwriting it on each call.
 */
using System.Collections.Generic;
using PelnoZa.Log;
using PelnoZa.RESTful;
using PelnoZa.VO;

namespace PelnoZa.Management
{
    public class PresentConditionManager : RESTManager
    {
        public static string LastError;

        private static PresentConditionManager presentConditionManager;
        public static PresentConditionManager Instance
        {
            get
            {
                if (presentConditionManager == null)
                {
                    presentConditionManager = new PresentConditionManager();
                }
                return presentConditionManager;
            }
        }

        public List<ProductCategoryVO> GetCategory()
        {
            var request = RESTPresentConditionAPI.GetCategory();
            var response = GetClient(RESTPresentConditionAPI.BASE).Execute<ProductCategoryListJson>(request);
            LastError = response.ErrorMessage;
            // When the body could not be deserialized, the raw content is logged and null is
            // returned, not an empty list.
            if (response.Data == null)
            {
                logger.Debug(response.Content);
                return null;
            }
            return response.Data.result;
        }

        private static ILogger logger = new Logger(typeof(PresentConditionManager));
    }
}
