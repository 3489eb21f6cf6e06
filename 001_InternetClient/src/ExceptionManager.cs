/*
 * Turns an unhandled page exception into a log entry and a redirect to the login page, ending the
 * user's session first and passing the text in the Error query parameter.
 */
using System;
using AlvaVio.Library;
using System.Web.UI;

namespace InternetClient
{
    public class ExceptionManager
    {
        private Page _page;
        public ExceptionManager(Page pageThatGenerateException)
        {
            _page = pageThatGenerateException;
        }

        public void WorkUpException(Exception ex)
        {
            // Response.Redirect ends the request with a ThreadAbortException, so skipping it keeps
            // the redirect below from being logged and redirected again.
            if (ex is System.Threading.ThreadAbortException)
                return;

            SaveToLog(ex);
            if (ex is BusinessLogic.Exceptions.MessageForDisplayingOnLoginPageException)
                RedirectToLoginPageAndShowMessage(ex.Message);
            else
                RedirectToLoginPageAndShowMessage(string.Format("Произошла ошибка на сервере ({0})", ex.Message));
        }

        private void RedirectToLoginPageAndShowMessage(string message)
        {
            BusinessLogic.SelbeLiaSession session = (BusinessLogic.SelbeLiaSession)_page.Session[MyConsts.ScadaSession];
            if (session != null)
                session.Logout();

            // Logout runs on the stored session object before RemoveAll clears it; a message such
            // as "x y" gives Login.aspx?Error=x+y.
            _page.Session.RemoveAll();
            string encondedMessage = _page.Server.UrlEncode(message);
            string urlToLoginPage = string.Format("{0}?{1}={2}", MyConsts.LoginPage, MyConsts.ErrorParameterForLoginPage, encondedMessage);
            _page.Response.Redirect(urlToLoginPage);
        }

        public void SaveToLog(Exception ex)
        {
            TimedTrace.WriteException(false, ex);
        }
    }
}
