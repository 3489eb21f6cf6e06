/*
 * Drives the main window: an object tree, the documents of the selected object, the stored copies
 * (requests) of the selected document, and the rendered content of the selected copy. The business
 * session, the user config and the path of a dynamically loaded request form are all kept in
 * Session between requests. In Init the request form is reloaded from its saved path. Page_Load
 * builds the tree on the first request and attaches the timer handlers, and event handlers then
 * change the selection. In PreRender the content panel is refreshed if no handler already did so,
 * the request form is rebuilt when needed, and the config is written back. Timers either create
 * fresh copies or follow the document last opened in the business session. Exit saves state to a
 * cookie, logs out and returns to the login page.
 */
using System;
using System.Collections.Generic;

using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using MarkItUp.WebControls;

namespace InternetClient
{
    /// <summary>
    /// Derives from MainWindow and overrides its UpdatePanel, Styles and Charset; everything else
    /// here is private to this page.
    /// </summary>
    public class Migrated_MainWindow : MainWindow
    {
        protected CheckBox _showTree;
        protected DropDownList _documents;
        protected DropDownList _requests;
        protected PlaceHolder _requestPanel;
        protected Button _new;
        protected CheckBox _autoUpdate;
        protected HyperLink _linkOnDocument;
        protected Button _Exit;
        protected TreeView _objectTree;
        protected Panel _panel;
        protected Label Label4;
        protected Label Label1;
        protected DataGrid _documentSettings;
        protected Button _applySettings;
        protected Panel _settingsPanel;
        /// <summary>
        /// Both timers are started by setting MaxTicks to 1 and stopped by setting it to -1 (see
        /// StartTimer and StartSynchronization).
        /// </summary>
        protected Timer _timer;
        protected Timer _synchronizationTimer;


        protected HtmlForm Form1;

        /// <summary>
        /// Read from Session in Page_Load and stored back in PreRender, so changes made by the
        /// handlers carry over to the next request.
        /// </summary>
        private UserConfig _config;

        /// <summary>
        /// Set by ActualPeriodMovement; PreRender then builds a new request form for the newly
        /// selected document.
        /// </summary>
        private bool _needToUpdateRequestPanel;

        private string _styles;

        /// <summary>
        /// Reset in Page_Load and set by UpdatePanel and by the inline error display. PreRender
        /// calls UpdatePanel only if it is still false, so the panel is refreshed on every request
        /// but not a second time.
        /// </summary>
        private bool _panelUpdated;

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
        /// Runs only on the first request. The computer node is added only when it is not empty.
        /// The root node is added expanded. List bindings and tree visibility are set from the
        /// config. If a document was saved at exit it is reopened; otherwise the current object's
        /// documents and copies are listed.
        /// </summary>
        private void FirstPageOpening(BusinessLogic.SelbeLiaSession scadaSession)
        {
            BusinessLogic.ObjectItem compNode = scadaSession.GetCompNode();
            if (!compNode.Empty)
            {
                TreeNode nodeComp = new TreeNode();
                FillNode(nodeComp, compNode);
                _objectTree.Nodes.Add(nodeComp);
            }

            TreeNode node = new TreeNode();
            BusinessLogic.ObjectItem root = scadaSession.GetRootObject();
            FillNode(node, root);
            _objectTree.Nodes.Add(node);

            node.Expanded = true;

            _requests.DataTextField = "Text";
            _requests.DataValueField = "Key";

            _documents.DataTextField = "Name";
            _documents.DataValueField = "Key";

            _showTree.Checked = _config.ShowTree;
            _objectTree.Visible = _showTree.Checked;

            ResetRequestPanel();

            if (_config.LastOpenDocumentInfo != null)
                OpenDocument(_config.LastOpenDocumentInfo);
            else
                UpdateDocuments(true);
        }

        /// <summary>
        /// Drops the request form and its saved path, so MainWindow_Init on the next request does
        /// not reload it.
        /// </summary>
        private void ResetRequestPanel()
        {
            Session.Remove("PathToRequestControl");
            _requestPanel.Controls.Clear();
        }

        /// <summary>
        /// While the session's root is active, the settings panel replaces the request form.
        /// </summary>
        private void ShowIfItNeedSettingsPage()
        {
            if (ScadaSession.RootActive)
            {
                _settingsPanel.Visible = true;

                ResetRequestPanel();
            }
            else
                _settingsPanel.Visible = false;
        }

