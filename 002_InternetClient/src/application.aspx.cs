/*
 * Serves the login page and starts a user's work session. On a first request, or whenever the
 * session has lost its settings, the user config is read from a cookie and kept in Session for
 * this page and the main window. The page then shows either an error passed in the query string or
 * the current project, status and server name. If the config holds remembered credentials, the
 * page either logs in with them at once or pre-fills the form. LoginUser stores the new business
 * session in Session, saves the updated config to a cookie and redirects to the main page.
 */
using System;

using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace InternetClient
{
    public class Login : Page
    {
        protected Label Label3;
        protected Label _serverLabel;
        protected Label _serverName;
        protected Label _projectLabel;
        protected Label _projectName;
        protected Label _message;
        protected Label Label1;
        protected TextBox _userName;
        protected Label Label2;
        protected TextBox _password;
        protected CheckBox _remeberMeOnThisComp;
        protected Button _login;

        protected HtmlForm Form1;

        /// <summary>
        /// Taken from Session on every Page_Load; LoginUser writes remembered credentials through
        /// it, so it must be assigned before any login call.
        /// </summary>
        private UserConfig _config;

        protected new System.Web.Profile.DefaultProfile Profile
        {
            get { return (System.Web.Profile.DefaultProfile)Context.Profile; }
        }

        protected new InternetClient.Global ApplicationInstance
        {
            get
            {
                return (InternetClient.Global)Context.ApplicationInstance;
            }
        }

        #region Методы

        /// <summary>
        /// Runs on a first GET or when the Session entry is missing: the config is loaded from its
        /// cookie, synchronization is turned off for this new session, and the object is stored
        /// where Page_Load and the main window read it.
        /// </summary>
        private void FirstPageOpening()
        {
            _password.TextMode = TextBoxMode.Password;

            // Expires = 0 marks the response as already expired, so the browser reloads the page
            // instead of showing a cached copy.
            Response.Expires = 0;

            var config = UserConfig.TryLoadFromCookie(Request.Cookies[MyConsts.UserConfigCookieKey]);
            config.Synchronization = false;
            Session[MyConsts.UserConfig] = config;

        }

        private void WorkUpException(Exception ex)
        {
            ExceptionManager exm = new ExceptionManager(this);
            exm.WorkUpException(ex);
        }

        #endregion

        #region свойства

        public string Charset
        {
            get { return MyConsts.Charset; }
        }

        #endregion

        #region события страницы

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                Response.Expires = 0;

                // The Session check also covers a postback that arrives after the session expired,
                // so _config below is never read from an empty entry without reloading it first.
                if (!IsPostBack || Session[MyConsts.UserConfig] == null)
                    FirstPageOpening();

                _config = (UserConfig)Session[MyConsts.UserConfig];

                // The message arrives URL-encoded; it is decoded and then HTML-encoded, so it is
                // shown as text and not as markup.
                string errorMessage = Request.QueryString[MyConsts.ErrorParameterForLoginPage];
                if (errorMessage != null)
                {
                    //На странице открылась ошибка

                    _projectLabel.Visible =
                                    _serverLabel.Visible =
                                                          _projectName.Visible =
                                                                                 _serverName.Visible = false;

                    _message.Visible = true;
                    _message.Text = Server.HtmlEncode(Server.UrlDecode(errorMessage));
                }
                else
                {
                    _projectLabel.Visible =
                                    _serverLabel.Visible =
                                                          _projectName.Visible =
                                                                                 _serverName.Visible =
                                                                                                       _message.Visible = true;

                    // This session object is only used to read the current project name, status
                    // and server name; it is not stored, unlike the one created in LoginUser.
                    BusinessLogic.SelbeLiaSession session = new BusinessLogic.SelbeLiaSession();

                    BusinessLogic.ProjectNameAndStatus ps = session.CurrentProjectNameAndStatus;

                    _projectName.Text = ps.Name;

                    _message.Text = ps.Status;

                    _serverName.Text = session.ServerName;
                }

                // Auto-login needs remembered credentials, no error, and no auto-login parameter
                // equal to "false". The main window's exit adds that parameter, so logging out
                // does not log straight back in. The else branch belongs to the inner if, so it
                // also runs only when credentials are remembered.
                if (_config != null && _config.UseDefaultLogin)
                    if (errorMessage == null &&
                        !Equals(Request.QueryString[MyConsts.AutoLoginParameterForLoginPage], "false"))
                    {
                        //страница открывается из главного окна или вторично просто так
                        LoginUser(_config.DefaultUserName, _config.DefaultUserPassword, true);
                    }
                    else if (!IsPostBack)
                    {
                        //страница открылась первый раз после ошибки.

                        _remeberMeOnThisComp.Checked = true;
                        // After an error only the user name is pre-filled; the password box stays
                        // empty.
                        _userName.Text = _config.DefaultUserName;
                    }
            }
            catch (Exception ex)
            {
                WorkUpException(ex);
            }
        }

        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: Этот вызов является обязательным для конструктора веб-форм ASP.NET.
            //
            InitializeComponent();
            base.OnInit(e);
        }

        #region код, автоматически созданный конструктором веб-форм ASP.NET

        private void InitializeComponent()
        {
        }

        #endregion

        #endregion

        #region события элементов страницы

        /// <summary>
        /// Reads the three form values and passes them to LoginUser; any failure, including a
        /// rejected login, goes to the ExceptionManager.
        /// </summary>
        protected void _login_Click(object sender, EventArgs e)
        {
            try
            {
                string userName = _userName.Text;
                string password = _password.Text;
                bool remeberMeOnThisComp = _remeberMeOnThisComp.Checked;

                LoginUser(userName, password, remeberMeOnThisComp);
            }
            catch (Exception ex)
            {
                WorkUpException(ex);
            }
        }

        /// <summary>
        /// Login runs first, so if it throws, nothing is put in Session and no cookie is written.
        /// </summary>
        private void LoginUser(string userName, string password, bool remeberMeOnThisComp)
        {
            BusinessLogic.SelbeLiaSession scadaSession =
                new BusinessLogic.SelbeLiaSession();

            scadaSession.Login(userName, password);

            // The main window reads this Session entry and treats its absence as "not logged in".
            Session.Add(MyConsts.ScadaSession, scadaSession);

            // When the box is checked, the name and password are remembered; when it is unchecked,
            // both are cleared, and the next visit will not auto-login.
            _config.UseDefaultLogin = remeberMeOnThisComp;

            if (_config.UseDefaultLogin)
            {
                _config.DefaultUserName = userName;
                _config.DefaultUserPassword = password;
            }
            else
            {
                _config.DefaultUserName = string.Empty;
                _config.DefaultUserPassword = string.Empty;
            }

            // The cookie is added before the redirect so it goes out with the redirect response.
            Response.Cookies.Add(_config.SaveToCookie());

            Response.Redirect(MyConsts.MainPage);

        }

        #endregion
    }
}
