/*
 * Holds the apartment list in a static field that is loaded from and written back to the ApartInfo
 * application setting as JSON. InitApartInfo must run first, because the list stays null until
 * then. AddApartment changes only the in-memory list, and Save serializes the whole list into the
 * setting.
 */
using log4net;
using RestSharp;
using RestSharp.Serialization.Json;
using PelnoZa.Log;
using PelnoZa.RESTful;
using PelnoZa.Util;
using PelnoZa.VO;
using System.Collections.Generic;

namespace PelnoZa.Management
{
    public class ApartInfoManager
    {
        #region Instance
        /// <summary>
        /// Null until InitApartInfo runs.
        /// </summary>
        public static List<ApartInfoVO> apartInfos;
        private static ILogger logger = new Logger(typeof(ApartInfoManager));
        #endregion

        public static void InitApartInfo()
        {
            string content = PelnoZa.Properties.Settings.Default.ApartInfo;
            if (string.IsNullOrWhiteSpace(content))
            {
                apartInfos = new List<ApartInfoVO>();
                return;
            }

            // The RestSharp deserializer reads from a response's Content, so the stored JSON is
            // wrapped in an otherwise empty response object.
            RestResponse response = new RestResponse();
            response.Content = content;
            JsonDeserializer d = new JsonDeserializer();
            apartInfos = d.Deserialize<List<ApartInfoVO>>(response);
        }


        public static ApartInfoVO AddApartment(string apartName)
        {
            var vo = new ApartInfoVO();
            vo.apartName = apartName;
            apartInfos.Add(vo);
            return vo;
        }

        public static void Save()
        {
            var ser = new RestSharp.Serialization.Json.JsonSerializer();
            string content = ser.Serialize(ApartInfoManager.apartInfos);
            PelnoZa.Properties.Settings.Default.ApartInfo = content;

        }

    }
}