        /// <summary>
        /// Binds the documents of the current object. With no documents, the document controls and
        /// the request form are hidden. Callers that select a document themselves pass false and
        /// refresh the copies later.
        /// </summary>
        private void UpdateDocuments(bool updateRequests)
        {
            BusinessLogic.ObjectItem selectedObjItem = SelectedObject;

            _documents.DataSource = selectedObjItem.Documents;

            if (selectedObjItem.Documents.Length == 0)
            {
                _documents.Visible = false;
                _new.Visible =
                                                    _autoUpdate.Visible = false;

                ResetRequestPanel();
            }
            else
            {
                _documents.Visible =
                                    _new.Visible =
                                                                        _autoUpdate.Visible = true;
            }

            _documents.DataBind();

            if (updateRequests)
                UpdateRequests();
        }

        /// <summary>
        /// Rebinds the copies of the selected document and hides the list when there are none or no
        /// document is selected. It always ends by refreshing the content panel.
        /// </summary>
        private void UpdateRequests()
        {
            BusinessLogic.Documents.Document doc = SelectedDocument;

            if (doc != null)
            {
                _requests.DataSource = doc.Requests;

                _requests.DataBind();

                if (doc.Requests.Length == 0)
                {
                    _requests.Visible = false;
                }
                else
                    _requests.Visible = true;
            }
            else
            {
                _requests.Visible = false;
                _requests.Items.Clear();
            }

            UpdatePanel();
        }

        /// <summary>
        /// _panelUpdated is set first, so PreRender does not call this again even if it fails. With
        /// no copy selected, the link and panel are hidden. Otherwise an access check runs with a
        /// description of the copy, and the content is rendered into the panel and linked to its
        /// file. Failures are shown through WorkUpGetDocumentExcepion.
        /// </summary>
        public override void UpdatePanel()
        {
            try
            {
                _panelUpdated = true;

                _panel.Controls.Clear();

                BusinessLogic.Request.ContentRequest req = SelectedRequest;

                if (req == null)
                {
                    _linkOnDocument.NavigateUrl = string.Empty;
                    _linkOnDocument.Visible = false;
                    _panel.Visible = false;

                    return;
                }

                BusinessLogic.Documents.Document doc = SelectedDocument;

                doc.CheckForAccess(ScadaSession, string.Format("Доступ к копии {0} документа {1} объекта {2}", req.DateAndTime, doc.Name, doc.ITreeItemName));

                Content.DocumentContent dc = Content.DocumentContent.CreateContent(req, Server);
                dc.Render(_panel);
                _linkOnDocument.NavigateUrl = dc.RealativeFileName;
                _linkOnDocument.Visible = true;

                _panel.Visible = true;
            }
            catch (Exception ex)
            {
                WorkUpGetDocumentExcepion(ex);
            }
        }

        /// <summary>
        /// Builds the whole subtree recursively. Value holds the object id as a string, which
        /// FindTreeNodeByObjectItemID compares against and the tree selection handler parses back.
        /// </summary>
        private void FillNode(TreeNode node, BusinessLogic.ObjectItem item)
        {
            node.Value = item.Id.ToString();
            node.Text = item.DisplayName;

            foreach (BusinessLogic.ObjectItem cur_item in item.Items)
            {
                TreeNode curNode = new TreeNode();
                FillNode(curNode, cur_item);

                node.ChildNodes.Add(curNode);
            }
        }

        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Attaches MainWindow_Init and MainWindow_PreRender, which load and rebuild the request
        /// form.
        /// </summary>
        private void InitializeComponent()
        {
            this.Init += new EventHandler(MainWindow_Init);
            this.PreRender += new EventHandler(MainWindow_PreRender);
        }

        #endregion

        #region методы для свойств

        /// <summary>
        /// Looked up again on every access from the session's ItemID, so each use of a dependent
        /// property queries the business session anew.
        /// </summary>
        private BusinessLogic.ObjectItem SelectedObject
        {
            //свойство вычисляется

            get
            {
                BusinessLogic.SelbeLiaSession scadaSession =
                    (BusinessLogic.SelbeLiaSession)Session[MyConsts.ScadaSession];

                BusinessLogic.ObjectItem item = scadaSession.GetObjectByID(scadaSession.ItemID);

                return item;
            }
        }

