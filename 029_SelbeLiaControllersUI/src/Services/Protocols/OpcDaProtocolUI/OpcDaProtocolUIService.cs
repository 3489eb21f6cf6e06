using System;
using System.ComponentModel;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Framework.Core.Services.Project;
using SelbeLia.Controllers.Adapters.Protocols.OPC.OPCDA.Client.Common;
using SelbeLia.Controllers.Adapters.Protocols.OPC.OPCDA.Client.DT.Settings;
using SelbeLia.Controllers.Adapters.Protocols.OPC.OPCDA.Client.DT.ViewModels;
using SelbeLia.Controllers.UI.OPCDA.Client.DT.Windows;
using System.Windows.Controls;
using SelbeLia.Controllers.UI.OPCDA.Client.DT.Controls;
using AlvaVio.Library.Persistence;

namespace SelbeLia.Controllers.UI.Services.Protocols.OpcDaProtocolUI
{
    /// <summary>
    ///     Сервис для реализции окна настроек OPCDA протокола
    /// </summary>
    [DisplayName("Сервис работы с OPCDA протоколом")]
    [ServiceRegisterType(typeof(IOpcDaProtocolUiService))]
    [ServiceDefinition(typeof(OpcDAProtocolUIServiceConfig))]
    public class OpcDaProtocolUIService : ProjectService, IOpcDaProtocolUiService
    {
        #region Реализация IOpcDaProtocolUiService

        /// <summary>
        /// Открывает окно выбора сервера для подключения.
        /// </summary>
        public void SelectServer(OpcDaProtocol opcDaProtocol)
        {
            var selectOpcServerControl = new SelectOpcServerControl();
            // The cast assumes the control creates a SelectServerControlViewModel as its
            // DataContext, which is there right after construction.
            var selectServerControlViewModel = (SelectServerControlViewModel)selectOpcServerControl.DataContext;
            // Init has to run before the window opens, so the view model already holds the
            // protocol when it is first shown.
            selectServerControlViewModel.Init(opcDaProtocol);

            // The window is opened through the project's IUIService, so ProjectInstance must be
            // set when this is called.
            this.ProjectInstance.GetService<IUIService>()
                .OpenWindow(new SelectOpcServerWindow(selectOpcServerControl));
        }

        /// <summary>
        /// Получить экземпляр класса окна настройки соединения.
        /// </summary>
        /// <returns>Объект IDisposable для работы между различными протоколами.</returns>
        public IDisposable GetEditor(OpcDaProtocol opcDaProtocol)
        {
            var opcDaClientControl = new OpcDaClientControl();
            // The view model comes from the control's own DataContext, so it has to exist as soon
            // as the control is constructed.
            var opcDaEditorControlViewModel = (OpcDaEditorControlViewModel)opcDaClientControl.DataContext;
            // The second argument is passed as null, so the editor is set up from the protocol
            // alone.
            opcDaEditorControlViewModel.Init(opcDaProtocol, null);
            // A tick makes the ticked items' channels under the protocol (the flat TreeItems), an untick deletes
            // those no longer ticked (walking the Trees).
            opcDaClientControl.Checked += (sender, e) => opcDaProtocol.InsertIntoProject(opcDaEditorControlViewModel.CheckedTreeViewControl.TreeItems);
            opcDaClientControl.Uncheked += (sender, e) => opcDaProtocol.DeleteFromProject(opcDaEditorControlViewModel.CheckedTreeViewControl.Trees);
            // This class is separate from the OpcShellControl in the OPC UA namespace, although
            // both do the same job.
            return new OpcShellControl() { Content = opcDaClientControl };
        }

        #endregion
    }

    /// <summary>
    /// Оболочка для редактора протокола.
    /// </summary>
    public class OpcShellControl : UserControl, IDisposable
    {
        /// <summary>
        /// Nothing to release; the wrapper only implements the shared IDisposable contract.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
