using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Hosting;

namespace WebClientHost
{
    /// <summary>
    /// The web application in its own application domain (ApplicationHost), given one request at a time.
    /// </summary>
    public class SiteHost : MarshalByRefObject
    {
        public static SiteHost Create(string siteDirectory)
        {
            return (SiteHost)ApplicationHost.CreateApplicationHost(typeof(SiteHost), "/", Path.GetFullPath(siteDirectory));
        }

        public SiteResponse Process(string method, string pathAndQuery, string cookies, string formBody)
        {
            var request = new Request(method, pathAndQuery, cookies, formBody);
            HttpRuntime.ProcessRequest(request);
            request.Ended.WaitOne();
            return request.Response;
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        private class Request : SimpleWorkerRequest
        {
            private readonly string _method;
            private readonly string _cookies;
            private readonly byte[] _body;
            private readonly MemoryStream _output = new MemoryStream();
            public readonly ManualResetEvent Ended = new ManualResetEvent(false);
            public readonly SiteResponse Response = new SiteResponse();

            public Request(string method, string pathAndQuery, string cookies, string formBody)
                : base(PagePart(pathAndQuery, 0), PagePart(pathAndQuery, 1), TextWriter.Null)
            {
                _method = method;
                _cookies = cookies;
                _body = formBody == null ? null : Encoding.UTF8.GetBytes(formBody);
            }

            private static string PagePart(string pathAndQuery, int part)
            {
                string[] parts = pathAndQuery.TrimStart('/').Split(new[] { '?' }, 2);
                return part < parts.Length ? parts[part] : string.Empty;
            }

            public override string GetHttpVerbName() { return _method; }

            public override string GetKnownRequestHeader(int index)
            {
                switch (index)
                {
                    case HeaderCookie: return _cookies;
                    case HeaderContentType: return _body == null ? null : "application/x-www-form-urlencoded; charset=utf-8";
                    case HeaderContentLength: return _body == null ? null : _body.Length.ToString();
                    default: return base.GetKnownRequestHeader(index);
                }
            }

            public override byte[] GetPreloadedEntityBody() { return _body; }
            public override int GetPreloadedEntityBodyLength() { return _body == null ? 0 : _body.Length; }
            public override int GetTotalEntityBodyLength() { return GetPreloadedEntityBodyLength(); }
            public override bool IsEntireEntityBodyIsPreloaded() { return true; }

            public override void SendStatus(int statusCode, string statusDescription) { Response.Status = statusCode; }

            public override void SendKnownResponseHeader(int index, string value)
            {
                if (index == HeaderLocation)
                    Response.Location = value;
                else if (index == HeaderSetCookie)
                    Response.SetCookies.Add(value);
            }

            public override void SendUnknownResponseHeader(string name, string value)
            {
                if (string.Equals(name, "Set-Cookie", StringComparison.OrdinalIgnoreCase))
                    Response.SetCookies.Add(value);
                else if (string.Equals(name, "Location", StringComparison.OrdinalIgnoreCase))
                    Response.Location = value;
            }

            public override void SendResponseFromMemory(byte[] data, int length) { _output.Write(data, 0, length); }

            // Mono ends a request with the final flush; .NET with EndOfRequest.
            public override void FlushResponse(bool finalFlush) { if (finalFlush) End(); }
            public override void EndOfRequest() { End(); }

            private void End()
            {
                Response.Body = Encoding.UTF8.GetString(_output.ToArray());
                Ended.Set();
            }
        }
    }

    [Serializable]
    public class SiteResponse
    {
        public int Status = 200;
        public string Location;
        public List<string> SetCookies = new List<string>();
        public string Body;
    }
}
