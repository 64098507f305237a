/*
 * Holds one lazily created shared instance of this RESTManager subclass, a public static LastError
 * field and a logger named for the class; it defines no request methods.
 */
using RestSharp;
using PelnoZa.Log;
using PelnoZa.RESTful;
using PelnoZa.VO;

namespace PelnoZa.Management
{
    public class OutAndSubManager : RESTManager
    {
        public static string LastError;

        private static OutAndSubManager outAndSubManager;
        public static OutAndSubManager Instance
        {
            get
            {
                if (outAndSubManager == null)
                {
                    outAndSubManager = new OutAndSubManager();
                }
                return outAndSubManager;
            }
        }

        private static ILogger logger = new Logger(typeof(OutAndSubManager));
    }
}
