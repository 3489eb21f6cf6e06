/*
 * Fixed names shared by the web client: session and application state keys, page URLs, query and
 * cookie parameter names, relative folder and control paths, and a few settings.
 */
using System;
using System.Web;
using System.IO;

namespace InternetClient
{
    public class MyConsts
    {
        public static string ScadaSession { get { return "ScadaSession"; } }
        public const string PathToRequestControl = "PathToRequestControl";
        public static string ClosingPage { get { return "Closing.htm"; } }
        /// <summary>
        /// HtmlContent's src rewrite hard-codes the same TempImage folder name, so both must change
        /// together.
        /// </summary>
        public static string TempImageFolder { get { return "TempImage"; } }
        public static string FolderCleaner { get { return "FolderCleaner"; } }
        /// <summary>
        /// Five minutes; passed to the FolderCleaner made at application start.
        /// </summary>
        public static TimeSpan TimeOfKeapingFileInTempFolder { get { return new TimeSpan(0, 5, 0); } }
        public static string LoginPage { get { return "Login.aspx"; } }
        public static string MainPage { get { return "MainWindow.aspx"; } }
        public static string ErrorParameterForLoginPage { get { return "Error"; } }
        public static string DocumentTypes { get { return "DocumentTypes"; } }
        public static string UserConfig { get { return "UserConfig"; } }
        /// <summary>
        /// A whole meta tag declaring UTF-8, not just the charset name.
        /// </summary>
        public static string Charset { get { return "<meta http-equiv=\"Content-Type\" content=\"text/html; charset=UTF-8\">"; } }
        public static string AboutPage { get { return "About.aspx"; } }
        public static string ErrorMessageOfAboutPage { get { return "ErrorMessage"; } }
        public static string AdsFile { get { return "ads.xml"; } }
        /// <summary>
        /// The log file sits in the business logic's log folder, e.g.
        /// &lt;ScadaLogFolder&gt;\MSInternetClient.log.
        /// </summary>
        public static string LogFileName { get { return Path.Combine(BusinessLogic.MyConsts.ScadaLogFolder, "MSInternetClient.log"); } }
        public static string MutexName { get { return "{41FF035D-F1E9-44de-8EE0-2F11ED61F7C6}"; } }
        public static string New { get { return "New"; } }
        public static string[] Intervals { get { return BusinessLogic.MyConsts.Intervals; } }
        public static string PathToRequestFormControl { get { return @"RequestForms\RequestForm.ascx"; } }
        public static string PathToIntervalRequestFormControl { get { return @"RequestForms\IntervalRequestControl.ascx"; } }
        /// <summary>
        /// Cookie name under which UserConfig.SaveToCookie stores the protected settings.
        /// </summary>
        public static string UserConfigCookieKey { get { return "InternetClientUserConfig"; } }
        public static string AutoLoginParameterForLoginPage { get { return "AutoLogin"; } }
    }
}
