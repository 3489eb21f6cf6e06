/*
 * Declares service contracts and their delegates for project import from a server, protection and
 * feature checks, network redundancy state, user rights, security, settings storage and startup
 * windows on monitors. ISettingsService pairs local operations with Remote variants and creates an
 * ISettingsProvider whose methods match the Remote ones. Every settings record is addressed by an
 * itemID together with a SettingsType. Many settings methods return bool?, so callers must handle
 * null as well as true and false. Change notifications travel through events typed by the
 * delegates declared here.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;
using System.Xml.Serialization;
using SelbeLia.Hlp;
using SelbeLia.Hlp.Controllers;
using static SelbeLia.Hlp.OperatorsHlp;
using SelbeLia.Interfaces;
using SelbeLiaLib;
using SelbeLia.RT;

namespace SelbeLia.Services
{
    /// <summary>
    /// Handlers receive both the previous and the new state, so they can react to a specific
    /// transition without tracking state themselves.
    /// </summary>
    public delegate void ConnectionStateChangedDelegate(ConnectionState oldState, ConnectionState newState);

    public interface ICalcBillOptionsService
    {
        Dictionary<string, object> GetMasterPLCOptions(ControllerHlp controller);
    }

    public interface IHotKeysService
    {
        void RegisterCurrentThread();
        void UnRegisterCurrentThread();
    }

    public interface IHotRestartService
    {
        List<object> GetItemsForElement(ITreeItemHlp hostItem, bool onlyChanged);
    }

    public interface IImportProjectService
    {
        bool UpdateProgramFromServer(ComputerHlp server, bool ask = true);

        void ImportFromFolder(IProjectHlp project, string sourcePath, bool importRTFiles);
        /// <summary>
        /// Defaults of optional parameters are compiled into each call site, so changing them here
        /// affects callers only after they are rebuilt.
        /// </summary>
        bool ImportFromServer(ComputerHlp server,
                              bool importRTFiles,
                              bool silentMode,
                              bool showProgress = true,
                              bool ask = true,
                              bool ignoreDisableSync = false,
                              bool retryIfError = false);

        bool CheckAndImportFromServer(ComputerHlp server, string projectHashInfo);

        /// <summary>
        /// defaultServer is passed by ref, so the method may replace the caller's value; localComp
        /// is optional and defaults to null.
        /// </summary>
        List<ComputerHlp> GetAllowedServers(IProjectHlp project, ref ComputerHlp defaultServer, ComputerHlp localComp = null);
        ComputerHlp ProjectServer { get; }
        bool IsImportRTFiles { get; }
        string[] UserFolders { get; }
    }

    /// <summary>
    /// Сервис с информацией о защите
    /// </summary>
    public interface IMSInfoManager
    {
        /// <summary>
        /// признак, что проект посчитался активным
        /// </summary>
        bool IsActiveSecurity { get; }

        /// <summary>
        /// признак получения информации о защите
        /// </summary>
        bool IsInfoReceived(ComputerHlp comp);

        /// <summary>
        /// признак активности функционала
        /// </summary>
        bool IsFeatureActive(ComputerHlp comp, EProgramFeature feature);

        /// <summary>
        /// Получить параметр определённого функционала
        /// </summary>
        uint GetFeatureParameter(ComputerHlp comp, EFeatureParameter parameter);

        /// <summary>
        /// признак активности функционала
        /// </summary>
        bool IsFeatureActive(EProgramFeature feature);
        /// <summary>
        /// Overload that also returns a computer through the out parameter, unlike the one above,
        /// which gives only the flag.
        /// </summary>
        bool IsFeatureActive(EProgramFeature feature, out ComputerHlp computer);
    }

    public interface INetRedundancyManager
    {
        event Action IsConnected;
        event ConnectionStateChangedDelegate ConnectionStateChanged;
        /// <summary>
        /// Uses UserParametersHandler, whose dictionary has the same name-to-value type as
        /// UserParametersByName below.
        /// </summary>
        event UserParametersHandler UserParametersSaving;
        IRedundancyProxy RemoteProxy { get; }
        bool ReceivingArchives { get; }
        bool MasterMode { get; }
        void StopReceivingArchives(DBConnectorHlp connector);
        ConnectionState ConnectionState { get; }

        /// <summary>
        /// Пользовательские параметры с сервера
        /// </summary>
        Dictionary<string, string> UserParametersByName { get; }
    }

    public interface IRequestProcessor
    {
        string Process(IProjectHlp project, string request);
    }

    public interface IRightsService
    {
        /// <summary>
        /// Rights are registered by definition and removed by Guid, with the removal reporting its
        /// outcome as a bool.
        /// </summary>
        void RegisterRight(RIGHT_DEF def);
        bool UnRegisterRight(Guid rightGuid);
        RIGHT_DEF[] RegisteredRights { get; }
    }

    /// <summary>
    /// Управляет КЭШем данных отчетов и архивов
    /// </summary>
    public interface IRuntimeReportCacheService
    {
        void Reset();
    }

    public interface ISecurityService
    {
        ICommonSecuritySettings CommonSettings { get; }
        IPostsSecuritySettings PostsSettings { get; }
        ComputerHlp ProjectServer { get; }
        OperatorHlp CurrentUser { get; }
        string GetUserInfo(string password);
        List<ComputerHlp> GetAllowedComputers();
        /// <summary>
        /// Overload that also returns isDefinedByIP and masterStatus through out parameters
        /// alongside the same list type.
        /// </summary>
        List<ComputerHlp> GetAllowedComputers(out bool isDefinedByIP, out bool masterStatus);
        bool CheckCurrentUser();
        bool CheckRemoveUser(OperatorHlp user, IPostSecuritySettings postSettings, out string error);
        void ExportMessage(ActionMessageHlp message);
    }

    /// <summary>
    /// Carries the same itemID and SettingsType pair that the settings methods use as a record key.
    /// </summary>
    public delegate void SettingsChangedHandler(int itemID, SettingsType typeID);

    [Serializable]
    public enum SettingsType
    {
        /// <summary>
        /// All is 0, the default(SettingsType) value, so an uninitialized field of this type reads
        /// as All.
        /// </summary>
        All = 0,
        CommonSecuritySettings = 1,
        Users = 2,
        Posts = 3,
        Worktimes = 4,
        Permissions = 5,
        PostsSecuritySettings = 6
    }

    /// <summary>
    /// The nullable result lets a handler receive null in addition to true and false.
    /// </summary>
    public delegate void SettingsWorkerUpdatedHandler(bool? result);

    public interface ISettingsProvider : IDisposable
    {
        IProjectHlp Project { get; }
        string Name { get; }
        bool Exists { get; }
        bool IsConnected { get; }
        /// <summary>
        /// createIfNotExists defaults to false; DisposeConnection is declared separately from
        /// Dispose inherited from IDisposable.
        /// </summary>
        void Initialize(bool createIfNotExists = false);
        void DisposeConnection();

        SettingsInfo<string> LoadSettings(int itemID, SettingsType typeID);
        List<SettingsInfo<string>> LoadAllSettings();
        /// <summary>
        /// Takes the change time and the value already as a string, while
        /// ISettingsService.SaveSettings accepts an object.
        /// </summary>
        void SaveSettings(int itemID, SettingsType typeID, DateTime timeOfChange, string newValue);
        void DeleteSettings(int itemID, SettingsType typeID);
        void DeleteAllSettings();
    }

    public interface ISettingsService
    {
        event SettingsChangedHandler SettingsUpdated;
        event SettingsWorkerUpdatedHandler SettingsWorkerUpdated;
        ISecurityService SecurityService { get; }
        DateTime DateTimeUtcNow { get; }
        bool IsUseReserv { get; }
        bool IsSuccessfulLastUpdate { get; }
        bool IsCanChange { get; }

        /// <summary>
        /// initialize defaults to true; the provider's own Initialize takes a createIfNotExists
        /// flag that this method does not expose.
        /// </summary>
        ISettingsProvider GetNewProvider(bool initialize = true);
        bool IsExistLocalDb();
        void DeleteLocalDb();

        /// <summary>
        /// These Remote methods share their signatures with ISettingsProvider's LoadSettings,
        /// LoadAllSettings, SaveSettings, DeleteSettings and DeleteAllSettings.
        /// </summary>
        SettingsInfo<string> LoadSettingsRemote(int itemID, SettingsType typeID);
        List<SettingsInfo<string>> LoadAllSettingsRemote();
        void SaveSettingsRemote(int itemID, SettingsType typeID, DateTime timeOfChange, string newValue);
        void DeleteSettingsRemote(int itemID, SettingsType typeID);
        void DeleteAllSettingsRemote();

        bool? IsExistSettings();

        /// <summary>
        /// The generic loads return SettingsInfo&lt;T&gt;, where the provider returns
        /// SettingsInfo&lt;string&gt;; the overload below also reports isVersionChanged as a
        /// nullable out value.
        /// </summary>
        SettingsInfo<T> LoadSettingsIfChanged<T>(int itemID, SettingsType typeID);
        SettingsInfo<T> LoadSettings<T>(int itemID, SettingsType typeID, out bool? isVersionChanged);
        bool? SaveSettings(int itemID, SettingsType typeID, DateTime timeOfChange, object newValue);
        bool? DeleteSettings(int itemID, SettingsType typeID);

        bool? DeleteAllSettings();

        /// <summary>
        /// The Load, Save and Check families each cover all settings, the system, one computer, one
        /// tree object, or the system plus a computer; only the Load variants take isApply.
        /// </summary>
        bool? LoadAllSettings(bool isApply);
        bool? LoadSystemSettings(bool isApply);
        bool? LoadComputerSettings(ComputerHlp computer, bool isApply);
        bool? LoadObjectSettings(ITreeObjectHlp treeObject, bool isApply);
        bool? LoadSysAndCompSettings(ComputerHlp computer, bool isApply);

        bool? SaveAllSettings();
        bool? SaveSystemSettings();
        bool? SaveComputerSettings(ComputerHlp computer);
        bool? SaveObjectSettings(ITreeObjectHlp treeObject);
        bool? SaveSysAndCompSettings(ComputerHlp computer);

        bool? CheckSettings(int itemID, SettingsType typeID);
        bool? CheckAllSettings();
        bool? CheckSystemSettings();
        bool? CheckComputerSettings(ComputerHlp computer);
        bool? CheckObjectSettings(ITreeObjectHlp treeObject);
        bool? CheckSysAndCompSettings(ComputerHlp computer);

        /// <summary>
        /// Writes a changed value keyed by itemID and SettingsType with its change time;
        /// ReadChangedSettings below returns a Dictionary, so it holds one SettingsValue per
        /// SettingsID.
        /// </summary>
        void WriteChangedSettings(int itemID, SettingsType typeID, DateTime timeOfChange, string value);

        /// <summary>
        /// Загрузить очередь изменений из БД
        /// </summary>
        /// <param name="isReadAll">Прочитать всю очередь, если true.</param>
        Dictionary<SettingsID, SettingsValue> ReadChangedSettings(bool isReadAll);
    }

    public interface IStartupWindowSetting
    {
        bool IsValid { get; }
        int ObjID { get; }
        string AttrName { get; }
        ITreeItemHlp ObjectItem { get; }
        string ObjectName { get; }
        string DocumentName { get; }
        IAttributeHlp Attribute { get; }
    }

    public interface IStartupWindowsService
    {
        /// <summary>
        /// StartupWindowsOpened reports an array of screens and WindowsOpened a single one,
        /// matching the two delegates declared below.
        /// </summary>
        event StartupWindowsOpenedHandler StartupWindowsOpened;
        event WindowsOpenedHandler WindowsOpened;
        IStartupWindowsSettings Settings { get; }
        bool IsPrimaryScreen(Screen screen);
        void OpenWindow(IAttributeHlp attribute, Screen screen);
        void OpenWindowOnPrimaryScreen(IAttributeHlp attribute);
    }

    // Делегаты
    public delegate void StartupWindowsOpenedHandler(Screen[] screens);
    public delegate void WindowsOpenedHandler(Screen screen);

    public interface IStartupWindowsSettings
    {
        ITreeItemHlp Item { get; }
        int CountMonitors { get; }
        IStartupWindowSetting[] WindowsSettings { get; }
    }

    public delegate void UserParametersHandler(Dictionary<string, string> userParametersByName);
}
