using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;

namespace WebClientHost
{
    /// <summary>
    /// Plays the browser's part: keeps the cookies the site sets, and posts a page's form back with its
    /// hidden fields (view state, event validation) and the given fields, as a browser submits it.
    /// </summary>
    public class SiteClient
    {
        private static readonly Regex HiddenInput = new Regex(@"<input type=""hidden"" name=""(?<name>[^""]+)"" id=""[^""]*"" value=""(?<value>[^""]*)""", RegexOptions.IgnoreCase);
        private readonly SiteHost _host;

        public readonly Dictionary<string, string> Cookies = new Dictionary<string, string>();

        /// <summary>The last response, whose form Post submits.</summary>
        public SiteResponse Last { get; private set; }

        public SiteClient(SiteHost host)
        {
            _host = host;
        }

        public SiteResponse Get(string pathAndQuery)
        {
            return Send("GET", pathAndQuery, null);
        }

        /// <summary>Posts the last page's form to pathAndQuery; fields as name=value&amp;... (not yet encoded).</summary>
        public SiteResponse Post(string pathAndQuery, string fields)
        {
            var form = new List<string>();
            if (Last != null && Last.Body != null)
                foreach (Match input in HiddenInput.Matches(Last.Body))
                    form.Add(input.Groups["name"].Value + "=" + HttpUtility.UrlEncode(HttpUtility.HtmlDecode(input.Groups["value"].Value)));
            foreach (string field in fields.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] pair = field.Split(new[] { '=' }, 2);
                form.Add(HttpUtility.UrlEncode(pair[0]) + "=" + HttpUtility.UrlEncode(pair.Length > 1 ? pair[1] : string.Empty));
            }
            return Send("POST", pathAndQuery, string.Join("&", form));
        }

        private SiteResponse Send(string method, string pathAndQuery, string body)
        {
            string cookies = string.Join("; ", Cookies.Select(c => c.Key + "=" + c.Value));
            SiteResponse response = _host.Process(method, pathAndQuery, cookies, body);
            foreach (string setCookie in response.SetCookies)
            {
                string[] pair = setCookie.Split(';')[0].Split(new[] { '=' }, 2);
                Cookies[pair[0].Trim()] = pair.Length > 1 ? pair[1] : string.Empty;
            }
            Last = response;
            return response;
        }
    }
}
