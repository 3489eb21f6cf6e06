using System;
using System.IO;
using System.Web;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using WebClientHost;

namespace InternetClient.Tests
{
    /// <summary>
    /// The pages served by the example host (examples/WebClientHost, its output folder being the site). The
    /// login stays behind the licence check, so the pages are shown up to the refusal.
    /// </summary>
    [TestClass]
    public class SiteTests
    {
        private static SiteHost _host;
        private SiteClient _browser;

        [ClassInitialize]
        public static void StartSite(TestContext context)
        {
            string site = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "..", "examples", "WebClientHost", "bin", "Debug", "net48");
            _host = SiteHost.Create(site);
        }

        [TestInitialize]
        public void NewBrowser()
        {
            _browser = new SiteClient(_host);
        }

        private static string ErrorOf(SiteResponse redirect)
        {
            Assert.AreEqual(302, redirect.Status);
            StringAssert.StartsWith(redirect.Location, "/Login.aspx?Error=");
            return HttpUtility.UrlDecode(redirect.Location.Substring("/Login.aspx?Error=".Length));
        }

        [TestMethod]
        public void LoginPage_ShowsTheErrorItIsGiven()
        {
            SiteResponse page = _browser.Get("/Login.aspx?Error=" + HttpUtility.UrlEncode("Нет связи & сети"));

            Assert.AreEqual(200, page.Status);
            StringAssert.Contains(page.Body, ">Нет связи &amp; сети</span>");
            Assert.IsFalse(page.Body.Contains("id=\"_projectName\""), "project and server stay hidden");
        }

        /// <summary>
        /// The session asks for the licence as it is created, behind the Windows installation (the InstallDir
        /// registry value, kernel32's SetDllDirectory and LoadLibrary of vvtimer); here it stops at the first of
        /// these, and the page sends the refusal to the login.
        /// </summary>
        [TestMethod]
        public void LoginPage_WithoutInstallationAndLicence_IsRefused()
        {
            string error = ErrorOf(_browser.Get("/Login.aspx"));

            StringAssert.StartsWith(error, "Произошла ошибка на сервере");
        }

        [TestMethod]
        public void Login_Posted_IsRefusedAndOpensNoSession()
        {
            _browser.Get("/Login.aspx?Error=x");

            string error = ErrorOf(_browser.Post("/Login.aspx?Error=x", "_userName=ivan&_password=secret&_login=Войти"));

            StringAssert.StartsWith(error, "Произошла ошибка на сервере");
            Assert.AreEqual("Сначала необходимо войти в систему!", ErrorOf(_browser.Get("/MainWindow.aspx")));
        }
    }
}
