/*
 * Exposes one lazily created shared instance of this RESTManager subclass, with a public static
 * LastError field and a logger named for the class; the class declares no request methods.
 */
using RestSharp;
using PelnoZa.Log;
using PelnoZa.RESTful;
using PelnoZa.VO;

namespace PelnoZa.Management
{
    public class OutAndSubInfoManager : RESTManager
    {
        public static string LastError;

        private static OutAndSubInfoManager outAndSubInfoManager;
        public static OutAndSubInfoManager Instance
        {
            get
            {
                if (outAndSubInfoManager == null)
                {
                    outAndSubInfoManager = new OutAndSubInfoManager();
                }
                return outAndSubInfoManager;
            }
        }

        private static ILogger logger = new Logger(typeof(OutAndSubInfoManager));
    }
}