        /// <summary>
        /// Null when nothing is selected in the document list; otherwise the document is looked up
        /// in the current object by the selected value.
        /// </summary>
        private BusinessLogic.Documents.Document SelectedDocument
        {
            get
            {

                if (_documents.SelectedIndex < 0)
                    return null;

                BusinessLogic.ObjectItem selectedItem = SelectedObject;

                BusinessLogic.Documents.Document selectedDocument =
                    selectedItem.GetDocument(_documents.SelectedValue);

                return selectedDocument;
            }
        }

        /// <summary>
        /// Null when no copy is selected or there is no selected document.
        /// </summary>
        private BusinessLogic.Request.ContentRequest SelectedRequest
        {
            get
            {
                BusinessLogic.Documents.Document doc = SelectedDocument;
                if (_requests.SelectedIndex < 0 || doc == null)
                    return null;

                BusinessLogic.Request.ContentRequest req =
                    doc.GetRequest(_requests.SelectedValue);

                return req;
            }
        }

        #endregion

        #region переопределенные свойства/события

        /// <summary>
        /// The setter keeps the raw text and the getter wraps it. For example, setting
        /// "p{color:red}" makes the getter return "&lt;style&gt;p{color:red}&lt;/style&gt;".
        /// </summary>
        public override string Styles
        {
            get { return "<style>" + _styles + "</style>"; }
            set
            {
                _styles = value;
            }
        }

        /// <summary>
        /// Creates a new copy of the selected document and does nothing if none is selected. Each
        /// RequestForm in the request panel writes its parameters into the new request before its
        /// content is created. UpdateRequests then rebinds the copies and the panel.
        /// </summary>
        private void DocumentUpdate()
        {
            BusinessLogic.Documents.Document doc = SelectedDocument;

            if (doc == null)
                return;

            try
            {
                BusinessLogic.SelbeLiaSession session =
                    (BusinessLogic.SelbeLiaSession)Session[MyConsts.ScadaSession];

                doc.CheckForAccess(session, string.Format("Создание новой копии документа {0} объекта {1}", doc.Name, doc.ITreeItemName));

                BusinessLogic.Request.ContentRequest req = doc.CreateNewRequest();

                foreach (Control c in _requestPanel.Controls)
                {
                    if (c is InternetClient.RequestForms.RequestForm)
                        ((RequestForms.RequestForm)c).SaveTo(req);
                }

                req.CreateContent();

                UpdateRequests();
            }
            catch (Exception ex)
            {
                WorkUpGetDocumentExcepion(ex);
            }
        }

        /// <summary>
        /// Exceptions meant for the login page go to the ExceptionManager. Any other failure is
        /// shown in the panel as a large red label with the document link hidden, and _panelUpdated
        /// keeps PreRender from replacing it.
        /// </summary>
        private void WorkUpGetDocumentExcepion(Exception ex)
        {
            if (ex is BusinessLogic.Exceptions.MessageForDisplayingOnLoginPageException)
            {
                WorkUpException(ex);
            }
            else
            {
                _panelUpdated = true;

                Label l = new Label();

                l.Text = ex.Message;
                l.Visible = true;
                l.ForeColor = System.Drawing.Color.Red;
                l.Font.Size = FontUnit.Larger;

                _linkOnDocument.Visible = false;

                _panel.Controls.Clear();
                _panel.Controls.Add(l);
                _panel.Visible = true;
                _panel.BorderStyle = BorderStyle.None;
            }
        }

        /// <summary>
        /// The checkbox is kept in step with the timer, so the user sees whether auto-update is
        /// running.
        /// </summary>
        private void StartTimer()
        {
            _timer.MaxTicks = 1;

            _autoUpdate.Checked = true;
        }

        private void StopTimer()
        {
            _timer.MaxTicks = -1;
            _autoUpdate.Checked = false;
        }

        /// <summary>
        /// Auto-update is stopped before synchronization starts, so these methods never leave both
        /// timers running.
        /// </summary>
        private void StartSynchronization()
        {
            StopTimer();

            _synchronizationTimer.MaxTicks = 1;
        }

        private void StopSynchronization()
        {
            _synchronizationTimer.MaxTicks = -1;
        }

        /// <summary>
        /// Throws the login-page exception when Session has no business session, for example before
        /// login or after the session expired; the ExceptionManager handles that exception.
        /// </summary>
        BusinessLogic.SelbeLiaSession ScadaSession
        {
            get
            {
                BusinessLogic.SelbeLiaSession session =
                    (BusinessLogic.SelbeLiaSession)Session[MyConsts.ScadaSession];

                if (session == null)
                    throw new BusinessLogic.Exceptions.MessageForDisplayingOnLoginPageException("Сначала необходимо войти в систему!");

                return session;
            }
            set
            {
                if (value == null)
                    Session.Remove(MyConsts.ScadaSession);
            }
        }

