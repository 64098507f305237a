/*
 * Creates a RestClient for a given base URL and, when RESTUrls.IS_SSL is set, adds a server
 * certificate check.
 */
using RestSharp;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Web;

namespace PelnoZa.RESTful
{
    public abstract class RESTManager
    {
        protected RestClient GetClient(string restBaseUrl)
        {
            RestClient _client = new RestClient(restBaseUrl);

            if (RESTUrls.IS_SSL)
            {
                X509Certificate2 _cert = new X509Certificate2();
                _client.ClientCertificates = new X509CertificateCollection();
                // ServicePointManager is process-wide, so this check covers every HTTPS connection
                // in the process, and each GetClient call with IS_SSL adds the handler again.
                ServicePointManager.ServerCertificateValidationCallback += delegate (object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
                {
                    return sslPolicyErrors == SslPolicyErrors.None;
                };
            }
            return _client;
        }
    }
}
