/*
 * Stores the memo list as a JSON string in the MemoInfo application setting and reads it back,
 * through one lazily created shared instance. An unset or blank setting reads back as an empty
 * list.
 */
using RestSharp.Serialization.Json;
using System.Collections.Generic;
using PelnoZa.Log;
using PelnoZa.RESTful;
using PelnoZa.VO;

namespace PelnoZa.Management
{
    class MemoManager : RESTManager
    {
        public static string LastError;

        private static MemoManager memoManager;
        public static MemoManager Instance
        {
            get
            {
                if (memoManager == null)
                {
                    memoManager = new MemoManager();
                }
                return memoManager;
            }
        }

        public List<MemoVO> GetMemoInfos()
        {
            var infou = Properties.Settings.Default.MemoInfo;
            if (string.IsNullOrWhiteSpace(infou))
            {
                return new List<MemoVO>();
            }

            // The stored text is wrapped in a RestResponse because RestSharp's JsonDeserializer
            // parses a response's Content.
            var response = new RestSharp.RestResponse();
            response.Content = infou;
            return new JsonDeserializer().Deserialize<List<MemoVO>>(response);
        }

        public void Save(List<MemoVO> smsList)
        {
            var json = new RestSharp.Serialization.Json.JsonSerializer();
            var cont = json.Serialize(smsList);
            // Only the in-memory setting changes here; it reaches storage when
            // Settings.Default.Save is called.
            Properties.Settings.Default.MemoInfo = cont;
        }

        private static ILogger logger = new Logger(typeof(MemoManager));

    }
}