        /// <summary>
        /// Opens whatever document the business session reports as last opened. If it reports none,
        /// only the panel is refreshed.
        /// </summary>
        private void SynchronizeWithSelbeLia()
        {
            try
            {
                _settingsPanel.Visible = false;
                BusinessLogic.SelbeLiaSession session = ScadaSession;

                BusinessLogic.KeyAndObjectItemID keyAndId =
                    session.KeyAndObjectItemIdOfLastOpenedDocument;
                OpenDocument(keyAndId);
            }
            catch (BusinessLogic.Exceptions.LastOpenedDocumentReturnNullException)
            {
                //почему-то нет открытого в данный момент документа
                UpdatePanel();
            }
        }

        /// <summary>
        /// Acts only if the object id is found in the tree. The node is selected, the documents are
        /// rebound, the document is selected by key, and a new copy is then created, which also
        /// refreshes the copies and the panel.
        /// </summary>
        private void OpenDocument(BusinessLogic.KeyAndObjectItemID keyAndId)
        {
            if (SelectTreeNodeByID(keyAndId.ID))
            {
                UpdateDocuments(false);
                SelectDocumentByKey(keyAndId.Key);
                DocumentUpdate();
            }
        }

        /// <summary>
        /// The current selection is cleared first because a DropDownList with two selected items
        /// fails when rendered. If the key is missing, no item is marked selected.
        /// </summary>
        private void SelectDocumentByKey(string key)
        {
            ListItem li = _documents.Items.FindByValue(key);
            if (_documents.SelectedItem != null)
                _documents.SelectedItem.Selected = false;

            if (li != null)
                li.Selected = true;
        }

