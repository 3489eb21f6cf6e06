// Example host of the web client: IIS can't be had here and xsp4 crashes under Mono 6.8, so the application
// (001/002/003/009) runs in-process through System.Web.Hosting.ApplicationHost and serves the requests given
// on the command line, in order, with one browser's cookies:
//   WebClientHost.exe GET /Login.aspx?Error=x POST /Login.aspx?Error=x "_userName=u&_password=p&_login=Войти"
// POST submits the form of the page before it with the given fields. Each response is printed: status,
// Location, then the body. The site is the program's folder (markup at the root, assemblies in bin\).
using System;

namespace WebClientHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("usage: WebClientHost.exe (GET <url> | POST <url> <name=value&...>)...");
                return 1;
            }
            var client = new SiteClient(SiteHost.Create(AppDomain.CurrentDomain.BaseDirectory));
            for (int i = 0; i < args.Length; i++)
            {
                string method = args[i].ToUpperInvariant();
                string url = args[++i];
                SiteResponse response = method == "POST" ? client.Post(url, args[++i]) : client.Get(url);
                Console.WriteLine("> {0} {1}", method, url);
                Console.WriteLine("< {0}{1}", response.Status, response.Location == null ? "" : " Location: " + response.Location);
                Console.WriteLine(response.Body);
            }
            return 0;
        }
    }
}
