using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using PelnoZa.Management;
using Xunit;

namespace PelnoZa.Tests
{
    /// <summary>
    /// Sign-in and the shop's account: UserManager posts RESTUserAPI's requests to the service
    /// that the ServiceHost setting names, here a listener on 127.0.0.1 at the client's REST port.
    /// </summary>
    public class LoginTests
    {
        static LoginTests()
        {
            // Read once, when RESTUrls is first used.
            PelnoZa.Properties.Settings.Default.ServiceHost = "127.0.0.1";
        }

        private static string method, path, body;

        private static T Serve<T>(string json, Func<T> call)
        {
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add("http://127.0.0.1:9090/");
                listener.Start();
                Task<T> client = Task.Run(call);
                Task<HttpListenerContext> next = listener.GetContextAsync();
                Assert.True(next.Wait(TimeSpan.FromSeconds(20)), "no request came");
                HttpListenerContext context = next.Result;
                method = context.Request.HttpMethod;
                path = context.Request.Url.AbsolutePath;
                using (var reader = new StreamReader(context.Request.InputStream))
                {
                    body = reader.ReadToEnd();
                }
                byte[] reply = Encoding.UTF8.GetBytes(json);
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(reply, 0, reply.Length);
                context.Response.Close();
                return client.Result;
            }
        }

        [Fact]
        public void LoginPostsTheCredentialsAndKeepsTheAgency()
        {
            bool ok = Serve("{\"success\":true,\"result\":{\"userId\":\"shop1\"}}",
                () => UserManager.Instance.LoginCheck("shop1", "pw 1&2"));

            Assert.Equal("POST", method);
            Assert.Equal("/api/rest/user/login", path);
            Assert.Equal("userId=shop1&password=pw%201%262", body);
            Assert.True(ok);
            Assert.Equal("shop1", UserManager.Instance.MemberInfo.userId);
        }

        [Fact]
        public void BankAccountUpdateNamesTheAgency()
        {
            bool ok = Serve("{\"success\":true}",
                () => UserManager.Instance.UpdateAgencyMemberBank("shop1", "KB", "123-45", "Kim"));

            Assert.Equal("/api/rest/user/agency/bank/update", path);
            Assert.StartsWith("userId=shop1&acnutNm=", body);
            Assert.True(ok);
        }

        [Fact]
        public void LoginRefusedByTheServiceFails()
        {
            bool ok = Serve("{\"success\":false,\"message\":\"no such agency\"}",
                () => UserManager.Instance.LoginCheck("nobody", "x"));

            Assert.False(ok);
        }
    }
}