        /// <summary>
        /// Searches each root's subtree. On a match the id becomes the session's ItemID and the
        /// node is selected. It returns false with ItemID unchanged when no node matches.
        /// </summary>
        private bool SelectTreeNodeByID(int id)
        {
            foreach (TreeNode tn in _objectTree.Nodes)
            {
                TreeNode curTn = FindTreeNodeByObjectItemID(tn, id);
                if (curTn != null)
                {
                    ScadaSession.ItemID = id;

                    curTn.Select();

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Depth-first search comparing node values as strings; for id 42 each Value is compared to
        /// "42", and the first match found is returned.
        /// </summary>
        private TreeNode FindTreeNodeByObjectItemID(TreeNode node, int id)
        {
            if (node.Value.CompareTo(id.ToString()) == 0)
                return node;

            TreeNode tn;

            foreach (TreeNode curNode in node.ChildNodes)
            {
                if (curNode.Value.CompareTo(id.ToString()) == 0)
                    return curNode;

                tn = FindTreeNodeByObjectItemID(curNode, id);
                if (tn != null)
                    return tn;
            }

            return null;
        }

        #endregion

        #region свойства

        public override string Charset
        {
            get { return MyConsts.Charset; }
        }

        #endregion

        #region методы

        private void WorkUpException(Exception ex)
        {
            ExceptionManager exm = new ExceptionManager(this);
            exm.WorkUpException(ex);
        }

        /// <summary>
        /// Marks the request form for rebuilding. It then creates a new copy when no recent one
        /// exists, and otherwise only rebinds the existing copies.
        /// </summary>
        private void ActualPeriodMovement()
        {
            _needToUpdateRequestPanel = true;

            if (NeedToCreateNewRequest)
                DocumentUpdate();
            else
                UpdateRequests();
        }

        /// <summary>
        /// With createNew, the form path comes from the document's request type, is saved in
        /// Session and replaces the old form, and the form is told it is not a postback. Otherwise
        /// the saved path is reused and the form restores posted values. With no path, nothing is
        /// loaded.
        /// </summary>
        private void UpdateRequestPanel(bool createNew)
        {
            string path;
            BusinessLogic.Documents.Document doc;

            if (createNew)
            {
                doc = SelectedDocument;

                if (doc == null)
                    return;

                Type type = doc.ContentRequestType;

                path = RequestForms.RequestForm.GetPathToRequestForm(type);

                Session["PathToRequestControl"] = path;

                _requestPanel.Controls.Clear();
            }
            else
            {
                path = (string)Session["PathToRequestControl"];
            }

            if (path == null)
                return;

            Control c = LoadControl(path);

            if (createNew)
                ((RequestForms.RequestForm)c).MyIsPostBack = false;
            else
                ((RequestForms.RequestForm)c).MyIsPostBack = true;

            // The same fixed ID is used whether the form is loaded in Init or rebuilt in
            // PreRender, so posted values map back to it.
            c.ID = "{DDE45B50-C4A8-4eee-B6C9-8C62D2A43779}";

            _requestPanel.Controls.Add(c);
        }

        /// <summary>
        /// True only when the document type uses an actual period and no copy lies within that
        /// period of now. Example: with a 10-minute period, a copy 5 minutes old gives false;
        /// copies only 15 minutes old give true. With no copies at all it is true. Math.Abs makes
        /// copies dated in the future count too.
        /// </summary>
        private bool NeedToCreateNewRequest
        {
            get
            {
                BusinessLogic.Documents.Document doc = SelectedDocument;

                if (doc == null)
                    return false;

                BusinessLogic.DocumentType dt = _config.DocumentTypes.GetDocType(doc);

                if (!dt.UseActualPeriod)
                    return false;

                long period = dt.TicksOfActualPeriod;

                BusinessLogic.Request.ContentRequest[] reqs = doc.Requests;
                long t1 = DateTime.Now.Ticks;
                long t2;
                foreach (BusinessLogic.Request.ContentRequest r in reqs)
                {
                    t2 = r.DateAndTime.Ticks;
                    if (Math.Abs(t1 - t2) < period)
                        return false;
                }

                return true;
            }
        }

        #endregion

        #region события

        /// <summary>
        /// The ScadaSession access throws when the user is not logged in, so the rest is skipped
        /// and the error is handled. The timer handlers are attached on every request because event
        /// wiring does not persist between requests.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                Response.Expires = 0;

                _config = (UserConfig)Session[MyConsts.UserConfig];

                BusinessLogic.SelbeLiaSession scadaSession = ScadaSession;

                BusinessLogic.FolderCleaner cleaner = (BusinessLogic.FolderCleaner)Application[MyConsts.FolderCleaner];
                cleaner.Check();

                _panelUpdated = false;

                if (!IsPostBack)
                    FirstPageOpening(scadaSession);

                _timer.Elapsed += new TimerElapsedEventHandler(_timer_Elapsed);

                _synchronizationTimer.Elapsed += new TimerElapsedEventHandler(_synchronizationTimer_Elapsed);
            }
            catch (Exception ex)
            {
                WorkUpException(ex);
                return;
            }
        }

        private void _synchronizationTimer_Elapsed(object sender, TimerElapsedEventArgs e)
        {
            try
            {
                SynchronizeWithSelbeLia();
            }
            catch (Exception ex)
            {
                WorkUpException(ex);
                return;
            }
        }

        /// <summary>
        /// Copies each grid row's values into its document type. Rows are found by control ID, and
        /// the key label is parsed as an int, so a failure there goes to the ExceptionManager. The
        /// cookie is saved before the synchronization timer is started or stopped.
        /// </summary>
        protected void _applySettings_Click(object sender, EventArgs e)
        {
            try
            {
                foreach (DataGridItem dgi in _documentSettings.Items)
                {
                    TextBox t = (TextBox)dgi.FindControl("_refreshPeriod");
                    string period = t.Text;

                    CheckBox cb = (CheckBox)dgi.FindControl("_useActualPeriod");
                    bool useActualPeriod = cb.Checked;

                    TextBox t2 = (TextBox)dgi.FindControl("_actualPeriod");
                    string actualPeriod = t2.Text;

                    Label l = (Label)dgi.FindControl("_key");
                    int key = int.Parse(l.Text);

                    BusinessLogic.DocumentType dt = _config.DocumentTypes.GetDocType(key);

                    dt.RefreshPeriod = period;
                    dt.UseActualPeriod = useActualPeriod;
                    dt.ActualPeriod = actualPeriod;
                }

                Response.Cookies.Add(_config.SaveToCookie());

                if (_config.Synchronization)
                {
                    _synchronizationTimer.Interval = _config.SynchronizationPeriodForTimer;

                    StartSynchronization();
                }
                else
                    StopSynchronization();
            }
            catch (Exception ex)
            {
                WorkUpException(ex);
                return;
            }
        }

        /// <summary>
        /// While synchronization is on, auto-update is always forced off. Otherwise the timer
        /// interval comes from the selected document's type.
        /// </summary>
        protected void _autoUpdate_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                UpdatePanel();

                if (_config.Synchronization)
                {
                    StopTimer();

                    return;
                }

                if (_autoUpdate.Checked)
                {
                    BusinessLogic.Documents.Document doc = SelectedDocument;
                    BusinessLogic.DocumentType dt = _config.DocumentTypes.GetDocType(doc);

                    _timer.Interval = dt.RefreshPeriodForTimer;

                    StartTimer();
                }
                else
                {
                    StopTimer();
                }
            }
            catch (Exception ex)
            {
                WorkUpException(ex);
                return;
            }
        }

