/*
 * Builds the service's base URLs once from the configured host, picking scheme and REST port by
 * the SSL flag.
 */
namespace PelnoZa.RESTful
{
    public class RESTUrls
    {
        /// <summary>
        /// Static fields initialize in textual order, so this must stay above every field that
        /// reads it.
        /// </summary>
        public static readonly bool IS_SSL = false;

        private static readonly string HTTP = IS_SSL ? "https://" : "http://";
        private static readonly string BASE_URL = HTTP + Properties.Settings.Default.ServiceHost;
        private static int REST_PORT = IS_SSL ? 9191 : 9090;
        private static string REST = "/api/rest/";

        public static readonly string REST_URL_BASE
            = BASE_URL + ":" + REST_PORT + REST;

        private static string ORDER_IMAGE = "/attachfiles/order/";
        private static string AGENCY_IMAGE = "/attachfiles/mber/";

        /// <summary>
        /// The image bases carry no port, so requests go to the scheme's default port.
        /// </summary>
        public static readonly string ORDER_IMAGE_URL_BASE
            = BASE_URL + ORDER_IMAGE;

        public static readonly string AGENCY_IMAGE_URL_BASE
            = BASE_URL + AGENCY_IMAGE;

        public static int PHP_REST_PORT = 8080;
        /// <summary>
        /// Computed once at type load; later changes to PHP_REST_PORT leave it unchanged.
        /// </summary>
        public static readonly string PHP_REST_URL_BASE
            = BASE_URL + ":" + PHP_REST_PORT;

        public static readonly string DATE_FORMAT = "yyyy-MM-dd HH:mm:ss";
    }
}
