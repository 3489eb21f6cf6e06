/*
 * Represents one remote user's connection to the running application and its project. Every access
 * to the application first checks a lock file to see whether it is running and checks the
 * connection count read by ProgramFeaturesEx. Access to the project then requires runtime mode
 * and, after Login, the same runtime GUID that was seen at login. Login and Logout keep a
 * process-wide session count checked against that connection count, and the other members hand out
 * object-tree wrappers and details of the last opened document.
 */
using System;
using SelbeLia.Interfaces;
using SelbeLia.Common;
using SelbeLiaLib;
using SelbeLia.Services;
using SelbeLia.Hlp;
using BusinessLogic.Exceptions;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.IO;

namespace BusinessLogic
{
    public class SelbeLiaSession
    {
        /// <summary>
        /// Each session builds its own ProgramFeaturesEx, which loads and unloads the native
        /// library again; dllpath is already set here because static initializers run before any
        /// instance is created.
        /// </summary>
        private ProgramFeaturesEx pfFeaturesEx = new ProgramFeaturesEx(dllpath);

        /// <summary>
        /// Runs during type initialization, so a missing install path comes out as
        /// TypeInitializationException wrapping the login-page exception, and the type stays
        /// unusable for the rest of the process.
        /// </summary>
        private static string dllpath = GetDllPath();

        private IApplication Scada
        {
            get
            {
                if (IsScadaWork == false)
                    throw new MessageForDisplayingOnLoginPageException("На сервере не запущена SelbeLia!");

                // A new application object is created on every access, after the running check and
                // before the connection check.
                ApplicationClass app = new ApplicationClass();
                if (!pfFeaturesEx.UseInetClient)
                    throw new MessageForDisplayingOnLoginPageException("Интернет-клиент в данной версии не поддерживается.");
                return app;
            }
        }

        //проверяет найден ли путь
        private static string GetDllPath()
        {
            string dllpath = (string)Registry.GetValue(@"HKEY_LOCAL_MACHINE\Software\BriroVio\SelbeLia", "InstallDir", null);
            if (string.IsNullOrWhiteSpace(dllpath))
                throw new MessageForDisplayingOnLoginPageException("Не удается найти установленную версию SelbeLia");
            return dllpath;
        }

        private string _projectID = null;

        private IProjectHlp TheSameWithOldRTProject
        {
            get
            {
               IProjectHlp prj = CurrentProject;

                   if (prj.DesignMode)
                       throw new MessageForDisplayingOnLoginPageException("Проект на сервере не запущен.");
                   // Before Login _projectID is null, so any runtime is accepted; after it, a
                   // restarted runtime with a new GUID invalidates this session.
                   if ((_projectID != null) && (_projectID != prj.RuntimeGuid))
                       throw new MessageForDisplayingOnLoginPageException("Необходимо заново выполнить вход в систему.");
                   return prj;
            }
        }
        

        private IProjectHlp CurrentProject
        {
            get
            {
                SelbeLiaLib.IProject prj = (SelbeLiaLib.IProject)Scada.CurrentProject;
                // A null project and a zero main-window handle both count as the project not
                // running.
                if ((prj == null) || (prj.MainWindow == 0))
                    throw new MessageForDisplayingOnLoginPageException("Проект на сервере не запущен.");

                return IProjectHlp.FromIProject(prj);
            }
        }

        public bool IsValid
        {
            get
            {
                // Any exception, including the application not running, makes the session invalid
                // instead of propagating.
                try
                {
                    IProjectHlp prj = TheSameWithOldRTProject;
                    return true;
                }
                catch
                {
                    return false;
                }
            }
        }