        /// <summary>
        /// The settings check runs first because it may clear the request form. The panel refresh
        /// and request form rebuild follow, and then the config is stored for the next request and
        /// the settings grid is bound.
        /// </summary>
        protected void MainWindow_PreRender(object sender, EventArgs e)
        {
            try
            {
                ShowIfItNeedSettingsPage();

                if (!_panelUpdated)
                    UpdatePanel();

                if (_needToUpdateRequestPanel)
                    UpdateRequestPanel(true);

                Session[MyConsts.UserConfig] = _config;

                _documentSettings.DataSource = _config.DocumentTypes.Items;
                _documentSettings.DataBind();
            }
            catch (Exception ex)
            {
                WorkUpException(ex);
                return;
            }
        }

        private void _timer_Elapsed(object sender, TimerElapsedEventArgs e)
        {
            try
            {
                DocumentUpdate();
            }
            catch (Exception ex)
            {
                WorkUpException(ex);
                return;
            }
        }

        protected void _showTree_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (_showTree.Checked)
                    _objectTree.Visible = true;
                else
                    _objectTree.Visible = false;

                UpdatePanel();
            }
            catch (Exception ex)
            {
                WorkUpException(ex);
                return;
            }
        }

        /// <summary>
        /// The request form is recreated from its saved path before postback data is applied, so
        /// its controls exist to receive their posted values.
        /// </summary>
        protected void MainWindow_Init(object sender, EventArgs e)
        {
            UpdateRequestPanel(false);
        }

        /// <summary>
        /// A new document stops auto-update, then creates a fresh copy or lists the existing ones.
        /// </summary>
        protected void _documents_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                StopTimer();

                ActualPeriodMovement();
            }
            catch (Exception ex)
            {
                WorkUpException(ex);
                return;
            }
        }

        protected void _requests_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                UpdatePanel();
                StopTimer();
            }
            catch (Exception ex)
            {
                WorkUpException(ex);
                return;
            }
        }

        /// <summary>
        /// With no selected node, the first root is used. Selecting the same object again does
        /// nothing. Otherwise ItemID is updated, documents are rebound without copies, copies are
        /// created or listed, and auto-update stops.
        /// </summary>
        public void _objectTree_SelectedNodeChanged(object sender, EventArgs e)
        {
            try
            {
                TreeNode cur = _objectTree.SelectedNode;
                if (cur == null)
                    cur = _objectTree.Nodes[0];

                int id = int.Parse(cur.Value);

                if (id == ScadaSession.ItemID)
                    return;

                ScadaSession.ItemID = id;
                UpdateDocuments(false);
                ActualPeriodMovement();
                StopTimer();
            }
            catch (Exception ex)
            {
                WorkUpException(ex);
                return;
            }
        }

        protected void _new_Click(object sender, EventArgs e)
        {

            try
            {
                DocumentUpdate();
            }
            catch (Exception ex)
            {
                WorkUpException(ex);
                return;
            }
        }

        /// <summary>
        /// The selected document's object id and key and the tree visibility are saved to the
        /// cookie before logout, so FirstPageOpening can restore them. Session is cleared, and the
        /// "false" parameter stops the login page from logging straight back in.
        /// </summary>
        protected void _Exit_Click(object sender, EventArgs e)
        {
            BusinessLogic.Documents.Document document = SelectedDocument;
            _config.LastOpenDocumentInfo = (document == null) ? null :
                new BusinessLogic.KeyAndObjectItemID(document.ItemID, _documents.SelectedValue);

            _config.ShowTree = _showTree.Checked;

            Response.Cookies.Add(_config.SaveToCookie());

            BusinessLogic.SelbeLiaSession session = ScadaSession;
            session.Logout();

            Session.RemoveAll();

            string url = string.Format("{0}?{1}=false", MyConsts.LoginPage,
                                                        MyConsts.AutoLoginParameterForLoginPage);

            Response.Redirect(url);
        }

        #endregion
    }
}
