using System;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Framework.Core.Services.Project;
using SelbeLia.Controllers.Adapters.Protocols.OPC.OPCUA.Client.Common;
using SelbeLia.Controllers.Adapters.Protocols.OPC.OPCUA.Client.DT.ViewModels;
using SelbeLia.Controllers.UI.OPCUA.Client.DT.Windows;
using System.ComponentModel;
using System.Windows.Controls;
using SelbeLia.Controllers.UI.OPCUA.Client.DT.Controls;
using AlvaVio.Library.Persistence;
using SelbeLia.Controllers.UI.Services.Protocols.OPCUAProtocolUI.Persistance;

namespace SelbeLia.Controllers.UI.Services.Protocols.OPCUAProtocolUI
{
    /// <summary>
    /// Registered under IOPCUAProtocolUIService; callers resolve the service through that
    /// interface, not through this class.
    /// </summary>
    [DisplayName("Сервис работы с OPCUA протоколом")]
    [ServiceRegisterType(typeof(IOPCUAProtocolUIService))]
    [ServiceDefinition(typeof(OPCUAProtocolUIServiceConfig))]
    public class OPCUAProtocolUIService : ProjectService, IOPCUAProtocolUIService
    {
        #region Методы

        /// <summary>
        /// Получить экземпляр класса окна настройки соединения.
        /// </summary>
        /// <returns>Объект IDisposable для работы между различными протоколами.</returns>
        public IDisposable GetEditor(OpcUaProtocol opcUaProtocol)
        {
            var opcUaClientControl = new OpcUaClientControl();
            // Only the protocol is passed; the other four arguments are left null, so the editor
            // opens with just the protocol settings.
            opcUaClientControl.OpcUaEditorControlDc.Init(opcUaProtocol, null, null, null, null);
            // The client control is wrapped because callers need an IDisposable that works the
            // same way for every protocol.
            return new OpcShellControl() { Content = opcUaClientControl };
        }

        /// <summary>
        /// Открыть окно настроек OPC UA протокола.
        /// </summary>
        public void GetSettings(OpcUaProtocol opcUaProtocol)
        {
            var settingsControl = new OpcUaSettingsControl();
            var settingsViewModel = (OpcUaSettingsControlViewModel)settingsControl.DataContext;

            // The window shows the protocol's server address; Apply with valid settings writes it
            // back through the protocol's editor, which stores it in the protocol and shows it.
            settingsViewModel.Init(new OpcUaConnectionSettingsViewModel { EndPoint = opcUaProtocol.GetEndPoint() }, null);
            settingsViewModel.Close += () => opcUaProtocol.ClientInstance.OpcClientControlSettings.EndPoint = settingsViewModel.ConnectionSettings.EndPoint;

            // ProjectInstance has to be available here, since the window is opened through the
            // project's UI service.
            ProjectInstance.GetService<IUIService>()
                .OpenWindow(new OpcUaSettingsWindow(settingsControl));
        }

        #endregion

        /// <summary>
        /// Starting the event with an empty handler lets it be raised without a null check.
        /// </summary>
        public event Action Close = () => { };
    }

    /// <summary>
    /// Оболочка для редактора протокола.
    /// </summary>
    public class OpcShellControl : UserControl, IDisposable
    {
        /// <summary>
        /// Nothing to release; Dispose exists only to satisfy the shared IDisposable contract.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