        private bool IsScadaWork
        {
            get
            {
                try
                {
                    string lockFile = Path.Combine(Locations.ScadaWorkingFolder, "visavis.rst");
                    // A missing lock file means not running; if the file opens exclusively nobody
                    // holds it, so also not running; any failure to open, usually because another
                    // process holds it, counts as running.
                    if (!File.Exists(lockFile))
                        return false;
                    File.Open(lockFile, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Close();
                    return false;
                }
                catch (Exception)
                {
                    return true;
                }
            }
        }

        public ProjectNameAndStatus CurrentProjectNameAndStatus
        {
            get
            {
                IProjectHlp prj = CurrentProject;
                string name = Path.GetFileNameWithoutExtension(prj.Name);
                string status;
                if (prj.DesignMode)
                    status = "Исполнительная система не запущена!";
                else
                    status = "Система работает.";
                return new ProjectNameAndStatus(name, status);
            }
        }

        public void Login(string userName, string password)
        {
            // Loads Config now, so a missing or malformed resource fails this login.
            _ = Config.Instance;
            // With 5 connections allowed and 5 sessions counted, the next login is refused; the
            // count is read outside the lock and raised only after a successful login.
            if (NumberOfSession >= pfFeaturesEx.InteClientConnections)
                throw new MessageForDisplayingOnLoginPageException("Число активных подключений превышает максимально допустимое");
            IProjectHlp prj = TheSameWithOldRTProject;
            // The runtime GUID and the user name are recorded before the password check, so they
            // are set even when the login then fails.
            _projectID = prj.RuntimeGuid;
            _userName = userName;
            RTPermissionsHlp rt_permissions = prj.RTPermissions;
            if (rt_permissions == null) throw new MessageForDisplayingOnLoginPageException("Проект в режиме отладки");

            string errorMsg;

            ELoginStatus loginResult = rt_permissions.LoginRemoteUser(userName, password, out errorMsg);

            if (loginResult.CompareTo(ELoginStatus.lsLoggedIn) != 0)
                throw new MessageForDisplayingOnLoginPageException(errorMsg);

            // Locking on the type guards the static counter shared by all sessions; Logout takes
            // the same lock.
            lock (typeof(SelbeLiaSession))
            {
                NumberOfSession++;
            }
        }

        private static int _numberOfSession = 0;

        private static int NumberOfSession
        {
            get { return _numberOfSession; }
            set
            {
                // Going below zero throws, so a Logout without a matching counted Login fails
                // before any remote logout.
                if (value < 0) 
                    throw new MessageForDisplayingOnLoginPageException("Ошибка контроля доступа");
                _numberOfSession = value;
            }
        }

        private string _userName;

        public string UserName
        {
            get { return _userName; }
        }

        public void Logout()
        {
            lock (typeof(SelbeLiaSession))
            {
                NumberOfSession--;
            }
            try
            {
                IProjectHlp prj;
                try
                {
                    prj = TheSameWithOldRTProject;
                }
                catch (Exception)
                {
                    // If the project stopped or restarted since login, the remote logout is
                    // skipped and Logout still succeeds.
                    prj = null;
                }

                if (prj != null)
                {
                    RTPermissionsHlp rt_permissions = prj.RTPermissions;
                    if (rt_permissions == null) throw new MessageForDisplayingOnLoginPageException("Проект в режиме отладки");

                    rt_permissions.LogoutRemoteUser(_userName);
                }
            }
            catch (Exception exc)
            {
                // Rewrapped with the original message so the caller always receives a login-page
                // exception.
                throw new MessageForDisplayingOnLoginPageException(exc.Message);
            }
        }

        public ObjectItem GetRootObject()
        {
            // Builds the whole permitted subtree from the root, using this session's user name for
            // the permission checks.
            return new ObjectItem(TheSameWithOldRTProject.ObjectTreeRootItem, this);
        }

        public ObjectItem GetCompNode()
        {
            return new ObjectItem(TheSameWithOldRTProject.CurrentComputer, this);
        }

        public ObjectItem GetObjectByID(int id)
        {
            // Loads only this node, without its children.
            return new ObjectItem(((ITreeItemHlp)TheSameWithOldRTProject.ItemByID(id)), this, false);
        }

        public string ServerName
        {
            get
            {
                ComputerHlp comp = CurrentProject.CurrentComputer;

                    if (comp != null)
                        return comp.Name;
                    else
                        return "";
            }
        }

        private IAttributeHlp AttributeOfLastOpenedDocument
        {
            get
            {
                IAttributeHlp attr =
                    TheSameWithOldRTProject.LastOpenedDocument;

                    if (attr == null)
                        throw new LastOpenedDocumentReturnNullException();

                    return attr;
            }
        }

        public KeyAndObjectItemID KeyAndObjectItemIdOfLastOpenedDocument
        {
            get
            {
                IAttributeHlp attribute = AttributeOfLastOpenedDocument;

                ITreeItemHlp treeItem = attribute.TreeItem;
                if (treeItem == null) throw new Exception("Не могу получить ITreeItem у attribute'а последнего открытого документа");
                int id = treeItem.ID;
                string key = attribute.Name; // ID, ключ хранит в name(так было задумано с самого начала) - если сменить ключ в редакторе, программа перестанет работать
                //и тогда эту функцию нужно переделать
                return new KeyAndObjectItemID(id, key);
            }
        }

        static SelbeLiaSession()
        {
            // Runs once, before the first instance or static member of this type is used.
            SelbeLia.Services.ItemWrapperManager.CreatesPathsFromRoot = false;
        }
        
        private int _itemID = 1;

        public int ItemID
        {
            get { return _itemID; }
            set
            {
                _itemID = value;
            }
        }

        public bool RootActive
        {
            get
            {
                // IDs 0 and 1 both count as the root; ItemID starts at 1, so a new session starts
                // at the root.
                return ((ItemID == 1) || (ItemID == 0));
            }
        }
    }
}
