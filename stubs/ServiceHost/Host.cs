// Part of the service host stand-in (see Program.cs): the HTTP listener, the route table and the JSON.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using PelnoZa.VO;
using RestSharp;
using RestSharp.Serialization.Json;

namespace ServiceHost
{
    public class Host
    {
        public static readonly string REST_PREFIX = "http://127.0.0.1:9090/api/rest/";
        public static readonly string PUSH_PREFIX = "http://127.0.0.1:8080/";

        public readonly Store Store;
        private readonly HttpListener listener = new HttpListener();
        private readonly List<Route> routes = new List<Route>();

        private class Route
        {
            public string Method;
            public Regex Path;
            public Func<Call, object> Handler;
        }

        /// <summary>
        /// One handler class per REST group; each adds its routes here.
        /// </summary>
        public Host(Store store)
        {
            Store = store;
            new UserApi(this);
            new ProductApi(this);
            new BoardApi(this);
            new MessageApi(this);
        }

        /// <summary>
        /// path is relative to /api/rest/ unless it starts with '/'. "{name}" stands for one path
        /// segment, read back as call["name"]. The first route that matches wins, so a fixed segment
        /// must be added before a "{name}" in the same place.
        /// </summary>
        public void Add(string method, string path, Func<Call, object> handler)
        {
            string full = path.StartsWith("/") ? path : "/api/rest/" + path;
            string pattern = Regex.Replace(Regex.Escape(full), @"\\\{(\w+)}", "(?<$1>[^/]*)");
            routes.Add(new Route() { Method = method, Path = new Regex("^" + pattern + "$"), Handler = handler });
        }

        public void Start()
        {
            listener.Prefixes.Add(REST_PREFIX);
            listener.Prefixes.Add(PUSH_PREFIX);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        /// <summary>
        /// Requests are answered one at a time, so the handlers need no locks.
        /// </summary>
        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                Answer(context);
            }
        }

        private void Answer(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            var call = new Call(request);
            object answer = new JsonData() { message = "no such route" };
            int status = 404;
            foreach (Route route in routes)
            {
                call.Path = route.Path.Match(request.Url.AbsolutePath);
                if (route.Method == request.HttpMethod && call.Path.Success)
                {
                    try
                    {
                        answer = route.Handler(call);
                        status = 200;
                    }
                    catch (Exception e)
                    {
                        answer = new JsonData() { message = e.Message };
                        status = 500;
                    }
                    break;
                }
            }
            Console.WriteLine("{0} {1} {2}", status, request.HttpMethod, request.Url.PathAndQuery);

            byte[] body = Encoding.UTF8.GetBytes(Json.Write(answer));
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
    }

    /// <summary>
    /// One request as the handlers see it: the path values, the form (or query) fields and the body.
    /// </summary>
    public class Call
    {
        public Match Path;
        public readonly NameValueCollection Form;
        public readonly string Body;

        public Call(HttpListenerRequest request)
        {
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                Body = reader.ReadToEnd();
            }
            Form = HttpUtility.ParseQueryString(request.Url.Query);
            string type = request.ContentType ?? "";
            int boundary = type.IndexOf("boundary=");
            if (boundary >= 0)
            {
                ReadParts(type.Substring(boundary + 9).Trim('"'));
            }
            else if (!type.Contains("json"))
            {
                // Form fields; also a "multipart/form-data" without files, which is sent url-encoded.
                Form.Add(HttpUtility.ParseQueryString(Body));
            }
        }

        /// <summary>
        /// A multipart field gives its value, a file part its file name.
        /// </summary>
        private void ReadParts(string boundary)
        {
            foreach (string part in Body.Split(new[] { "--" + boundary }, StringSplitOptions.None))
            {
                Match m = Regex.Match(part, "name=\"([^\"]*)\"(?:; *filename=\"([^\"]*)\")?.*?\r\n\r\n(.*)\r\n$", RegexOptions.Singleline);
                if (m.Success)
                {
                    Form.Add(m.Groups[1].Value, m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Value);
                }
            }
        }

        public string this[string name]
        {
            get
            {
                Group group = Path.Groups[name];
                return group.Success ? Uri.UnescapeDataString(group.Value) : Form[name];
            }
        }

        public int Int(string name)
        {
            int value;
            int.TryParse(this[name], out value);
            return value;
        }

        public T Json<T>()
        {
            return ServiceHost.Json.Read<T>(Body);
        }
    }

    /// <summary>
    /// JSON as the client writes and reads it: RestSharp's serializer and deserializer.
    /// </summary>
    public static class Json
    {
        private static readonly JsonSerializer serializer = new JsonSerializer();

        public static string Write(object value)
        {
            return serializer.Serialize(value);
        }

        public static T Read<T>(string json)
        {
            return serializer.Deserialize<T>(new RestResponse() { Content = json });
        }

        public static T Copy<T>(T value)
        {
            return Read<T>(Write(value));
        }

        public static JsonData Result(bool success)
        {
            return new JsonData() { success = success };
        }
    }
}
